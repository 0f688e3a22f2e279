/*
 * Backs the registration form: Register checks the bound name, user id and serial, reports each
 * outcome through the notify service and returns whether registration went through. Both checking
 * and storing are delegated to the injected validator.
 */
using BluetoothProximity.Validation;
using BluetoothProximity.Services;

namespace BluetoothProximity.Views
{
    public class RegisterWindowViewModel:ViewModelBase
    {
        private Validator validator;
        private INotifyService notifyService;
        public string UserId { get; set; }
        public string Serial { get; set; }
        public string Fullname { get; set; }

        public RegisterWindowViewModel(Validator validator, INotifyService notifyService)
        {
            this.validator = validator;
            this.notifyService = notifyService;
            // Fullname stays null here, which Register treats as an empty name.
            UserId = "";
            Serial = "";
        }

        public bool Register()
        {
            if (Fullname == null || Fullname == "")
            {
                notifyService.Notify("Alert", "Please enter your name in the appropriate field");
                return false;
            }
            // Values are trimmed before checking and storing, so pasted whitespace does not cause
            // a mismatch. A null or empty id or serial falls through to the mismatch alert.
            if (UserId != "" && Serial != "" && UserId != null && Serial != null && validator.CheckUserSerial(UserId.Trim(), Serial.Trim(),12))
            {
                validator.Register(UserId.Trim(), Serial.Trim(), Fullname);
                notifyService.Notify("Success", "Program registered successfully");
                return true;
            }
            notifyService.Notify("Alert", "E-mail address and serial key do not match.\nMake sure you copied the key correctly from your registration email.");
            return false;
        }
    }
}

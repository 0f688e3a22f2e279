/*
 * Shows a titled message; tests swap in a recorder for message boxes.
 */
namespace BluetoothProximity.Services
{
    public interface INotifyService
    {
        void Notify(string title, string message);
    }
}

/*
 * Models one tracked device: name, identifier and type are mapped by SubSonic, while presence,
 * permission and the action list are excluded from that mapping. Setters raise property-change
 * notifications through EntityBase for UI binding. ExecuteActions runs the attached actions whose
 * ExecuteOn matches the given value.
 */
using System.Linq;

using SubSonic.SqlGeneration.Schema;

using BluetoothProximity.Actions;
using System.Collections.ObjectModel;

namespace BluetoothProximity.Devices
{
    public class Device : EntityBase, IDevice
    {
        #region Private members fields

        private string name;
        private string uniqueIdentifier;
        private bool isPresent;
        private bool isAllowed;

        #endregion Private members fields

        #region Public properties

        /// <summary>
        /// The store key; the repository sets it when the device is added.
        /// </summary>
        public long Id { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;

                FirePropertyChanged(() => Name);
            }
        }

        public string UniqueIdentifier
        {
            get { return uniqueIdentifier; }
            set
            {
                uniqueIdentifier = value;

                FirePropertyChanged(() => UniqueIdentifier);
            }
        }

        /// <summary>
        /// Marked SubSonicIgnore, so presence is not part of the stored schema and is only held in
        /// memory.
        /// </summary>
        [SubSonicIgnore]
        public bool IsPresent 
        { 
            get { return isPresent; }
            set 
            {
                isPresent = value;

                FirePropertyChanged(() => IsPresent);
            }
        }

        [SubSonicIgnore]
        public ObservableCollection<ActionBase> Actions { get; set; }

        public DeviceType DeviceType { get; set; }

        #endregion Public properties

        #region Constructors

        /// <summary>
        /// Both constructors create Actions, so ExecuteActions can enumerate it unless a caller
        /// later assigns null.
        /// </summary>
        public Device()
        {
            Actions = new ObservableCollection<ActionBase>();
        }

        public Device(string name, string uniqueIdentifier)
        {
            // Values are assigned through the properties, so change notifications fire during
            // construction.
            this.Name = name;
            this.UniqueIdentifier = uniqueIdentifier;

            Actions = new ObservableCollection<ActionBase>();
        }

        #endregion Constructors

        #region Methods

        public void ExecuteActions(ExecuteOn executeOn)
        {
            // Only actions whose ExecuteOn equals the argument run, in collection order, and
            // nothing happens if none match. An exception from Execute stops the remaining
            // actions.
            foreach (ActionBase action in Actions.Where(x => x.ExecuteOn == executeOn))
            {
                action.Execute();
            }
        }

        #endregion Methods
        
        [SubSonicIgnore]
        public bool IsAllowed 
        { 
            get { return isAllowed; }
            set 
            {
                isAllowed = value;

                FirePropertyChanged(() => IsAllowed);
            }
        }
    }
}

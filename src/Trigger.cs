/*
 * Describes one selectable trigger kind for the UI. Only CanExecute raises change notifications,
 * so changes to Name, TriggerType or ImagePath after binding are not shown.
 */
using BluetoothProximity.Devices;

using System.Windows;
using System.Windows.Controls;

namespace BluetoothProximity
{
    public class Trigger : EntityBase
    {
        public string Name { get; set; }
        public DeviceType TriggerType { get; set; }

        private bool canExecute;
        public bool CanExecute 
        {
            get { return canExecute; }
            set 
            {
                canExecute = value;
                FirePropertyChanged(() => CanExecute);
            }
        }

        public string ImagePath { get; set; }
    }
}

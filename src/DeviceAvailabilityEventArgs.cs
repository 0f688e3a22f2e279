/*
 * Tells availability handlers which device kind, Wi-Fi or Bluetooth, changed.
 */
using System;

namespace BluetoothProximity
{
    public class DeviceAvailabilityEventArgs : EventArgs
    {
        public bool WiFi { get; set; }
        public bool Bluetooth { get; set; }
    }
}

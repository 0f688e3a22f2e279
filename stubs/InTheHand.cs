// Stand-in for 32feet.NET (InTheHand.Net), which no package registry serves: the members the
// program calls, for a machine with no Bluetooth radio. PrimaryRadio is null and a BluetoothClient
// cannot be made, so the program takes its own no-radio paths.
using System;

namespace InTheHand.Net.Bluetooth
{
    public class BluetoothRadio
    {
        public static BluetoothRadio PrimaryRadio
        {
            get { return null; }
        }
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothClient
    {
        public BluetoothClient()
        {
            throw new PlatformNotSupportedException("No Bluetooth radio was found.");
        }

        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            return new BluetoothDeviceInfo[0];
        }
    }

    public class BluetoothDeviceInfo
    {
        public string DeviceAddress { get; private set; }
    }
}

/*
 * Names the three device kinds, each matched to one trigger.
 */
namespace BluetoothProximity.Devices
{
    public enum DeviceType
    {
        Usb,
        Bluetooth,
        WiFi
    }
}

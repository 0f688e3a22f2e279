/*
 * An empty marker interface; it declares no members to implement.
 */
namespace BluetoothProximity.Devices
{
    public interface IDevice
    {
    }
}

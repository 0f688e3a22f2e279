/*
 * Three operating-system values, the last for any system not supported.
 */
namespace BluetoothProximity
{
    public enum OperatingSystem
    {
        XP,
        Vista7,
        NotSupported
    }
}

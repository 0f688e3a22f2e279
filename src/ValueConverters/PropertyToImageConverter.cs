/*
 * Turns a binding value into an image pack URI string: a DeviceType picks its device icon, and a
 * bool picks a green circle for true or a grey one for false. Any other value yields null.
 */
using System;

using System.Windows.Data;

using BluetoothProximity.Devices;

namespace BluetoothProximity.ValueConverters
{
    public class PropertyToImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A DeviceType with no matching case falls through; it is not a bool, so null is
            // returned.
            if (value is DeviceType)
            {
                DeviceType deviceType = (DeviceType)value;

                switch (deviceType)
                {
                    case DeviceType.Bluetooth:
                        return "/BluetoothProximity;component/Images/bluetooth.png";
                    case DeviceType.Usb:
                        return "/BluetoothProximity;component/Images/flashdisk.png";
                    case DeviceType.WiFi:
                        return "/BluetoothProximity;component/Images/wifi.png";
                }
            }

            if (value is bool)
            {
                if ((bool)value)
                {
                    return "/BluetoothProximity;component/Images/circle_green.png";
                }
                else
                {
                    return "/BluetoothProximity;component/Images/circle_grey.png";
                }
            }

            return null;
        }

        /// <summary>
        /// Always throws, so this converter works only in one-way bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

/*
 * Holds application-wide static state built once by the static constructor: the detected Windows
 * family, whether a wireless LAN client and a Bluetooth radio can be reached, and the edition and
 * trigger lists shown to the user. Changing either availability flag raises
 * DeviceAvailabilityChanged, and its arguments mark which device kind changed rather than its new
 * value.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using BluetoothProximity.ValueConverters;

namespace BluetoothProximity
{
    public class Configuration
    {
        #region Events

        /// <summary>
        /// Raised with a null sender by the two availability setters, so handlers must read
        /// IsWiFiAvailable or IsBluetoothAvailable to get the actual value.
        /// </summary>
        public static event EventHandler<DeviceAvailabilityEventArgs> DeviceAvailabilityChanged;

        #endregion Events

        #region Private members

        public static string FreeEdition = "Free edition";
        public static string TrialEdition = "Trial edition";
        public static string FullEdition = "Full edition";

        private static bool isWiFiAvailable, isBluetoothAvailable;

        #endregion Private members

        #region Public properties

        /// <summary>
        /// Set only by the static constructor, which explains how the value is chosen.
        /// </summary>
        public static OperatingSystem OperatingSystem { get; private set; }

        public static bool IsFirstTime { get; set; }

        public static bool IsWiFiAvailable
        {
            get { return isWiFiAvailable; }
            set
            {
                isWiFiAvailable = value;

                // While the static constructor runs, this is always null, because subscribing from
                // outside the class first runs that constructor.
                if (Configuration.DeviceAvailabilityChanged != null)
                {
                    // WiFi = true names the device kind that changed even when value is false, and
                    // Bluetooth stays false.
                    Configuration.DeviceAvailabilityChanged(null, new DeviceAvailabilityEventArgs { WiFi = true });
                }
            }
        }
        
        public static bool IsBluetoothAvailable 
        { 
            get { return isBluetoothAvailable; }
            set
            {
                isBluetoothAvailable = value;

                if (Configuration.DeviceAvailabilityChanged != null)
                {
                    Configuration.DeviceAvailabilityChanged(null, new DeviceAvailabilityEventArgs { Bluetooth = true });
                }
            }
        }

        public static List<Validation.Edition> Editions { get; private set; }
        public static List<Trigger> Triggers { get; private set; }

        #endregion Public properties

        #region Constructors

        static Configuration()
        {
            // Major version 5 maps to XP and 6 maps to Vista7. On Win32NT any other major version,
            // for example 10, matches no case and leaves OperatingSystem at the enum's default
            // value.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                switch (Environment.OSVersion.Version.Major)
                {
                    case 5:
                        OperatingSystem = OperatingSystem.XP;
                        break;
                    case 6:
                        OperatingSystem = OperatingSystem.Vista7;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                OperatingSystem = OperatingSystem.NotSupported;
            }

            // Wi-Fi support is probed by constructing a WLAN client. The instance is thrown away,
            // and any exception during construction marks Wi-Fi as unavailable.
            try
            {
                NativeWifi.WlanClient client = new NativeWifi.WlanClient();
                IsWiFiAvailable = true;
            }
            catch (Exception)
            {
                IsWiFiAvailable = false;
            }

            // A null primary radio means no usable Bluetooth radio was found.
            if (InTheHand.Net.Bluetooth.BluetoothRadio.PrimaryRadio == null)
            {
                IsBluetoothAvailable = false;
            }
            else
            {
                IsBluetoothAvailable = true;
            }

            // Editions are added in the order trial, free, full, and only the full edition gets a
            // non-null second argument.
            Editions = new List<Validation.Edition>();

            var trialEdition = new Validation.Edition(Configuration.TrialEdition, null);
            Configuration.Editions.Add(trialEdition);

            var freeEdition = new Validation.Edition(Configuration.FreeEdition, null);
            Configuration.Editions.Add(freeEdition);

            var fullEdition = new Validation.Edition(Configuration.FullEdition, "YOUR_PRODUCT_ID");
            Configuration.Editions.Add(fullEdition);

            // Each trigger starts with CanExecute false, and its ImagePath is the same pack URI
            // that PropertyToImageConverter returns for that DeviceType.
            Triggers = new List<Trigger>();

            var usbDeviceTrigger = new Trigger
            {
                TriggerType = Devices.DeviceType.Usb,
                Name = "USB device",
                CanExecute = false,
                ImagePath = "/BluetoothProximity;component/Images/flashdisk.png"
            };

            Configuration.Triggers.Add(usbDeviceTrigger);

            var bluetoothDeviceTrigger = new Trigger
            {
                TriggerType = Devices.DeviceType.Bluetooth,
                Name = "Bluetooth device",
                CanExecute = false,
                ImagePath = "/BluetoothProximity;component/Images/bluetooth.png"
            };

            Configuration.Triggers.Add(bluetoothDeviceTrigger);

            var wiFiNetworkTrigger = new Trigger
            {
                TriggerType = Devices.DeviceType.WiFi,
                Name = "Wireless network",
                CanExecute = false,
                ImagePath = "/BluetoothProximity;component/Images/wifi.png"
            };

            Configuration.Triggers.Add(wiFiNetworkTrigger);
        }

        #endregion Constructors
    }
}

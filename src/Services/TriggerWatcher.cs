/*
 * Polls three sources on dispatcher timers: Bluetooth discovery, removable drives and the Wi-Fi
 * network list. For each monitored device it compares what was detected with the device's
 * IsPresent flag and runs its Enter or Leave actions when presence changes. Bluetooth and Wi-Fi
 * scans run on thread-pool threads, then hand their results to the dispatcher of the constructing
 * thread, where MonitoredDevices is read and changed; USB scans run directly on that thread.
 * RestartService reloads devices and actions, keeps presence across the reload, sets IsAllowed by
 * edition, then scans once and starts the timers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using InTheHand.Net.Sockets;
using System.Windows.Threading;
using BluetoothProximity.Actions;
using BluetoothProximity.Devices;
using BluetoothProximity.Repository;
using BluetoothProximity.Validation;
using NAudio.CoreAudioApi;
using NativeWifi;
using BluetoothProximity.ExtensionMethods;

namespace BluetoothProximity.Services
{
    /// <summary>
    /// Watches for bluetooth devices, Wi-Fi networks and removable storage and executes actions when changes are detected
    /// </summary>
    public class TriggerWatcher : ViewModelBase, IDisposable
    {
        private IRepository<Device> deviceRepository;
        private IRepository<ActionBase> actionRepository;
        private IRepository<Settings> settingsRepository;
        private BluetoothClient bluetoothClient;
        private WlanClient wlanClient;
        /// <summary>
        /// Captured from the constructing thread; every BeginInvoke and Invoke in this class
        /// targets it, so the watcher must be built on a thread that already has a dispatcher,
        /// because Dispatcher.FromThread gives null otherwise.
        /// </summary>
        private Dispatcher mainThreadDispatcher;
        private DispatcherTimer bluetoothTimer;
        private DispatcherTimer usbTimer;
        private DispatcherTimer wifiTimer;
        private Validator validator;
        /// <summary>
        /// While a flag is true, that kind of scan only records presence and runs no actions; each
        /// scan clears its flag. They start true only when SuppressInitialDetection is set.
        /// </summary>
        private bool usbFirstTime;
        private bool bluetoothFirstTime;
        private bool wlanFirstTime;     
        private Settings settings;
        /// <summary>
        /// Ticks before these times queue no scan. They start at DateTime.MinValue, so the first
        /// ticks always scan.
        /// </summary>
        private DateTime bluetoothWaitUntil;
        private DateTime wifiWaitUntil;
        /// <summary>
        /// Devices that were present before a restart, so their IsPresent can be restored on the
        /// reloaded objects without firing Enter actions again.
        /// </summary>
        private List<Device> previousDevices;

        /// <summary>
        /// Gets the monitored devices.
        /// </summary>
        public ObservableCollection<Device> MonitoredDevices { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerWatcher"/> class.
        /// </summary>
        public TriggerWatcher(IRepository<Device> deviceRepository, IRepository<ActionBase> actionRepository, IRepository<Settings> settingsRepository, Validator validator)
        {
            this.deviceRepository = deviceRepository;
            this.actionRepository = actionRepository;
            this.settingsRepository = settingsRepository;
            this.validator = validator;

            // Runs before the timers exist; ResetSettings skips the null timers, and their
            // intervals are set from the loaded settings below.
            this.ResetSettings();

            if (Configuration.IsBluetoothAvailable)
            {
                this.bluetoothClient = new BluetoothClient();
            }

            if (Configuration.IsWiFiAvailable)
            {
                this.wlanClient = new NativeWifi.WlanClient();
            }

            this.MonitoredDevices = new ObservableCollection<Device>();
            this.previousDevices = new List<Device>();
            this.mainThreadDispatcher = Dispatcher.FromThread(Thread.CurrentThread);        
            this.bluetoothTimer = new DispatcherTimer();
            this.bluetoothTimer.Interval = TimeSpan.FromSeconds(settings.BluetoothScanInterval);
            this.bluetoothTimer.Tick += new EventHandler(this.bluetoothTimer_Tick);
                       
            this.usbTimer = new DispatcherTimer();
            // The USB interval is fixed at four seconds and is not taken from settings.
            this.usbTimer.Interval = TimeSpan.FromSeconds(4);
            this.usbTimer.Tick += new EventHandler(this.usbTimer_Tick);

            this.wifiTimer = new DispatcherTimer();
            this.wifiTimer.Interval = TimeSpan.FromSeconds(settings.WiFiScanInterval);
            this.wifiTimer.Tick += new EventHandler(this.wifiTimer_Tick);

            if (this.settings.SuppressInitialDetection)
            {
                this.usbFirstTime = true;
                this.bluetoothFirstTime = true;
                this.wlanFirstTime = true;
            }

            // Performs the first load and scan and starts all three timers.
            this.RestartService();
        }

        #region Dispose

        /// <summary>
        /// Releases this instance.
        /// </summary>
        public void Dispose()
        {
            this.bluetoothTimer.Stop();
            this.usbTimer.Stop();
            this.wifiTimer.Stop();

            this.bluetoothTimer.Tick -= this.bluetoothTimer_Tick;
            this.usbTimer.Tick -= this.usbTimer_Tick;
            this.wifiTimer.Tick -= this.wifiTimer_Tick;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TriggerWatcher"/> class.
        /// </summary>
        ~TriggerWatcher()
        {
            // The finalizer stops the timers and detaches the handlers through Dispose.
            this.Dispose();
        }

        #endregion

        #region Event handling

        private void bluetoothTimer_Tick(object sender, EventArgs e)
        {
            // Skips this tick while detection is suspended; for example, with SuspendDetection 30
            // and an action fired at 12:00:00, ticks before 12:00:30 queue nothing.
            if (this.bluetoothWaitUntil <= DateTime.Now)
            {
                ThreadPool.QueueUserWorkItem(this.BluetoothScan);
            }
        }

        private void usbTimer_Tick(object sender, EventArgs e)
        {
            // Runs synchronously on the dispatcher thread, so no marshalling is needed.
            this.UsbScan();         
        }

        private void wifiTimer_Tick(object sender, EventArgs e)
        {
            if (this.wifiWaitUntil <= DateTime.Now)
            {  
                ThreadPool.QueueUserWorkItem(this.WiFiScan);
            }
        }

        private bool CanExecute(Device device)
        {
            // First throws if Configuration.Triggers has no entry for the device type. Actions run
            // only when that trigger is enabled and the device is allowed.
            var trigger = Configuration.Triggers.First(x => x.TriggerType == device.DeviceType);

            return trigger.CanExecute && device.IsAllowed;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Restarts the service
        /// </summary>
        public void RestartService()
        {
            // Snapshot taken before MonitoredDevices is cleared, because the reload replaces the
            // device objects.
            this.previousDevices.Clear();
            foreach (Device dev in this.MonitoredDevices)
            {
                if (dev.IsPresent == true)
                {
                    previousDevices.Add(dev);
                }
            }

            this.bluetoothTimer.Stop();
            this.usbTimer.Stop();
            this.wifiTimer.Stop();

            this.MonitoredDevices.Clear();
            // The predicate matches every stored device.
            this.MonitoredDevices.AddRange(deviceRepository.Find(x => true));

            foreach (Device monitoredDevice in this.MonitoredDevices)
            {
                // Actions are grouped by ExecuteOn and then sorted by Order within each group.
                monitoredDevice.Actions.AddRange(actionRepository.Find(x => x.DeviceId == monitoredDevice.Id).OrderBy(x => x.ExecuteOn).ThenBy(x => x.Order));
            }

            foreach (Device item in MonitoredDevices)
            {
                // SingleOrDefault throws if two previous devices share an Id; a match marks the
                // reloaded device present, so the next scan runs no Enter action for it.
                var result = this.previousDevices.SingleOrDefault(x => x.Id == item.Id);

                if (result != null)
                {
                    item.IsPresent = true;
                }
            }

            // In the free edition only USB devices are set allowed, and other devices keep the
            // IsAllowed value they were loaded with; any other edition allows every device.
            if (Configuration.Editions.First(x => x.Name == Configuration.FreeEdition) == this.validator.Edition)
            {
                foreach (var device in MonitoredDevices)
                {
                    if (device.DeviceType == DeviceType.Usb)
                    {
                        device.IsAllowed = true;
                    }
                }
            }
            else
            {
                foreach (var device in MonitoredDevices)
                {
                    device.IsAllowed = true;
                }
            }

            // Bluetooth and Wi-Fi scans are queued to the pool because they can block; the USB
            // scan runs inline.
            ThreadPool.QueueUserWorkItem(this.BluetoothScan);
            this.bluetoothTimer.Start();

            this.UsbScan();
            this.usbTimer.Start();

            ThreadPool.QueueUserWorkItem(this.WiFiScan);
            this.wifiTimer.Start();
        }

        #endregion

        #region Private methods

        private void UsbScan()
        {           
            // The query is lazy, so the drive list is filtered again for each USB device in the
            // loop.
            var drives = DriveInfo.GetDrives().Where(x => x.DriveType == DriveType.Removable);
            
            DriveInfo usbDrive;

            foreach (Device device in MonitoredDevices.Where(dev => dev.DeviceType == DeviceType.Usb))
            {
                try
                {
                    // A drive is matched by its volume label. SingleOrDefault throws when two
                    // removable drives share a label, and VolumeLabel can throw for a drive that
                    // isn't ready; either way the catch treats the device as absent.
                    usbDrive = drives.SingleOrDefault(x => x.VolumeLabel == device.UniqueIdentifier);
                    this.DetectChangeAndExecute(usbDrive, device, this.usbFirstTime);
                }
                catch (Exception)
                {
                    this.DetectChangeAndExecute(null, device, this.usbFirstTime);
                }
            }

            // Cleared after the loop so every USB device gets its first silent pass.
            this.usbFirstTime = false;
        }


        private void BluetoothScan(object empty)
        {
            // The client is null when Bluetooth was unavailable at construction, so creation is
            // tried again on each scan.
            if (bluetoothClient == null)
            {
                try
                {
                    bluetoothClient = new BluetoothClient();
                }
                catch
                {
                    // If the client can't be created, all Bluetooth devices are treated as absent,
                    // which runs Leave actions for any that were present, and Bluetooth is marked
                    // unavailable.
                    mainThreadDispatcher.BeginInvoke((Action)(() =>
                    {
                        foreach (Device device in MonitoredDevices.Where(dev => dev.DeviceType == DeviceType.Bluetooth))
                        {
                            this.DetectChangeAndExecute(null, device, this.bluetoothFirstTime);
                        }

                        this.bluetoothFirstTime = false;
                    }));

                    Configuration.IsBluetoothAvailable = false;

                    return;
                }
            }

            // DiscoverDevices blocks this pool thread until discovery ends; the result is captured
            // by the closure below.
            var detectedDevices = bluetoothClient.DiscoverDevices();

            Configuration.IsBluetoothAvailable = true;

            mainThreadDispatcher.BeginInvoke((Action)(() =>
            {
                BluetoothDeviceInfo bluetoothInfo;

                foreach (Device device in MonitoredDevices.Where(dev => dev.DeviceType == DeviceType.Bluetooth))
                {
                    // A device is matched when its address string equals UniqueIdentifier;
                    // SingleOrDefault throws if the result holds that address twice.
                    bluetoothInfo = detectedDevices.SingleOrDefault(x => x.DeviceAddress.ToString() == device.UniqueIdentifier);
                    this.DetectChangeAndExecute(bluetoothInfo, device, this.bluetoothFirstTime);
                }

                this.bluetoothFirstTime = false;
            }));
        }

        private void WiFiScan(object empty)
        {
            // Takes the first interface whose state is anything but NotReady, or null when there
            // is no client.
            var wlanInterface = wlanClient == null ? null : wlanClient.Interfaces.FirstOrDefault(x => x.InterfaceState != NativeWifi.Wlan.WlanInterfaceState.NotReady);

            // No client or no ready interface means all Wi-Fi devices count as absent.
            if (wlanInterface == null)
            {
                // MonitoredDevices is read on the dispatcher thread, which owns it.
                if (mainThreadDispatcher.Invoke(() => this.MonitoredDevices.Where(x => x.DeviceType == DeviceType.WiFi).Count() > 0))
                {
                    mainThreadDispatcher.BeginInvoke((Action)(() =>
                    {
                        foreach (Device device in MonitoredDevices.Where(dev => dev.DeviceType == DeviceType.WiFi))
                        {
                            this.DetectChangeAndExecute(null, device, this.wlanFirstTime);
                        }
                    }));

                    // Wi-Fi is marked unavailable only when at least one Wi-Fi device is
                    // monitored.
                    Configuration.IsWiFiAvailable = false;
                }

                // Unlike the other paths, this flag is cleared on the pool thread.
                this.wlanFirstTime = false;
                return;
            }

            Configuration.IsWiFiAvailable = true;
            
            // The flag asks for networks that have hidden manual profiles too, so one SSID can
            // appear in more than one entry.
            var availableNetworks = wlanInterface.GetAvailableNetworkList(NativeWifi.Wlan.WlanGetAvailableNetworkFlags.IncludeAllManualHiddenProfiles);

            var filteredNetworks = new List<NativeWifi.Wlan.WlanAvailableNetwork>();
            // Keeps the first entry for each SSID string, so the SingleOrDefault below cannot meet
            // duplicates.
            foreach (var network in availableNetworks)
            {
                if (!filteredNetworks.Any(x => x.dot11Ssid.ToString() == network.dot11Ssid.ToString()))
                {
                    filteredNetworks.Add(network);
                }
            }

            mainThreadDispatcher.BeginInvoke((Action)(() =>
            {
                NativeWifi.Wlan.WlanAvailableNetwork network;
         
                foreach (Device device in MonitoredDevices.Where(dev => dev.DeviceType == DeviceType.WiFi))
                {
                    // WlanAvailableNetwork is a struct, so when no SSID matches, SingleOrDefault
                    // returns a default value whose SSIDLength is 0, and the check below treats
                    // the device as absent.
                    network = filteredNetworks.SingleOrDefault(x => x.dot11Ssid.ToString() == device.UniqueIdentifier);

                    if (network.dot11Ssid.SSIDLength == 0 || wlanInterface == null)
                    {
                        this.DetectChangeAndExecute(null, device, this.wlanFirstTime);
                    }
                    else
                    {
                        this.DetectChangeAndExecute(network, device, this.wlanFirstTime);
                    }
                }

                this.wlanFirstTime = false;
            }));
        }

        /// <summary>
        /// Only the null-ness of detectedDevice matters. Absent to present runs Enter actions and
        /// present to absent runs Leave actions, and no change does nothing. IsPresent is updated
        /// even when actions are skipped for a first pass or a disallowed device; for example, a
        /// detected device with IsPresent false on a first pass just becomes present.
        /// </summary>
        private void DetectChangeAndExecute(object detectedDevice, Device device, bool firstTime)
        {
            if (detectedDevice != null && device.IsPresent == false)
            {
                if (!firstTime)
                {
                    if (this.CanExecute(device))
                    {
                        device.ExecuteActions(ExecuteOn.Enter);

                        if (device.DeviceType == DeviceType.Bluetooth)
                        {
                            // After actions run, further Bluetooth scans pause for
                            // SuspendDetection seconds; USB scanning is never suspended.
                            bluetoothWaitUntil = DateTime.Now.AddSeconds(settings.SuspendDetection);
                        }
                        else if (device.DeviceType == DeviceType.WiFi)
                        {
                            wifiWaitUntil = DateTime.Now.AddSeconds(settings.SuspendDetection);
                        }
                    }
                }

                device.IsPresent = true;
            }
            else if (detectedDevice == null && device.IsPresent == true)
            {
                if (!firstTime)
                {
                    if (this.CanExecute(device))
                    {
                        // Same as the Enter branch, but for the Leave actions.
                        device.ExecuteActions(ExecuteOn.Leave);

                        if (device.DeviceType == DeviceType.Bluetooth)
                        {
                            bluetoothWaitUntil = DateTime.Now.AddSeconds(settings.SuspendDetection);
                        }
                        else if (device.DeviceType == DeviceType.WiFi)
                        {
                            wifiWaitUntil = DateTime.Now.AddSeconds(settings.SuspendDetection);
                        }
                    }
                }

                device.IsPresent = false;
            }
        }
        #endregion

        public void ResetSettings()
        {
            // Takes the stored settings record with a positive Id; if the lookup gives null,
            // defaults built by Settings(true) are used.
            settings = settingsRepository.Single(x => x.Id > 0);

            if (settings == null)
            {
                settings = new Settings(true);
            }

            // Null during the constructor's call; later calls change the interval of timers that
            // may already be running.
            if (bluetoothTimer != null)
            {
                bluetoothTimer.Interval = TimeSpan.FromSeconds(settings.BluetoothScanInterval); 
            }

            if (wifiTimer != null)
            {
                wifiTimer.Interval = TimeSpan.FromSeconds(settings.WiFiScanInterval);
            }
        }
    }
}

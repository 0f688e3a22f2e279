using System;
using System.IO;
using System.Linq;
using System.Windows;

using BluetoothProximity.Actions;
using BluetoothProximity.Devices;
using BluetoothProximity.Repository;
using BluetoothProximity.Services;
using BluetoothProximity.Validation;
using BluetoothProximity.Views;

namespace BluetoothProximity
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private TriggerWatcher triggerWatcher;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The store lives in the user's application data folder.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BluetoothProximity");
            var settingsRepository = new Repository<Settings>(folder);

            // The licence agreement is shown until it is accepted once; accepting stores the
            // default settings.
            Configuration.IsFirstTime = settingsRepository.Single(x => x.Id > 0) == null;

            if (Configuration.IsFirstTime)
            {
                if (new LicenseAgreementForm().ShowDialog() != true)
                {
                    this.Shutdown();
                    return;
                }

                settingsRepository.Add(new Settings(true));
            }

            // The USB trigger can always run; the others follow their radios.
            Configuration.Triggers.First(x => x.TriggerType == DeviceType.Usb).CanExecute = true;
            Configuration.DeviceAvailabilityChanged += this.Configuration_DeviceAvailabilityChanged;
            this.Configuration_DeviceAvailabilityChanged(null, new DeviceAvailabilityEventArgs { Bluetooth = true, WiFi = true });

            var validator = new Validator(new Repository<Registration>(folder));
            this.triggerWatcher = new TriggerWatcher(new Repository<Device>(folder), new Repository<ActionBase>(folder), settingsRepository, validator);

            var settingsWindow = new SettingsWindow(new SettingsViewModel(settingsRepository, this.triggerWatcher));
            var registerWindow = new RegisterWindow(new RegisterWindowViewModel(validator, new MessageBoxNotifyService()));

            // The settings and register windows only hide, so closing the main window ends the
            // program.
            var mainWindow = new MainWindow(this.triggerWatcher, settingsWindow, registerWindow);
            mainWindow.Closed += (s, args) =>
            {
                this.triggerWatcher.Dispose();
                this.Shutdown();
            };

            mainWindow.Show();
        }

        /// <summary>
        /// The args only mark which radio changed; the value is read back from Configuration.
        /// </summary>
        private void Configuration_DeviceAvailabilityChanged(object sender, DeviceAvailabilityEventArgs e)
        {
            if (e.Bluetooth)
            {
                Configuration.Triggers.First(x => x.TriggerType == DeviceType.Bluetooth).CanExecute = Configuration.IsBluetoothAvailable;
            }

            if (e.WiFi)
            {
                Configuration.Triggers.First(x => x.TriggerType == DeviceType.WiFi).CanExecute = Configuration.IsWiFiAvailable;
            }
        }
    }
}

using BluetoothProximity.Repository;
using BluetoothProximity.Services;

namespace BluetoothProximity.Views
{
    /// <summary>
    /// Holds the settings that the settings window edits; Save stores them and applies them to the
    /// watcher, Cancel reads them back from the store.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        private IRepository<Settings> settingsRepository;
        private TriggerWatcher triggerWatcher;
        private Settings settings;

        public Settings Settings
        {
            get { return settings; }
            private set
            {
                settings = value;

                FirePropertyChanged(() => Settings);
            }
        }

        public SettingsViewModel(IRepository<Settings> settingsRepository, TriggerWatcher triggerWatcher)
        {
            this.settingsRepository = settingsRepository;
            this.triggerWatcher = triggerWatcher;

            this.Cancel();
        }

        public void Save()
        {
            if (this.Settings.Id == 0)
            {
                this.settingsRepository.Add(this.Settings);
            }
            else
            {
                this.settingsRepository.Update(this.Settings);
            }

            this.triggerWatcher.ResetSettings();
        }

        /// <summary>
        /// Drops the edits; the stored settings, or the defaults where none are stored, replace them.
        /// </summary>
        public void Cancel()
        {
            this.Settings = this.settingsRepository.Single(x => x.Id > 0) ?? new Settings(true);
        }
    }
}

/*
 * Shows the watcher's state and opens the settings and register windows it is handed. It keeps
 * only the references to those two windows and makes no new ones.
 */
using System.Windows;

using BluetoothProximity.Services;
using BluetoothProximity.Views;

namespace BluetoothProximity
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private SettingsWindow settingsWindow;
        private RegisterWindow registerWindow;

        public MainWindow(TriggerWatcher triggerWatcher, SettingsWindow settingsWindow, RegisterWindow registerWindow)
        {
            InitializeComponent();

            this.settingsWindow = settingsWindow;
            this.registerWindow = registerWindow;
            // Bindings in the window's markup resolve against the watcher, so they show its
            // properties directly.
            this.DataContext = triggerWatcher;
            this.Title = "BluetoothProximity " + new AssemblyInfo().Version;
        }

        private void settingsButton_Click(object sender, RoutedEventArgs e)
        {
            // The same instance is shown on each click, so it keeps whatever was entered in it
            // before.
            this.settingsWindow.Show();
        }

        private void registerButton_Click(object sender, RoutedEventArgs e)
        {
            this.registerWindow.Show();
        }
    }
}

/*
 * Hosts the settings form bound to the given view model. The window is hidden rather than closed,
 * so the same instance can be shown again, after Save or Cancel.
 */
using System.Windows;

namespace BluetoothProximity.Views
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        private SettingsViewModel viewModel;
        public SettingsWindow(SettingsViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            // Cancelling the close keeps the window reusable, and Cancel drops unsaved edits
            // first.
            Closing += (s, e) =>
            {
                viewModel.Cancel();
                e.Cancel = true;
                Hide();
            };
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Cancel();
            Hide();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Save();
            Hide();
        }
    }
}

/*
 * Registration dialog bound to a RegisterWindowViewModel. It hides instead of closing, so the same
 * instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BluetoothProximity.Views
{
    /// <summary>
    /// Interaction logic for RegisterWindow.xaml
    /// </summary>
    public partial class RegisterWindow : Window
    {
        private RegisterWindowViewModel viewModel;

        public RegisterWindow(RegisterWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
            // DataContext is set before InitializeComponent so bindings have their source when the
            // XAML loads.
            this.DataContext = viewModel;

            InitializeComponent();

            Closing += (s, e) =>
            {
                // Cancelling the close keeps the window instance alive; Hide only makes it
                // invisible.
                e.Cancel = true;
                Hide();
            };

            Loaded += (s, e) =>
            {
                textBox3.Focus();
            };

            KeyUp += (s, e) =>
            {
                // Enter calls Register but ignores its result, so the window stays open either
                // way, unlike button2.
                if(e.Key == Key.Enter)
                {
                    viewModel.Register();
                }
            };
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // The window hides only when Register returns true; on failure it stays open.
            if (viewModel.Register())
            {
                Hide();
            }
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}

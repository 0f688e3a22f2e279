/*
 * Shows the license text read from eula.txt and reports whether the user accepted it through
 * DialogResult.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace BluetoothProximity.Views
{
    /// <summary>
    /// Interaction logic for LicenseAgreementForm.xaml
    /// </summary>
    public partial class LicenseAgreementForm : Window
    {
        public LicenseAgreementForm()
        {
            InitializeComponent();

            // The path is relative to the process working directory, and a missing file throws
            // here, failing the constructor.
            StreamReader sr = new StreamReader("eula.txt");

            string eulaText = sr.ReadToEnd();

            textBox1.Text = eulaText;

            sr.Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and returns true to the
            // caller.
            DialogResult = true;
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}

using System.Windows;

namespace BluetoothProximity.Services
{
    /// <summary>
    /// Shows each notification in a message box.
    /// </summary>
    public class MessageBoxNotifyService : INotifyService
    {
        public void Notify(string title, string message)
        {
            MessageBox.Show(message, title);
        }
    }
}

namespace BluetoothProximity
{
    /// <summary>
    /// The stored settings; intervals and the suspension are in seconds.
    /// </summary>
    public class Settings
    {
        public long Id { get; set; }
        public int BluetoothScanInterval { get; set; }
        public int WiFiScanInterval { get; set; }
        public int SuspendDetection { get; set; }
        public bool SuppressInitialDetection { get; set; }

        /// <summary>
        /// Parameterless constructor used when rows are read back from the store.
        /// </summary>
        public Settings()
        {
        }

        public Settings(bool useDefaults)
        {
            if (useDefaults)
            {
                this.BluetoothScanInterval = 10;
                this.WiFiScanInterval = 10;
                this.SuspendDetection = 30;
                this.SuppressInitialDetection = true;
            }
        }
    }
}

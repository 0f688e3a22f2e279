using System;
using System.IO;

namespace BluetoothProximity.Tests
{
    /// <summary>
    /// A new folder for one test's store, deleted after the test.
    /// </summary>
    public class TemporaryFolder : IDisposable
    {
        public string Path { get; private set; }

        public TemporaryFolder()
        {
            this.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(this.Path);
        }

        public void Dispose()
        {
            Directory.Delete(this.Path, true);
        }
    }
}

/*
 * Checks the XML store's round trip. Ids are given from 1 in the order items are added. Fields are
 * read back by a new repository on the same folder. Single on an empty store gives null.
 */
using System.Linq;

using BluetoothProximity.Devices;
using BluetoothProximity.Repository;
using Xunit;

namespace BluetoothProximity.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void AddedDevicesGetIdsAndAreReadBackWithoutTheirRuntimeState()
        {
            using (var folder = new TemporaryFolder())
            {
                var repository = new Repository<Device>(folder.Path);
                // IsPresent is set here and expected false after the read back, so the test relies
                // on it not being written to the file.
                repository.Add(new Device("Stick", "BACKUP") { DeviceType = DeviceType.Usb, IsPresent = true });
                repository.Add(new Device("Phone", "00:11:22:33:44:55") { DeviceType = DeviceType.Bluetooth });

                // A separate instance shows that the values come from the shared file.
                var devices = new Repository<Device>(folder.Path).Find(x => true).ToList();

                Assert.Equal(new long[] { 1, 2 }, devices.Select(x => x.Id));
                Assert.Equal(new[] { "Stick", "Phone" }, devices.Select(x => x.Name));
                Assert.Equal(new[] { "BACKUP", "00:11:22:33:44:55" }, devices.Select(x => x.UniqueIdentifier));
                Assert.Equal(DeviceType.Usb, devices[0].DeviceType);
                Assert.Equal(DeviceType.Bluetooth, devices[1].DeviceType);
                Assert.All(devices, x => Assert.False(x.IsPresent));
            }
        }

        [Fact]
        public void SingleGivesNullOnAnEmptyStoreAndAnUpdateIsReadBack()
        {
            using (var folder = new TemporaryFolder())
            {
                var repository = new Repository<Settings>(folder.Path);
                Assert.Null(repository.Single(x => x.Id > 0));

                var settings = new Settings(true);
                repository.Add(settings);
                // Update finds the stored row by the Id that Add wrote into this same object, here
                // 1, so this change replaces that row.
                settings.WiFiScanInterval = 45;
                repository.Update(settings);

                Assert.Equal(45, new Repository<Settings>(folder.Path).Single(x => x.Id > 0).WiFiScanInterval);
            }
        }
    }
}

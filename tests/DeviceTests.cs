/*
 * Checks that a device runs only the actions stored for the event it is given. Two shell actions,
 * each creating its own marker file, are stored for one device, Leave first. After an Enter event,
 * only the Enter marker may appear.
 */
using System.IO;
using System.Linq;
using System.Threading;

using BluetoothProximity.Actions;
using BluetoothProximity.Devices;
using BluetoothProximity.ExtensionMethods;
using BluetoothProximity.Repository;
using Xunit;

namespace BluetoothProximity.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void ExecuteActionsRunsOnlyTheActionsOfThatEvent()
        {
            using (var folder = new TemporaryFolder())
            {
                string enterFile = Path.Combine(folder.Path, "entered");
                string leaveFile = Path.Combine(folder.Path, "left");

                new Repository<Device>(folder.Path).Add(new Device("Stick", "BACKUP"));
                var actionRepository = new Repository<ActionBase>(folder.Path);
                // The first device added to an empty store gets Id 1, which these DeviceIds point
                // to. The actions need a Unix shell.
                actionRepository.Add(new RunProgramAction { DeviceId = 1, ExecuteOn = ExecuteOn.Leave, Path = "/bin/sh", Arguments = "-c \"touch '" + leaveFile + "'\"" });
                actionRepository.Add(new RunProgramAction { DeviceId = 1, ExecuteOn = ExecuteOn.Enter, Path = "/bin/sh", Arguments = "-c \"touch '" + enterFile + "'\"" });

                // Loaded as the watcher loads a device and its actions.
                Device device = new Repository<Device>(folder.Path).Single(x => x.Id == 1);
                device.Actions.AddRange(new Repository<ActionBase>(folder.Path).Find(x => x.DeviceId == device.Id).OrderBy(x => x.ExecuteOn).ThenBy(x => x.Order));

                device.ExecuteActions(ExecuteOn.Enter);

                // The program starts without being waited for, so the test polls up to 100 times
                // at 100 ms, about ten seconds.
                for (int i = 0; i < 100 && !File.Exists(enterFile); i++)
                {
                    Thread.Sleep(100);
                }

                Assert.True(File.Exists(enterFile));
                // The extra half second gives a wrongly started Leave action time to create its
                // file before the check.
                Thread.Sleep(500);
                Assert.False(File.Exists(leaveFile));
            }
        }
    }
}

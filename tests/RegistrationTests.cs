/*
 * Checks the trial period and the registration dialog's refusals. Each case uses a fresh store in
 * its own temporary folder.
 */
using System;
using System.Collections.Generic;

using BluetoothProximity.Repository;
using BluetoothProximity.Services;
using BluetoothProximity.Validation;
using BluetoothProximity.Views;
using Xunit;

namespace BluetoothProximity.Tests
{
    public class RegistrationTests
    {
        private class RecordingNotifyService : INotifyService
        {
            public List<string> Messages = new List<string>();

            public void Notify(string title, string message)
            {
                this.Messages.Add(message);
            }
        }

        [Fact]
        public void TheTrialRunsThirtyDaysFromTheFirstStartThenTheFreeEditionFollows()
        {
            using (var folder = new TemporaryFolder())
            {
                // An empty store makes the Validator record the first start as now, so the trial
                // edition is in force.
                Assert.Equal(Configuration.TrialEdition, new Validator(new Repository<Registration>(folder.Path)).Edition.Name);
            }

            using (var folder = new TemporaryFolder())
            {
                // A first start 31 days back is past the 30-day trial. With no serial stored, the
                // free edition follows; the test expects it to be the second entry of
                // Configuration.Editions, the same instance.
                new Repository<Registration>(folder.Path).Add(new Registration { FirstStart = DateTime.Now.AddDays(-31) });

                Assert.Same(Configuration.Editions[1], new Validator(new Repository<Registration>(folder.Path)).Edition);
            }
        }

        [Fact]
        public void RegisterRefusesABlankNameAndAWrongSerial()
        {
            using (var folder = new TemporaryFolder())
            {
                var validator = new Validator(new Repository<Registration>(folder.Path));
                var notifyService = new RecordingNotifyService();
                // The serial has the 12 characters that the Validator compares, but the test
                // expects it not to match this user id.
                var viewModel = new RegisterWindowViewModel(validator, notifyService) { UserId = "user@example.com", Serial = "0123456789AB" };

                Assert.False(viewModel.Register());
                // With no name set, the test expects the name message first, so the serial is not
                // reported yet.
                Assert.StartsWith("Please enter your name", notifyService.Messages[0]);

                viewModel.Fullname = "A User";

                Assert.False(viewModel.Register());
                Assert.StartsWith("E-mail address and serial key do not match.", notifyService.Messages[1]);
                // The test expects a refused serial to leave the edition at trial.
                Assert.Equal(Configuration.TrialEdition, validator.Edition.Name);
            }
        }
    }
}

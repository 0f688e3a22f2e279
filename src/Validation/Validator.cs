using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using BluetoothProximity.Repository;

namespace BluetoothProximity.Validation
{
    /// <summary>
    /// Tells the edition in force from the stored registration and checks serial keys.
    /// </summary>
    public class Validator
    {
        #region Private members

        private const int TrialDays = 30;
        private const int SerialLength = 12;

        private IRepository<Registration> registrationRepository;

        #endregion Private members

        #region Public properties

        /// <summary>
        /// Always one of Configuration.Editions: the full edition for a stored registration whose
        /// serial passes the check, else the trial edition for 30 days from the first start, else
        /// the free edition.
        /// </summary>
        public Edition Edition
        {
            get
            {
                Registration registration = this.GetRegistration();

                if (registration.UserId != null && registration.Serial != null && this.CheckUserSerial(registration.UserId, registration.Serial, SerialLength))
                {
                    return Configuration.Editions.First(x => x.Name == Configuration.FullEdition);
                }

                if (DateTime.Now < registration.FirstStart.AddDays(TrialDays))
                {
                    return Configuration.Editions.First(x => x.Name == Configuration.TrialEdition);
                }

                return Configuration.Editions.First(x => x.Name == Configuration.FreeEdition);
            }
        }

        #endregion Public properties

        #region Constructors

        public Validator(IRepository<Registration> registrationRepository)
        {
            this.registrationRepository = registrationRepository;
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// True when the serial is the first characters, as many as length gives, of the SHA-1 hash
        /// in upper-case hex of the lower-cased user id followed by the full edition's product id.
        /// </summary>
        public bool CheckUserSerial(string userId, string serial, int length)
        {
            string productId = Configuration.Editions.First(x => x.Name == Configuration.FullEdition).ProductId;

            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(userId.ToLowerInvariant() + productId));

                return serial == BitConverter.ToString(hash).Replace("-", "").Substring(0, length);
            }
        }

        public void Register(string userId, string serial, string fullname)
        {
            Registration registration = this.GetRegistration();

            registration.UserId = userId;
            registration.Serial = serial;
            registration.Fullname = fullname;

            this.registrationRepository.Update(registration);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Reads the stored registration; the first time, it stores one that records the first start.
        /// </summary>
        private Registration GetRegistration()
        {
            Registration registration = this.registrationRepository.Single(x => x.Id > 0);

            if (registration == null)
            {
                registration = new Registration { FirstStart = DateTime.Now };
                this.registrationRepository.Add(registration);
            }

            return registration;
        }

        #endregion Private methods
    }
}

using System;

namespace BluetoothProximity.Validation
{
    /// <summary>
    /// The stored registration and the date of the first start, from which the trial runs.
    /// </summary>
    public class Registration
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        public string Serial { get; set; }
        public string Fullname { get; set; }
        public DateTime FirstStart { get; set; }
    }
}

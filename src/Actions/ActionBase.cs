using System.Xml.Serialization;

namespace BluetoothProximity.Actions
{
    /// <summary>
    /// An action of a device; the store writes and reads back each row as its own subclass.
    /// </summary>
    [XmlInclude(typeof(RunProgramAction))]
    public abstract class ActionBase : EntityBase
    {
        public long Id { get; set; }
        public long DeviceId { get; set; }
        public ExecuteOn ExecuteOn { get; set; }
        public int Order { get; set; }

        public abstract void Execute();
    }
}

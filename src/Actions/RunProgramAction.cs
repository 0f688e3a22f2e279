using System.Diagnostics;

namespace BluetoothProximity.Actions
{
    /// <summary>
    /// Starts a program, or opens a file with the program it belongs to.
    /// </summary>
    public class RunProgramAction : ActionBase
    {
        public string Path { get; set; }
        public string Arguments { get; set; }

        public override void Execute()
        {
            Process.Start(this.Path, this.Arguments);
        }
    }
}

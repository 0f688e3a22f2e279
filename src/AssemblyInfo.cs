using System;

using System.Reflection;

namespace BluetoothProximity
{
    public class AssemblyInfo
    {
        private AssemblyName assemblyName;

        public System.Version Version
        {
            get
            {
                return this.assemblyName.Version;
            }
        }

        public AssemblyInfo()
        {
            this.assemblyName = Assembly.GetExecutingAssembly().GetName();
        }
    }
}

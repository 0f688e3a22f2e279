// Stand-in for ManagedWifi (NativeWifi), which no package registry serves: the members the program
// calls, for a machine whose WLAN service runs but has no wireless adapter, so Interfaces is empty.
using System.Text;

namespace NativeWifi
{
    public class WlanClient
    {
        public WlanInterface[] Interfaces
        {
            get { return new WlanInterface[0]; }
        }

        public class WlanInterface
        {
            public Wlan.WlanInterfaceState InterfaceState { get; private set; }

            public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(Wlan.WlanGetAvailableNetworkFlags flags)
            {
                return new Wlan.WlanAvailableNetwork[0];
            }
        }
    }

    public static class Wlan
    {
        public enum WlanInterfaceState
        {
            NotReady
        }

        public enum WlanGetAvailableNetworkFlags
        {
            IncludeAllManualHiddenProfiles
        }

        public struct Dot11Ssid
        {
            public uint SSIDLength;
            public byte[] SSID;

            /// <summary>
            /// The SSID as text.
            /// </summary>
            public override string ToString()
            {
                return Encoding.ASCII.GetString(this.SSID, 0, (int)this.SSIDLength);
            }
        }

        public struct WlanAvailableNetwork
        {
            public Dot11Ssid dot11Ssid;
        }
    }
}

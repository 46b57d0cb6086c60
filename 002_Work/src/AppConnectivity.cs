using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace Work
{
    /// <summary>
    /// Keeps the connection state in SessionManager current: online or not, the active profiles
    /// and the header image that shows them.
    /// </summary>
    public class AppConnectivity
    {
        public enum NetworkConnectionProfile
        {
            WiFi,
            Ethernet,
            Other
        }

        public static void Initialize()
        {
            // WPF has no Essentials connectivity: the server's reachability decides.
            if (WPFControl.IsWPF)
            {
                Update(WPFControl.CheckConnectivity(), new List<ConnectionProfile> { ConnectionProfile.Ethernet });
                return;
            }
            Connectivity.ConnectivityChanged += (sender, e) => Update(e.NetworkAccess == NetworkAccess.Internet, e.ConnectionProfiles.ToList());
            Update(Connectivity.NetworkAccess == NetworkAccess.Internet, Connectivity.ConnectionProfiles.ToList());
        }

        /// <summary>
        /// Without any profile (offline) the last known one stays, shown in its offline image.
        /// </summary>
        private static void Update(bool isConnected, List<ConnectionProfile> profiles)
        {
            var session = SessionManager.Instance;
            session.IsConnected = isConnected;
            session.ConnectivityProfile = string.Join(",", profiles);
            if (profiles.Count > 0)
            {
                session.CurrentNetworkAccess = profiles.Contains(ConnectionProfile.WiFi) ? NetworkConnectionProfile.WiFi
                    : profiles.Contains(ConnectionProfile.Ethernet) ? NetworkConnectionProfile.Ethernet
                    : NetworkConnectionProfile.Other;
            }
            var image = session.CurrentNetworkAccess == NetworkConnectionProfile.WiFi ? "wifi"
                : session.CurrentNetworkAccess == NetworkConnectionProfile.Ethernet ? "link"
                : "computing_cloud";
            session.CurrentNetworkAccessImage = isConnected ? image + ".png" : image + "_offline.png";
            session.CurrentNetworkAccessColor = isConnected ? "Green" : "Red";
        }
    }
}

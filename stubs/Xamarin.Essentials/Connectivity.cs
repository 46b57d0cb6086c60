// Stand-in for Xamarin.Essentials Connectivity (the phone's network state): the machine's
// network interfaces, behind a switch that the start's `network on|off` command flips.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> profiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = profiles;
        }

        public NetworkAccess NetworkAccess { get; }
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    }

    public static class Connectivity
    {
        static volatile bool _on = true;

        /// <summary>
        /// Raised here only by SetNetworkOn, not when the machine's interfaces change, whereas the
        /// real event follows the device's network changes.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Internet whenever the switch is on, even with no interface up, whereas the real property
        /// reports the device's actual connection.
        /// </summary>
        public static NetworkAccess NetworkAccess => _on ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get
            {
                if (!_on) return new ConnectionProfile[0];
                var profiles = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up
                        && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .Select(n => ProfileOf(n.NetworkInterfaceType))
                    .ToList();
                return profiles.Count > 0 ? profiles : new List<ConnectionProfile> { ConnectionProfile.Unknown };
            }
        }

        // Driver: turns the network on or off and tells the app on the main thread if it changed.
        public static void SetNetworkOn(bool on)
        {
            if (_on == on) return;
            _on = on;
            var args = new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles.ToList());
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(null, args));
        }

        static ConnectionProfile ProfileOf(NetworkInterfaceType type)
        {
            switch (type)
            {
                case NetworkInterfaceType.Wireless80211:
                    return ConnectionProfile.WiFi;
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.GigabitEthernet:
                    return ConnectionProfile.Ethernet;
                default:
                    return ConnectionProfile.Unknown;
            }
        }
    }
}

// Stand-in for the outside Network.Dns / Network.ZeroConf / Network.Bonjour libraries (DNS-SD/mDNS
// advertising, no registry serves them). The endpoint lookup reads this machine's real IPv4 addresses.
// Multicast may not leave this machine, so a Bonjour advert is published and withdrawn in memory only.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Network.Dns
{
    public class EndPoint
    {
        public string DomainName { get; set; }
        public int Port { get; set; }
        public IList<IPAddress> Addresses { get; set; }
    }
}

namespace Network.ZeroConf
{
    public static class ResolverHelper
    {
        /// <summary>This host's name and the IPv4 addresses of its network interfaces that are up, loopback excepted.</summary>
        public static Network.Dns.EndPoint GetEndPoint()
        {
            List<IPAddress> addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))
                .ToList();
            return new Network.Dns.EndPoint() { DomainName = System.Net.Dns.GetHostName(), Addresses = addresses };
        }
    }
}

namespace Network.Bonjour
{
    public class Service
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public IList<Network.Dns.EndPoint> Addresses { get; } = new List<Network.Dns.EndPoint>();
        public string Protocol { get; set; }
        public string Name { get; set; }
        public string HostName { get; set; }
        public bool IsPublished { get; private set; }

        /// <summary>TXT record pairs.</summary>
        public string this[string key]
        {
            get { return properties.TryGetValue(key, out string value) ? value : null; }
            set { properties[key] = value; }
        }

        public void AddAddress(Network.Dns.EndPoint endPoint)
        {
            Addresses.Add(endPoint);
        }

        public void Publish()
        {
            IsPublished = true;
        }

        public void Stop()
        {
            IsPublished = false;
        }
    }
}

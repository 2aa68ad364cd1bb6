/*
 * Reports one IP address for the device through the Xamarin.Forms dependency service by resolving
 * the device's own host name with DNS and taking the first address returned.
 */
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;
using System.Net;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices.IPAddressAndroid))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices
{
    public class IPAddressAndroid : IIPAddressDependencyService
    {
        public string GetIPAddress()
        {
            IPAddress[] addresses = Dns.GetHostAddresses(Dns.GetHostName());
            // Only the first entry is used, and it may be IPv4 or IPv6 depending on resolver
            // order. Null means nothing resolved, while a resolution failure throws from Dns
            // instead.
            if (addresses != null && addresses.Length > 0 && addresses[0] != null)
            {
                return addresses[0].ToString();
            }

            return null;
        }
    }
}

/*
 * Platform contract returning the device's IP address as a string.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices
{
    public interface IIPAddressDependencyService
    {
        string GetIPAddress();
    }
}

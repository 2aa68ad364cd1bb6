/*
 * Platform contract exposing one read-only Version string to shared code.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IAppInfo
    {
        string Version { get; }
    }
}

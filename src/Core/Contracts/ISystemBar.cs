/*
 * Platform contract that shows or hides the system bar on request.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface ISystemBar
    {
        void ShowSystemBar(bool show);
    }
}

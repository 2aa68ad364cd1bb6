/*
 * Platform contract reporting one flag, AnimationIsSupport, about animation support.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IGpu
    {
        bool AnimationIsSupport { get; }
    }
}

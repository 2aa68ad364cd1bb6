/*
 * Platform contract for calls and mail; SuccessAction reports a boolean outcome to subscribers.
 */
using System;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IContact
    {
        event Action<bool> SuccessAction;

        void MakeCall(string phone);

        void SendMailito(string mail);

        void SendMailito(string mail, string subject);
    }
}

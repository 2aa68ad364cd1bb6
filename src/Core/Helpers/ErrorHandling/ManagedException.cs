using System;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling
{
    /// <summary>
    /// An expected failure whose message can be shown to the user.
    /// </summary>
    public class ManagedException : Exception
    {
        public ManagedException(string message) : base(message)
        {
        }
    }
}

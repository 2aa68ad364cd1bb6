/*
 * REST request with an optional UserIdentifier, sent under the name userIdentifier through
 * RestParameter.
 */
using OBRIVIK.MOB.COM.Rest.Abstractions;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Request
{
    public class ExpenseGetProfilePictureRequest : ExpenseRestRequest
    {
        [RestParameter("userIdentifier")]
        public int? UserIdentifier { get; set; }
    }
}

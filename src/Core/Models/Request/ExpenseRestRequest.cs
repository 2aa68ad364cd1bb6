using OBRIVIK.MOB.COM.Rest;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Request
{
    /// <summary>
    /// Base of the app's requests to its REST service.
    /// </summary>
    public class ExpenseRestRequest : RestRequest
    {
    }
}

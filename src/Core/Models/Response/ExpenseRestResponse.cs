namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response
{
    /// <summary>
    /// Base of the app's responses: Meta holds the HTTP status, FileBytes a body that is not JSON.
    /// </summary>
    public class ExpenseRestResponse
    {
        public Meta Meta { get; set; }

        public byte[] FileBytes { get; set; }
    }
}

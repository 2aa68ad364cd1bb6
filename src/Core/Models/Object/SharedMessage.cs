namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object
{
    /// <summary>
    /// A mail to share: address, subject and body.
    /// </summary>
    public class SharedMessage
    {
        public string Mail { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }
}

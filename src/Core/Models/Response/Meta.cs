/*
 * Status code holder; IsSuccess is true for codes 200 through 299 only.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response
{
    public class Meta
    {
        public int Code { get; set; }

        public bool IsSuccess() => Code >= 200 && Code < 300;
    }
}

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object
{
    /// <summary>
    /// Pending menu items; the menu icon shows a badge while Count is above 0.
    /// </summary>
    public class BadgeUpdateDto
    {
        public int Count { get; set; }
    }
}

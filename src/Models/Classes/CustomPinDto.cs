using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using Xamarin.Forms.Maps;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes
{
    /// <summary>
    /// A map pin with its kind; Identifier holds the id of the marker drawn for it.
    /// </summary>
    public class CustomPinDto
    {
        public Pin Pin { get; set; }

        public TypeOfPin Type { get; set; }

        public string Identifier { get; set; }
    }
}

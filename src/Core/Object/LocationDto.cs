/*
 * Plain latitude/longitude pair of doubles, both defaulting to zero.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Object
{
    public class LocationDto
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

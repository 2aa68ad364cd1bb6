namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Object
{
    /// <summary>
    /// The visible map region: its centre and the distance in metres from it to the west edge.
    /// </summary>
    public class RegionDto
    {
        public LocationDto Location { get; set; }

        public double Distance { get; set; }
    }
}

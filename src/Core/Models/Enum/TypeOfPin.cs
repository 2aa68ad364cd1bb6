/*
 * Two pin kinds, Stand (value 0) and Point (value 1).
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum
{
    public enum TypeOfPin
    {
        Stand,
        Point
    }
}

using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// A frame whose content is clipped to its rounded corners.
    /// </summary>
    public class FloatingBorder : Frame
    {
    }
}

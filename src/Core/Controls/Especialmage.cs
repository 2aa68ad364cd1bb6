using System;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls
{
    /// <summary>
    /// An image that tells a long press (true) from a short tap (false).
    /// </summary>
    public class Especialmage : Image
    {
        public Action<bool> EventChange { get; set; }
    }
}

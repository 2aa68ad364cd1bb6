/*
 * A single shared popup that shows one resource message. The private constructor forces callers
 * through Instance, which creates the popup on first access. ClosePopUp removes it only when it is
 * on the Rg.Plugins popup stack, so calling it while the popup is not shown does nothing.
 */
using System.Linq;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views.PopUps
{
    /// <summary>
    /// Warns that the session is about to expire.
    /// </summary>
    public class InactivityPopUp : PopupPage
    {
        static InactivityPopUp instance;

        InactivityPopUp()
        {
            Content = new Label { Text = AppResources.InactivityMessage };
        }

        public static InactivityPopUp Instance => instance ??= new InactivityPopUp();

        public void ClosePopUp()
        {
            if (PopupNavigation.Instance.PopupStack.Contains(this))
            {
                // The removal task is not awaited, so ClosePopUp returns before the page has left
                // the stack.
                PopupNavigation.Instance.RemovePageAsync(this);
            }
        }
    }
}

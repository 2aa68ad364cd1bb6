/*
 * A single shared terms popup with one resource message. The private constructor forces callers
 * through Instance, which is created on first access. IsTyCPopUpActive becomes true once the page
 * appears. ClosePopUp removes the page only when it is on the Rg.Plugins popup stack and does not
 * await the removal.
 */
using System.Linq;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views.PopUps
{
    /// <summary>
    /// Asks the user to accept the terms and conditions.
    /// </summary>
    public class TyCAcceptationPopUp : PopupPage
    {
        static TyCAcceptationPopUp instance;

        TyCAcceptationPopUp()
        {
            Content = new Label { Text = AppResources.TyCMessage };
        }

        public static TyCAcceptationPopUp Instance => instance ??= new TyCAcceptationPopUp();

        public bool IsTyCPopUpActive { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Nothing in this class sets the flag back to false, and ClosePopUp leaves it true.
            IsTyCPopUpActive = true;
        }

        public void ClosePopUp()
        {
            if (PopupNavigation.Instance.PopupStack.Contains(this))
            {
                PopupNavigation.Instance.RemovePageAsync(this);
            }
        }
    }
}

/*
 * ContentPage with no content; its title is read from AppResources.HomeTitle at construction.
 */
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views
{
    public class HomePage : ContentPage
    {
        public HomePage()
        {
            Title = AppResources.HomeTitle;
        }
    }
}

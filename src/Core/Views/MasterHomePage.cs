using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views
{
    /// <summary>
    /// The root page: the menu, and the navigation stack that starts at HomePage.
    /// </summary>
    public class MasterHomePage : MasterDetailPage
    {
        public MasterHomePage()
        {
            Master = new ContentPage { Title = AppResources.MenuTitle };
            Detail = new NavigationPage(new HomePage());
        }
    }
}

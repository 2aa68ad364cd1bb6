/*
 * Starts the host and checks the page tree it builds, and that the current-activity plugin points
 * at the host's activity.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsMasterHomePageWithHomePageOnTop()
        {
            Launcher.Host.Start();

            var root = Assert.IsType<MasterHomePage>(Application.Current.MainPage);
            // Detail must be a navigation page with HomePage on top.
            var detail = Assert.IsType<NavigationPage>(root.Detail);
            Assert.IsType<HomePage>(detail.CurrentPage);
            Assert.Same(Launcher.Host.Activity, Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity);
        }
    }
}

/*
 * Drives the session inactivity timer through the launcher host with the alert and expiry times
 * shrunk. It checks that idling shows the inactivity popup and then logs out, and that touches
 * keep resetting the timer.
 */
using System.Linq;
using System.Threading;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Views.PopUps;
using Rg.Plugins.Popup.Services;
using StandIn;
using Xamarin.Forms;
using Xunit;
using Host = Launcher.Host;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// True while the single InactivityPopUp instance is on the popup stack.
        /// </summary>
        static bool AlertShown => PopupNavigation.Instance.PopupStack.Contains(InactivityPopUp.Instance);

        [Fact]
        public void InactivityShowsAlertThenExpiresAndLogsOut()
        {
            Host.Start();
            var page = Application.Current.MainPage;
            // An external file and an open terms popup are set up first, so the test can check
            // that expiry clears both.
            SettingsService.ExternalFile = "pdf|x";
            MainThread.Send(() => PopupNavigation.Instance.PushAsync(TyCAcceptationPopUp.Instance));
            var (alert, expiry) = (Config.SessionAlertTime, Config.SessionTime);
            (Config.SessionAlertTime, Config.SessionTime) = (1, 2);
            try
            {
                Host.Event("touch");
                Assert.True(SpinWait.SpinUntil(() => AlertShown, 5000));
                // Expiry is detected by the main page being replaced.
                Assert.True(SpinWait.SpinUntil(() => Application.Current.MainPage != page, 5000));
            }
            finally { (Config.SessionAlertTime, Config.SessionTime) = (alert, expiry); }
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.IsType<MasterHomePage>(Application.Current.MainPage);
            Assert.Null(SettingsService.ExternalFile);
        }

        [Fact]
        public void TouchesPostponeTheAlertAndATapClosesIt()
        {
            Host.Start();
            var (alert, expiry) = (Config.SessionAlertTime, Config.SessionTime);
            (Config.SessionAlertTime, Config.SessionTime) = (1, 60);
            try
            {
                for (int i = 0; i < 6; i++, Thread.Sleep(300))
                    Host.Event("touch");
                Assert.False(AlertShown);
                Assert.True(SpinWait.SpinUntil(() => AlertShown, 5000));
            }
            finally { (Config.SessionAlertTime, Config.SessionTime) = (alert, expiry); }
            Host.Event("touch");
            Assert.False(AlertShown);
        }
    }
}

/*
 * Checks the notification badge, bell and menu toggle icon that MainActivity shows in its toolbar.
 * Each test sends MessagingCenter messages on the main thread and then reads the native views
 * back. ShowIcon starts the app, adds the icon and starts notifications before anything is sent.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using OBRIVIK.MOB.COM.Rest.Abstractions;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.ViewModels;
using StandIn;
using Xamarin.Forms;
using Xunit;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class BadgeTests
    {
        static MainActivity ShowIcon()
        {
            var a = Launcher.Host.Start();
            var r = DependencyService.Get<IRefreshNotification>();
            MainThread.Send(() => { r.AddNotificationIcon(); r.StartNotifications(); });
            return a;
        }

        static void Flush()
        {
            // Each empty Send returns only after the work queued before it has run, and the second
            // round also waits for work that the first round posted.
            MainThread.Send(() => { });
            MainThread.Send(() => { });
        }

        /// <summary>
        /// Drawables are compared by their PNG encoding, so the same pixels match even when the
        /// objects differ.
        /// </summary>
        static byte[] Png(Drawable d)
        {
            var s = new MemoryStream();
            ((BitmapDrawable)d).Bitmap.Compress(Bitmap.CompressFormat.Png, 100, s);
            return s.ToArray();
        }

        [Fact]
        public void SetNotificationBadgeShowsCountLimitOrNothing()
        {
            var badge = ShowIcon().FindViewById<TextView>(Resource.Id.notification_badge);
            var max = Config.MaxBadgeCount;
            // The maximum count shows as its number, one more shows as 99+, and 0 hides the badge.
            // Hiding leaves the last text in place, so 99+ is still expected then.
            foreach (var (count, text) in new[] { (max, max.ToString()), (max + 1, "99+"), (0, null) })
            {
                MainThread.Send(() => MessagingCenter.Send(new NotificationsViewModel(), "SetNotificationBadge", count));
                Flush();
                Assert.Equal(text == null ? ViewStates.Invisible : ViewStates.Visible, badge.Visibility);
                Assert.Equal(text ?? "99+", badge.Text);
            }
        }

        [Fact]
        public void BadgeJobClearsBadgeWhenServerIsUnreachable()
        {
            Launcher.Host.Start();
            var client = DependencyService.Get<IClient>();
            client.NumberOfRetries = 0;
            // With no retries, the badge request to the unreachable server fails at once. The job
            // run by the second Start must then clear the count set to 5 down to 0.
            Plugins.BadgeCount = 5;
            try
            {
                Launcher.Host.Start();
                Assert.True(SpinWait.SpinUntil(() => Plugins.BadgeCount == 0, 5000));
            }
            finally { client.NumberOfRetries = null; }
        }

        [Fact]
        public async Task PushHidesIconAndPopShowsIt()
        {
            var a = ShowIcon();
            var nav = (NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail;
            Task t = null;
            MainThread.Send(() => t = nav.PushAsync(new ContentPage()));
            await t;
            // A pushed page removes the bell from the activity, and popping back to the root puts
            // it back.
            Assert.Null(a.FindViewById<ImageView>(Resource.Id.notification_bell));
            MainThread.Send(() => t = nav.PopAsync());
            await t;
            Assert.NotNull(a.FindViewById<ImageView>(Resource.Id.notification_bell));
        }

        [Fact]
        public void MenuToggleIconFollowsMenuBadge()
        {
            var a = ShowIcon();
            var bar = a.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.action_bar);
            // Single asserts that the toolbar holds exactly one ImageButton, the menu toggle.
            var toggle = Enumerable.Range(0, bar.ChildCount).Select(bar.GetChildAt).OfType<Android.Widget.ImageButton>().Single();
            foreach (var (count, icon) in new[] { (2, Resource.Drawable.ic_toolbar_badge), (0, Resource.Drawable.ic_toolbar) })
            {
                MainThread.Send(() => MessagingCenter.Send(new BadgeUpdateDto { Count = count }, "UpdateMenuBadge"));
                Flush();
                Assert.Equal(Png(a.GetDrawable(icon)), Png(toggle.Drawable));
            }
        }
    }
}

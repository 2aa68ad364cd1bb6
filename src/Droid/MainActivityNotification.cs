using System;

using Android.Views;
using Android.Widget;

using Xamarin.Forms;

using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.ViewModels;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Services.Child;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid
{
    /// <summary>
    /// The notification bell with its badge on the Forms toolbar, the badge of the menu toggle and
    /// the badge sync job.
    /// </summary>
    public partial class MainActivity
    {
        // The counterpart of HideNotificationIcon: the view is built once per activity, then added
        // back to the toolbar and the badge updates subscribed again each time it was hidden.
        public void ShowNotificationIcon()
        {
            var bar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.action_bar);
            if (toolbar != bar)
            {
                toolbar = bar;
                customActionBarView = LayoutInflater.From(this).Inflate(Resource.Layout.notification_icon, null);
                icon = customActionBarView.FindViewById<ImageView>(Resource.Id.notification_bell);
                badgeView = customActionBarView.FindViewById<TextView>(Resource.Id.notification_badge);
                MessagingCenter.Subscribe<BadgeUpdateDto>(this, "UpdateMenuBadge", UpdateInternalBadge);
            }

            if (customActionBarView.Parent == null)
            {
                toolbar.AddView(customActionBarView);
                MessagingCenter.Subscribe<NotificationsViewModel, int>(this, "SetNotificationBadge", (sender, count) => UpdateDirectBadge(count));
            }
        }

        // MasterHomePageRenderer reads MenuBadge on its next layout and swaps the toggle icon.
        void UpdateMenuBadge(bool show)
        {
            PreferencesService.MenuBadge = show ? Math.Max(PreferencesService.MenuBadge, 1) : 0;
            Xamarin.Forms.Platform.Android.Platform.GetRenderer(Xamarin.Forms.Application.Current.MainPage)?.ViewGroup.RequestLayout();
        }

        // The badge job runs at start and then every Config.BadgeSyncPeriod seconds while the app runs.
        void StartBadgeSync()
        {
            var badgeService = new BadgeObtentionService(new BadgeViewModel());
            badgeService.Process(ApplicationContext);
            Device.StartTimer(TimeSpan.FromSeconds(Config.BadgeSyncPeriod), () =>
            {
                badgeService.Process(ApplicationContext);
                return true;
            });
        }
    }
}

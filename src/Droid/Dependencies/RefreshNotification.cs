/*
 * Forwards notification-icon requests from shared code to the running MainActivity. Each method
 * casts Forms.Context to MainActivity, so that context must be this activity or the cast throws.
 */
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.RefreshNotification))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    class RefreshNotification : IRefreshNotification
    {
        /// <summary>
        /// InvalidateOptionsMenu makes Android rebuild the options menu, which refreshes the icon.
        /// </summary>
        public void RefreshNotificationIcon()
        {
            MainActivity activity = (MainActivity)Forms.Context;
            activity.InvalidateOptionsMenu();           
        }

        public void AddNotificationIcon()
        {
            MainActivity activity = (MainActivity)Forms.Context;
            activity.ShowNotificationIcon();
        }

        public void RemoveNotificationIcon()
        {
            MainActivity activity = (MainActivity)Forms.Context;
            activity.HideNotificationIcon();
        }

        public void StartNotifications()
        {
            MainActivity activity = (MainActivity)Forms.Context;
            activity.ActiveNotificationNavigation();
        }

    }
}

using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.ViewModels
{
    /// <summary>
    /// The user's notifications; each change of the unread count goes to the toolbar badge.
    /// </summary>
    public class NotificationsViewModel
    {
        int unreadCount;

        public int UnreadCount
        {
            get => unreadCount;
            set
            {
                unreadCount = value;
                MessagingCenter.Send(this, "SetNotificationBadge", value);
            }
        }
    }
}

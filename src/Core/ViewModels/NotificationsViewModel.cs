namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.ViewModels
{
    /// <summary>
    /// The user's notifications; it sends the unread count to the toolbar badge as "SetNotificationBadge".
    /// </summary>
    public class NotificationsViewModel
    {
    }
}

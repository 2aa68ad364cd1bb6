/*
 * Platform contract for adding, removing and refreshing a notification icon and starting
 * notifications.
 */
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts
{
    public interface IRefreshNotification
    {
        void RefreshNotificationIcon();

        void AddNotificationIcon();

        void RemoveNotificationIcon();

        void StartNotifications();
    }
}

/*
 * Forwards an alert to the platform INotification, resolved from the Xamarin.Forms
 * DependencyService on every call.
 */
using System.Threading.Tasks;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App
{
    public static class NotificationService
    {
        public static Task ShowAlert(string title, string msg) => DependencyService.Get<INotification>().ShowAlert(title, msg);
    }
}

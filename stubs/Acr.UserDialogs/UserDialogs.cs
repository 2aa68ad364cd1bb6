// Stand-in for Acr.UserDialogs: an alert prints and completes as if its OK button were tapped (cancelled if the token already is).
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using StandIn;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new Dialogs();

        public static void Init(Activity activity)
        {
        }

        class Dialogs : IUserDialogs
        {
            public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            {
                if (cancelToken?.IsCancellationRequested == true)
                    return Task.FromCanceled(cancelToken.Value);
                AndroidDevice.Print($"alert: {title}: {message} [{okText}]");
                return Task.CompletedTask;
            }
        }
    }
}

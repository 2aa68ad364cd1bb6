// Stand-in for Rg.Plugins.Popup: PopupNavigation keeps the PopupStack, raises the pages' appearing/disappearing and prints each change; the top page takes the activity's touches and a tap on it closes it when CloseWhenBackgroundIsClicked.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using StandIn;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context) => ((Activity)context).Overlay = e =>
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count == 0)
                return false;
            var page = stack[stack.Count - 1];
            // Any release, even on the page's content, closes a closable top page here; the plugin
            // closes it only for a tap outside the content.
            if (e.Action == MotionEventActions.Up && page.CloseWhenBackgroundIsClicked)
                PopupNavigation.Instance.RemovePageAsync(page);
            return true;
        };
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : Xamarin.Forms.ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Navigation();

        class Navigation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => stack;

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                stack.Add(page);
                AndroidDevice.Print($"popup shown: {page.GetType().Name}");
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                // Removing a page that is not on the stack is silent here and still prints and
                // sends disappearing, whereas the plugin throws InvalidOperationException.
                stack.Remove(page);
                AndroidDevice.Print($"popup closed: {page.GetType().Name}");
                page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}

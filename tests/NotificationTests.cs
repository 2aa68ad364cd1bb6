/*
 * Resolves the platform INotification service after starting the host and checks each kind of user
 * feedback it produces. These are the loading HUD, simple alerts gated by a setting, yes/no
 * questions, a text-input dialog, snackbar toasts and the app badge. Results are read from the
 * device's printed lines and from the dialog, snackbar and badge the host exposes, and UI calls
 * are sent to the main thread.
 */
using System.Threading;
using Android.Content;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;
using StandIn;
using Xamarin.Forms;
using Xunit;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Every test starts the host again and resolves the service after that, so it uses that
        /// start's registrations.
        /// </summary>
        static INotification Start()
        {
            Launcher.Host.Start();
            return DependencyService.Get<INotification>();
        }

        [Fact]
        public void LoadingShowsAndHidesHud()
        {
            var n = Start();
            MainThread.Send(() => n.DisplayLoading("Cargando"));
            Assert.Contains("HUD: Cargando", AndroidDevice.Printed);
            MainThread.Send(n.DismissLoading);
            Assert.Contains("HUD dismissed", AndroidDevice.Printed);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async System.Threading.Tasks.Task AlertShownOnlyWhenAllowed(bool allowed)
        {
            var n = Start();
            // AlertsAllowed is static, so the final line sets it back to true to keep it from
            // leaking into other tests.
            SettingsService.AlertsAllowed = allowed;
            await n.ShowAlert("T", allowed + "1");
            // Both overloads must obey the same setting; the message suffix 1 or 2 tells the two
            // printed lines apart.
            await n.ShowAlert("T", allowed + "2", CancellationToken.None);
            Assert.Equal(allowed, AndroidDevice.Printed.Contains($"alert: T: {allowed}1 [OK]"));
            Assert.Equal(allowed, AndroidDevice.Printed.Contains($"alert: T: {allowed}2 [OK]"));
            SettingsService.AlertsAllowed = true;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async System.Threading.Tasks.Task AskReturnsUsersAnswer(bool answer)
        {
            var n = Start();
            // AlertAnswer is the reply the host gives to the next question; it is reset to true
            // afterwards because it is shared.
            FormsHost.AlertAnswer = answer;
            Assert.Equal(answer, await n.ShowAsk("T", "m"));
            Assert.Equal(answer, await n.ShowAsk("T", "m", "Si", "No"));
            FormsHost.AlertAnswer = true;
        }

        [Theory]
        [InlineData(DialogButtonType.Positive, "abc")]
        [InlineData(DialogButtonType.Negative, "")]
        public async System.Threading.Tasks.Task AlertInputReturnsTextOrEmpty(DialogButtonType button, string expected)
        {
            var n = Start();
            System.Threading.Tasks.Task<string> answer = null;
            // The task is created on the main thread, where the dialog is built; the test awaits
            // it only after a button is pressed.
            MainThread.Send(() => answer = n.ShowAlertInput("T", "m", "hint", "x", "No", "Ok"));
            var dialog = FormsHost.Dialog;
            var ok = dialog.GetButton((int)DialogButtonType.Positive);
            var input = (Android.Widget.EditText)dialog.View;
            // The positive button starts enabled, is disabled while the input holds only
            // whitespace, and is enabled again once real text is typed.
            Assert.True(ok.Enabled);
            MainThread.Send(() => input.Text = " ");
            Assert.False(ok.Enabled);
            MainThread.Send(() => input.Text = "abc");
            Assert.True(ok.Enabled);
            MainThread.Send(() => FormsHost.PressDialog(button));
            // The positive button returns the typed text, and the negative one returns an empty
            // string even though "abc" was typed.
            Assert.Equal(expected, await answer);
        }

        [Fact]
        public void ToastWithActionIsIndefiniteAndCallsDismiss()
        {
            var n = Start();
            var dismissed = false;
            MainThread.Send(() => n.ShowToast("Hola", "Ver", () => dismissed = true));
            // Giving an action makes the snackbar indefinite, so it stays until the action is
            // pressed, and pressing it runs the callback.
            Assert.Equal(Google.Android.Material.Snackbar.Snackbar.LengthIndefinite, FormsHost.Snackbar.Duration);
            MainThread.Send(FormsHost.PressSnackbarAction);
            Assert.True(dismissed);
        }

        [Fact]
        public void BadgeShowsUnreadPlusMenu()
        {
            var n = Start();
            PreferencesService.UnreadNotifications = 2;
            PreferencesService.MenuBadge = 1;
            MainThread.Send(n.ShowBadge);
            // The badge is unread notifications plus the menu badge: 2 + 1 = 3.
            Assert.Equal(3, Plugins.BadgeCount);
        }
    }
}

/*
 * Implements INotification on Android as a Xamarin.Forms dependency by wrapping several UI
 * libraries: AndHUD for a blocking wait overlay, Acr.UserDialogs and the Forms main page for
 * alerts and yes/no prompts, a native AlertDialog with an EditText for text input, a Material
 * Snackbar for toasts and ShortcutBadger for the launcher badge. Most calls reach Android through
 * Forms.Context or Application.Current.MainPage, so they need the Forms app running with a page
 * shown. The text prompt turns the callback-based native dialog into an awaitable Task through a
 * TaskCompletionSource.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AndroidHUD;
using Android.Content;
using AndroidX.AppCompat.App;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using Google.Android.Material.Snackbar;
using ME.Leolin.Shortcutbadger;
using Xamarin.Forms;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Droid.Dependencies.Notification))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Droid.Dependencies
{
    /// <summary>
    /// Notification
    /// </summary>
    public class Notification : INotification
    {
        /// <summary>
        /// Display "wait" screen
        /// </summary>
        /// <param name="msg"></param>
        public void DisplayLoading(string msg)
        {
            // A negative progress shows an indeterminate spinner; no timeout is given, so the
            // overlay stays until DismissLoading.
            AndHUD.Shared.Show(Forms.Context, msg, -1, MaskType.Clear);
        }

        /// <summary>
        /// Dismiss "wait" screen
        /// </summary>
        public void DismissLoading()
        {
            AndHUD.Shared.Dismiss(Forms.Context);
        }

        /// <summary>
        /// Displays an alert
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="msg">message</param>
        public async Task ShowAlert(string title, string msg)
        {
            // When alerts are disallowed nothing is shown and the returned Task completes at once.
            if (Services.SettingsService.AlertsAllowed)
            {
                await UserDialogs.Instance.AlertAsync(msg, title, "OK");
            }
        }

        /// <summary>
        /// Displays an alert
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="msg">message</param>
        public async Task ShowAlert(string title, string msg, CancellationToken cancellation)
        {
            if (Services.SettingsService.AlertsAllowed)
            {
                // The token lets the caller close the alert without the user pressing OK.
                await UserDialogs.Instance.AlertAsync(msg, title, "OK", cancellation);
            }
        }

        /// <summary>
        /// Displays an yes/no popup
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="msg">message</param>
        public async Task<bool> ShowAsk(string title, string msg)
        {
            // The buttons default to the localized Yes and No texts.
            return await ShowAsk(title, msg, AppResources.Yes, AppResources.No);
        }

        /// <summary>
        /// Displays an custom yes/no popup
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="msg">message</param>
        /// <param name="ok">OK Text</param>
        /// <param name="cancel">Cancel text</param>
        public async Task<bool> ShowAsk(string title, string msg, string ok, string cancel)
        {
            // Returns true for the accept button; unlike ShowAlert this is shown even when
            // AlertsAllowed is false.
            return await Application.Current.MainPage.DisplayAlert(title, msg, ok, cancel);
        }

        /// <summary>
        /// Display a popup to get an answare
        /// </summary>
        /// <returns></returns>
        /// <param name="title">title</param>
        /// <param name="msg">message</param>
        /// <param name="initialText">Initial text.</param>
        /// <param name="hint"></param>
        public Task<string> ShowAlertInput(string title, string msg, string hint = "", string initialText = "", string cancel = "", string accept = "")
        {
            // The task completes only when a button is pressed; the dialog is not cancelable, so
            // back or an outside tap cannot leave it pending.
            var tcs = new TaskCompletionSource<string>();

            ShowAlertInput(title, msg, (text) =>
            {
                // Cancel gives string.Empty; since accept is disabled while the text is blank, an
                // empty result always means cancel.
                tcs.SetResult(text);
            }, hint, initialText, cancel, accept);

            return tcs.Task;
        }

        /// <summary>
        /// Displays an input dialog box
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="msg">message</param>
        /// <param name="answer">answer</param>
        /// <param name="initialText">Initial text.</param>
        /// <param name="hint"></param>
        void ShowAlertInput(string title, string msg, Action<string> answer, string hint = "", string initialText = "", string cancel = "", string accept = "")
        {
            var input = new EditText(Forms.Context)
            {
                Hint = hint,
                Text = initialText
            };
            // Places the cursor after the initial text.
            input.SetSelection(input.Text.Length);

            var builder = new AlertDialog.Builder(Forms.Context)
                .SetMessage(msg)
                .SetTitle(title)
                .SetView(input)
                .SetNegativeButton(cancel, (o, e) =>
                {
                    answer(string.Empty);
                })
                .SetCancelable(false);

            AlertDialog dg = builder.Create();
            dg.SetButton((int)(DialogButtonType.Positive), accept, delegate
            {
                answer(input.Text);
            });

            dg.Show();

            // GetButton returns the button only after Show, so this must follow it; accept starts
            // enabled only when initialText has non-blank content.
            dg.GetButton((int)DialogButtonType.Positive).Enabled = !String.IsNullOrWhiteSpace(initialText);

            input.TextChanged += (sender, e) =>
            {
                // Re-checked on every edit, so clearing the field disables accept again.
                dg.GetButton((int)DialogButtonType.Positive).Enabled = !string.IsNullOrWhiteSpace(input.Text);
            };
        }

        /// <summary>
        /// Displays a small toast
        /// </summary>
        /// <param name="msg">Message to display.</param>
        public void ShowToast(string msg, string actionName = "", Action onDismiss = null)
        {
            // The snackbar attaches to the native view group that renders the current main page.
            var snackBarView = Xamarin.Forms.Platform.Android.Platform.GetRenderer(Application.Current.MainPage).ViewGroup;
            // Without an action the snackbar hides itself after the long duration; with one it
            // stays until dismissed.
            var snackBar = (string.IsNullOrWhiteSpace(actionName) ? Snackbar.Make(snackBarView, msg, Snackbar.LengthLong) : Snackbar.Make(snackBarView, msg, Snackbar.LengthIndefinite));
            if (!string.IsNullOrWhiteSpace(actionName))
            {
                // onDismiss runs only when the action is tapped, not when the snackbar goes away
                // otherwise.
                snackBar.SetAction(actionName, (d) => onDismiss?.Invoke());
            }
            snackBar.Show();
        }

        /// <summary>
        /// Display a badge with the number of unread notifications
        /// </summary>
        public void ShowBadge()
        {
            // The badge shows the sum of two counters, for example 3 unread notifications plus 2
            // menu items gives 5.
            ShortcutBadger.ApplyCount(Forms.Context, App.PreferencesService.UnreadNotifications + App.PreferencesService.MenuBadge);
        }
    }
}

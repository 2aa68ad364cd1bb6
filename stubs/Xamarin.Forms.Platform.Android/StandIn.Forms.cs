// Host side of the Forms platform, AndroidX, Material and Play services stand-ins (not a real API): the user's answers, the shown dialog and snackbar to press, touch of renderers.
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.App;
using Google.Android.Material.Snackbar;
using Xamarin.Forms.Platform.Android;

namespace StandIn
{
    public static class FormsHost
    {
        public static bool AlertAnswer = true;
        public static int PlayServicesStatus;
        public static readonly HashSet<string> RationalePermissions = new HashSet<string>();
        public static AlertDialog Dialog { get; internal set; }
        public static Snackbar Snackbar { get; internal set; }

        public static void PressDialog(DialogButtonType which)
        {
            var dialog = Dialog;
            var (button, click) = dialog.Buttons[(int)which];
            if (!button.Enabled)
                return;
            Dialog = null;
            AndroidDevice.Print("Dialog button: " + button.Text);
            click?.Invoke(dialog, new DialogClickEventArgs((int)which));
        }

        public static void PressSnackbarAction()
        {
            var bar = Snackbar;
            Snackbar = null;
            AndroidDevice.Print("Snackbar action: " + bar.ActionText);
            bar.Click?.Invoke(bar.View);
        }

        public static bool Touch(IVisualElementRenderer renderer, MotionEvent e) => renderer.ViewGroup.DispatchTouchEvent(e);
    }
}

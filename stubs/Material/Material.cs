// Stand-in for Xamarin.Google.Android.Material (Snackbar): a shown snackbar prints one line and keeps its action for StandIn.FormsHost.PressSnackbarAction.
using System;
using Android.Views;
using StandIn;

namespace Google.Android.Material.Snackbar
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthLong = 0;
        internal View View;
        internal Action<View> Click;
        public string Text { get; private set; }
        public string ActionText { get; private set; }
        public int Duration { get; private set; }
        public static Snackbar Make(View view, string text, int duration) => new Snackbar { View = view, Text = text, Duration = duration };

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            (ActionText, Click) = (text, clickHandler);
            return this;
        }

        /// <summary>
        /// Nothing is drawn and Duration is ignored, so the snackbar never times out as on Android;
        /// it only stays in FormsHost.Snackbar until the next Show.
        /// </summary>
        public void Show()
        {
            FormsHost.Snackbar = this;
            AndroidDevice.Print("Snackbar: " + Text + (Click == null ? "" : $" [{ActionText}]"));
        }
    }
}

/*
 * Colors the status bar opaque blue (RGB 0, 154, 254) when shown and transparent otherwise.
 */
using Android.Graphics;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.SystemBar))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class SystemBar : ISystemBar
    {
        Color colorBlue = new Color(0, 154, 254);

        public void ShowSystemBar(bool show)
        {
            // The status bar color takes effect only with translucent status cleared and
            // DrawsSystemBarBackgrounds set, so both flags are reset on every call.
            CrossCurrentActivity.Current.Activity.Window.ClearFlags(Android.Views.WindowManagerFlags.TranslucentStatus);
            CrossCurrentActivity.Current.Activity.Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);

            if (show)
            {
                CrossCurrentActivity.Current.Activity.Window.SetStatusBarColor(colorBlue);
            }
            else
            {
                CrossCurrentActivity.Current.Activity.Window.SetStatusBarColor(Color.Transparent);
            }
        }
    }
}

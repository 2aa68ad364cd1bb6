/*
 * Styles the CustomEntry control on Android as a rounded, gray-outlined rectangle filled with the
 * element's background color, with 8-point text and a gray hint centered horizontally.
 */
using Android.Content;
using Android.Graphics.Drawables;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.CustomEntry), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.CustomEntryRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Runs on every element change once the native control exists. The 1-pixel stroke and
            // 18-pixel corner radius are raw pixels, and the point-based text size ignores the
            // user's font-size setting.
            if (Control != null)
            {
                var gd = new GradientDrawable();
                gd.SetShape(ShapeType.Rectangle);
                gd.SetColor(Element.BackgroundColor.ToAndroid());
                gd.SetStroke(1, Xamarin.Forms.Color.Gray.ToAndroid());
                gd.SetCornerRadius(18);

                Control.SetBackground(gd);

                Control.SetTextSize(Android.Util.ComplexUnitType.Pt, 8);
                Control.SetHintTextColor(Xamarin.Forms.Color.Gray.ToAndroid());

                // Both the view's text alignment and its gravity are set, so the text and hint are
                // centered horizontally either way.
                Control.TextAlignment = Android.Views.TextAlignment.Center;
                Control.Gravity = Android.Views.GravityFlags.CenterHorizontal;
            }
        }
    }
}

/*
 * Styles the CustomEntryLogin control on Android as a rounded rectangle with a thin gray outline,
 * filled with the element's background color, with 8-point text, a gray hint and inner padding.
 */
using Android.Content;
using Android.Graphics.Drawables;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.CustomEntryLogin), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.CustomEntryLoginRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    [System.Obsolete("Using Older Renderer Model")]
    public class CustomEntryLoginRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Applied on every element change once the native control exists; the 1-pixel stroke
            // and 18-pixel radius are raw pixels, not density-scaled.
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

                // Padding is 15 raw pixels on each side, so the gap between the text and the
                // border shrinks on denser screens.
                Control.SetPadding(15, 15, 15, 15);
            }
        }
    }
}

/*
 * Styles the CustomEntryCif control on Android as a rounded rectangle filled with the element's
 * background color and outlined in gray, with small gray text and hint.
 */
using Android.Content;
using Android.Graphics.Drawables;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.CustomEntryCif), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.CustomEntryCifRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    [System.Obsolete("Using Older Renderer Model")]
    public class CustomEntryCifRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Control stays null until the native text view exists; the styling then runs on every
            // element change and replaces the background drawable each time.
            if (Control != null)
            {
                var gd = new GradientDrawable();
                gd.SetShape(ShapeType.Rectangle);
                gd.SetColor(Element.BackgroundColor.ToAndroid());
                // Stroke width 4 and corner radius 38 are raw pixels, so the border looks thinner
                // on denser screens.
                gd.SetStroke(4, Xamarin.Forms.Color.Gray.ToAndroid());
                gd.SetCornerRadius(38);

                Control.SetBackground(gd);

                // The size is in points, not scaled pixels, so the user's font-size setting does
                // not change it.
                Control.SetTextSize(Android.Util.ComplexUnitType.Pt, 6);
                Control.SetTextColor(Xamarin.Forms.Color.Gray.ToAndroid());
                Control.SetHintTextColor(Xamarin.Forms.Color.Gray.ToAndroid());
            }
        }
    }
}

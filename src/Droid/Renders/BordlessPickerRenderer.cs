/*
 * Android renderer for BorderlessPicker that removes the native picker's background drawable.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls.BorderlessPicker), typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders.BordlessPickerRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders
{
    public class BordlessPickerRenderer : PickerRenderer
    {

        public BordlessPickerRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // The background is cleared only on first attachment, when there is no old element; a
            // renderer reused for another picker keeps the background it already cleared.
            if (e.OldElement == null)
            {
                Control.Background = null;
            }
        }
    }
}

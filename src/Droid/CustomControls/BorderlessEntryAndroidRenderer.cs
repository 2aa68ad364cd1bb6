/*
 * Registers a renderer for every Xamarin.Forms Entry that clears the native field's background
 * drawable after the base renderer builds it, so no platform border is drawn.
 */
using System;
using Xamarin.Forms.Platform.Android;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.CustomControls;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Entry), typeof(BorderlessEntryAndroidRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.CustomControls
{
    public class BorderlessEntryAndroidRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            try {
                // Control can be null if the base renderer has not created the native view; any
                // exception from this step is swallowed.
                if (Control != null) {
                    Control.Background = null;
                }
            } catch (Exception) { }
        }
    }
}

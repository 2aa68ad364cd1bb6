/*
 * Registered for every Xamarin.Forms Label; after the base renderer builds the native view, its
 * text alignment is set to centre.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;

[assembly: ExportRenderer(typeof(Label), typeof(RoundedBackground))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	public class RoundedBackground : LabelRenderer {

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			// This runs on every element change, so it overrides any text alignment the base
			// renderer applied.
			Control.TextAlignment = Android.Views.TextAlignment.Center;
		}
	}
}

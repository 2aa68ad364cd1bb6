/*
 * Draws CustomPicker controls in the Montserrat-Light font from the app's assets, and gives card
 * pickers a transparent background.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(PickerRender))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	public class PickerRender : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer {
		protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
		{

			base.OnElementChanged(e);
			// The typeface file is loaded from assets again on each element change.
			Control.Typeface = Typeface.CreateFromAsset(Forms.Context.Assets, "Montserrat-Light.otf");
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			var picker = (CustomPicker)sender;
			// Checked on every property change, so the transparent background is reapplied after
			// any update; other pickers keep their current background.
			if (picker.IsCardPicker) {
				Control.Background = new ColorDrawable(Xamarin.Forms.Color.Transparent.ToAndroid());
			}


		}
	}
}

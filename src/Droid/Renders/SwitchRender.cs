/*
 * Draws a FancySwitch with images named by the element. Thumb and track drawables for the on and
 * off states are looked up by name in the app's drawable resources. They are applied on attach and
 * again after every property change. The switch is sized to the track image's intrinsic size, and
 * its checked state follows IsToggled.
 */
using System.ComponentModel;
using Android.Content.Res;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FancySwitch), typeof(SwitchRender))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	public class SwitchRender : SwitchRenderer {
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Switch> e)
		{
			base.OnElementChanged(e);
			setCustomDrawables();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			setCustomDrawables();
		}

		/// <summary>
		/// Both branches do the same steps and differ only in which element names they use and
		/// whether the switch is checked.
		/// </summary>
		void setCustomDrawables() {
			var element = (FancySwitch)this.Element;
			// Empty on/off text leaves only the images visible.
			Control.TextOn = string.Empty;
			Control.TextOff = string.Empty;
            if (element.IsToggled) {
				// A separate ImageView loads the track drawable only so its intrinsic size can be
				// read.
				var img = new ImageView(Context);
				// GetIdentifier returns 0 when no drawable has that name.
				img.SetImageResource(Resources.GetIdentifier(element.OnBackImage,"drawable", Forms.Context.PackageName));

				Control.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);

				Control.SetThumbResource(Resources.GetIdentifier(element.OnThumb, "drawable", Forms.Context.PackageName));
				Control.SetTrackResource(Resources.GetIdentifier(element.OnBackImage, "drawable", Forms.Context.PackageName));
				// The minimum width and the size follow the track image; for example, a 120×48 px
				// image gives a 120×48 px switch.
				Control.SwitchMinWidth = img.Drawable.IntrinsicWidth;
				Control.SetWidth(img.Drawable.IntrinsicWidth);
                    Control.SetHeight(img.Drawable.IntrinsicHeight);
				    // Because this runs after property changes, toggling the element swaps the
				    // images and sets the native checked state to match.
				    Control.Checked = true;
			} else {
				var img = new ImageView(Context);
				img.SetImageResource(Resources.GetIdentifier(element.OffBackImage,"drawable", Forms.Context.PackageName));

				Control.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);

				Control.SetThumbResource(Resources.GetIdentifier(element.OffThumb, "drawable", Forms.Context.PackageName));
				Control.SetTrackResource(Resources.GetIdentifier(element.OffBackImage, "drawable", Forms.Context.PackageName));
				Control.SwitchMinWidth = img.Drawable.IntrinsicWidth;
				Control.SetWidth(img.Drawable.IntrinsicWidth);
				Control.SetHeight(img.Drawable.IntrinsicHeight);
				Control.Checked = false;
			}
		}
	}
}

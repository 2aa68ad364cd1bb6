using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SpacingLetterLabel), typeof(SpacingLetterLabelRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	public class SpacingLetterLabelRenderer : LabelRenderer {
		protected SpacingLetterLabel SpacingLetterLabel { get; private set; }

		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);

			// The element is captured on each attach, so a reused renderer reads the spacing of
			// its new element.
			if (e.NewElement != null) {
				SpacingLetterLabel = (SpacingLetterLabel)this.Element;
			}

			// Android letter spacing is in ems. UpdateLayout re-measures after the change.
			Control.LetterSpacing = SpacingLetterLabel.SpacingLetter;
			UpdateLayout();
		}
	}
}

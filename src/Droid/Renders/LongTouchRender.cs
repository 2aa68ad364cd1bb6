using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Especialmage),typeof(LongTouchRender))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	/// <summary>
	/// Registered for Especialmage, whose EventChange reports long and short presses.
	/// </summary>
	public class LongTouchRender : ImageRenderer {
		public Xamarin.Forms.Image Image { get; set; }
		bool  HaveReleased;
		int loops;
		int presses;
		public System.Action<bool> EventChange { get; set; }

		protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.Image> e)
		{
			base.OnElementChanged(e);
			HaveReleased = false;
			loops = 0;

			if (e.NewElement != null)
			{
				EventChange = (e.NewElement as Especialmage).EventChange;
			}
			// The Touch handler is added once, however often the element changes.
			Control.Touch -= Control_Touch;
			Control.Touch += Control_Touch;
			Image = e.NewElement;
		}

		void Control_Touch(object sender, Android.Views.View.TouchEventArgs e)
		{
            switch (e.Event.Action)
			{
			case MotionEventActions.Down:
				HaveReleased=  false;
				loops = 0;
				int press = ++presses;

				// Ticks once per second. The counter goes 0→1→2 on the first two ticks and the
				// third tick fires, so a press counts as long after about 3 s. A later press
				// stops the timer of an earlier one.
				Device.StartTimer(new System.TimeSpan(0, 0, 1), () =>
				{
					if (press != presses)
						return false;
					if (loops == 2 && HaveReleased == false)
					{
						HaveReleased = true;
						//Do second step after 3 seat counts
						Vibrator vibrator =   (Vibrator)Forms.Context.GetSystemService(Context.VibratorService);
						vibrator.Vibrate(200);
                        (Element as Especialmage).EventChange?.Invoke(true);
                        return false;
					}

                    loops++;
                    // Returning false stops the timer. A release sets HaveReleased, so the next
                    // tick ends it.
                    return !HaveReleased;

				});
				
				break;
			case MotionEventActions.Up:
				// A short release reports false. After a long press has fired, HaveReleased is
				// already true, so no second report is sent.
				if (!HaveReleased){
                    (Element as Especialmage).EventChange?.Invoke(false);
				}
				HaveReleased=  true;
				break;
			case MotionEventActions.Cancel:
				// The gesture was taken away: no press is reported and the timer stops.
				HaveReleased = true;
				break;
			}
		}
	}
}

/*
 * Turns raw touches on a DancerControl image into calls on the control. Down records the finger's
 * screen position and the control's X and Y, then calls PrepareForMoving. Move computes a position
 * from the finger's offset and passes it to DragTo. Up and Cancel both call FinishMoving.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof (DancerControl), typeof (DancerControlRenderAndroid))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	[Obsolete ("Using Older Renderer Model")]
	public class DancerControlRenderAndroid: ImageRenderer {
		DancerControl dancer;
		double initialX, initialY, originalX, originalY;
		public override bool DispatchTouchEvent (MotionEvent e)
		{
			dancer = (DancerControl)this.Element;
			switch (e.Action) {
			case MotionEventActions.Down:
				{
					initialX = e.RawX;
					initialY = e.RawY;
					originalX = dancer.X;
					originalY = dancer.Y;
					dancer.PrepareForMoving ();
					break;
				}
			case MotionEventActions.Move:
				{
					// The raw pixel offset is divided by screen density to give Forms units. For
					// example, a 60 px move at density 3 adds 20 to the starting X.
					double x = originalX + (e.RawX - initialX) / Resources.DisplayMetrics.Density;
					double y = originalY + (e.RawY - initialY) / Resources.DisplayMetrics.Density;
					dancer.DragTo (x, y);
					break;
				}
			case MotionEventActions.Up:
				{
					dancer.FinishMoving ();
					break;
				}
			case MotionEventActions.Cancel:
				{
					dancer.FinishMoving ();
					break;
				}

			default:
				break;
			}
			// The base DispatchTouchEvent is never called and every event is reported as consumed.
			return true;
		}
	}
}

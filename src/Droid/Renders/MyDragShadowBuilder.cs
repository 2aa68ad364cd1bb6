using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	/// <summary>
	/// Builds the drag shadow from the view's cached bitmap, tinted with a multiply colour filter.
	/// </summary>
	public class MyDragShadowBuilder : View.DragShadowBuilder {
		readonly Drawable shadow;
		const int CENTER_OFFSET = 52;

		public MyDragShadowBuilder(View v) : base(v) {

			// The drawing cache must be enabled before DrawingCache is read.
			v.DrawingCacheEnabled = true;
			Bitmap snapshot = v.DrawingCache;
			shadow = new BitmapDrawable(snapshot);
			shadow.SetColorFilter(Color.ParseColor("#4EB1FB"), PorterDuff.Mode.Multiply);

		}

		public int Width { get; set; }
		public int Height { get; set; }

		public override void OnProvideShadowMetrics(Point outShadowSize, Point outShadowTouchPoint)
		{

			Width = View.Width;
			Height = View.Height;

			// The shadow is twice the view size. Example: for a 600×200 view the shadow is
			// 1200×400 with the touch point at (48, 152); for a view narrower than 552 px the
			// touch point is at the left edge, as Android refuses a negative one.
			outShadowSize.Set(Width * 2, Height * 2);
			outShadowTouchPoint.Set(System.Math.Max(0, Width - 500 - CENTER_OFFSET), Height / 2 + CENTER_OFFSET);
			// The tinted snapshot covers the view's area of the shadow.
			shadow.SetBounds(0, 0, Width, Height);

		}

		public override void OnDrawShadow(Canvas canvas) {
			base.OnDrawShadow(canvas);
			shadow.Draw(canvas);
		}
	}
}

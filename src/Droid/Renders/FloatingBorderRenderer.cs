/*
 * Clips a FloatingBorder and its content to a rounded rectangle. The corner radius is converted
 * from dp to pixels when the element first attaches. OnSizeChanged records the size and, when it
 * changes, rebuilds the rectangle and its cached path. Draw saves the canvas, clips it to that
 * path, lets the base draw and then restores the canvas, so the clip does not affect later
 * drawing.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FloatingBorder), typeof(FloatingBorderRenderer))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders {
	public class FloatingBorderRenderer : VisualElementRenderer<FloatingBorder> {
		float cornerRadius;
		RectF bounds;
		Path path;
		int width;
		int height;

		public FloatingBorderRenderer () : base (global::Android.App.Application.Context)
		{
		}

		protected override void OnElementChanged (ElementChangedEventArgs<FloatingBorder> e)
		{
			base.OnElementChanged (e);
			// Only the first attach (no OldElement) computes the radius; a later element swap
			// keeps the old value.
			if (e.OldElement != null) {
				return;
			}
			var view = this.Element;
			// Converts dp to px. For example, a radius of 8 at density 2.5 gives 20 px.
			cornerRadius = TypedValue.ApplyDimension(ComplexUnitType.Dip, view.CornerRadius, this.Context.Resources.DisplayMetrics);		}

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh) {
			width = w;
			height = h;
			base.OnSizeChanged(width, height, oldw, oldh);
			// Bounds and outline are rebuilt when the width or the height changes.
			if (width != oldw || height != oldh) {
				bounds = new RectF(0, 0, width, height);
				path = null;
			}
			// MakePath returns the existing path once one is set, so the outline is built once
			// per size.
			path = MakePath();
		}

		public override void Draw (Canvas canvas) 
		{
			canvas.Save();

			var clipPath = MakePath();

			canvas.ClipPath(clipPath);
			base.Draw (canvas);

			canvas.Restore();
		}

		/// <summary>
		/// Returns the cached path unless OnSizeChanged has cleared it. A newly built path uses the
		/// current bounds, or bounds made from the stored width and height if none are set yet.
		/// </summary>
		Path MakePath() {
			if (path != null) {
				return path;
			}
			path = new Path ();
			path.Reset ();
			if (bounds == null) {
				bounds = new RectF (0, 0, width, height);
			}
			path.AddRoundRect (bounds, cornerRadius, cornerRadius, Path.Direction.Cw);
			path.Close ();

			return path;
		}
	}
}

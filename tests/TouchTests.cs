/*
 * Feeds synthetic motion events and draws onto real Android canvases to check custom renderers:
 * long-press timing and vibration, drag translation and opacity, rounded clipping and drag
 * shadows. Pixel checks read bitmaps through SkiaSharp after a PNG round trip.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Graphics;
using Android.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using SkiaSharp;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using View = Xamarin.Forms.View;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class TouchTests
    {
        /// <summary>
        /// Both coordinates are set to x, so one number places the touch.
        /// </summary>
        internal static void Touch(IVisualElementRenderer r, MotionEventActions action, float x) => MainThread.Send(() => FormsHost.Touch(r, MotionEvent.Obtain(action, x, x)));

        static SKBitmap Pixels(Bitmap bitmap)
        {
            var png = new MemoryStream();
            // PNG is lossless, so exact colors survive the round trip.
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, png);
            return SKBitmap.Decode(png.ToArray());
        }

        static ViewGroup Red(View view)
        {
            view.BackgroundColor = Xamarin.Forms.Color.Red;
            return TestApp.Show<IVisualElementRenderer>(view).ViewGroup;
        }

        [Theory]
        [InlineData(false, false, MotionEventActions.Up)]
        [InlineData(true, false, MotionEventActions.Up)]
        [InlineData(true, true, MotionEventActions.Up)]
        [InlineData(false, false, MotionEventActions.Cancel)]
        public void LongTouchTellsLongFromShortPress(bool hold, bool tapFirst, MotionEventActions end)
        {
            var got = new List<bool>();
            Assert.IsType<ImageRenderer>(TestApp.Show<IVisualElementRenderer>(new Image()));
            var r = TestApp.Show<IVisualElementRenderer>(new Especialmage { EventChange = got.Add });
            // Vibrations are counted from a baseline, because the device log may already hold
            // lines from earlier tests.
            int vibrations = AndroidDevice.Printed.Count(l => l == "Vibrate: 200 ms");
            // An earlier tap, with its report discarded, must not change how the next press is
            // classified.
            if (tapFirst)
            {
                Touch(r, MotionEventActions.Down, 1);
                Touch(r, MotionEventActions.Up, 1);
                got.Clear();
            }
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Touch(r, MotionEventActions.Down, 1);
            // A held press waits for a report or 5 s, and the elapsed check proves it lasted over
            // 2900 ms; a short press falls straight through.
            SpinWait.SpinUntil(() => got.Count > 0 || !hold, 5000);
            Assert.True(!hold || watch.ElapsedMilliseconds > 2900);
            Touch(r, end, 1);
            SpinWait.SpinUntil(() => got.Count > 0, 3500);
            // Up yields one report, true for a hold and false otherwise; Cancel yields none.
            Assert.Equal(end == MotionEventActions.Up ? new[] { hold } : new bool[0], got);
            Assert.Equal(vibrations + (hold ? 1 : 0), AndroidDevice.Printed.Count(l => l == "Vibrate: 200 ms"));
        }

        [Fact]
        public void DancerFollowsRawDragInDensityUnits()
        {
            var dancer = new DancerControl();
            var r = TestApp.Show<IVisualElementRenderer>(dancer);
            Touch(r, MotionEventActions.Down, 10);
            Touch(r, MotionEventActions.Move, 100);
            // The 90-pixel drag from 10 to 100 lands as 30 on each axis, and opacity drops to 0.7
            // until Up.
            Assert.Equal((30.0, 30.0, 0.7), (dancer.TranslationX, dancer.TranslationY, dancer.Opacity));
            Touch(r, MotionEventActions.Up, 100);
            Assert.Equal(1, dancer.Opacity);
        }

        [Fact]
        public void FloatingBorderClipsToRoundedCorners()
        {
            var r = Red(new FloatingBorder { CornerRadius = 10 });
            // Both widths are fixed before the loop relays out the view, so the second pass uses
            // half the original width.
            foreach (var w in new[] { r.Width, r.Width / 2 })
            {
                var bitmap = Bitmap.CreateBitmap(w, r.Height, Bitmap.Config.Argb8888);
                MainThread.Send(() => { r.Layout(r.Left, r.Top, r.Left + w, r.Bottom); r.Draw(new Canvas(bitmap)); });
                var px = Pixels(bitmap);
                // Points 5 in from the top-left and 6 in from the bottom-right fall in the rounded
                // corners and must be transparent.
                Assert.Equal(new[] { SKColors.Empty, SKColors.Red, SKColors.Red, SKColors.Empty }, new[] { px.GetPixel(5, 5), px.GetPixel(w / 2, 0), px.GetPixel(w / 2, r.Height / 2), px.GetPixel(w - 6, r.Height - 6) });
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DragShadowIsTwiceTheViewAndDrawsItTinted(bool narrow)
        {
            var r = Red(new BoxView { HorizontalOptions = narrow ? LayoutOptions.Start : LayoutOptions.Fill });
            var shadow = new MyDragShadowBuilder(r);
            var (size, touch) = (new Android.Graphics.Point(), new Android.Graphics.Point());
            shadow.OnProvideShadowMetrics(size, touch);
            // A 1080-wide view gives touch X 1080 − 552 = 528; the narrow view clamps to 0.
            Assert.Equal((r.Width * 2, r.Height * 2, System.Math.Max(0, r.Width - 552), r.Height / 2 + 52), (size.X, size.Y, touch.X, touch.Y));
            var bitmap = Bitmap.CreateBitmap(size.X, size.Y, Bitmap.Config.Argb8888);
            MainThread.Send(() => shadow.OnDrawShadow(new Canvas(bitmap)));
            // The shadow must hold this darker tint, not the view's pure red.
            Assert.Equal(new SKColor(0x4E, 0, 0), Pixels(bitmap).GetPixel(r.Width / 2, r.Height / 2));
        }
    }
}

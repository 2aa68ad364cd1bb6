/*
 * Renders Forms controls through the Android platform and checks the native views the custom
 * renderers produce. It covers bordered and borderless entries, the decimal entry's input
 * filtering, pickers, labels, the image switch and the star-rating touch mapping. Each control is
 * shown on a page through TestApp. The first child of the renderer's ViewGroup is taken as the
 * native control, so these checks depend on the renderer wrapping exactly one native view.
 */
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Renders;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Color = Xamarin.Forms.Color;
using View = Xamarin.Forms.View;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class RendererTests
    {
        /// <summary>
        /// Besides returning the renderer, this checks that the page hosting the view is drawn by
        /// ToolbarRender.
        /// </summary>
        static IVisualElementRenderer Show(View view)
        {
            var renderer = TestApp.Show<IVisualElementRenderer>(view);
            Assert.IsType<ToolbarRender>(Platform.GetRenderer((Page)view.Parent));
            return renderer;
        }

        /// <summary>
        /// The double cast through object lets a caller ask for any native type; a wrong T fails
        /// with an InvalidCastException.
        /// </summary>
        static T Native<T>(View view) => (T)(object)Show(view).ViewGroup.GetChildAt(0);

        [Theory]
        [InlineData(typeof(CustomEntry), 1, 18, 8, 0)]
        [InlineData(typeof(CustomEntryLogin), 1, 18, 8, 15)]
        [InlineData(typeof(CustomEntryCif), 4, 38, 6, 0)]
        public void CustomEntriesGetRoundedGrayBorder(Type type, int stroke, float radius, float pt, int padding)
        {
            // The theory columns are the stroke width, corner radius, text size in points and left
            // padding; only CustomEntryLogin is padded (15), and CustomEntryCif has a thicker,
            // rounder border and smaller text.
            var c = Native<EditText>((View)Activator.CreateInstance(type));
            var gd = Assert.IsType<GradientDrawable>(c.Background);
            Assert.Equal((stroke, radius, Color.Gray.ToAndroid()), (gd.StrokeWidth, gd.CornerRadius, gd.StrokeColor));
            Assert.Equal((ComplexUnitType.Pt, pt, padding, Color.Gray.ToAndroid()), (c.TextSizeUnit, c.TextSize, c.PaddingLeft, c.HintTextColor));
        }

        [Theory]
        [InlineData(typeof(Entry))]
        [InlineData(typeof(BorderlessPicker))]
        public void BorderlessControlsLoseBackground(Type type) => Assert.Null(Native<EditText>((View)Activator.CreateInstance(type)).Background);

        [Fact]
        public void DecimalEntryUsesCultureSeparatorAndKeepsLastGoodValue()
        {
            var e = new DecimalEntry();
            var c = Native<EditText>(e);
            var good = "1" + CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator + "2";
            // The comma typed by the user is replaced with the current culture's currency decimal
            // separator.
            MainThread.Send(() => e.Text = "1,2");
            Assert.Equal(good, e.Text);
            // Input with two separators is rejected, and the text goes back to the last valid
            // value instead of being cleared.
            MainThread.Send(() => e.Text = "1.2.3");
            Assert.Equal(good, e.Text);
            MainThread.Send(() => e.Text = "1,2,3");
            Assert.Equal(good, e.Text);
            // The key listener accepts digits and both separators, so either one can be typed
            // whatever the culture.
            Assert.Equal("1234567890.,", ((DigitsKeyListener)c.KeyListener).Accepted);
        }

        [Fact]
        public void NumericSearchBarTakesNumbers() => Assert.Equal(InputTypes.ClassNumber, Native<SearchView>(new NumericSearchBar()).InputType);

        [Fact]
        public void CustomPickerUsesMontserratAndCardIsTransparent()
        {
            // IsCardPicker swaps the border for a transparent ColorDrawable, while the font is set
            // either way.
            var c = Native<EditText>(new CustomPicker { IsCardPicker = true });
            Assert.Equal("Montserrat", c.Typeface.FamilyName);
            Assert.Equal(Color.Transparent.ToAndroid(), Assert.IsType<ColorDrawable>(c.Background).Color);
        }

        [Fact]
        public void LabelsAreCentredAndSpaced()
        {
            Assert.Equal(Android.Views.TextAlignment.Center, Native<TextView>(new Label()).TextAlignment);
            // SpacingLetter is passed through unchanged as Android letter spacing.
            Assert.Equal(0.3f, Native<TextView>(new SpacingLetterLabel { SpacingLetter = 0.3f }).LetterSpacing);
        }

        [Fact]
        public void FancySwitchFollowsToggleAndTapWithTrackSize()
        {
            var s = new FancySwitch { OnThumb = "ic_toolbar", OffThumb = "ic_toolbar", OnBackImage = "ic_toolbar_badge", OffBackImage = "ic_toolbar" };
            var r = Show(s);
            var c = (CompoundButton)r.ViewGroup.GetChildAt(0);
            MainThread.Send(() => s.IsToggled = true);
            // The track and the minimum size are 24 in both dimensions, and Checked follows
            // IsToggled.
            Assert.Equal((true, 24, 24, 24), (c.Checked, c.SwitchMinWidth, c.MinWidth, c.MinHeight));
            TouchTests.Touch(r, MotionEventActions.Down, 1);
            TouchTests.Touch(r, MotionEventActions.Up, 1);
            // A single tap flips the switch back to off and updates both the Forms property and
            // the native state, while the track size stays the same.
            Assert.Equal((false, false, 24), (s.IsToggled, c.Checked, c.SwitchMinWidth));
            Assert.NotNull(c.ThumbDrawable);
            Assert.NotNull(c.TrackDrawable);
        }

        [Fact]
        public void RatingTouchSelectsStarUnderIt()
        {
            var rating = new RatingControl { ColumnSpacing = 10 };
            for (var i = 0; i < 5; i++)
                rating.Children.Add(new BoxView(), i, 0);
            var r = Show(rating);
            // Two empty sends let the layout pass finish so that the ViewGroup has a real Width.
            MainThread.Send(() => { });
            MainThread.Send(() => { });
            var w = r.ViewGroup.Width;
            // Five columns with ColumnSpacing 10 have four gaps, so 40 is taken off before
            // dividing; for a width of 540 each column is 100.
            var column = (w - 40) / 5f;
            // Touching the middle of column one gives star 1. A point 5 past column one's edge,
            // inside the 10-wide gap, still counts as star 1. The last pixel gives star 5.
            foreach (var (x, star) in new[] { (column / 2, 1), (column + 5, 1), (w - 1f, 5) })
            {
                MainThread.Send(() => FormsHost.Touch(r, MotionEvent.Obtain(MotionEventActions.Down, x, 1)));
                Assert.Equal(star, rating.SelectedPosition);
            }
        }
    }
}

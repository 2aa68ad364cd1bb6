// Stand-in for Mono.Android's Android.Widget and Android.Text: widgets hold their text, look and state; Toast.Show prints "Toast: text".
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using StandIn;

namespace Android.Widget
{
    public partial class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public float LetterSpacing { get; set; }
        public GravityFlags Gravity { get; set; }
        public IKeyListener KeyListener { get; set; }
        public ComplexUnitType TextSizeUnit { get; private set; }
        public float TextSize { get; private set; }
        public Color TextColor { get; private set; }
        public Color HintTextColor { get; private set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxHeight { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        /// <summary>
        /// TextSize keeps the number in the given unit here, whereas Android's TextSize reports the
        /// size converted to pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => (TextSizeUnit, TextSize) = (unit, size);
        public void SetTextColor(Color color) => TextColor = color;
        public void SetHintTextColor(Color color) => HintTextColor = color;
        public void SetWidth(int pixels) => MinWidth = MaxWidth = pixels;
        public void SetHeight(int pixels) => MinHeight = MaxHeight = pixels;
    }

    public partial class EditText : TextView
    {
        // The theme's underline.
        public EditText(Context context) : base(context) => Background = new GradientDrawable();
        public int SelectionStart { get; private set; }
        /// <summary>
        /// Any index is stored here, unlike Android, which throws IndexOutOfBoundsException for an
        /// index outside the text.
        /// </summary>
        public void SetSelection(int index) => SelectionStart = index;
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public partial class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        // A click (down, then up on the button) toggles it.
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Any Up event toggles here, with no check for an earlier Down or that the touch ended
            // inside the view, unlike Android, which toggles only on a completed click.
            if (e.Action == MotionEventActions.Up)
                Checked = !Checked;
            return true;
        }

        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public int SwitchMinWidth { get; set; }
        public Drawable ThumbDrawable { get; private set; }
        public Drawable TrackDrawable { get; private set; }
        public void SetThumbResource(int resId) => ThumbDrawable = Context.GetDrawable(resId);
        public void SetTrackResource(int resId) => TrackDrawable = Context.GetDrawable(resId);

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;
            public bool IsChecked { get; }
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Drawable Drawable { get; private set; }
        public void SetImageResource(int resId) => Drawable = Context.GetDrawable(resId);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Every child fills the whole padded area here, ignoring its measured size and layout
            // gravity, which Android's FrameLayout uses to place children.
            for (var i = 0; i < ChildCount; i++)
                GetChildAt(i).Layout(PaddingLeft, PaddingTop, r - l - PaddingRight, b - t - PaddingBottom);
        }
    }

    public partial class SearchView : FrameLayout
    {
        public SearchView(Context context) : base(context) { }
        public InputTypes InputType { get; private set; }
        public void SetInputType(InputTypes type) => InputType = type;
    }

    public partial class Toast : Java.Lang.Object
    {
        public string Text { get; private set; }
        public ToastLength Duration { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { Text = text, Duration = duration };
        public void Show() => AndroidDevice.Print("Toast: " + Text);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassNumber = 2
    }

    public partial class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Text.Method
{
    public partial interface IKeyListener
    {
    }

    public partial class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        public string Accepted { get; private set; }
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener { Accepted = accepted };
    }
}

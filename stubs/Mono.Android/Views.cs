// Stand-in for Mono.Android's Android.Views: views hold their properties and children; layout, touch and draw run when the host calls them; LayoutInflater builds views from the app's res/layout XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using StandIn;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        ViewStates visibility;
        public View(Context context) => Context = context;
        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Drawable Background { get; set; }
        public bool Enabled { get; set; } = true;
        public TextAlignment TextAlignment { get; set; }
        public bool DrawingCacheEnabled { get; set; }
        public event EventHandler<TouchEventArgs> Touch;

        public ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value)
                    return;
                visibility = value;
                OnVisibilityChanged(this, value);
            }
        }

        public Bitmap DrawingCache
        {
            get
            {
                if (!DrawingCacheEnabled || Width <= 0 || Height <= 0)
                    return null;
                // A new bitmap is drawn on every read of this property, while Android keeps the
                // cached bitmap until the view is invalidated or its cache is destroyed.
                var bitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
                Draw(new Canvas(bitmap));
                return bitmap;
            }
        }

        public void SetBackground(Drawable background) => Background = background;
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetPadding(int left, int top, int right, int bottom) => (PaddingLeft, PaddingTop, PaddingRight, PaddingBottom) = (left, top, right, bottom);
        public T FindViewById<T>(int id) where T : View => (T)Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;
        /// <summary>
        /// Only this view is laid out again, at its current bounds and with no measure pass, while
        /// Android schedules a measure and layout pass from the root.
        /// </summary>
        public void RequestLayout() => MainThread.Post(() => Layout(Left, Top, Right, Bottom));

        public void Layout(int l, int t, int r, int b)
        {
            var (oldw, oldh) = (Width, Height);
            var changed = (l, t, r, b) != (Left, Top, Right, Bottom);
            (Left, Top, Right, Bottom) = (l, t, r, b);
            if (Width != oldw || Height != oldh)
                OnSizeChanged(Width, Height, oldw, oldh);
            OnLayout(changed, l, t, r, b);
        }

        public virtual void Draw(Canvas canvas)
        {
            Background?.SetBounds(0, 0, Width, Height);
            Background?.Draw(canvas);
            DispatchDraw(canvas);
        }

        internal virtual void DispatchDraw(Canvas canvas) { }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            // The listener runs even when Enabled is false, whereas Android skips an
            // OnTouchListener on a disabled view.
            Touch?.Invoke(this, args);
            return Touch != null && args.Handled || OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) => (Handled, Event) = (handled, e);
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public partial class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view) => View = view;
            public View View { get; }

            public virtual void OnProvideShadowMetrics(Point outShadowSize, Point outShadowTouchPoint)
            {
                outShadowSize.Set(View.Width, View.Height);
                outShadowTouchPoint.Set(View.Width / 2, View.Height / 2);
            }

            public virtual void OnDrawShadow(Canvas canvas) => View.Draw(canvas);
        }
    }

    public abstract partial class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        protected ViewGroup(Context context) : base(context) { }
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index < children.Count ? children[index] : null;
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);
        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        public void AddView(View child)
        {
            // A child that already has a parent is added again without error, while Android throws
            // IllegalStateException in that case.
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (!OnInterceptTouchEvent(e))
            {
                foreach (var child in Enumerable.Reverse(children).Where(c => c.Visibility == ViewStates.Visible))
                {
                    // Every event is hit-tested on its own, so a Move or Up outside the child that
                    // took the Down goes elsewhere, while Android keeps sending the gesture to the
                    // touch target it chose on Down.
                    if (e.GetX() >= child.Left && e.GetX() < child.Right && e.GetY() >= child.Top && e.GetY() < child.Bottom && child.DispatchTouchEvent(e.Offset(-child.Left, -child.Top)))
                        return true;
                }
            }
            return base.DispatchTouchEvent(e);
        }

        internal override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in children.Where(c => c.Visibility == ViewStates.Visible))
            {
                canvas.Save();
                canvas.Translate(child.Left, child.Top);
                child.Draw(canvas);
                canvas.Restore();
            }
        }
    }

    public partial class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = PackageManager.AndroidNs;
        readonly Context context;
        LayoutInflater(Context context) => this.context = context;
        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root)
        {
            var file = System.IO.Path.Combine(AppContext.BaseDirectory, "res", "layout", Resources.NameOf("layout", resource) + ".xml");
            var view = Create(XDocument.Load(file).Root);
            root?.AddView(view);
            return root ?? view;
        }

        View Create(XElement element)
        {
            var name = element.Name.LocalName;
            var stubs = typeof(View).Assembly;
            var type = name.Contains('.')
                ? stubs.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && string.Equals(t.FullName, name.StartsWith("com.") ? name.Substring(4) : name, StringComparison.OrdinalIgnoreCase))
                : stubs.GetType("Android.Widget." + name) ?? stubs.GetType("Android.Views." + name);
            // A tag that matches no concrete view class becomes a plain empty group, while
            // Android's inflater throws InflateException.
            var view = type == null || type.IsAbstract ? new Group(context) : (View)Activator.CreateInstance(type, context);
            var id = (string)element.Attribute(android + "id");
            if (id != null)
                view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", context.PackageName);
            if (element.Attribute(android + "text") is XAttribute text && view is TextView textView)
                textView.Text = text.Value;
            if (element.Attribute(android + "src") is XAttribute src && view is ImageView image)
                image.SetImageResource(context.Resources.GetIdentifier(src.Value.Substring(src.Value.IndexOf('/') + 1), "drawable", context.PackageName));
            view.Visibility = (string)element.Attribute(android + "visibility") switch { "invisible" => ViewStates.Invisible, "gone" => ViewStates.Gone, _ => ViewStates.Visible };
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            view.FinishInflate();
            return view;
        }

        class Group : ViewGroup
        {
            public Group(Context context) : base(context) { }
            protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        }
    }

    public sealed partial class MotionEvent : Java.Lang.Object
    {
        float x, y;
        public MotionEventActions Action { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }
        public float GetX() => x;
        public float GetY() => y;
        public static MotionEvent Obtain(MotionEventActions action, float x, float y) => new MotionEvent { Action = action, x = x, y = y, RawX = x, RawY = y };
        internal MotionEvent Offset(float dx, float dy) => new MotionEvent { Action = Action, x = x + dx, y = y + dy, RawX = RawX, RawY = RawY };
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum TextAlignment
    {
        Center = 4
    }

    [Flags]
    public enum GravityFlags
    {
        CenterHorizontal = 1,
        Center = 17
    }

    public partial class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public Color StatusBarColor { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    [Flags]
    public enum WindowManagerFlags : uint
    {
        TranslucentStatus = 0x4000000,
        DrawsSystemBarBackgrounds = 0x80000000
    }
}

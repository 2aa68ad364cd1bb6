// Stand-in for Xamarin.Forms.Platform.Android's renderers: view groups that hold a stand-in native control, copy their element's basic properties to it and create renderers for the element's children.
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        protected VisualElementRenderer() : base(Forms.Context) { }
        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.ViewGroup ViewGroup => this;
        protected bool AutoPackage { get; set; } = true;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                old.ChildAdded -= ChildAdded;
                old.ChildRemoved -= ChildRemoved;
            }
            Element = (TElement)element;
            Platform.SetRenderer(element, this);
            element.PropertyChanged += OnElementPropertyChanged;
            UpdateBackgroundColor();
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            element.IsPlatformEnabled = true;
            if (!AutoPackage)
                return;
            element.ChildAdded += ChildAdded;
            element.ChildRemoved += ChildRemoved;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                ChildAdded(element, new ElementEventArgs(child));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is "X" or "Y" or "Width" or "Height")
                UpdateLayout();
            else if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
                UpdateBackgroundColor();
        }

        void UpdateBackgroundColor()
        {
            if (!Element.BackgroundColor.IsDefault || Background != null)
                SetBackgroundColor(Element.BackgroundColor.ToAndroid());
        }

        public void UpdateLayout() => Platform.RequestLayout(this);

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var d = Resources.DisplayMetrics.Density;
            for (var i = 0; i < ChildCount; i++)
            {
                var view = GetChildAt(i);
                if (view is IVisualElementRenderer child)
                {
                    var x = child.Element.Bounds;
                    view.Layout((int)(x.X * d), (int)(x.Y * d), (int)(x.Right * d), (int)(x.Bottom * d));
                }
                else
                    view.Layout(0, 0, r - l, b - t);
            }
        }

        void ChildAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement child)
                AddView((Platform.GetRenderer(child) ?? Platform.CreateRendererWithContext(child, Context)).ViewGroup);
            UpdateLayout();
        }

        void ChildRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement child && Platform.GetRenderer(child) is IVisualElementRenderer renderer)
                RemoveView(renderer.ViewGroup);
            UpdateLayout();
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context) { }
        protected ViewRenderer() { }
        public TNativeView Control { get; private set; }
        protected virtual TNativeView CreateNativeControl() => null;
        private protected virtual void Sync() { }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            AddView(Control = control);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (Control == null && e.NewElement != null && CreateNativeControl() is TNativeView control)
                SetNativeControl(control);
            base.OnElementChanged(e);
            if (Control != null && e.NewElement != null)
                Sync();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null)
                Sync();
        }
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context) { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
        public PageRenderer() { }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        public EntryRenderer() { }

        protected override EditText CreateNativeControl()
        {
            var control = new EditText(Context);
            control.TextChanged += (s, e) =>
            {
                if ((Element.Text ?? "") != control.Text)
                    Element.Text = control.Text;
            };
            return control;
        }

        private protected override void Sync()
        {
            // Only Text and Placeholder reach the EditText, whereas Xamarin.Forms also applies the
            // Entry's text color, font, keyboard, password and other properties to it.
            if (Control.Text != (Element.Text ?? ""))
                Control.Text = Element.Text;
            Control.Hint = Element.Placeholder;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        public LabelRenderer() { }
        protected override TextView CreateNativeControl() => new TextView(Context);
        /// <summary>
        /// Only Text reaches the TextView, whereas Xamarin.Forms also applies FormattedText, text
        /// color and font.
        /// </summary>
        private protected override void Sync() => Control.Text = Element.Text;
    }

    public class ImageRenderer : ViewRenderer<Image, ImageView>
    {
        public ImageRenderer(Context context) : base(context) { }
        public ImageRenderer() { }
        /// <summary>
        /// The ImageView never gets the element's Source, so no picture is loaded, unlike
        /// Xamarin.Forms, which loads the source into the native view.
        /// </summary>
        protected override ImageView CreateNativeControl() => new ImageView(Context);
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }
        public SearchBarRenderer() { }
        /// <summary>
        /// Text and Placeholder never reach the SearchView and submitted queries are not passed
        /// back, unlike Xamarin.Forms, which keeps them in step and runs SearchCommand.
        /// </summary>
        protected override SearchView CreateNativeControl() => new SearchView(Context);
    }

    public class SwitchRenderer : ViewRenderer<Switch, CompoundButton>
    {
        public SwitchRenderer(Context context) : base(context) { }
        public SwitchRenderer() { }
        private protected override void Sync() => Control.Checked = Element.IsToggled;

        protected override CompoundButton CreateNativeControl()
        {
            // A plain CompoundButton serves as the control, where Xamarin.Forms uses Android's
            // Switch widget.
            var control = new CompoundButton(Context);
            control.CheckedChange += (s, e) => Element.IsToggled = e.IsChecked;
            return control;
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
        protected override EditText CreateNativeControl() => new EditText(Context);

        private protected override void Sync()
        {
            Control.Text = Element.SelectedIndex < 0 || Element.SelectedIndex >= Element.Items.Count ? "" : Element.Items[Element.SelectedIndex];
            Control.Hint = Element.Title;
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : Android.PickerRenderer
    {
        public PickerRenderer(Context context) : base(context) { }
        public PickerRenderer() : base(Forms.Context) { }
    }

    public class MasterDetailPageRenderer : VisualElementRenderer<FlyoutPage>
    {
        public MasterDetailPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<FlyoutPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                ((IFlyoutPageController)e.OldElement).BackButtonPressed -= OnBackButtonPressed;
            ((IFlyoutPageController)e.NewElement).BackButtonPressed += OnBackButtonPressed;
            if ((Context as FormsAppCompatActivity)?.Bar is Toolbar bar && !Enumerable.Range(0, bar.ChildCount).Any(i => bar.GetChildAt(i) is global::Android.Widget.ImageButton))
            {
                var toggle = new global::Android.Widget.ImageButton(Context);
                toggle.Touch += (s, a) =>
                {
                    if (a.Event.Action == MotionEventActions.Up)
                        Element.IsPresented = !Element.IsPresented;
                };
                bar.AddView(toggle);
            }
        }

        // Back with the menu open closes the menu.
        void OnBackButtonPressed(object sender, BackButtonPressedEventArgs e)
        {
            if (Element.IsPresented)
                (Element.IsPresented, e.Handled) = (false, true);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var d = Resources.DisplayMetrics.Density;
            var bounds = new Rectangle(0, 0, (r - l) / d, (b - t) / d);
            var controller = (IFlyoutPageController)Element;
            if (controller.DetailBounds != bounds)
            {
                controller.DetailBounds = bounds;
                controller.FlyoutBounds = new Rectangle(0, 0, bounds.Width * 0.8, bounds.Height);
                Element.ForceLayout();
            }
            base.OnLayout(changed, l, t, r, b);
        }
    }
}

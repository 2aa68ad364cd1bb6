// Stand-in for Xamarin.Forms.Platform.Android's activity and platform: LoadApplication shows MainPage through the renderers the Registrar finds; alerts are answered from StandIn.FormsHost and printed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using StandIn;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        static readonly object alerts = new object();
        Root root;
        internal AView Bar => root.Bar;
        public static int ToolbarResource { get; set; }
        public static int TabLayoutResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            root = new Root(this);
            if (ToolbarResource != 0)
                root.AddView(root.Bar = global::Android.Views.LayoutInflater.From(this).Inflate(ToolbarResource, null));
            SetContentView(root);
        }

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
            // Each alert is answered at once without a dialog, unlike Xamarin.Forms, which shows
            // an Android dialog and waits for a tap. Accept wins only when FormsHost.AlertAnswer
            // is true and the alert has an Accept button, so an alert with only Cancel always
            // resolves to false.
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (p, a) =>
            {
                var yes = FormsHost.AlertAnswer && a.Accept != null;
                AndroidDevice.Print($"Alert: {a.Title}: {a.Message} [{a.Cancel}{(a.Accept == null ? "" : " | " + a.Accept)}] -> {(yes ? a.Accept : a.Cancel)}");
                a.SetResult(yes);
            });
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    root.Show(application.MainPage);
            };
            root.Show(application.MainPage);
            MainThread.Post(application.SendStart);
        }

        public override void OnBackPressed()
        {
            if (Application.Current?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        class Root : global::Android.Views.ViewGroup
        {
            IVisualElementRenderer page;
            internal AView Bar;
            public Root(Context context) : base(context) { }

            static string Describe(Page p) => p switch
            {
                FlyoutPage f => $"{f.GetType().FullName} (Detail: {Describe(f.Detail)})",
                NavigationPage n => $"NavigationPage [{string.Join(", ", n.Navigation.NavigationStack.Select(s => s.GetType().Name))}]",
                _ => p?.GetType().Name
            };

            internal void Show(Page p)
            {
                if (page != null)
                    RemoveView(page.ViewGroup);
                page = p == null ? null : Platform.GetRenderer(p) ?? Platform.CreateRendererWithContext(p, Context);
                if (page != null)
                    AddView(page.ViewGroup);
                AndroidDevice.Print("MainPage: " + Describe(p));
                var m = Resources.DisplayMetrics;
                MainThread.Post(() => Layout(0, 0, m.WidthPixels, m.HeightPixels));
            }

            protected override void OnLayout(bool changed, int l, int t, int r, int b)
            {
                var top = Bar == null ? 0 : (int)(56 * Resources.DisplayMetrics.Density);
                Bar?.Layout(0, 0, r - l, top);
                if (page != null)
                    Platform.Place(page, 0, top, r - l, b - t);
            }
        }
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);
        static readonly HashSet<AView> pending = new HashSet<AView>();

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
            renderer.SetElement(element);
            return renderer;
        }

        internal static void Place(IVisualElementRenderer renderer, int left, int top, int right, int bottom)
        {
            var d = renderer.ViewGroup.Resources.DisplayMetrics.Density;
            renderer.Element.Layout(new Rectangle(0, 0, (right - left) / d, (bottom - top) / d));
            renderer.ViewGroup.Layout(left, top, right, bottom);
        }

        internal static void RequestLayout(AView view)
        {
            while (view.Parent != null)
                view = view.Parent;
            lock (pending)
                if (!pending.Add(view))
                    return;
            MainThread.Post(() =>
            {
                lock (pending)
                    pending.Remove(view);
                view.Layout(view.Left, view.Top, view.Right, view.Bottom);
            });
        }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        global::Android.Views.ViewGroup ViewGroup { get; }
        void SetElement(VisualElement element);
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) => self.IsDefault
            ? global::Android.Graphics.Color.Transparent
            : new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) => (OldElement, NewElement) = (oldElement, newElement);
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }
}

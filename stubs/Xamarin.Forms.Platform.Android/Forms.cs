// Stand-in for Xamarin.Forms.Platform.Android's Forms and ExportRendererAttribute: Init gives Xamarin.Forms.Core its platform services (stand-in main thread, timers, assemblies) and registers the renderers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using StandIn;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            AndroidDevice.Print("Forms.Init");
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new Services();
            Device.Info = new Info();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            var r = Registrar.Registered;
            r.Register(typeof(VisualElement), typeof(DefaultRenderer));
            r.Register(typeof(Page), typeof(PageRenderer));
            r.Register(typeof(FlyoutPage), typeof(Platform.Android.AppCompat.MasterDetailPageRenderer));
            r.Register(typeof(Entry), typeof(EntryRenderer));
            r.Register(typeof(Label), typeof(LabelRenderer));
            r.Register(typeof(Image), typeof(ImageRenderer));
            r.Register(typeof(SearchBar), typeof(SearchBarRenderer));
            r.Register(typeof(Switch), typeof(SwitchRenderer));
            r.Register(typeof(Picker), typeof(Platform.Android.AppCompat.PickerRenderer));
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Info : DeviceInfo
        {
            static global::Android.Util.DisplayMetrics M => Context.Resources.DisplayMetrics;
            public override Size PixelScreenSize => new Size(M.WidthPixels, M.HeightPixels);
            public override Size ScaledScreenSize => new Size(M.WidthPixels / M.Density, M.HeightPixels / M.Density);
            public override double ScalingFactor => M.Density;
        }

        class Tick : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => MainThread.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }

        class Services : IPlatformServices
        {
            static readonly HashSet<Timer> timers = new HashSet<Timer>();
            public bool IsInvokeRequired => !MainThread.IsMainThread;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light here, whatever the system's night mode, which the real platform
            /// services follow.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);
            public Ticker CreateTicker() => new Tick();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            /// <summary>
            /// Every name gives Color.Default here, so no Android system colour is looked up.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            /// <summary>
            /// Throws here, where the real platform services return an isolated storage file.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));
            public void QuitApplication() => ((global::Android.App.Activity)Context).Finish();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                NamedSize.Caption => 12,
                NamedSize.Header => 96,
                _ => 16
            };

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                // No native view is measured here: a missing request becomes a fixed 100 by 40
                // capped by the constraints; for example WidthRequest -1 under a width constraint
                // of 60 gives width 60.
                var w = view.WidthRequest >= 0 ? view.WidthRequest : Math.Min(widthConstraint, 100);
                return new SizeRequest(new Size(w, view.HeightRequest >= 0 ? view.HeightRequest : Math.Min(heightConstraint, 40)));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => MainThread.Post(() =>
                {
                    if (callback())
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                    {
                        lock (timers)
                            timers.Remove(timer);
                        timer.Dispose();
                    }
                }), null, Timeout.Infinite, Timeout.Infinite);
                lock (timers)
                    timers.Add(timer);
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }
    }
}

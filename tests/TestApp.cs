using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    // Every test runs on a device whose private folder ($HOME/Documents) is a fresh temporary folder.
    static class TestApp
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void PointHomeAtTemp()
        {
            Directory.CreateDirectory(Home);
            // Each start's badge job holds a pool thread while it retries the absent server; a device runs one app, the tests start dozens.
            ThreadPool.SetMinThreads(64, 64);
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        // Starts the app, pushes a page holding the view and gives the renderer the platform made for it.
        internal static T Show<T>(View view)
        {
            Launcher.Host.Start();
            var nav = (NavigationPage)((FlyoutPage)Application.Current.MainPage).Detail;
            MainThread.Send(() => nav.PushAsync(new ContentPage { Content = view }));
            MainThread.Send(() => { });
            MainThread.Send(() => { });
            return (T)Platform.GetRenderer(view);
        }
    }
}

/*
 * Starts the app's main activity through Launcher.Host and checks what it did from the lines in
 * AndroidDevice.Printed and the state left on the activity and the settings. The tests cover
 * shared files taken in or refused, rooted devices, permission requests, the back chain, activity
 * results, Play Services checks and uncaught exceptions. UI changes go through MainThread.Send,
 * which waits for them, and late results are polled with SpinWait for up to five seconds. Tests
 * that change global device or plugin state restore it in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;
using Plugin.CurrentActivity;
using StandIn;
using Xamarin.Forms;
using Xunit;
using Host = Launcher.Host;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class ActivityTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the printed log is emptied before each
        /// one. The lock matches the readers' lock because the main thread may print at the same
        /// time.
        /// </summary>
        public ActivityTests() { lock (AndroidDevice.Printed) AndroidDevice.Printed.Clear(); }

        /// <summary>
        /// Copies the log under the lock, so assertions search a snapshot that other threads cannot
        /// change while it is read.
        /// </summary>
        static string[] Log() { lock (AndroidDevice.Printed) return AndroidDevice.Printed.ToArray(); }

        static string Write(string name, int size)
        {
            var path = Path.Combine(TestApp.Home, name);
            // The content is a byte ramp that wraps every 256 bytes, so index 256 holds 0 again.
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            return path;
        }

        [Fact]
        public void SharedFileIsKeptAtLaunchAndWhileRunning()
        {
            void Kept(string source, string ext)
            {
                // ExternalFile holds the extension and the kept path joined by '|'. The copy must
                // sit in the Temp folder under Personal and match the source byte for byte, and an
                // alert must have been printed.
                var kept = SettingsService.ExternalFile.Split('|');
                Assert.Equal(ext, kept[0]);
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Temp"), Path.GetDirectoryName(kept[1]));
                Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(kept[1]));
                Assert.Contains(Log(), l => l.StartsWith("alert: Archivo compartido: Haz compartido un  " + ext));
            }
            // This file of 2097152 bytes is accepted, while 2097153 bytes is refused as too large
            // in RefusedFileIsNotKept, so the limit is exactly 2 MiB.
            var pdf = Write("a.pdf", 2097152);
            Host.Start(Host.FileIntent(Intent.ActionView, pdf, "application/pdf"));
            Kept(pdf, "pdf");
            var txt = Write("b.txt", 50);
            Host.Event($"share {txt} text/plain");
            // A text/plain file shared while the app runs is expected to be kept with the
            // extension xml.
            Kept(txt, "xml");
        }

        [Theory]
        [InlineData("image/png", 100, "Imposible adjuntar")]
        [InlineData("application/pdf", 2097153, "Archivo demasiado grande")]
        [InlineData("application/pdf", 100, "Imposible adjuntar", "Documents/d.pdf")]
        [InlineData(null, 100, "Imposible adjuntar")]
        [InlineData("application/pdf", 0, "Imposible adjuntar", "https://example.com/c.pdf")]
        public void RefusedFileIsNotKept(string mime, int size, string alert, string name = "c")
        {
            var temp = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Temp"));
            var count = temp.GetFiles().Length;
            SettingsService.ExternalFile = null;
            // A name holding ':' is sent as a URI with ACTION_VIEW and no file is written. Any
            // other name is written under TestApp.Home and sent with ACTION_SEND.
            Host.Start(name.Contains(":") ? new Intent(Intent.ActionView).SetDataAndType(Android.Net.Uri.Parse(name), mime) : Host.FileIntent(Intent.ActionSend, Write(name, size), mime));
            Assert.Contains(Log(), l => l.StartsWith("alert: " + alert));
            Assert.Null(SettingsService.ExternalFile);
            // Equal Temp file counts before and after show that a refused file was not copied at
            // all.
            Assert.Equal(count, temp.GetFiles().Length);
        }

        [Fact]
        public void RootedDeviceIsRefused()
        {
            // One step on the main thread: no layout of an earlier test's app runs while no app is loaded, and that app is put back after.
            MainThread.Send(() =>
            {
                var earlier = Xamarin.Forms.Application.Current;
                Xamarin.Forms.Application.Current = null;
                AndroidDevice.BuildTags = "test-keys";
                try
                {
                    // With test-keys in the build tags, the activity is expected to track the
                    // event, toast and finish before any app is loaded, so Application.Current
                    // stays null.
                    Assert.True(Host.Start().IsFinishing);
                    Assert.Contains("Analytics.TrackEvent: RootUtils-IsRoot isRooted=True", Log());
                    Assert.Contains("Toast: Los dispositivos Root no están soportados", Log());
                    Assert.Null(Xamarin.Forms.Application.Current);
                }
                finally { (AndroidDevice.BuildTags, Xamarin.Forms.Application.Current) = ("release-keys", earlier); }
            });
        }

        [Fact]
        public void OnlyPermissionsNotGrantedAreRequested()
        {
            const string result = "permission result 0: android.permission.CAMERA=Granted";
            lock (AndroidDevice.GrantedPermissions) AndroidDevice.GrantedPermissions.Clear();
            Host.Start();
            // With nothing granted, the first result line lists CAMERA with more entries after it.
            // The second start, with only CAMERA removed, must request CAMERA alone, so that
            // result line then matches exactly.
            Assert.True(SpinWait.SpinUntil(() => Log().Any(l => l.StartsWith(result + ", ")), 5000));
            lock (AndroidDevice.GrantedPermissions) AndroidDevice.GrantedPermissions.Remove(Android.Manifest.Permission.Camera);
            Host.Start();
            Assert.True(SpinWait.SpinUntil(() => Log().Contains(result), 5000));
            Assert.Contains("Permissions granted (request 0): android.permission.CAMERA", Log());
        }

        [Fact]
        public void BackClosesMenuThenPopsPageThenMovesTaskToBack()
        {
            var activity = Host.Start();
            var root = (MasterDetailPage)Xamarin.Forms.Application.Current.MainPage;
            var nav = (NavigationPage)root.Detail;
            MainThread.Send(() => nav.PushAsync(new ContentPage()));
            MainThread.Send(() => root.IsPresented = true);
            // The first back closes the open menu and keeps both pages, the second pops back to
            // one page, and only the third reaches the activity and moves the task to the back.
            Host.Event("back");
            Assert.Equal((false, 2), (root.IsPresented, nav.Navigation.NavigationStack.Count));
            Host.Event("back");
            Assert.Single(nav.Navigation.NavigationStack);
            Assert.False(activity.MovedToBack);
            Host.Event("back");
            Assert.True(activity.MovedToBack);
        }

        [Fact]
        public void ActivityResultReachesCallbackAndAsksLocationAgain()
        {
            var activity = Host.Start();
            (int, Result) got = default;
            string sender = null;
            MessagingCenter.Subscribe<string>(this, "GetLocationAgain", s => sender = s);
            // Request code 1711 must reach the started intent. The 'result 1711 OK' event must
            // then reach this callback and also send GetLocationAgain with the sender Location.
            MainThread.Send(() => activity.StartActivity("android.settings.LOCATION_SOURCE_SETTINGS", 1711, (c, r, d) => got = (c, r)));
            Assert.Equal(1711, AndroidDevice.StartedIntents.Last().RequestCode);
            Host.Event("result 1711 OK");
            // Unsubscribing before the asserts keeps the handler from outliving the test even when
            // an assert fails.
            MessagingCenter.Unsubscribe<string>(this, "GetLocationAgain");
            Assert.Equal((1711, Result.Ok), got);
            Assert.Equal("Location", sender);
        }

        [Theory]
        [InlineData(0, true, false, "Google Play Services is available.")]
        [InlineData(2, false, false, "SERVICE_VERSION_UPDATE_REQUIRED")]
        [InlineData(9, false, true, "This device is not supported")]
        public void PlayServicesAvailability(int status, bool available, bool finishes, string log)
        {
            var activity = Host.Start();
            // The status is set after Start, so only the explicit check sees it. Per the data, 0
            // is available, 2 is not but keeps the activity running, and 9 finishes it.
            FormsHost.PlayServicesStatus = status;
            try { Assert.Equal(available, activity.IsPlayServicesAvailable()); }
            finally { FormsHost.PlayServicesStatus = 0; }
            Assert.Equal(finishes, activity.IsFinishing);
            Assert.Contains("D/Is Active GooglePlayServices: : " + log, Log());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UncaughtExceptionGoesToInsightsWhenInitializedThenEndsTheProcess(bool initialized)
        {
            // KillProcess is replaced to record the exit code instead of ending the test run. A
            // shared path that does not exist is expected to throw DirectoryNotFoundException
            // unhandled and end with code 1.
            int exit = 0;
            (AndroidDevice.KillProcess, Plugins.InsightsInitialized) = (code => exit = code, initialized);
            try
            {
                Host.Start(Host.FileIntent(Intent.ActionSend, "/no/such/file.pdf", "application/pdf"));
                Assert.True(SpinWait.SpinUntil(() => exit == 1, 5000));
            }
            finally { (AndroidDevice.KillProcess, Plugins.InsightsInitialized) = (Environment.Exit, false); }
            var log = Log().ToList();
            var (insights, fatal) = (log.FindIndex(l => l.StartsWith("Insights Warning: DirectoryNotFoundException")), log.FindIndex(l => l.StartsWith("FATAL EXCEPTION: System.IO.DirectoryNotFoundException")));
            // The fatal line must always be logged. The Insights warning must come before it when
            // Insights is initialized and be absent otherwise.
            Assert.True(fatal >= 0 && (initialized ? insights >= 0 && insights < fatal : insights < 0));
        }

        [Fact]
        public void CurrentActivityFollowsTheNewestActivity()
        {
            var main = Host.Start();
            var other = new Activity();
            // Creating another activity makes it the current one, and resuming the main activity
            // makes main current again.
            AndroidDevice.Create(other, new Intent(Intent.ActionMain));
            Assert.Same(other, CrossCurrentActivity.Current.Activity);
            AndroidDevice.Resume(main);
            Assert.Same(main, CrossCurrentActivity.Current.Activity);
        }
    }
}

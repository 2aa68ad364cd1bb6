// Host side of the stand-in Android device (not a real API): prints what the device shows, holds its settings, runs the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace StandIn
{
    public static class AndroidDevice
    {
        public static readonly List<string> Printed = new List<string>();
        public static string BuildTags = "release-keys";
        public static int WidthPixels = 1080, HeightPixels = 1920;
        public static float Density = 3;
        public static Assembly AppAssembly;
        public static readonly HashSet<string> Unhandled = new HashSet<string>();
        public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();
        public static readonly Dictionary<string, string> GlobalSettings = new Dictionary<string, string>();
        public static readonly List<(Intent Intent, int RequestCode)> StartedIntents = new List<(Intent, int)>();
        // What ends the app's process after a crash (tests may catch it).
        public static Action<int> KillProcess = System.Environment.Exit;

        public static void Print(string line)
        {
            lock (Printed)
                Printed.Add(line);
            Console.Out.WriteLine(line);
        }

        /// <summary>
        /// A chooser intent is always handled; any other intent is refused when its action, data
        /// scheme or MIME type is listed in Unhandled, whereas Android resolves intents against the
        /// installed activities.
        /// </summary>
        public static bool Handles(Intent intent) => intent.Action == Intent.ActionChooser || !new[] { intent.Action, intent.Data?.Scheme, intent.Type }.Any(Unhandled.Contains);

        internal static void Start(Intent intent, int requestCode)
        {
            if (!Handles(intent))
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            lock (StartedIntents)
                StartedIntents.Add((intent, requestCode));
            Print("StartActivity: " + intent + (requestCode >= 0 ? " requestCode=" + requestCode : ""));
        }

        public static void Create(Activity activity, Intent intent, Bundle savedInstanceState = null) => MainThread.Send(() =>
        {
            activity.Intent = intent;
            activity.Create(savedInstanceState);
        });

        public static void Resume(Activity activity) => MainThread.Send(activity.Resume);
        public static void NewIntent(Activity activity, Intent intent) => MainThread.Send(() => activity.NewIntent(intent));
        public static void ActivityResult(Activity activity, int requestCode, Result resultCode, Intent data) => MainThread.Send(() => activity.DeliverResult(requestCode, resultCode, data));
    }

    public static class MainThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        public static readonly SynchronizationContext Context = new MainContext();

        static MainThread() => thread.Start();

        public static bool IsMainThread => Thread.CurrentThread == thread;
        public static void Post(Action a) => queue.Add(a);

        /// <summary>
        /// Runs the action inline when already on the main thread, so it never waits on itself;
        /// otherwise it queues the action, blocks until it has run and rethrows its exception on
        /// the caller.
        /// </summary>
        public static void Send(Action a)
        {
            if (IsMainThread)
            {
                a();
                return;
            }
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            queue.Add(() =>
            {
                try { a(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                done.Set();
            });
            done.Wait();
            error?.Throw();
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            foreach (var a in queue.GetConsumingEnumerable())
            {
                try { a(); }
                catch (Exception e) { Android.Runtime.AndroidEnvironment.RaiseThrowable(e); }
            }
        }

        class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => MainThread.Send(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

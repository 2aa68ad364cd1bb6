// Stand-in for Mono.Android's Android and Android.App (Activity, Application, notifications): plain objects; lifecycle driven by StandIn.AndroidDevice, starts and finishes printed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using StandIn;

namespace Android
{
    public partial class Manifest
    {
        public static partial class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ManageDocuments = "android.permission.MANAGE_DOCUMENTS";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataSchemes { get; set; }
        public string DataHost { get; set; }
        public string DataMimeType { get; set; }
        public string[] DataPathPatterns { get; set; }
        public int Priority { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public bool AllowBackup { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    public partial class Activity : ContextThemeWrapper
    {
        View content;
        // The windows that plugins put over the content (popup pages) get touches first.
        internal Func<MotionEvent, bool> Overlay;
        public virtual Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public int ThemeResId { get; private set; }
        public bool IsFinishing { get; private set; }
        public bool MovedToBack { get; private set; }

        public void SetTheme(int resid) => ThemeResId = resid;
        public void SetContentView(View view) => content = view;
        public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);
        public void StartActivityForResult(Intent intent, int requestCode) => AndroidDevice.Start(intent, requestCode);
        /// <summary>
        /// Does nothing here, whereas on Android it makes the options menu be rebuilt through
        /// onPrepareOptionsMenu.
        /// </summary>
        public void InvalidateOptionsMenu() { }
        public void RunOnUiThread(Action action)
        {
            if (MainThread.IsMainThread)
                action();
            else
                MainThread.Post(action);
        }

        /// <summary>
        /// Every requested permission is granted at once, with no dialog and no way to deny, and
        /// OnRequestPermissionsResult is posted with Granted for each one; on Android the user
        /// decides and may deny.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            lock (AndroidDevice.GrantedPermissions)
                AndroidDevice.GrantedPermissions.UnionWith(permissions);
            AndroidDevice.Print($"Permissions granted (request {requestCode}): {string.Join(", ", permissions)}");
            MainThread.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }

        public void Finish() => Close("finish");
        public void FinishAffinity() => Close("finishAffinity");
        /// <summary>
        /// Android runs onPause and onStop before onDestroy, but here only OnDestroy is posted, so
        /// no pause or stop callbacks ever reach the registered lifecycle callbacks.
        /// </summary>
        void Close(string what)
        {
            IsFinishing = true;
            AndroidDevice.Print($"Activity {GetType().Name}: {what}");
            MainThread.Post(OnDestroy);
        }

        /// <summary>
        /// Always returns true and only sets MovedToBack; unlike Android, the activity is not
        /// paused or stopped.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            MovedToBack = true;
            AndroidDevice.Print($"Activity {GetType().Name}: moveTaskToBack");
            return true;
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
                OnUserInteraction();
            return Overlay?.Invoke(ev) == true || (content?.DispatchTouchEvent(ev) ?? false);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            AndroidDevice.Print($"Activity {GetType().Name}: onCreate {Intent}");
            Callbacks(c => c.OnActivityCreated(this, savedInstanceState));
        }
        protected virtual void OnDestroy() => Callbacks(c => c.OnActivityDestroyed(this));
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnUserInteraction() { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void NewIntent(Intent intent) => OnNewIntent(intent);
        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        /// <summary>
        /// Only the registered lifecycle callbacks are told; this stub has no OnStart or OnResume
        /// for the activity to override, which Android would call.
        /// </summary>
        internal void Resume()
        {
            Callbacks(c => c.OnActivityStarted(this));
            Callbacks(c => c.OnActivityResumed(this));
        }

        static void Callbacks(Action<Application.IActivityLifecycleCallbacks> call)
        {
            foreach (var c in ((Application)Application.Context).LifecycleCallbacks.ToList())
                call(c);
        }
    }

    public partial class Application : ContextWrapper
    {
        static Application current;
        internal readonly List<IActivityLifecycleCallbacks> LifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
            current = this;
            System.IO.Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify));
            if (GetType() != typeof(Application))
                AndroidDevice.AppAssembly = GetType().Assembly;
        }

        public static Context Context => current ?? new Application(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        public override Context ApplicationContext => this;
        public virtual void OnCreate() => AndroidDevice.Print($"Application {GetType().Name}: onCreate");
        public virtual void OnTerminate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => LifecycleCallbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => LifecycleCallbacks.Remove(callback);

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public partial class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string BigText { get; set; }
        public string SummaryText { get; set; }
        public int Number { get; set; }
        public int SmallIcon { get; set; }
        public bool AutoCancel { get; set; }
        public long[] Vibrate { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public override string ToString() => $"{Title}: {BigText ?? Text}" + (Number > 0 ? $" ({Number})" : "");
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();
        readonly HashSet<string> channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel) => channels.Add(channel.Id);

        public void Notify(int id, Notification notification)
        {
            // From Android 8 a notification without an existing channel is dropped.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O && !channels.Contains(notification.ChannelId ?? ""))
            {
                AndroidDevice.Print($"Notification {id}: No Channel found for channelId={notification.ChannelId ?? "null"}");
                return;
            }
            Notifications[id] = notification;
            AndroidDevice.Print($"Notification {id}: {notification}");
        }

        public void CancelAll()
        {
            Notifications.Clear();
            AndroidDevice.Print("Notifications: all cancelled");
        }
    }

    public partial class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The name and importance are dropped; only the id is kept, which is all Notify checks.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;
        public string Id { get; }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    public partial class PendingIntent : Java.Lang.Object
    {
        public PendingIntent(Intent[] intents, int requestCode, int flags) => (Intents, RequestCode, Flags) = (intents, requestCode, (PendingIntentFlags)flags);
        public Intent[] Intents { get; }
        public int RequestCode { get; }
        public PendingIntentFlags Flags { get; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }
}

// Stand-in for Xamarin.AndroidX Core and AppCompat: permissions read the stand-in device, FileProvider maps external storage to content:// URIs, builders hold their values, a shown AlertDialog prints one line and waits for StandIn.FormsHost.PressDialog.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using StandIn;

namespace AndroidX.Core.Content
{
    public class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            // Ignores the context and answers from a shared set of granted names, whereas AndroidX
            // checks the app's real grants.
            lock (AndroidDevice.GrantedPermissions)
                return AndroidDevice.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
        }
    }

    public class FileProvider
    {
        /// <summary>
        /// Always builds an external_files path relative to external storage and never throws.
        /// AndroidX maps only the roots declared in the provider's XML and throws
        /// IllegalArgumentException for any other file.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var path = System.IO.Path.GetRelativePath(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, file.AbsolutePath);
            return Android.Net.Uri.Parse($"content://{authority}/external_files/" + string.Join("/", path.Split('/').Select(Uri.EscapeDataString)));
        }
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => FormsHost.RationalePermissions.Contains(permission);
    }

    public class NotificationCompat
    {
        public abstract class Style
        {
        }

        public class BigTextStyle : Style
        {
            internal string Big, Summary;
            public BigTextStyle BigText(string cs) => Set(() => Big = cs);
            public BigTextStyle SetSummaryText(string cs) => Set(() => Summary = cs);

            BigTextStyle Set(Action change)
            {
                change();
                return this;
            }
        }

        public class Builder
        {
            readonly Notification n = new Notification();
            Style style;
            public Builder(Context context, string channelId) => n.ChannelId = channelId;
            public Builder SetAutoCancel(bool autoCancel) => Set(() => n.AutoCancel = autoCancel);
            public Builder SetContentIntent(PendingIntent intent) => Set(() => n.ContentIntent = intent);
            public Builder SetContentTitle(string title) => Set(() => n.Title = title);
            public Builder SetContentText(string text) => Set(() => n.Text = text);
            public Builder SetNumber(int number) => Set(() => n.Number = number);
            public Builder SetSmallIcon(int icon) => Set(() => n.SmallIcon = icon);
            public Builder SetVibrate(long[] pattern) => Set(() => n.Vibrate = pattern);
            public Builder SetStyle(Style s) => Set(() => style = s);

            public Notification Build()
            {
                if (style is BigTextStyle big)
                    (n.BigText, n.SummaryText) = (big.Big, big.Summary);
                return n;
            }

            Builder Set(Action change)
            {
                change();
                return this;
            }
        }
    }

    public class TaskStackBuilder
    {
        readonly List<Intent> intents = new List<Intent>();
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        /// <summary>
        /// Ignores the class and adds no parent intents, unlike AndroidX, which adds the activity's
        /// parent chain from the manifest.
        /// </summary>
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            intents.Add(nextIntent);
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, int flags) => new PendingIntent(intents.ToArray(), requestCode, flags);
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }

    public class AlertDialog : Java.Lang.Object
    {
        readonly Context context;
        internal readonly Dictionary<int, (Button Button, EventHandler<DialogClickEventArgs> Click)> Buttons = new Dictionary<int, (Button, EventHandler<DialogClickEventArgs>)>();
        AlertDialog(Context context) => this.context = context;
        public string Title { get; private set; }
        public string Message { get; private set; }
        public View View { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[whichButton] = (new Button(context) { Text = text }, handler);
        public Button GetButton(int whichButton) => Buttons.GetValueOrDefault(whichButton).Button;

        public void Show()
        {
            // Records the dialog for the host and prints one line instead of showing a window.
            FormsHost.Dialog = this;
            var input = View is EditText e ? $" <{e.Text}|{e.Hint}>" : "";
            AndroidDevice.Print($"Dialog: {Title}: {Message}{input} [{string.Join(" | ", Buttons.Values.Select(b => b.Button.Text))}]");
        }

        public class Builder
        {
            readonly AlertDialog d;
            public Builder(Context context) => d = new AlertDialog(context);
            public Builder SetTitle(string title) => Set(() => d.Title = title);
            public Builder SetMessage(string message) => Set(() => d.Message = message);
            public Builder SetView(View view) => Set(() => d.View = view);
            public Builder SetCancelable(bool cancelable) => Set(() => d.Cancelable = cancelable);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(() => d.SetButton((int)DialogButtonType.Negative, text, handler));
            /// <summary>
            /// Returns the same dialog on every call, whereas the AndroidX builder creates a new
            /// dialog each time.
            /// </summary>
            public AlertDialog Create() => d;

            Builder Set(Action change)
            {
                change();
                return this;
            }
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Places each child as an h-by-h square from left to right and skips the AndroidX
            // Toolbar's own layout rules.
            for (int i = 0, h = b - t; i < ChildCount; i++)
                GetChildAt(i).Layout(i * h, 0, i * h + h, h);
        }
    }
}

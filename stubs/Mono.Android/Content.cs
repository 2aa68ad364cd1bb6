// Stand-in for Mono.Android's Android.Content, .PM and .Res: intents are plain objects (started ones printed), files/resources come from the app's output folder and the stand-in device storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Util;
using StandIn;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string VibratorService = "vibrator";
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>
        {
            [NotificationService] = new Android.App.NotificationManager(),
            [VibratorService] = new Vibrator()
        };
        static readonly ContentResolver resolver = new ContentResolver();
        static readonly PackageManager packageManager = new PackageManager();
        static readonly Resources resources = new Resources();
        static readonly AssetManager assets = new AssetManager();

        /// <summary>
        /// Only the notification and vibrator services exist, shared by every context; any other
        /// name, which Android would answer with its own manager, gives null.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => services.GetValueOrDefault(name);
        public virtual void StartActivity(Intent intent) => AndroidDevice.Start(intent, -1);
        public ContentResolver ContentResolver => resolver;
        public PackageManager PackageManager => packageManager;
        public string PackageName => (string)PackageManager.Manifest.Value.Attribute("package");
        public Resources Resources => resources;
        public AssetManager Assets => assets;
        public virtual Context ApplicationContext => Android.App.Application.Context;
        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);
    }

    public partial class ContextWrapper : Context
    {
    }

    public partial class ContextThemeWrapper : ContextWrapper
    {
    }

    public partial class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraHtmlText = "android.intent.extra.HTML_TEXT";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        readonly Bundle extras = new Bundle();

        public Intent() { }
        public Intent(string action) => Action = action;
        public Intent(string action, Android.Net.Uri uri) : this(action) => Data = uri;
        public Intent(Context packageContext, Type type) => Component = new ComponentName(packageContext.PackageName, type.FullName);

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; }
        public Bundle Extras => extras.Map.Count > 0 ? extras : null;

        public Intent SetAction(string action) => Set(() => Action = action);
        public Intent SetType(string type) => Set(() => (Type, Data) = (type, null));
        public Intent SetData(Android.Net.Uri data) => Set(() => (Data, Type) = (data, null));
        public Intent SetDataAndType(Android.Net.Uri data, string type) => Set(() => (Data, Type) = (data, type));
        public Intent SetFlags(ActivityFlags flags) => Set(() => Flags = flags);
        public Intent AddFlags(ActivityFlags flags) => Set(() => Flags |= flags);
        public Intent PutExtra(string name, string value) => Set(() => extras.Map[name] = value);
        public Intent PutExtra(string name, string[] value) => Set(() => extras.Map[name] = value);
        public Intent PutExtra(string name, bool value) => Set(() => extras.Map[name] = value);
        public Intent PutExtra(string name, int value) => Set(() => extras.Map[name] = value);
        public Intent PutExtra(string name, IParcelable value) => Set(() => extras.Map[name] = value);
        public Java.Lang.Object GetParcelableExtra(string name) => extras.Map.GetValueOrDefault(name) as Java.Lang.Object;
        /// <summary>
        /// When AndroidDevice.Handles accepts the intent, the result names package "android" with
        /// the action string as its class, not the real activity that Android would resolve.
        /// </summary>
        public ComponentName ResolveActivity(PackageManager pm) => AndroidDevice.Handles(this) ? new ComponentName("android", Action) : null;
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        Intent Set(Action change)
        {
            change();
            return this;
        }

        public override string ToString()
        {
            var parts = new[] { ("act", Action), ("dat", Data?.ToString()), ("typ", Type), ("flg", Flags == 0 ? null : $"0x{(int)Flags:x}"), ("cmp", Component?.ClassName), ("extras", Extras?.ToString()) };
            return "Intent { " + string.Join(" ", parts.Where(p => p.Item2 != null).Select(p => $"{p.Item1}={p.Item2}")) + " }";
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        NewDocument = 0x80000
    }

    public partial class ActivityNotFoundException : Java.Lang.Throwable
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) => (PackageName, ClassName) = (pkg, cls);
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public partial class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) => Which = which;
        public int Which { get; }
    }

    public partial class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Android.Net.Uri uri) => System.IO.File.OpenRead(FileOf(uri));

        /// <summary>
        /// Projection, selection and sort order are ignored, and the row always has the same two
        /// columns. A MediaStore images query looks up selectionArgs[0] and returns an empty cursor
        /// if that file is missing. Any other non-content URI gives null.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri.ToString() == MediaStore.Images.Media.ExternalContentUri.ToString())
            {
                var path = MediaStore.Images.Media.PathOf(selectionArgs[0]);
                return new Cursor(new[] { "_id", MediaStore.Images.Media.InterfaceConsts.Data }, System.IO.File.Exists(path) ? new[] { selectionArgs[0], path } : null);
            }
            if (uri.Scheme != "content")
                return null;
            var id = uri.LastPathSegment;
            return new Cursor(new[] { "document_id", MediaStore.Images.Media.InterfaceConsts.Data }, new[] { id.Contains(':') ? id : "image:" + id, FileOf(uri) });
        }

        internal static string FileOf(Android.Net.Uri uri)
        {
            if (uri.Scheme != "content")
                return uri.Path;
            if (uri.Authority.EndsWith(".fileprovider"))
                return System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, string.Join("/", uri.PathSegments.Skip(1)));
            var id = uri.LastPathSegment;
            return MediaStore.Images.Media.PathOf(id.Substring(id.LastIndexOf(':') + 1));
        }

        class Cursor : Java.Lang.Object, ICursor
        {
            readonly string[] columns, row;
            public Cursor(string[] columns, string[] row) => (this.columns, this.row) = (columns, row);
            public bool MoveToFirst() => row != null;
            public string GetString(int columnIndex) => row[columnIndex];
            public int GetColumnIndexOrThrow(string columnName) => Array.IndexOf(columns, columnName) is var i && i >= 0 ? i : throw new ArgumentException("column '" + columnName + "' does not exist");
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum LaunchMode
    {
        SingleTop = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public partial class PackageManager : Java.Lang.Object
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        internal static readonly Lazy<XElement> Manifest = new Lazy<XElement>(() => XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root);

        /// <summary>
        /// Any package name gets this app's manifest version, so the NameNotFoundException Android
        /// throws for an unknown package never happens.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo
        {
            PackageName = packageName,
            VersionName = (string)Manifest.Value.Attribute(AndroidNs + "versionName"),
            VersionCode = (int?)Manifest.Value.Attribute(AndroidNs + "versionCode") ?? 0
        };
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }
}

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics => new DisplayMetrics();
        public int GetIdentifier(string name, string defType, string defPackage) => (int?)Class(defType)?.GetField(name)?.GetValue(null) ?? 0;

        /// <summary>
        /// An unknown id gives null here, where Android throws Resources.NotFoundException, and
        /// only a PNG named after the Resource field is looked for.
        /// </summary>
        public Drawable GetDrawable(int id)
        {
            var name = NameOf("drawable", id);
            return name == null ? null : new BitmapDrawable(BitmapFactory.DecodeFile(System.IO.Path.Combine(AppContext.BaseDirectory, "res", "drawable", name + ".png")));
        }

        internal static string NameOf(string type, int id) => Class(type)?.GetFields().FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name;

        internal static Type Class(string type) => AndroidDevice.AppAssembly?.GetTypes()
            .FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Drawable") != null)
            ?.GetNestedType(char.ToUpperInvariant(type[0]) + type.Substring(1));
    }

    public partial class AssetManager : Java.Lang.Object
    {
        internal string PathOf(string fileName) => System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
    }
}

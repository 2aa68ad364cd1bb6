// Stand-in for Mono.Android's Android.OS, Android.Runtime, Android.Util, Android.Net, Android.Provider, Android.Database: plain .NET; storage is a folder under $HOME, AsyncTask runs on a worker thread of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using StandIn;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public abstract partial class AsyncTask : Java.Lang.Object
    {
        protected abstract Java.Lang.Object DoInBackground(params Java.Lang.Object[] @params);

        public AsyncTask Execute(params Java.Lang.Object[] @params)
        {
            // Each call gets a thread of its own and the result is dropped, while Android runs
            // tasks one at a time on a shared executor, hands the result to OnPostExecute on the
            // main thread, and throws if a task is executed twice.
            Task.Factory.StartNew(() => DoInBackground(@params), TaskCreationOptions.LongRunning);
            return this;
        }
    }

    public partial class Build
    {
        public static string Tags => AndroidDevice.BuildTags;

        public static partial class VERSION
        {
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.UpsideDownCake;
            public static string Release { get; set; } = "14";
        }
    }

    public enum BuildVersionCodes
    {
        JellyBean = 16,
        LollipopMr1 = 22,
        N = 24,
        O = 26,
        UpsideDownCake = 34
    }

    public partial class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();
        public ICollection<string> KeySet() => Map.Keys;
        public object Get(string key) => Map.GetValueOrDefault(key);
        public string GetString(string key) => Get(key) as string;
        public override string ToString() => "Bundle[{" + string.Join(", ", Map.Select(p => $"{p.Key}={(p.Value is string[] a ? "[" + string.Join(", ", a) + "]" : p.Value)}")) + "}]";
    }

    public partial class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";
        // The device's storage comes with its Download folder.
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Directory.CreateDirectory(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "sdcard", DirectoryDownloads)).Parent.FullName);
        public static bool IsExternalStorageEmulated => true;
        /// <summary>
        /// The folder is created on every call, whereas Android's getExternalStoragePublicDirectory
        /// may return a path that does not exist yet.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Folder(Path.Combine(ExternalStorageDirectory.Path, type));
        static Java.IO.File Folder(string path) => new Java.IO.File(Directory.CreateDirectory(path).FullName);
    }

    public sealed partial class StrictMode
    {
        /// <summary>
        /// The policy is discarded, while Android applies it to the VM.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed partial class VmPolicy
        {
            public partial class Builder
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    public partial class Vibrator : Java.Lang.Object
    {
        public void Vibrate(long milliseconds) => AndroidDevice.Print($"Vibrate: {milliseconds} ms");
    }
}

namespace Android.Runtime
{
    public static partial class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        public static void RaiseThrowable(Exception exception)
        {
            var args = new RaiseThrowableEventArgs(exception);
            UnhandledExceptionRaiser?.Invoke(null, args);
            if (!args.Handled)
            {
                AndroidDevice.Print($"FATAL EXCEPTION: {exception.GetType().FullName}: {exception.Message}");
                AndroidDevice.KillProcess(1);
            }
        }
    }

    public partial class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception) => Exception = exception;
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed partial class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed partial class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Util
{
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; } = AndroidDevice.Density;
        public int WidthPixels { get; } = AndroidDevice.WidthPixels;
        public int HeightPixels { get; } = AndroidDevice.HeightPixels;
    }

    public static partial class Log
    {
        public static int Debug(string tag, string msg)
        {
            AndroidDevice.Print($"D/{tag}: {msg}");
            // Always returns 0, where Android's Log.d returns the number of bytes written.
            return 0;
        }

        public static int Debug(string tag, string format, params object[] args) => Debug(tag, string.Format(format, args));
    }

    public enum ComplexUnitType
    {
        Dip = 1,
        Sp = 2,
        Pt = 3
    }

    public partial class TypedValue : Java.Lang.Object
    {
        /// <summary>
        /// Sp is scaled by Density rather than by the user's font scale, and Pt takes the screen's
        /// xdpi as Density times 160, whereas Android uses ScaledDensity and Xdpi.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip or ComplexUnitType.Sp => value * metrics.Density,
            ComplexUnitType.Pt => value * metrics.Density * 160 / 72,
            _ => value
        };
    }
}

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        Uri(string text) => this.text = text;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static string Encode(string s) => s == null ? null : string.Concat(System.Text.Encoding.UTF8.GetBytes(s).Select(c => char.IsAsciiLetterOrDigit((char)c) || "_-!.~'()*".Contains((char)c) ? ((char)c).ToString() : $"%{c:X2}"));
        public override string ToString() => text;
        public string Scheme => text.IndexOf(':') is var i && i > 0 ? text.Substring(0, i) : null;
        string Rest => text.Substring(Scheme.Length + 1).Split('?', '#')[0];
        public string Authority => Rest.StartsWith("//") ? Rest.Substring(2).Split('/')[0] : null;
        public string Path => System.Uri.UnescapeDataString(Scheme == "file" ? "/" + Rest.TrimStart('/') : Authority == null ? Rest : Rest.Substring(2 + Authority.Length));
        public IList<string> PathSegments => Path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        public string LastPathSegment => PathSegments.LastOrDefault();
    }
}

namespace Android.Provider
{
    public partial class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static partial class Images
        {
            public static partial class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                public static string InsertImage(ContentResolver cr, Android.Graphics.Bitmap source, string title, string description)
                {
                    // The resolver, title and description are ignored: the bitmap is written as
                    // the first free numbered JPEG in the Pictures folder, and no MediaStore entry
                    // is made.
                    var id = 1;
                    while (File.Exists(PathOf(id.ToString())))
                        id++;
                    using (var file = File.Create(PathOf(id.ToString())))
                        source.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, file);
                    return $"{ExternalContentUri}/{id}";
                }

                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    using var stream = cr.OpenInputStream(url);
                    return Android.Graphics.BitmapFactory.DecodeStream(stream);
                }

                internal static string PathOf(string id) => Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).Path, id + ".jpg");

                public static partial class InterfaceConsts
                {
                    public const string Data = "_data";
                }
            }
        }
    }

    public partial class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static partial class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";
            public static float GetFloat(ContentResolver cr, string name, float def) => float.TryParse(AndroidDevice.GlobalSettings.GetValueOrDefault(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : def;
        }
    }
}

namespace Android.Database
{
    public partial interface ICursor : IDisposable
    {
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetColumnIndexOrThrow(string columnName);
    }
}

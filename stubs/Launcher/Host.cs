// Stand-in for the Android host: starts the app's process and its launcher activity as Android does, and passes on host events.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid;
using StandIn;

namespace Launcher
{
    public static class Host
    {
        public static MainActivity Activity { get; private set; }

        public static MainActivity Start(Intent intent = null)
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            MainThread.Send(() =>
            {
                new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
                Activity = new MainActivity();
                AndroidDevice.Create(Activity, intent ?? new Intent(Intent.ActionMain));
                AndroidDevice.Resume(Activity);
            });
            return Activity;
        }

        // SEND carries the file in EXTRA_STREAM, VIEW in Data.
        public static Intent FileIntent(string action, string path, string mime)
        {
            var uri = Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path)));
            return action == Intent.ActionSend ? new Intent(action).SetType(mime).PutExtra(Intent.ExtraStream, uri) : new Intent(action).SetDataAndType(uri, mime);
        }

        static void Tap(float x, float y)
        {
            Activity.DispatchTouchEvent(MotionEvent.Obtain(MotionEventActions.Down, x, y));
            Activity.DispatchTouchEvent(MotionEvent.Obtain(MotionEventActions.Up, x, y));
        }

        // One host event; false ends the run.
        public static bool Event(string line)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (w.FirstOrDefault())
            {
                case null: break;
                case "quit": return false;
                case "back": MainThread.Send(Activity.OnBackPressed); break;
                // Android delivers a touch wherever the user presses, but "touch" here always
                // sends one down and one up at the exact centre of the screen.
                case "touch": MainThread.Send(() => Tap(AndroidDevice.WidthPixels / 2, AndroidDevice.HeightPixels / 2)); break;
                case "share": MainThread.Send(() => AndroidDevice.NewIntent(Activity, FileIntent(Intent.ActionSend, w[1], w[2]))); break;
                case "result":
                    var data = w.Length > 3 ? new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(w[3])))) : null;
                    // Any result word other than OK gives Canceled, so the custom result codes
                    // Android allows from RESULT_FIRST_USER up never reach the activity.
                    MainThread.Send(() => AndroidDevice.ActivityResult(Activity, int.Parse(w[1]), w[2] == "OK" ? Result.Ok : Result.Canceled, data));
                    break;
                default: Console.WriteLine("Unknown event: " + line); break;
            }
            return true;
        }
    }
}

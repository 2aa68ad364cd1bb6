// Stand-in for the Android launcher: `dotnet run --project stubs/Launcher [--send FILE MIME | --view FILE MIME] [--rooted]`, then host events on standard input until the activity finishes.
using System;
using Android.Content;
using StandIn;

namespace Launcher
{
    static class Program
    {
        static int Main(string[] args)
        {
            Intent intent = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--send": intent = Host.FileIntent(Intent.ActionSend, args[++i], args[++i]); break;
                    case "--view": intent = Host.FileIntent(Intent.ActionView, args[++i], args[++i]); break;
                    case "--rooted": AndroidDevice.BuildTags = "test-keys"; break;
                }
            }
            Host.Start(intent);
            string line;
            while (!Host.Activity.IsFinishing && (line = Console.ReadLine()) != null && Host.Event(line.Trim()))
            {
            }
            return 0;
        }
    }
}

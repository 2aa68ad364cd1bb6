using System;
using System.IO;
using System.Runtime.CompilerServices;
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
            Environment.SetEnvironmentVariable("HOME", Home);
        }
    }
}

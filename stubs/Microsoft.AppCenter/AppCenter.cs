// Stand-in for Microsoft.AppCenter (Crashes, Analytics): errors and events print.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        /// <summary>
        /// Only the exception's type name and message are printed; properties are ignored.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            AndroidDevice.Print($"Crashes.TrackError: {exception.GetType().Name}: {exception.Message}");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            AndroidDevice.Print($"Analytics.TrackEvent: {name} {string.Join(", ", (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}"))}");
    }
}

// Stand-in for Plugin.Fingerprint: only keeps the current-activity resolver (no fingerprint hardware here).
using System;
using Android.App;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        internal static Func<Activity> activityResolver;

        public static void SetCurrentActivityResolver(Func<Activity> resolver) => activityResolver = resolver;
    }
}

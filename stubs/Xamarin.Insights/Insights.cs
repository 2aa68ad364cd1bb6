// Stand-in for Xamarin.Insights: off unless the host sets StandIn.Plugins.InsightsInitialized; Report prints.
using System;
using StandIn;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning
        }

        public static bool IsInitialized => Plugins.InsightsInitialized;

        public static void Report(Exception exception, Severity warningLevel) => AndroidDevice.Print($"Insights {warningLevel}: {exception.GetType().Name}: {exception.Message}");
    }
}

// Host-side settings of the plugin stand-ins (launcher badge, Xamarin.Insights): the launcher and tests set and read them.
namespace StandIn
{
    public static class Plugins
    {
        public static bool BadgeRefused;
        public static int BadgeCount;
        public static bool InsightsInitialized;
    }
}

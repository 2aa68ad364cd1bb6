/*
 * Keeps two badge counters in Xamarin.Essentials Preferences, each under its own property name, so
 * the values persist between app launches.
 */
using Xamarin.Essentials;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App
{
    /// <summary>
    /// Badge counts, kept in the device preferences.
    /// </summary>
    public static class PreferencesService
    {
        public static int UnreadNotifications
        {
            // Reads 0 when the key has never been set.
            get => Preferences.Get(nameof(UnreadNotifications), 0);
            set => Preferences.Set(nameof(UnreadNotifications), value);
        }

        public static int MenuBadge
        {
            get => Preferences.Get(nameof(MenuBadge), 0);
            set => Preferences.Set(nameof(MenuBadge), value);
        }
    }
}

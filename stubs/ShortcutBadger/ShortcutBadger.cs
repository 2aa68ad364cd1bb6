// Stand-in for ShortcutBadger (ME.Leolin.Shortcutbadger): the launcher badge count is kept in StandIn.Plugins.BadgeCount and printed.
using System;
using Android.Content;
using StandIn;

namespace ME.Leolin.Shortcutbadger
{
    public class ShortcutBadgeException : Exception
    {
        public ShortcutBadgeException(string message) : base(message)
        {
        }
    }

    public class ShortcutBadger
    {
        public static bool ApplyCount(Context context, int badgeCount)
        {
            try
            {
                ApplyCountOrThrow(context, badgeCount);
                return true;
            }
            catch (ShortcutBadgeException)
            {
                return false;
            }
        }

        public static void ApplyCountOrThrow(Context context, int badgeCount)
        {
            // Failure here comes only from the BadgeRefused flag, not from detecting whether the
            // launcher supports badges.
            if (Plugins.BadgeRefused)
                throw new ShortcutBadgeException("The launcher does not support badges");
            Plugins.BadgeCount = badgeCount;
            AndroidDevice.Print($"badge: {badgeCount}");
        }

        public static bool RemoveCount(Context context) => ApplyCount(context, 0);
    }
}

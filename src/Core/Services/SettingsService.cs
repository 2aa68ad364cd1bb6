using Xamarin.Essentials;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services
{
    /// <summary>
    /// App settings, kept in the device preferences.
    /// </summary>
    public static class SettingsService
    {
        /// <summary>
        /// A shared file waiting to be attached, as "extension|full path"; null when there is none.
        /// </summary>
        public static string ExternalFile
        {
            get => Preferences.Get(nameof(ExternalFile), null);
            set => Preferences.Set(nameof(ExternalFile), value);
        }

        public static bool AlertsAllowed
        {
            get => Preferences.Get(nameof(AlertsAllowed), true);
            set => Preferences.Set(nameof(AlertsAllowed), value);
        }

        /// <summary>
        /// The pending total last put on the badge.
        /// </summary>
        public static int TotalPendingData
        {
            get => Preferences.Get(nameof(TotalPendingData), 0);
            set => Preferences.Set(nameof(TotalPendingData), value);
        }
    }
}

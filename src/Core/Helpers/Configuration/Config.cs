/*
 * Parses the resource into one cached JObject. Each static property reads the entry with the same
 * name, cast to int or string. The first read calls the DependencyService, so the provider must
 * already be registered.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;
using Xamarin.Forms;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration
{
    /// <summary>
    /// Settings of the build, read on first use from the embedded JSON file that the platform's
    /// IConfigurationProvider names. Times are in seconds.
    /// </summary>
    public static class Config
    {
        static JObject values;

        /// <summary>
        /// Because of ??=, Load runs only while values is still null, and every later read uses the
        /// cache.
        /// </summary>
        static JObject Values => values ??= Load();

        /// <summary>
        /// An absent key gives null. The int casts then throw, while the string casts return null.
        /// </summary>
        public static int MaxBadgeCount => (int)Values[nameof(MaxBadgeCount)];

        public static string KeyDB => (string)Values[nameof(KeyDB)];

        public static string IvDB => (string)Values[nameof(IvDB)];

        public static string KeyTicket => (string)Values[nameof(KeyTicket)];

        public static string IvTicket => (string)Values[nameof(IvTicket)];

        public static string UrlEdg => (string)Values[nameof(UrlEdg)];

        public static string EndpointProfilePicture => (string)Values[nameof(EndpointProfilePicture)];

        public static string EndpointBadge => (string)Values[nameof(EndpointBadge)];

        public static int BadgeSyncPeriod => (int)Values[nameof(BadgeSyncPeriod)];

        public static string WazeRoute => (string)Values[nameof(WazeRoute)];

        public static string GoogleMapsAndroidRoute => (string)Values[nameof(GoogleMapsAndroidRoute)];

        public static int SessionAlertTime
        {
            get => (int)Values[nameof(SessionAlertTime)];
            // The setters change only the in-memory JObject and not the embedded file, so a new
            // value lasts until the process ends.
            set => Values[nameof(SessionAlertTime)] = value;
        }

        public static int SessionTime
        {
            get => (int)Values[nameof(SessionTime)];
            set => Values[nameof(SessionTime)] = value;
        }

        static JObject Load()
        {
            var name = DependencyService.Get<IConfigurationProvider>().GetConfigurationFile();
            // An unknown resource name yields a null stream, which the StreamReader constructor
            // rejects with an exception.
            using (var reader = new StreamReader(typeof(Config).Assembly.GetManifestResourceStream(name)))
            {
                return JObject.Parse(reader.ReadToEnd());
            }
        }
    }
}

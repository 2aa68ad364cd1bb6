/*
 * Starts the host and checks the platform services registered with DependencyService. These cover
 * app info, URL and intent launching, contact actions, animation support, system bar styling, IP
 * address, database path, configuration and encryption. Intents are checked through the device's
 * StartedIntents list, which the constructor clears so that each test sees only its own. Unhandled
 * schemes, global settings and rationale permissions are set on the device or host to steer the
 * fallback paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Android.Content;
using Android.Views;
using Newtonsoft.Json.Linq;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Object;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Models.Classes;
using StandIn;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;
using Perm = Android.Manifest.Permission;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class ServiceTests
    {
        public ServiceTests()
        {
            Launcher.Host.Start();
            AndroidDevice.StartedIntents.Clear();
        }

        static T Get<T>() where T : class => DependencyService.Get<T>();

        [Fact]
        public void AppInfoVersionIsManifestVersionName() => Assert.Equal("2.0.0", Get<IAppInfo>().Version);

        [Fact]
        public void AppUrlStartsAppMailMapsAndGpsIntents()
        {
            var url = Get<IAppUrl>();
            var pin = new CustomPinDto { Pin = new Pin { Position = new Position(19.5, -99.25) } };
            // The first call opens the app link directly; once "app" is unhandled, the second
            // falls back to the web address.
            url.OpenAppUrl("https://x.mx", "app://open");
            AndroidDevice.Unhandled.Add("app");
            url.OpenAppUrl("https://x.mx", "app://open");
            AndroidDevice.Unhandled.Remove("app");
            // The share message becomes a mailto URI with the subject and body as query values.
            url.OpenAppShareMessage(new SharedMessage { Mail = "a@b.mx", Subject = "s", Body = "b" });
            url.OpenMapsUrl(MapNavigationType.GoogleMaps, pin);
            url.OpenMapsUrl(MapNavigationType.Waze, pin);
            AndroidDevice.Unhandled.Add("waze");
            // With the navigator's scheme unhandled, the call opens its store page instead.
            url.OpenMapsUrl(MapNavigationType.Waze, pin);
            AndroidDevice.Unhandled.Remove("waze");
            MainThread.Send(url.OpenGpsSettingURL);
            url.RequestGPSPermission();
            FormsHost.RationalePermissions.Add(Perm.AccessFineLocation);
            // The second request comes after a rationale is registered for fine location; both
            // requests log a grant under request code 1.
            url.RequestGPSPermission();

            Assert.Equal(new[] { "app://open", "https://x.mx", "mailto:a@b.mx?subject=s&body=b", "google.navigation:q=19.5,-99.25&mode=d", "waze://?ll=19.5,-99.25&navigate=yes", "market://details?id=com.waze", null },
                AndroidDevice.StartedIntents.Select(i => i.Intent.Data?.ToString()));
            // The seventh intent, from OpenGpsSettingURL, has no data: it opens the location
            // source settings with request code 1711.
            Assert.Equal((Android.Provider.Settings.ActionLocationSourceSettings, 1711), (AndroidDevice.StartedIntents[6].Intent.Action, AndroidDevice.StartedIntents[6].RequestCode));
            Assert.Equal(2, AndroidDevice.Printed.Count(p => p == "Permissions granted (request 1): " + Perm.AccessFineLocation));
        }

        [Fact]
        public void ContactDialsAndMailsThroughChooser()
        {
            var contact = Get<IContact>();
            var called = false;
            // SuccessAction reports whether the action was started; it is true here.
            contact.SuccessAction += ok => called = ok;
            contact.MakeCall("5551234");
            contact.SendMailito("a@b.mx");
            contact.SendMailito("a@b.mx", "Hola");

            Assert.True(called);
            var started = AndroidDevice.StartedIntents.Select(i => i.Intent).ToList();
            Assert.Equal((Intent.ActionView, "tel:5551234"), (started[0].Action, started[0].Data.ToString()));
            // Both mails are wrapped in a chooser with the real intent in ExtraIntent. Without a
            // subject, a fixed default subject is used.
            Assert.Equal(new[] { "Contacto Empresarial", "Hola" }, started.Skip(1).Select(c =>
            {
                var mail = (Intent)c.GetParcelableExtra(Intent.ExtraIntent);
                Assert.Equal(new[] { "a@b.mx" }, mail.Extras.Get(Intent.ExtraEmail));
                return mail.Extras.GetString(Intent.ExtraSubject);
            }));
        }

        [Fact]
        public void GpuAnimationFollowsAnimatorScale()
        {
            // Any duration scale other than 0 counts as support, and 0 means animations are turned
            // off.
            AndroidDevice.GlobalSettings["animator_duration_scale"] = "1";
            Assert.True(Get<IGpu>().AnimationIsSupport);
            AndroidDevice.GlobalSettings["animator_duration_scale"] = "0";
            Assert.False(Get<IGpu>().AnimationIsSupport);
        }

        [Fact]
        public void SystemBarSetsFlagsAndColour()
        {
            var window = Launcher.Host.Activity.Window;
            window.AddFlags(WindowManagerFlags.TranslucentStatus);
            MainThread.Send(() => Get<ISystemBar>().ShowSystemBar(true));
            // Showing the bar clears TranslucentStatus, leaves DrawsSystemBarBackgrounds as the
            // only flag and sets the colour to RGB (0, 154, 254); hiding it makes the colour
            // transparent.
            Assert.Equal((WindowManagerFlags.DrawsSystemBarBackgrounds, new Android.Graphics.Color(0, 154, 254)), (window.Flags, window.StatusBarColor));
            MainThread.Send(() => Get<ISystemBar>().ShowSystemBar(false));
            Assert.Equal(Android.Graphics.Color.Transparent, window.StatusBarColor);
        }

        [Fact]
        public void IPAddressIsOneOfThisMachine() =>
            Assert.Contains(IPAddress.Parse(Get<IIPAddressDependencyService>().GetIPAddress()), Dns.GetHostAddresses(Dns.GetHostName()));

        [Fact]
        public void DataBaseIsInPersonalFolder() =>
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "data.db"), Get<ISQLiteServices>().GetDataBasePath());

        [Fact]
        public void ConfigReadsEveryValueOfTheNamedJson()
        {
            var name = Get<IConfigurationProvider>().GetConfigurationFile();
            var json = JObject.Parse(new StreamReader(typeof(Config).Assembly.GetManifestResourceStream(name)).ReadToEnd());
            var props = typeof(Config).GetProperties();
            // Config has exactly one property per key of the named JSON resource, with no extras
            // on either side.
            Assert.Equal(json.Properties().Select(p => p.Name).Order(), props.Select(p => p.Name).Order());
            // Only read-only properties are compared, by their string form, against the JSON
            // values.
            foreach (var p in props.Where(p => !p.CanWrite))
                Assert.Equal(json[p.Name].ToString(), p.GetValue(null).ToString());
        }

        [Fact]
        public void CryptRoundTripsStringsAndObjects()
        {
            var crypt = Get<ICrypt>();
            // openssl enc -aes-256-cbc with KeyTicket and IvTicket of Config-Prod.json
            Assert.Equal(("45ua6uhl2qS4lNx5vT3Q+g==", "ticket 1"), (crypt.Encrypt("ticket 1"), crypt.Decrypt("45ua6uhl2qS4lNx5vT3Q+g==")));
            // Both modes must round-trip, and the next line shows they encrypt the same text
            // differently.
            foreach (var sso in new[] { false, true })
                Assert.Equal("ticket 1", crypt.Decrypt(crypt.Encrypt("ticket 1", sso), sso));
            Assert.NotEqual(crypt.Encrypt("ticket 1"), crypt.Encrypt("ticket 1", true));

            var msg = new SharedMessage { Mail = "a@b.mx", Subject = "s", Body = "b" };
            var enc = crypt.CryptObject(msg, 1);
            // Mode 1 returns a new object with Mail and Body encrypted and leaves the original
            // message untouched.
            Assert.Equal((crypt.Encrypt("a@b.mx"), crypt.Encrypt("b"), "a@b.mx"), (enc.Mail, enc.Body, msg.Mail));
            var dec = crypt.CryptObject(enc, 2);
            // Mode 2 reverses mode 1 and gives back all three fields.
            Assert.Equal(new[] { "a@b.mx", "s", "b" }, new[] { dec.Mail, dec.Subject, dec.Body });
        }
    }
}

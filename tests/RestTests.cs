/*
 * Starts a local HttpListener on port 5080 for each test and sends the app's REST client at it.
 * The listener logs every request as a line of method, path with query, X-Token header, content
 * type and body, and replies with whatever the mutable answer function returns for the path. The
 * tests cover how the Req attributes become the query, header and body for each method and content
 * type, retries, cancellation, required-field checks, TLS setup on old Android, the profile
 * picture cache and the badge job run at start. Dispose closes the listener after each test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Javax.Net.Ssl;
using OBRIVIK.MOB.COM.Rest;
using OBRIVIK.MOB.COM.Rest.Abstractions;
using OBRIVIK.MOB.COM.Rest.Helpers;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.App;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Base;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Services;
using StandIn;
using Xamarin.Forms;
using Xunit;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class RestTests : IDisposable
    {
        /// <summary>
        /// Page and Q become query parameters, Token becomes a header, and Name is required; null
        /// values are left out of the request.
        /// </summary>
        public class Req : RestRequest
        {
            [RestParameter("page")] public int? Page { get; set; }
            [RestHeader("X-Token")] public string Token { get; set; }
            [RestRequired] public string Name { get; set; }
            [RestParameter("q")] public string Q { get; set; }
            [RestParameter("at")] public DateTime? At { get; set; }
        }

        const string Url = "http://localhost:5080/api/t";
        readonly HttpListener server = new HttpListener();
        readonly ConcurrentQueue<string> seen = new ConcurrentQueue<string>();
        /// <summary>
        /// By default every path is answered with 200 and an empty JSON object; tests replace this
        /// before starting the host.
        /// </summary>
        Func<string, (int, string, string)> answer = p => (200, "application/json", "{}");

        public RestTests()
        {
            server.Prefixes.Add("http://localhost:5080/");
            server.Start();
            // One background loop serves requests one at a time. Once the listener is closed, the
            // awaited GetContextAsync throws outside the try and the loop's task ends.
            Task.Run(async () =>
            {
                while (true)
                {
                    var c = await server.GetContextAsync();
                    try
                    {
                        var r = c.Request;
                        // A missing header or content type leaves an empty field between single
                        // spaces, which is why the expected lines end in runs of spaces.
                        seen.Enqueue($"{r.HttpMethod} {r.Url.PathAndQuery} {r.Headers["X-Token"]} {r.ContentType} {new StreamReader(r.InputStream).ReadToEnd()}");
                        var (code, type, body) = answer(r.Url.PathAndQuery);
                        (c.Response.StatusCode, c.Response.ContentType) = (code, type);
                        // Latin1 maps each character to one byte, so bodies built from \x escapes
                        // are sent byte for byte.
                        c.Response.OutputStream.Write(Encoding.Latin1.GetBytes(body));
                        c.Response.Close();
                    }
                    catch { }
                }
            });
        }

        public void Dispose() => server.Close();

        [Theory]
        [InlineData(HttpMethod.GET, "GET /api/t?page=2 tok  ")]
        [InlineData(HttpMethod.POST, "POST /api/t?page=2 tok application/json {\"Name\":\"n\"}")]
        [InlineData(HttpMethod.DELETE, "DELETE /api/t?page=2 tok application/json {\"Name\":\"n\"}")]
        [InlineData(HttpMethod.PATCH, "PATCH /api/t?page=2 tok text/plain ", ContentType.Text)]
        [InlineData(HttpMethod.PUT, "PUT /api/t?page=2&q=a%20b%26c%3Dd%2B%23&at=2024-01-02T03%3A04%3A05 tok application/x-www-form-urlencoded Name=a%20b%26c%3Dd%2B%23", ContentType.Form, "a b&c=d+#")]
        public async Task CallSendsParametersHeadersAndBody(HttpMethod method, string sent, ContentType type = ContentType.Json, string q = null)
        {
            // The bare path (no query) gets a reply with no content type and an empty body, and
            // every path with a query gets JSON.
            answer = p => p == "/api/t" ? (200, null, "") : (200, "application/json", "{\"a\":1}");
            Launcher.Host.Start();
            // A Thai culture uses a different calendar, so any culture-dependent formatting of At
            // would change the year in the query.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            var cts = new CancellationTokenSource();
            var r = await DependencyService.Get<IClient>().Execute(method, Url, new Req { Page = 2, Token = "tok", Name = q ?? "n", Q = q, At = q == null ? null : new DateTime(2024, 1, 2, 3, 4, 5), ContentType = type }, cts);
            Assert.Contains(sent, seen);
            // The JSON content type is read from the reply, and r.Request holds the sent request
            // text including its headers.
            Assert.Equal((HttpStatusCode.OK, "{\"a\":1}", ContentType.Json), (r.Code, r.Content, r.ContentType));
            Assert.Contains("X-Token: tok", r.Request);
            // No request, so no body; the answer has no content type.
            r = await DependencyService.Get<IClient>().Execute(method, Url, null, cts);
            Assert.Contains($"{method} /api/t   ", seen);
            // A reply without a content type is reported as Octet.
            Assert.Equal((HttpStatusCode.OK, ContentType.Octet), (r.Code, r.ContentType));
            cts.Cancel();
        }

        [Fact]
        public async Task ServerErrorIsRetried()
        {
            int n = 0;
            // Only the first hit on the bare path gets 500; n counts the hits, so 2 means one
            // retry.
            answer = p => (p == "/api/t" && n++ == 0 ? 500 : 200, "text/plain", "ok");
            Launcher.Host.Start();
            // A new instance is taken so that changing NumberOfRetries does not affect the shared
            // client other tests resolve.
            var client = DependencyService.Get<IClient>(DependencyFetchTarget.NewInstance);
            client.NumberOfRetries = 1;
            var r = await client.Get(Url, null, new CancellationTokenSource());
            Assert.Equal((HttpStatusCode.OK, "ok"), (r.Code, r.Content));
            Assert.Equal(2, n);
        }

        [Fact]
        public async Task CancelledCallEndsWithoutWaitingForTheAnswer()
        {
            using var answered = new ManualResetEventSlim();
            // The server holds the reply for up to 10 s, far longer than the 300 ms cancellation.
            answer = p => { answered.Wait(10000); return (200, "text/plain", "late"); };
            Launcher.Host.Start();
            var cts = new CancellationTokenSource(300);
            var call = DependencyService.Get<IClient>().Get(Url, null, cts);
            // The 5 s delay only bounds the wait; the call must finish first, which proves
            // cancellation does not wait for the server.
            var done = await Task.WhenAny(call, Task.Delay(5000));
            // Releases the blocked listener thread so that it can finish its reply before the test
            // ends.
            answered.Set();
            Assert.Same(call, done);
            await Assert.ThrowsAsync<TaskCanceledException>(() => call);
        }

        [Fact]
        public async Task MissingRequiredValueThrowsBeforeAnyCall()
        {
            Launcher.Host.Start();
            // Req leaves Name null, so the required check throws before any request is sent.
            await Assert.ThrowsAsync<ArgumentNullException>(() => DependencyService.Get<IClient>().Post(Url, new Req(), new CancellationTokenSource()));
            Assert.DoesNotContain(seen, s => s.Contains("/api/t"));
        }

        [Fact]
        public void PreLollipopSocketsAreSetToTls12()
        {
            // SdkInt is set to 19, a level below Lollipop, so the TLS 1.2 path is taken; finally
            // restores the newest level for later tests.
            Android.OS.Build.VERSION.SdkInt = (Android.OS.BuildVersionCodes)19;
            try
            {
                var factory = new HttpCall(null, "GET", Url, null, null, null, 0).CreateClientWithTls12OnPreLollipop().GetSslSocketFactory();
                // The socket from the factory allows TLSv1.2 and nothing else.
                Assert.Equal(new[] { "TLSv1.2" }, ((SSLSocket)factory.CreateSocket("localhost", 443)).EnabledProtocols);
            }
            finally
            {
                Android.OS.Build.VERSION.SdkInt = Android.OS.BuildVersionCodes.UpsideDownCake;
            }
        }

        [Fact]
        public async Task ProfilePictureIsDownloadedAndCached()
        {
            // Only the picture request for user 7 gets bytes; anything else is 404, which would
            // leave the old file in place.
            answer = p => p == "/api/user/profile-picture?userIdentifier=7" ? (200, "image/jpeg", "\xFF\xD8new") : (404, "text/plain", "");
            Launcher.Host.Start();
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ProfileImg", "MTEProfileImg.jpeg");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A stale cache file is written first so that the test can show it is overwritten with
            // the downloaded bytes.
            File.WriteAllText(file, "old");
            var image = new ImageCircle();
            DependencyService.Get<IImageDownloader>().SeUserImage(new BaseViewModel(), image, "7");
            var jpeg = Encoding.Latin1.GetBytes("\xFF\xD8new");
            // The app writes the cache and sets the picture on the main thread, so it is read there.
            byte[] Cached() { byte[] b = null; MainThread.Send(() => b = File.ReadAllBytes(file)); return b; }
            // The download finishes in the background, so the file is polled for up to 5 s until
            // it matches.
            SpinWait.SpinUntil(() => Cached().SequenceEqual(jpeg), 5000);
            var shown = new MemoryStream();
            (await ((StreamImageSource)image.ImageSrc).Stream(default)).CopyTo(shown);
            Assert.Equal(jpeg, File.ReadAllBytes(file));
            // The ImageSrc shown on the control must carry the same bytes as the file.
            Assert.Equal(jpeg, shown.ToArray());
        }

        [Theory]
        [InlineData("true", 1, 5, "Tienes 4 nuevos elementos pendientes en la aplicación.", 5)]
        [InlineData("true", 9, 5, null, 5)]
        [InlineData("false", 1, 0, null, 1)]
        public void BadgeJobAtStartShowsPendingTotal(string success, int stored, int badge, string note, int storedAfter)
        {
            answer = p => (200, "application/json", "{\"Success\":" + success + ",\"BadgeData\":{\"Badge\":{\"InvoiceMismatchCount\":2,\"PendingOrderBalanceCount\":1,\"PendingReportCount\":0}}}");
            SettingsService.TotalPendingData = stored;
            PreferencesService.UnreadNotifications = 2;
            // -1 is set before the start so that the wait below can tell when the badge has
            // actually been written.
            Plugins.BadgeCount = -1;
            var notifications = ((NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService)).Notifications;
            notifications.Clear();
            int printed;
            // The count of printed lines is taken under the lock so that only lines printed after
            // this start are checked.
            lock (AndroidDevice.Printed) printed = AndroidDevice.Printed.Count;
            Launcher.Host.Start();
            SpinWait.SpinUntil(() => Plugins.BadgeCount == badge && SettingsService.TotalPendingData == storedAfter, 5000);
            Assert.Equal((badge, storedAfter), (Plugins.BadgeCount, SettingsService.TotalPendingData));
            Assert.Equal(note, notifications.GetValueOrDefault(102)?.BigText);
            // Earlier starts' jobs retry into this server too: each of its answers is applied before the next case sets its stored total.
            server.Close();
            // Waits until the printed "badge: N" lines since this start at least match the
            // requests the listener served.
            SpinWait.SpinUntil(() => { lock (AndroidDevice.Printed) return AndroidDevice.Printed.Skip(printed).Count(l => l == "badge: " + badge) >= seen.Count; }, 5000);
        }
    }
}

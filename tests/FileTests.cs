/*
 * Exercises the app's file services from DependencyService on real files under the Personal folder
 * and external storage. It covers reading and shrinking images, downloading and showing documents,
 * saving and opening files, light JPEG copies, and taking or picking photos. SkiaSharp builds the
 * test images and reads back their format and size. AndroidDevice.StartedIntents records each
 * intent the app starts, with its request code, so a test can check it and answer it through
 * AndroidDevice.ActivityResult. The constructor starts the app and empties that list, so each test
 * reads its intents from index 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;
using SkiaSharp;
using StandIn;
using Xamarin.Forms;
using Xunit;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Tests
{
    public class FileTests
    {
        static readonly string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        static readonly string SdCard = Android.OS.Environment.ExternalStorageDirectory.Path;

        public FileTests()
        {
            Launcher.Host.Start();
            AndroidDevice.StartedIntents.Clear();
        }

        static T Get<T>() where T : class => DependencyService.Get<T>();

        // Random pixels keep the JPEG large; exif is an APP1 segment put after SOI.
        static byte[] Image(int w, int h, SKEncodedImageFormat format = SKEncodedImageFormat.Jpeg, bool noise = false, byte[] exif = null)
        {
            using var bmp = new SKBitmap(w, h);
            // Each pixel takes four bytes. Without noise only the first half is set to 128 and the
            // rest stays 0, so in a 20x10 image the last 400 bytes, five rows, are 0 and pixel
            // (19, 9) is fully transparent.
            var px = new byte[w * h * 4];
            if (noise)
                new Random(1).NextBytes(px);
            else
                Array.Fill(px, (byte)128, 0, px.Length / 2);
            Marshal.Copy(px, 0, bmp.GetPixels(), px.Length);
            var bytes = bmp.Encode(format, 100).ToArray();
            return exif == null ? bytes : bytes[..2].Concat(exif).Concat(bytes[2..]).ToArray();
        }

        static (int, int) Size(byte[] jpeg)
        {
            // Also asserts that the bytes are JPEG, so every size check is a format check too.
            using var codec = SKCodec.Create(new MemoryStream(jpeg));
            Assert.Equal(SKEncodedImageFormat.Jpeg, codec.EncodedFormat);
            return (codec.Info.Width, codec.Info.Height);
        }

        static string Write(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// The app starts a chooser, and the intent it wraps is read from its EXTRA_INTENT.
        /// </summary>
        static Intent Chosen(int i) => (Intent)AndroidDevice.StartedIntents[i].Intent.GetParcelableExtra(Intent.ExtraIntent);

        [Fact]
        public void DeviceReadsAndReducesFiles()
        {
            var device = Get<IDevice>();
            var big = Image(4000, 3000, noise: true);
            var small = Image(100, 100, SKEncodedImageFormat.Png);
            var bigPath = Write(Path.Combine(Personal, "big.jpg"), big);
            var smallPath = Write(Path.Combine(Personal, "small.png"), small);

            Assert.Equal(big, device.GetFileBytes(bigPath));
            // The 4000x3000 photo comes back at 800x600, the same 4:3 ratio, from the normal
            // reduction and at 120x120 from the extreme one. The 100x100 PNG is returned unchanged
            // whether it is given by path or by bytes.
            Assert.Equal((800, 600), Size(device.ReduceAndGetFileBytes(bigPath)));
            Assert.Equal(small, device.ReduceAndGetFileBytesExtreme(smallPath));
            Assert.Equal((120, 120), Size(device.ReduceAndGetFileBytesExtreme(bigPath)));
            Assert.Equal(small, device.ReduceAndGetFileBytesExtreme(small));
            Assert.Equal((120, 120), Size(device.ReduceAndGetFileBytesExtreme(big)));
        }

        [Fact]
        public async Task DocumentDownloadsOnceAndShows()
        {
            var pdf = new byte[] { 37, 80, 68, 70 };
            var hits = 0;
            // Port 0 lets the system pick a free port. The TcpListener is stopped at once so the
            // HttpListener can take that port.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
            tcp.Stop();
            var server = new HttpListener { Prefixes = { url } };
            server.Start();
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var ctx = await server.GetContextAsync();
                    // Counts requests. The second call for f.pdf must reuse the downloaded file,
                    // leaving one hit but a second chooser intent.
                    hits++;
                    ctx.Response.OutputStream.Write(pdf);
                    ctx.Response.Close();
                }
            });
            var doc = Get<IDocument>();
            var file = Path.Combine(SdCard, "Download", "f.pdf");

            doc.DownloadAndShowDocument(url + "f.pdf", "f.pdf", "application/pdf");
            // Waits up to 50 x 100 ms for the first download to be shown.
            for (var i = 0; i < 50 && AndroidDevice.StartedIntents.Count == 0; i++)
                await Task.Delay(100);
            doc.DownloadAndShowDocument(url + "f.pdf", "f.pdf", "application/pdf");
            // With the server stopped, the g.pdf request fails. Only log lines printed after n are
            // searched for the TargetInvocationException report, and no g.pdf may be left behind.
            server.Stop();
            var n = AndroidDevice.Printed.Count;
            MainThread.Send(() => doc.DownloadAndShowDocument(url + "g.pdf", "g.pdf", "application/pdf"));
            Assert.True(System.Threading.SpinWait.SpinUntil(() => AndroidDevice.Printed.Skip(n).Any(l => l.StartsWith("Crashes.TrackError: TargetInvocationException")), 5000));

            Assert.False(File.Exists(Path.Combine(SdCard, "Download", "g.pdf")));
            Assert.Equal(pdf, File.ReadAllBytes(file));
            Assert.Equal(1, hits);
            Assert.Equal(2, AndroidDevice.StartedIntents.Count);
            // Both choosers must wrap an ACTION_VIEW of the same file-provider content URI for the
            // file in Download.
            Assert.All(new[] { Chosen(0), Chosen(1) }, v => Assert.Equal((Intent.ActionView, "content://com.example.ticketapp.fileprovider/external_files/Download/f.pdf", "application/pdf"), (v.Action, v.Data.ToString(), v.Type)));
        }

        [Theory]
        [InlineData(false, Intent.ActionView)]
        [InlineData(true, Intent.ActionSend)]
        public void DocumentStreamOpensOrSharesOnce(bool share, string action)
        {
            Get<IDocument>().DownloadAndShowStreamDocument(new byte[] { 1, 2 }, "r 1.pdf", "application/pdf", share);

            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(SdCard, "Download", "r 1.pdf")));
            var intent = Assert.Single(AndroidDevice.StartedIntents).Intent;
            var chosen = Chosen(0);
            // Sharing puts the URI in EXTRA_STREAM and viewing puts it in Data. The space in the
            // name appears as %20 in either case.
            var uri = share ? (Android.Net.Uri)chosen.GetParcelableExtra(Intent.ExtraStream) : chosen.Data;
            Assert.Equal((action, "content://com.example.ticketapp.fileprovider/external_files/Download/r%201.pdf"), (chosen.Action, uri.ToString()));
        }

        [Fact]
        public async Task SaveFileWritesReadsListsAndOpens()
        {
            var save = Get<ISaveFile>();
            var mte = Path.Combine(Personal, "MTE");
            var saved = save.SaveFiles("a.pdf", new byte[] { 7 });
            Assert.Equal(Path.Combine(mte, "a.pdf"), saved);
            Assert.Equal(saved, save.GetFilePath("a.pdf"));
            // GetAllFilesFromPath lists the saved file by name and gives null for a folder that
            // does not exist.
            Assert.Equal(new[] { "a.pdf" }, save.GetAllFilesFromPath(mte).Select(f => f.Name));
            Assert.Null(save.GetAllFilesFromPath(Path.Combine(mte, "none")));
            Assert.Equal(Path.Combine(SdCard, "MTE"), await save.GetFilesPath());
            // ReadFile takes a bare name and is expected to read it from the MTE folder on
            // external storage, the one GetFilesPath reports.
            Assert.Equal("hola", save.ReadFile(Path.GetFileName(Write(Path.Combine(SdCard, "MTE", "t.txt"), "hola"u8.ToArray()))));

            save.OpenFile(saved, "report");
            var view = AndroidDevice.StartedIntents.Single().Intent;
            // OpenFile is expected to copy the saved file to external storage as the given name
            // plus .pdf and view it through a file URI.
            Assert.Equal(("file://" + SdCard + "/report.pdf", "application/pdf"), (view.Data.ToString(), view.Type));
            Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(SdCard + "/report.pdf"));
            AndroidDevice.Unhandled.Add("application/pdf");
            save.OpenFile(saved, "report");
            AndroidDevice.Unhandled.Remove("application/pdf");
            // With no app registered for the PDF type, a toast is printed instead of an intent
            // being started.
            Assert.Equal("Toast: There's no app to open pdf files", AndroidDevice.Printed.Last());
        }

        [Fact]
        public async Task ResizeImageWritesLightJpegs()
        {
            var path = Write(Path.Combine(Personal, "pic.png"), Image(20, 10, SKEncodedImageFormat.Png));
            var service = Get<IResizeImageService>();
            void Check(Core.Models.ImageModel m, string name = "piclight.png")
            {
                // The light copy is written into the Personal folder, with ImagePath ending in
                // '/', and keeps its 20x10 size as a JPEG. Its name puts light before the last
                // extension, so a.b.png gives a.blight.png and pic gives piclight.
                Assert.Equal((Personal + "/", name, (20, 10)), (m.ImagePath, m.ImageName, Size(m.ImageBytes)));
                Assert.Equal(m.ImageBytes, File.ReadAllBytes(Path.Combine(Personal, name)));
            }
            var light = await service.ResizeImage(File.ReadAllBytes(path), path);
            Check(light);
            // Pixel (19, 9) was transparent in the source, so a red above 240 shows that
            // transparent pixels come out light, not black.
            using (var bmp = SKBitmap.Decode(light.ImageBytes))
                Assert.True(bmp.GetPixel(19, 9).Red > 240);
            Check(await service.ResizeImage(path));
            foreach (var (n, l) in new[] { ("a.b.png", "a.blight.png"), ("pic", "piclight") })
                Check(await service.ResizeImage(Image(20, 10), Path.Combine(Personal, n)), l);
        }

        [Fact]
        public async Task PhotoTakesAndPicksRotatedCroppedJpeg()
        {
            var photo = Get<IPhoto>();
            var take = photo.TakePhoto(false);
            var (intent, code) = AndroidDevice.StartedIntents.Last();
            // Plays the camera app: the photo is written to the EXTRA_OUTPUT path and the recorded
            // request code is answered with Ok.
            Write(((Android.Net.Uri)intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput)).Path, Image(2000, 1500, noise: true));
            AndroidDevice.ActivityResult(Launcher.Host.Activity, code, Result.Ok, null);
            var bytes = await take;
            Assert.Equal((2000, 1500), Size(bytes));
            // The FF D8 pair must occur exactly once in the returned JPEG.
            Assert.Single(Enumerable.Range(0, bytes.Length - 1), i => bytes[i] == 0xFF && bytes[i + 1] == 0xD8);

            var exif = Convert.FromHexString("FFE100224578696600004D4D002A00000008000101120003000000010006000000000000");
            // The 40x30 picture carries the EXIF segment above, and the crop input is expected at
            // 30x40, so the app must apply the orientation it records before cropping.
            Write(Path.Combine(SdCard, "Pictures", "90.jpg"), Image(40, 30, exif: exif));
            var pick = photo.PickPhoto(true);
            // Picking starts GET_CONTENT with request code 2, and the crop that follows uses 3.
            Assert.Equal((Intent.ActionGetContent, 2), (AndroidDevice.StartedIntents.Last().Intent.Action, AndroidDevice.StartedIntents.Last().RequestCode));
            AndroidDevice.ActivityResult(Launcher.Host.Activity, 2, Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://media/external/images/media/90")));
            var crop = AndroidDevice.StartedIntents.Last();
            var output = Path.Combine(SdCard, "Pictures", ((Android.Net.Uri)crop.Intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput)).LastPathSegment + ".jpg");
            Assert.Equal(("com.android.camera.action.CROP", 3, (30, 40)), (crop.Intent.Action, crop.RequestCode, Size(File.ReadAllBytes(output))));
            // Plays the crop app by writing a 256x256 picture to the crop output, which the pick
            // must then return.
            Write(output, Image(256, 256));
            AndroidDevice.ActivityResult(Launcher.Host.Activity, 3, Result.Ok, null);
            Assert.Equal((256, 256), Size(await pick));

            Write(Path.Combine(SdCard, "Pictures", "91.jpg"), new byte[] { 1 });
            pick = photo.PickPhoto(false);
            AndroidDevice.ActivityResult(Launcher.Host.Activity, 2, Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://media/external/images/media/91")));
            // The one-byte file is not an image, so picking it without a crop gives null.
            Assert.Null(await pick);
        }
    }
}

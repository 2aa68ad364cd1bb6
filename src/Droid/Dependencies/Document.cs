using System;
using System.IO;
using System.Net;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.Document))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class Document : IDocument
    {
        public void DownloadAndShowDocument(string filePath, string fileName, string mimeType)
        {
            var externalStoragePath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            var downloadsFolder = Android.OS.Environment.DirectoryDownloads;
            var documentsPath = Path.Combine(externalStoragePath, downloadsFolder);
            var uri = Android.Net.Uri.Parse($"file://{documentsPath}/{fileName}");
            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                uri = FileProvider.GetUriForFile(Android.App.Application.Context, "com.example.ticketapp.fileprovider", new Java.IO.File(Path.Combine(documentsPath, fileName)));
            }

            // The file name acts as the cache key: an existing file is shown without a download,
            // even if the remote file has changed.
            if (!File.Exists($"{documentsPath}/{fileName}"))
            {
                var webClient = new WebClient();
                // The handler runs after the asynchronous download finishes, so
                // DownloadAndShowDocument returns before the document is written or shown.
                webClient.DownloadDataCompleted += (s, e) =>
                {
                    try
                    {
                        // e.Result throws if the download failed or was cancelled; then, as when
                        // the write fails, nothing is shown.
                        var bytes = e.Result;
                        File.WriteAllBytes(Path.Combine(documentsPath, fileName), bytes);
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        return;
                    }

                    ShowDocument(uri, mimeType);
                };

                var url = new Uri(filePath);

                // mimeType is passed as the user token of the async call, and the handler never
                // reads it.
                webClient.DownloadDataAsync(url, mimeType);
                webClient.Dispose();
            }
            else
            {
                ShowDocument(uri, mimeType);
            }
        }

        public void DownloadAndShowStreamDocument(byte[] streamDocument, string fileName, string mimeType, bool isShareIntended)
        {
            try
            {
                var externalStoragePath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                var downloadsFolder = Android.OS.Environment.DirectoryDownloads;
                var documentsPath = Path.Combine(externalStoragePath, downloadsFolder);

                var dir = new Java.IO.File(documentsPath);
                // Mkdirs creates the Downloads folder and any missing parents, so the write below
                // has a directory to go into.
                if (!dir.Exists())
                {
                    dir.Mkdirs();
                }

                var fileOnDisk = Path.Combine(documentsPath, fileName);
                var uri = Android.Net.Uri.Parse($"file:///{documentsPath}/{fileName}");

                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    uri = FileProvider.GetUriForFile(Android.App.Application.Context, "com.example.ticketapp.fileprovider", new Java.IO.File(fileOnDisk));
                }

                // WriteAllBytes replaces any existing file with the same name.
                File.WriteAllBytes(fileOnDisk, streamDocument);

                if (isShareIntended)
                {
                    ShareDocument(uri, mimeType);
                    return;
                }

                ShowDocument(uri, mimeType);
            }
            catch (Exception e)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                ExceptionCatcher.Process(e);
            }
        }

        private void ShowDocument(Android.Net.Uri uri, string mimeType)
        {
            // The application context is not an activity, which is why every start in this class
            // carries NewTask.
            var context = Android.App.Application.Context;

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, mimeType);
            var pm = context.PackageManager;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
            {
                // GrantReadUriPermission lets the receiving app read the content URI, and
                // NewDocument opens it as a separate task in recents.
                intent.SetFlags(ActivityFlags.NewDocument |
                ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
            }
            else
            {
                intent.SetFlags(ActivityFlags.NewTask);
            }

            intent.SetDataAndType(uri, mimeType);

            // When no installed app handles this MIME type, ResolveActivity returns null and the
            // method returns without showing or reporting anything.
            if (intent.ResolveActivity(pm) != null)
            {
                try
                {
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                    {
                        // On N and later, a chooser titled with AppResources.ChooseApp is shown
                        // instead of going straight to the default handler.
                        context.StartActivity(Intent.CreateChooser(intent, AppResources.ChooseApp));
                    }
                    else
                    {
                        context.StartActivity(intent);
                    }

                }
                catch (Exception exc)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(exc);
                    ExceptionCatcher.Process(exc);
                }
            }
        }

        private void ShareDocument(Android.Net.Uri uri, string mimeType)
        {
            try
            {
                var context = Android.App.Application.Context;

                Intent intent = new Intent(Intent.ActionSend);
                intent.SetType(mimeType);
                // The file travels in ExtraStream, while the subject and text are sent empty.
                intent.PutExtra(Intent.ExtraStream, uri);
                intent.PutExtra(Intent.ExtraText, string.Empty);
                intent.PutExtra(Intent.ExtraSubject, string.Empty);

                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                {
                    intent.SetFlags(ActivityFlags.NewDocument |
                    ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
                    context.StartActivity(Intent.CreateChooser(intent, AppResources.ChooseApp));
                }
                else
                {
                    // Before N, the plain intent starts without a chooser, with ClearTop set
                    // alongside NewTask.
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                    context.StartActivity(intent);
                }
            }
            catch (Exception exc)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(exc);
                ExceptionCatcher.Process(exc);
            }
        }
    }
}

/*
 * Stores, opens, locates and lists files for the shared code through the Xamarin.Forms dependency
 * service, mostly under an "MTE" folder. SaveFiles and GetFilePath always use the app's Personal
 * folder. GetFilesPath and ReadFile use external storage when it is emulated and Personal
 * otherwise, so the two groups can point to different folders. OpenFile copies a file to the
 * external storage root and asks Android to show it in a matching app.
 */
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using File = Java.IO.File;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices.SaveFileAndroid))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices
{
    public class SaveFileAndroid : ISaveFile
    {
        /// <summary>
        /// Saves under Personal/MTE, replacing any file of the same name, and returns its path, or an
        /// empty string when the write fails.
        /// </summary>
        public string SaveFiles(string filename, byte[] bytes)
        {
            string resultPath = string.Empty;
            var documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

            File dir = new File(documentsPath + "/MTE");
            // Mkdir creates only the last folder level and returns false, without throwing, when
            // the folder already exists.
            dir.Mkdir();

            File file = new File(dir, filename);

            if (file.Exists())
            {
                file.Delete();
            }

            try
            {
                // A null byte array makes WriteAllBytes throw, which also ends in the empty
                // result.
                System.IO.File.WriteAllBytes(file.Path, bytes);
                resultPath = file.Path;
            }
            catch (Exception)
            {
            }
            return resultPath;
        }

        public void OpenFile(string filePath, string filename)
        {
            // The whole source is read first, so a missing filePath throws before any intent is
            // built.
            byte[] fileBytes = System.IO.File.ReadAllBytes(filePath);
            string fileType = "";
            string extension = Path.GetExtension(filePath);

            switch (extension.ToLower())
            {
                case ".doc":
                    fileType = "application/msword";
                    break;
                case ".docx":
                    fileType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                    break;
                case ".pdf":
                    fileType = "application/pdf";
                    break;
                case ".xls":
                    fileType = "application/vnd.ms-excel";
                    break;
                case ".xlsx":
                    fileType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    break;
                case ".jpg":
                case ".jpeg":
                    fileType = "image/jpeg";
                    break;
                case ".png":
                    fileType = "image/png";
                    break;
                default:
                    fileType = "*/*";
                    break;
            }

            // The copy takes the caller's filename plus the source extension. A filePath ending
            // "MTE/r.pdf" with filename "report" becomes "report.pdf" at the external root,
            // overwriting any file of that name there.
            string externalFilePath = global::Android.OS.Environment.ExternalStorageDirectory.Path + "/" + filename + extension;
            System.IO.File.WriteAllBytes(externalFilePath, fileBytes);
            var file = new File(externalFilePath);
            file.SetReadable(true);
            var uri = Android.Net.Uri.FromFile(file);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, fileType);
            // NewTask allows starting the activity from Forms.Context, which need not be an
            // Activity. NewDocument opens the viewer as its own document task.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);
            try
            {
                // When no app handles the intent, the exception is caught and a short toast is
                // shown instead.
                Forms.Context.StartActivity(intent);
            }
            catch (Exception)
            {
                Toast.MakeText(Forms.Context, "There's no app to open pdf files", ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Only builds the path: the folder is neither created nor checked. The method never
        /// awaits, so the returned task is already complete.
        /// </summary>
        public async Task<string> GetFilesPath()
        {
            string path;
            if (Android.OS.Environment.IsExternalStorageEmulated)
            {
                path = Android.OS.Environment.ExternalStorageDirectory.ToString();
            }
            else
            {
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

            File dir = new File(path + "/MTE");
            return dir.Path;
        }

        public string ReadFile(string filename)
        {
            string path = null;
            if (Android.OS.Environment.IsExternalStorageEmulated)
            {
                path = Android.OS.Environment.ExternalStorageDirectory.ToString();
            }
            else
            {
                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }

            path += "/MTE";

            // Throws if the file is missing, and decodes the text as UTF-8.
            var filePath = System.IO.Path.Combine(path, filename);

            return System.IO.File.ReadAllText(filePath, System.Text.Encoding.UTF8);
        }

        public string GetFilePath(string filename)
        {
            // This is the same Personal/MTE folder that SaveFiles writes to, so a name saved there
            // maps to this path. Existence is not checked.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); 
            path += "/MTE";

            var filePath = System.IO.Path.Combine(path, filename);

            return filePath;
        }

        public System.IO.FileInfo[] GetAllFilesFromPath(string path)
        {
            // A missing folder gives null rather than an empty array. When the folder exists, only
            // its top-level files are returned.
            DirectoryInfo folder = new DirectoryInfo(path);
            if (folder == null || !folder.Exists)
            {
                return null;
            }

            return folder.GetFiles();
        }
    }
}

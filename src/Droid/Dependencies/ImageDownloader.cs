/*
 * Shows a user's profile picture in an ImageCircle. The locally saved copy appears first, then the
 * copy fetched from the profile-picture endpoint replaces it. Requests go into a static queue, and
 * the caller that finds the queue empty starts one background thread to drain it. Each entry stays
 * queued until its work ends, so later callers see the queue as non-empty and do not start a
 * second thread. A download whose size differs from the saved file overwrites that file.
 */
using Android.Net;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;
using Microsoft.AppCenter.Crashes;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Request;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Response;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models.Enum;
using System.IO;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ErrorHandling;
using Android.OS;
using Android.Widget;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Resources;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.ShowConsole;
using Java.IO;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Base;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Helpers.Configuration;
using Xamarin.Forms;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Controls;
using System.Threading;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.ImageDownloader))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class ImageDownloader : IImageDownloader
    {
        /// <summary>
        /// Has slashes on both sides because it is concatenated directly between the Personal
        /// folder path and a file name.
        /// </summary>
        private readonly string DIRECTORY_APP = "/ProfileImg/";
        private readonly string IMAGE_PROFILE_NAME = "MTEProfileImg.jpeg";

        /// <summary>
        /// Shared by all instances. Each entry holds the view model used for the request, the image
        /// control to update and the user identifier.
        /// </summary>
        static ConcurrentQueue<Tuple<BaseViewModel, ImageCircle, string>> processQueue
            = new ConcurrentQueue<Tuple<BaseViewModel, ImageCircle, string>>();

        public void SeUserImage(BaseViewModel viewModel, ImageCircle image, string ssoIdentifier)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ssoIdentifier))
                {
                    return;
                }

                // Emptiness is read before enqueueing, so only the call that adds to an empty
                // queue starts the worker.
                bool empty = processQueue.IsEmpty;
                processQueue.Enqueue(new Tuple<BaseViewModel, ImageCircle, string>(viewModel, image, ssoIdentifier));

                if (empty)
                {
                    ProcessImageQueue();
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        void ProcessImageQueue()
        {
            try
            {
                // One thread handles the whole queue and ends when the loop finds the queue empty.
                new Thread(async () =>
                {

                    while (!processQueue.IsEmpty)
                    {
                        if (processQueue.TryPeek(out Tuple<BaseViewModel, ImageCircle, string> element))
                        {
                            // Unwrap waits for the inner async lambda, so the dequeue below runs
                            // only after the download has finished.
                            await Task.Factory.StartNew(async () =>
                            {

                                // When a saved picture exists, it is shown at once, before the
                                // network call. Its bytes are read again on the UI thread.
                                if (ValidateProfileImage(null, null) != string.Empty)
                                {
                                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                    {
                                        byte[] profileImage = GetProfileImage(ValidateProfileImage(null, null));
                                        element.Item2.ImageSrc = ImageSource.FromStream(() => new MemoryStream(profileImage));
                                    });
                                }

                                // Null on any failure, in which case the saved picture, if any,
                                // stays on screen.
                                byte[] image = await GetUserImage(element.Item1, element.Item3);

                                if (image != null)
                                {
                                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                    {
                                        byte[] profileImage = GetProfileImage(ValidateProfileImage(null, null));
                                        // Compares sizes only. With no saved file, profileImage is
                                        // null and the lifted comparison is true, so the download
                                        // is saved and shown. A download the same length as the
                                        // saved file counts as unchanged.
                                        if (image.Length != profileImage?.Length)
                                        {
                                            ProcessImage(image);
                                            element.Item2.ImageSrc = ImageSource.FromStream(() => new MemoryStream(image));
                                        }
                                    });
                                }
                            }).Unwrap();

                            // The entry is removed only after its download finishes and its UI
                            // updates are queued, which keeps the queue non-empty while it is
                            // handled.
                            processQueue.TryDequeue(out _);
                        }
                    }
                }).Start();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Parses the identifier as an integer for the request and returns the response's file
        /// bytes. A non-numeric identifier, a null response or an unsuccessful Meta lands in the
        /// catch below, is reported to App Center and yields null.
        /// </summary>
        public async Task<byte[]> GetUserImage(BaseViewModel viewModel, string ssoIdentifier)
        {

            try
            {
                var requestImage = new ExpenseGetProfilePictureRequest()
                {
                    UserIdentifier = int.Parse(ssoIdentifier)
                };

                ExpenseRestResponse image = await viewModel.RunSafeWithResult(() => viewModel.RestDataService.Get<ExpenseRestRequest, ExpenseRestResponse>(
                    viewModel.CancellationTokenSource, requestImage, Config.EndpointProfilePicture, Config.UrlEdg).Result);

                if (image == null || !image.Meta.IsSuccess())
                {
                    throw new ManagedException(AppResources.ErrorContacting);
                }

                return image.FileBytes;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Returns base path plus folder name and creates the directory tree if it is missing. With
        /// no arguments, this is Personal + "/ProfileImg/".
        /// </summary>
        private string ValidateDirectory(string path = null, string folderName = null)
        {
            string basePath = string.IsNullOrEmpty(path) ? System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) : path;
            string folder = basePath + (string.IsNullOrEmpty(folderName) ? DIRECTORY_APP : folderName);

            Java.IO.File dir = new Java.IO.File(folder);
            if (!dir.Exists())
            {
                dir.Mkdirs();
            }

            return folder;
        }

        /// <summary>
        /// Returns the full path if the file exists, otherwise an empty string. The worker treats
        /// the empty string as "no saved picture". Path and name are concatenated, so the path must
        /// end with a separator.
        /// </summary>
        public string ValidateProfileImage(string path, string fileName)
        {
            string localpath = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + DIRECTORY_APP;
                }

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = IMAGE_PROFILE_NAME;
                }

                string profileImagePath = path + fileName;

                if (System.IO.File.Exists(profileImagePath))
                {
                    localpath = profileImagePath;
                }

                return localpath;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return localpath;
            }
        }

        /// <summary>
        /// Writes the bytes to path/fileName, overwriting any existing file, and returns true. On
        /// failure, it logs to App Center, the exception processor and the debug console, then
        /// returns false.
        /// </summary>
        private bool SaveProfileImage(byte[] streamDocument, string path, string fileName)
        {
            bool saved = false;
            try
            {
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(path, fileName), streamDocument);
                saved = true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                ExceptionCatcher.Process(ex);
                DebugConsole.Print(ex.Message, "MTE Method SaveProfileImage: ");
            }
            return saved;
        }

        /// <summary>
        /// With no file name, the fixed profile name is used. Otherwise,
        /// ExpensesReportFileType.Image is formatted after a dot as the extension.
        /// </summary>
        private void ProcessImage(byte[] streamDocument, string fileName = null)
        {
            string path = ValidateDirectory();
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            fileName = string.IsNullOrEmpty(fileName) ? IMAGE_PROFILE_NAME :
                                                                string.Format("{0}.{1}", fileName, ExpensesReportFileType.Image);

            SaveProfileImage(streamDocument, path, fileName);
        }

        public bool DeleteProfileImage(string path, string fileName)
        {
            bool isDeleted = false;

            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + DIRECTORY_APP;
                }

                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = IMAGE_PROFILE_NAME;
                }

                string profileImagePath = path + fileName;
                if (System.IO.File.Exists(profileImagePath))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(path, fileName));
                    isDeleted = true;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            return isDeleted;
        }

        /// <summary>
        /// Reads the whole file into a byte array, and a null or empty path returns null. Only the
        /// copy sits inside the try, so an error opening the file reaches the caller.
        /// </summary>
        public byte[] GetProfileImage(string path)
        {
            byte[] profileImage = null;
            if (!string.IsNullOrEmpty(path))
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        try
                        {
                            sr.BaseStream.CopyTo(ms);
                            profileImage = ms.ToArray();
                        }
                        catch (Exception e)
                        {
                            Crashes.TrackError(e);
                        }
                    }
                }
            }
            return profileImage;
        }

        /// <summary>
        /// Saves caller-supplied bytes with the same naming rule as ProcessImage and returns
        /// whether the write succeeded.
        /// </summary>
        public bool UpdateProfileImage(byte[] streamDocument, string fileName = null)
        {
            string path = ValidateDirectory();
            fileName = string.IsNullOrEmpty(fileName) ? IMAGE_PROFILE_NAME :
                                                                string.Format("{0}.{1}", fileName, ExpensesReportFileType.Image);

            return SaveProfileImage(streamDocument, path, fileName);
        }
    }
}

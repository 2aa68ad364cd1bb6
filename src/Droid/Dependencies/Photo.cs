#region USING

using System;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;

using Microsoft.AppCenter.Crashes;

using Plugin.CurrentActivity;

using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;

using Java.IO;

using Environment = Android.OS.Environment;
using Android.Media;

#endregion

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.Photo))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    /// <summary>
    /// Takes or picks a photo through Android activities and completes a TaskCompletionSource with
    /// JPEG bytes, or null on cancel or failure.
    /// </summary>
    public class Photo: IPhoto
    {
        private string imageFilePath;
        private const int TAKE_RESULT = 1;
        private const int PICK_RESULT = 2;
        private const int CROP_RESULT = 3;
        private const int INITIAL_ASPECT = 1;
        private const int OUTPUT_SIZE = 256;
        private const int COMPRESS_LEVEL = 60;

        private readonly Context context = CrossCurrentActivity.Current.AppContext;

        public Task<byte[]> TakePhoto(bool crop)
        {
            TaskCompletionSource<byte[]> taskResult = new TaskCompletionSource<byte[]>();
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(CreateImageFile()));
            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());
            MainActivity.ContextAct.StartActivity(intent, TAKE_RESULT, (code, data, originalIntent) =>
            {
                ActivityResultCallBack(code, data, originalIntent, taskResult, crop);
            }
            );
            return taskResult.Task;
        }

        public Task<byte[]> PickPhoto(bool crop)
        {
            TaskCompletionSource<byte[]> taskResult = new TaskCompletionSource<byte[]>();
            var imageIntent = new Intent();
            string[] mimeTypes = { "image/jpg", "image/jpeg", "image/png" };
            imageIntent.SetType("image/*");
            imageIntent.PutExtra(Intent.ExtraMimeTypes, mimeTypes);
            imageIntent.SetAction(Intent.ActionGetContent);
            MainActivity.ContextAct.StartActivity(imageIntent, PICK_RESULT, (code, data, originalIntent) =>
            {
                ActivityResultCallBack(code, data, originalIntent, taskResult, crop);
            }
                );

            return taskResult.Task;
        }

        private void ActivityResultCallBack(int code, Result result, Intent intent,
      TaskCompletionSource<byte[]> taskResult, bool crop)
        {
            try
            {
                // Results with other request codes are ignored, leaving the task to be completed by
                // another handler.
                if (code == PICK_RESULT || code == TAKE_RESULT)
                {
                    if (result == Result.Ok)
                    {
                        Android.Net.Uri uri = null;
                        if (code == PICK_RESULT)
                        {
                            using (var stream = context.ContentResolver.OpenInputStream(intent.Data))
                            {
                                // A picked image is decoded, rotated upright and inserted into the
                                // MediaStore, so both paths end with a URI that GetImageByteFromUri
                                // and the crop activity can read.
                                var bitmap = BitmapFactory.DecodeStream(stream);
                                var rotated = RotateImage(bitmap, intent.Data);
                                uri = Android.Net.Uri.Parse(MediaStore.Images.Media.InsertImage(context.ContentResolver,
                                    rotated, "ImageProfileExpense", null));
                                bitmap.Recycle();
                                rotated.Recycle();
                            }
                        }

                        else if (code == TAKE_RESULT)
                        {
                            // imageFilePath is set by CreateImageFile during TakePhoto, so this relies
                            // on the same Photo instance handling the result.
                            uri = Android.Net.Uri.Parse(imageFilePath);
                        }
                        if (uri == null)
                        {
                            taskResult.TrySetResult(null);
                            return;
                        }
                        if (crop)
                        {
                            CropImage(uri, taskResult);
                        }
                        else
                        {
                            taskResult.TrySetResult(GetImageByteFromUri(uri));
                        }
                    }
                    else
                    {
                        taskResult.TrySetResult(null);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure, e.g. a picked file that cannot be decoded, completes the task with null.
                Crashes.TrackError(e);
                taskResult.TrySetResult(null);
            }
        }

        /// <summary>
        /// Reuses one fixed file name in the public Pictures folder, deleting any old copy first so
        /// each capture starts from a fresh file.
        /// </summary>
        private Java.IO.File CreateImageFile()
        {
            var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
            var file = new Java.IO.File(System.IO.Path.Combine(dir.Path, "ImageProfile.jpg"));
            if (file.Exists())
            {
                if (file.Delete())
                {
                    file.CreateNewFile();
                }
            }

            imageFilePath = "file:" + file.AbsolutePath;
            return file;
        }

        /// <summary>
        /// Compresses at quality 60; when the result is larger than 1 MiB (1048576 bytes) the stream is
        /// cleared and the bitmap re-encoded at quality 70.
        /// </summary>
        public byte[] GetImageByteFromUri(Android.Net.Uri picUri)
        {
            Bitmap bitmap = MediaStore.Images.Media.GetBitmap(MainActivity.ContextAct.ContentResolver,
                    picUri);
            byte[] image = null;
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, COMPRESS_LEVEL, ms);
                if (ms.Length > 1048576)
                {
                    ms.SetLength(0);
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 70, ms);
                }

                bitmap.Recycle();
                try
                {
                    image = ms.ToArray();
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                }

            }
            return image;
        }

        /// <summary>
        /// Asks for a square crop at a 1:1 aspect with 256x256 output; with return-data off the
        /// result is written to the same URI (ExtraOutput) and read back from it.
        /// </summary>
        private void CropImage(Android.Net.Uri uri, TaskCompletionSource<byte[]> taskResult)
        {
            Intent intent = new Intent("com.android.camera.action.CROP");
            intent.SetDataAndType(uri, "image/*");
            intent.PutExtra("crop", "true");
            intent.PutExtra("aspectX", INITIAL_ASPECT);
            intent.PutExtra("aspectY", INITIAL_ASPECT);
            intent.PutExtra("outputX", OUTPUT_SIZE);
            intent.PutExtra("outputY", OUTPUT_SIZE);
            intent.PutExtra("scale", true);
            intent.PutExtra("return-data", false);
            intent.PutExtra(MediaStore.ExtraOutput, uri);

            MainActivity.ContextAct.StartActivity(intent, CROP_RESULT, (code, data, originalIntent) =>
            {
                if (code == CROP_RESULT)
                {
                    taskResult.TrySetResult(data == Result.Ok ? GetImageByteFromUri(uri) : null);
                }
            }
        );

        }

        /// <summary>
        /// This is RotateImage Mehod, it calls GetFilePath method to get the file path of the 
        /// selected picture in the android phone
        /// 
        /// Then it reads the Exif information from the picture to get it's rotation attribute.
        /// 
        /// Then create matrix that will be used to rotate the bitmap. 
        /// 
        /// source is the bit map of the file.
        /// 
        /// the matrix is used in create bitmap that is returned from the method to be saved in local storage space
        /// </summary>
        /// 
        /// <param name="source">
        /// The bitmap that is retrieved from the selected image to be saved
        /// </param>
        /// 
        /// <param name="uri">
        /// The uri of the selected picture.
        /// </param>
        /// 
        /// <returns>Returns the souce if the filePath is not found</returns>
        /// 
        private Bitmap RotateImage(Bitmap source, Android.Net.Uri uri)
        {
            Matrix matrix = new Matrix();
            float rotationDegree = 0;

            var filePath = GetFilePath(uri);

            if (filePath != null)
            {
                //Read picture orientation
                ExifInterface exif = new ExifInterface(filePath);
                int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
                //Determine Rotation
                switch (orientation)
                {
                    case (int)Orientation.Rotate90: rotationDegree = 90; break;
                    case (int)Orientation.Rotate180: rotationDegree = 180; break;
                    // Rotate270 is applied as -90 degrees, the same as turning 270 clockwise; any
                    // orientation not listed leaves the bitmap unchanged.
                    case (int)Orientation.Rotate270: rotationDegree = -90; break;
                    case (int)Orientation.FlipHorizontal: matrix.PostScale(-1, 1); break;
                    case (int)Orientation.FlipVertical: matrix.PostScale(1, -1); break;
                    default: return source;
                }
                //Apply matrix to the bitmap 

                matrix.PostRotate(rotationDegree);
                return Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
            }
            return source;
        }

        /// <summary>
        /// The GetFilePath method returns the file path of the file that matches the selected file uri
        /// 
        /// This method queries the file path for the
        /// file whose uri matches the supplied uri
        /// 
        /// </summary>
        /// 
        /// <param name="uri">
        /// The uri of the selected image in the android phone
        /// </param>
        /// 
        /// <returns>Returns the filePath of the file</returns>
        /// 
        private string GetFilePath(Android.Net.Uri uri)
        {
            try
            {
                string filePath;
                using (var cursor = context.ContentResolver.Query(uri, null, null, null, null))
                {
                    cursor.MoveToFirst();
                    string documentId = cursor.GetString(0);
                    filePath = documentId.Substring(documentId.LastIndexOf(":") + 1);
                }

                string path = null;
                //Find the file path for the file with the document uri
                using (var cursor = context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, null,
                        "_id =? ", new[] { filePath }, null))
                {
                    if (cursor != null)
                    {
                        var columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                        cursor.MoveToFirst();
                        path = cursor.GetString(columnIndex);
                    }
                }

                return path;
            }
            catch
            {
                return null;
            }
        }
    }
}

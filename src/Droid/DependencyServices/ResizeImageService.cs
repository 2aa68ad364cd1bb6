/*
 * Produces JPEG-compressed copies of images for the shared code through the Xamarin.Forms
 * dependency service. The byte overload does the work itself with Android graphics. It flattens
 * the image onto a white background at its own size, writes it at quality 50 beside the source,
 * and returns the same bytes under the new name. The path overload hands the file to
 * ImageCompression and copies that object's results into an ImageModel.
 */
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.DependencyServices;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Models;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Helpers;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices.ResizeImageService))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.DependencyServices
{
    public class ResizeImageService : IResizeImageService
    {
        public Task<ImageModel> ResizeImage(byte[] imageBytes, string imagePath)
        {
            string onlyImageName = Path.GetFileNameWithoutExtension(imagePath);
            string imageType = Path.GetExtension(imagePath);
            // Keeps everything up to and including the last '/'. For "/a/b/photo.png" the folder
            // is "/a/b/", the name "photo" and the type ".png". A path with no '/' gives an empty
            // folder.
            string imageFolder = imagePath.Substring(0, imagePath.LastIndexOf('/') + 1);

            Android.Graphics.Bitmap imageDecoded = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
            Android.Graphics.Bitmap tempBackground = Android.Graphics.Bitmap.CreateBitmap(imageDecoded.Width, imageDecoded.Height, imageDecoded.GetConfig());
            Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(tempBackground);

            // Filling with white before drawing makes transparent areas come out white in the
            // JPEG.
            canvas.DrawColor(Android.Graphics.Color.White);
            canvas.DrawBitmap(imageDecoded, 0, 0, null);

            using (MemoryStream streamBytes = new MemoryStream())
            {
                // The output name adds "light" and keeps the original extension, so the example
                // above is written to "/a/b/photolight.png" and any file already there is
                // replaced.
                string imageFilePath = imageFolder + onlyImageName + "light" + imageType;
                using (FileStream fileCreating = new FileStream(imageFilePath, FileMode.Create))
                {
                    // The bitmap is compressed twice with the same settings: once into the file
                    // and once into memory for the returned bytes.
                    tempBackground.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 50, fileCreating);
                    tempBackground.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 50, streamBytes);

                    streamBytes.Close();
                    fileCreating.Close();
                }
                // Recycle frees the native pixel memory of both bitmaps, so neither may be used
                // after this.
                imageDecoded.Recycle();
                tempBackground.Recycle();

                return Task.FromResult(new ImageModel
                {
                    ImageBytes = streamBytes.ToArray(), ImagePath = imageFolder,
                    ImageName = onlyImageName + "light" + imageType
                });
            }
        }

        public async Task<ImageModel> ResizeImage(string filePath)
        {
            ImageCompression imageCompression = new ImageCompression();

            // Execute must run before GetAsync is awaited, and the name, path and bytes are read
            // from the compressor only after that await completes.
            imageCompression.Execute(filePath);

            await imageCompression.GetAsync();

            return new ImageModel
            {
                ImageName = imageCompression.FileName,
                ImagePath = imageCompression.FilePath,
                ImageBytes = imageCompression.FileBytes
            };
        }
    }
}

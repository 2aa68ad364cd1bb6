using System.IO;

using Android.Graphics;
using Android.OS;

namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Helpers
{
    /// <summary>
    /// Re-encodes an image file as JPEG quality 50 in the background and writes it beside the
    /// source as "&lt;name&gt;light.&lt;ext&gt;", as ResizeImageService names its light copies.
    /// </summary>
    public class ImageCompression : AsyncTask<string, int, byte[]>
    {
        public string FileName { get; private set; }

        public string FilePath { get; private set; }

        public byte[] FileBytes { get; private set; }

        protected override byte[] RunInBackground(params string[] @params)
        {
            FilePath = System.IO.Path.GetDirectoryName(@params[0]) + "/";
            FileName = System.IO.Path.GetFileNameWithoutExtension(@params[0]) + "light" + System.IO.Path.GetExtension(@params[0]);
            using (Bitmap bitmap = BitmapFactory.DecodeFile(@params[0]))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, stream);
                FileBytes = stream.ToArray();
            }
            File.WriteAllBytes(FilePath + FileName, FileBytes);
            return FileBytes;
        }
    }
}

/*
 * Reads image files and returns their bytes, either unchanged or shrunk to JPEG, and is registered
 * as the IDevice dependency. A missing file gives an empty array, and a caught failure gives null
 * after being reported to App Center Crashes, so callers can see three outcomes. The "Extreme"
 * overloads return data below a size limit untouched. Larger data is rescaled to a square that
 * starts at 120 pixels a side and loses 10 pixels on each pass until the JPEG fits.
 */
using System;
using System.IO;
using Android.Graphics;
using OBRIVIK.MOBILE.TICKET.XAM.V2.Core.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies.Device))]
namespace OBRIVIK.MOBILE.TICKET.XAM.V2.Droid.Dependencies
{
    public class Device : IDevice
    {
        /// <summary>
        /// Scale factor for both sides in ReduceAndGetFileBytes: a 4000 x 3000 photo becomes 800 x
        /// 600, about a twenty-fifth of the pixels.
        /// </summary>
        public const decimal CompressRatio = .2M;

        public byte[] GetFileBytes(string path)
        {
            if (!File.Exists(path))
                return new byte[0];

            try
            {
                return File.ReadAllBytes(path);
            }
            catch (System.Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            // Reached only when ReadAllBytes threw; null, unlike the empty array, marks a read
            // failure rather than a missing file.
            return null;
        }

        public byte[] ReduceAndGetFileBytes(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return new byte[0];

                var bytesResize = File.ReadAllBytes(path);
                var imagen = BitmapFactory.DecodeByteArray(bytesResize, 0, bytesResize.Length);
                // Both sides use the same factor, so the aspect ratio is kept; the int cast
                // truncates, so a 1001-pixel side becomes 200.
                var imagenRedimensinada = Bitmap.CreateScaledBitmap(imagen, (int)(imagen.Width * CompressRatio), (int)(imagen.Height * CompressRatio), false);

                using (MemoryStream ms = new MemoryStream())
                {
                    // At quality 100 the size saving comes from the smaller dimensions, not from
                    // JPEG compression.
                    imagenRedimensinada.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                    imagen.Recycle();
                    imagenRedimensinada.Recycle();
                    bytesResize = null;
                    return ms.ToArray();
                }

            }
            catch (System.Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        public byte[] ReduceAndGetFileBytesExtreme(string path)
        {
            try
            {
                if (!File.Exists(path))
                    return new byte[0];

                var bytesResize = File.ReadAllBytes(path);
                long lenghtInicio = bytesResize.Length;
                int ancho = 120;
                int alto = 120;
                int sizeBytes = 500000; // 0.5 MB

                // Files under 500000 bytes are returned as read, without decoding.
                if (bytesResize.Length < sizeBytes)
                    return bytesResize;

                // lenghtInicio is never updated, so the loop ends only through the return below or
                // an exception. Each pass whose JPEG is still over the limit shrinks the square,
                // for example 120, then 110, then 100 pixels a side.
                while (lenghtInicio > sizeBytes)
                {
                    var imagen = BitmapFactory.DecodeByteArray(bytesResize, 0, bytesResize.Length);
                    var imagenRedimensinada = Bitmap.CreateScaledBitmap(imagen, ancho, alto, false);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        imagenRedimensinada.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                        imagen.Recycle();
                        imagenRedimensinada.Recycle();
                        if (ms.Length > sizeBytes)
                        {
                            // Width and height stay equal, so the output is always square whatever
                            // the source's aspect ratio.
                            ancho = alto = ancho - 10;
                            continue;
                        }

                        bytesResize = null;
                        return ms.ToArray();
                    }
                }

                return bytesResize;


            }
            catch (System.Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return null;
        }

        public byte[] ReduceAndGetFileBytesExtreme(byte[] data)
        {
            // Follows the same search as the path overload, but with a 2000000-byte limit and JPEG
            // quality 90. Only ToArray is wrapped in a try, so decode or scaling exceptions reach
            // the caller.
            long lenghtInicio = data.Length;
            int ancho = 120;
            int alto = 120;
            int sizeBytes = 2000000; //2MB

            if (data.Length < sizeBytes)
                return data;

            while (lenghtInicio > sizeBytes)
            {
                var imagen = BitmapFactory.DecodeByteArray(data, 0, data.Length);
                var imagenRedimensinada = Bitmap.CreateScaledBitmap(imagen, ancho, alto, false);
                using (MemoryStream ms = new MemoryStream())
                {
                    imagenRedimensinada.Compress(Bitmap.CompressFormat.Jpeg, 90, ms);
                    imagen.Recycle();
                    imagenRedimensinada.Recycle();
                    if (ms.Length > sizeBytes)
                    {
                        ancho = alto = ancho - 10;
                        continue;
                    }

                    data = null;
                    try
                    {
                        return ms.ToArray();
                    }
                    catch (Exception e)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
                         continue;
                    }

                }
            }

            return data;
        }
    }
}

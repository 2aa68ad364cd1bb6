// Stand-in for Mono.Android's Android.Locations and Android.Media: Location.DistanceTo computes the great-circle distance; ExifInterface reads the orientation with SkiaSharp.
using System;
using SkiaSharp;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object
    {
        public Location(string provider) => Provider = provider;
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public float DistanceTo(Location dest)
        {
            double Rad(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(Rad(dest.Latitude - Latitude) / 2), 2) + Math.Cos(Rad(Latitude)) * Math.Cos(Rad(dest.Latitude)) * Math.Pow(Math.Sin(Rad(dest.Longitude - Longitude) / 2), 2);
            // Uses a sphere with a radius of 6371008.8 m, while Android measures on the WGS84
            // ellipsoid, so results differ slightly.
            return (float)(2 * 6371008.8 * Math.Asin(Math.Sqrt(h)));
        }
    }
}

namespace Android.Media
{
    public partial class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int orientation;

        public ExifInterface(string filename)
        {
            using var codec = SKCodec.Create(filename);
            orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
        }

        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation > 0 ? orientation : defaultValue;
    }

    public enum Orientation
    {
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Rotate90 = 6,
        Rotate270 = 8
    }
}

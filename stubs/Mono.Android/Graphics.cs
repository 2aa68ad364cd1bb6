// Stand-in for Mono.Android's Android.Graphics and .Drawables: bitmaps, canvas, matrix, paths and fonts are SkiaSharp objects (real decode, scale, rotate, draw, encode).
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed partial class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Sk;
        internal Bitmap(SKBitmap sk) => Sk = sk;
        public int Width => Sk.Width;
        public int Height => Sk.Height;
        public void Recycle()
        {
            Sk?.Dispose();
            Sk = null;
        }

        public Config GetConfig() => Sk.ColorType switch { SKColorType.Alpha8 => Config.Alpha8, SKColorType.Rgb565 => Config.Rgb565, SKColorType.Argb4444 => Config.Argb4444, _ => Config.Argb8888 };

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using var data = Sk.Encode(format switch { CompressFormat.Png => SKEncodedImageFormat.Png, CompressFormat.Webp => SKEncodedImageFormat.Webp, _ => SKEncodedImageFormat.Jpeg }, quality);
            data.SaveTo(stream);
            // Always returns true once encoding is done, whereas Android's compress returns false
            // when it fails.
            return true;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            var colorType = config switch { Config.Alpha8 => SKColorType.Alpha8, Config.Rgb565 => SKColorType.Rgb565, Config.Argb4444 => SKColorType.Argb4444, _ => SKImageInfo.PlatformColorType };
            var sk = new SKBitmap(new SKImageInfo(width, height, colorType, SKAlphaType.Premul));
            sk.Erase(SKColors.Transparent);
            return new Bitmap(sk);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // Android throws IllegalArgumentException for this case, but this stub throws a plain
            // Java.Lang.Throwable.
            if (dstWidth <= 0 || dstHeight <= 0)
                throw new Java.Lang.Throwable("width and height must be > 0");
            var sk = new SKBitmap(src.Sk.Info.WithSize(dstWidth, dstHeight));
            src.Sk.ScalePixels(sk, filter ? new SKSamplingOptions(SKFilterMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest));
            return new Bitmap(sk);
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var bounds = m.Sk.MapRect(SKRect.Create(width, height));
            var sk = new SKBitmap(source.Sk.Info.WithSize((int)System.Math.Round(bounds.Width), (int)System.Math.Round(bounds.Height)));
            using var canvas = new SKCanvas(sk);
            canvas.Clear(SKColors.Transparent);
            canvas.Translate(-bounds.Left, -bounds.Top);
            canvas.Concat(m.Sk);
            using var image = SKImage.FromBitmap(source.Sk);
            canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height), new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest));
            return new Bitmap(sk);
        }

        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp
        }

        public enum Config
        {
            Alpha8,
            Rgb565,
            Argb4444,
            Argb8888
        }
    }

    public partial class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Wrap(SKBitmap.Decode(new System.ReadOnlySpan<byte>(data, offset, length)));
        public static Bitmap DecodeStream(Stream stream) => Wrap(SKBitmap.Decode(stream));
        public static Bitmap DecodeFile(string pathName) => Wrap(SKBitmap.Decode(pathName));
        static Bitmap Wrap(SKBitmap sk) => sk == null ? null : new Bitmap(sk);
    }

    public partial class Canvas : Java.Lang.Object
    {
        internal readonly SKCanvas Sk;
        public Canvas(Bitmap bitmap) => Sk = new SKCanvas(bitmap.Sk);
        public void DrawColor(Color color) => Sk.DrawColor(color.Sk, SKBlendMode.SrcOver);
        /// <summary>
        /// The paint is ignored, so its alpha, filters and blend mode have no effect, unlike
        /// Android.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) => Sk.DrawBitmap(bitmap.Sk, left, top);
        public int Save() => Sk.Save();
        public bool ClipPath(Path path)
        {
            Sk.ClipPath(path.Sk, antialias: true);
            return !Sk.LocalClipBounds.IsEmpty;
        }

        public void Restore() => Sk.Restore();
        public void Translate(float dx, float dy) => Sk.Translate(dx, dy);
    }

    public partial struct Color
    {
        public Color(int r, int g, int b, int a = 255) => (R, G, B, A) = ((byte)r, (byte)g, (byte)b, (byte)a);
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        internal SKColor Sk => new SKColor(R, G, B, A);
        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
        public override string ToString() => $"#{ToArgb():X8}";

        public static Color ParseColor(string colorString)
        {
            var c = SKColor.Parse(colorString);
            return new Color(c.Red, c.Green, c.Blue, c.Alpha);
        }
    }

    public partial class Matrix : Java.Lang.Object
    {
        internal SKMatrix Sk = SKMatrix.Identity;

        public bool PostRotate(float degrees)
        {
            Sk = Sk.PostConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }

        public bool PostScale(float sx, float sy)
        {
            Sk = Sk.PostConcat(SKMatrix.CreateScale(sx, sy));
            return true;
        }
    }

    public partial class Paint : Java.Lang.Object
    {
    }

    public partial class Path : Java.Lang.Object
    {
        internal readonly SKPath Sk = new SKPath();
        public void Reset() => Sk.Reset();
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) => Sk.AddRoundRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom), rx, ry, dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);
        public void Close() => Sk.Close();

        public enum Direction
        {
            Cw
        }
    }

    public partial class Point : Java.Lang.Object
    {
        public int X;
        public int Y;
        public void Set(int x, int y) => (X, Y) = (x, y);
    }

    public partial class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            SrcIn,
            Multiply
        }
    }

    public partial class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF(float left, float top, float right, float bottom) => (Left, Top, Right, Bottom) = (left, top, right, bottom);
    }

    public partial class Typeface : Java.Lang.Object
    {
        internal SKTypeface Sk;
        public string FamilyName => Sk.FamilyName;

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path) =>
            new Typeface { Sk = SKTypeface.FromFile(mgr.PathOf(path)) ?? throw new Java.Lang.Throwable("Font asset not found " + path) };
    }
}

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        public SkiaSharp.SKRectI Bounds { get; private set; }
        public Color? FilterColor { get; private set; }
        public PorterDuff.Mode FilterMode { get; private set; }
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new SKRectI(left, top, right, bottom);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => (FilterColor, FilterMode) = (color, mode);
        public virtual void Draw(Canvas canvas) { }

        internal SKPaint Paint() => new SKPaint
        {
            ColorFilter = FilterColor is Color c ? SKColorFilter.CreateBlendMode(c.Sk, FilterMode switch { PorterDuff.Mode.Multiply => SKBlendMode.Modulate, PorterDuff.Mode.SrcIn => SKBlendMode.SrcIn, _ => SKBlendMode.SrcOver }) : null
        };
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) => Bitmap = bitmap;
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;

        public override void Draw(Canvas canvas)
        {
            if (Bitmap == null)
                return;
            using var image = SKImage.FromBitmap(Bitmap.Sk);
            using var paint = Paint();
            canvas.Sk.DrawImage(image, Bounds, new SKSamplingOptions(SKFilterMode.Linear), paint);
        }
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) => Color = color;
        public Color Color { get; }

        public override void Draw(Canvas canvas)
        {
            using var paint = Paint();
            paint.Color = Color.Sk;
            canvas.Sk.DrawRect(Bounds, paint);
        }
    }

    public partial class GradientDrawable : Drawable
    {
        /// <summary>
        /// Draw is not overridden, so a GradientDrawable draws nothing here; Android fills its
        /// shape with the colour and draws its stroke and corners.
        /// </summary>
        public ShapeType Shape { get; private set; }
        public Color Color { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public float CornerRadius { get; private set; }
        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetColor(Color argb) => Color = argb;
        public void SetStroke(int width, Color color) => (StrokeWidth, StrokeColor) = (width, color);
        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }

    public enum ShapeType
    {
        Rectangle = 0
    }
}

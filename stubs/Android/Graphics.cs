// Stand-in for Android.Graphics (Mono.Android): the members that Cbeambitmap and MainActivity call.
// The drawing is handed on to SkiaSharp, so a Bitmap is a real picture that can be saved as a PNG.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum Config { Argb8888 }
        public enum CompressFormat { Png }

        internal readonly SKBitmap mSKBitmap;

        Bitmap(SKBitmap bitmap)
        {
            mSKBitmap = bitmap;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap(new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul));
        }

        public int Width { get { return mSKBitmap.Width; } }

        public int Height { get { return mSKBitmap.Height; } }

        /// <summary>the pixel as an ARGB int, as Android gives it</summary>
        public int GetPixel(int x, int y)
        {
            return (int)(uint)mSKBitmap.GetPixel(x, y);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            return mSKBitmap.Encode(stream, SKEncodedImageFormat.Png, quality);
        }
    }

    public class Canvas
    {
        readonly SKCanvas mCanvas;

        public Canvas(Bitmap bitmap)
        {
            mCanvas = new SKCanvas(bitmap.mSKBitmap);
        }

        public void DrawARGB(int a, int r, int g, int b)
        {
            mCanvas.DrawColor(new SKColor((byte)r, (byte)g, (byte)b, (byte)a), SKBlendMode.SrcOver);
        }

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
            mCanvas.DrawRect(SKRect.Create(left, top, right - left, bottom - top), paint.mSKPaint);
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
            mCanvas.DrawCircle(cx, cy, radius, paint.mSKPaint);
        }

        /// <summary>a line for each four floats: x0, y0, x1, y1</summary>
        public void DrawLines(float[] pts, Paint paint)
        {
            var points = new SKPoint[pts.Length / 4 * 2];
            for (int i = 0; i < points.Length; i++)
                points[i] = new SKPoint(pts[2 * i], pts[2 * i + 1]);
            mCanvas.DrawPoints(SKPointMode.Lines, points, paint.mSKPaint);
        }

        public void DrawTextOnPath(string text, Path path, float hOffset, float vOffset, Paint paint)
        {
            using (var font = paint.NewFont())
                mCanvas.DrawTextOnPath(text, path.mSKPath, hOffset, vOffset, (SKTextAlign)paint.TextAlign, font, paint.mSKPaint);
        }
    }

    public class Paint
    {
        public enum Style { Fill, Stroke }
        public enum Align { Left, Center, Right }

        internal readonly SKPaint mSKPaint;

        public Paint()
        {
            mSKPaint = new SKPaint();
            TextSize = 12;
        }

        public Paint(Paint paint)
        {
            mSKPaint = paint.mSKPaint.Clone();
            TextSize = paint.TextSize;
            TextAlign = paint.TextAlign;
        }

        /// <summary>
        /// This property is write-only here, unlike Mono.Android, where AntiAlias can also be read
        /// back.
        /// </summary>
        public bool AntiAlias
        {
            set { mSKPaint.IsAntialias = value; }
        }

        /// <summary>
        /// This property is write-only here, unlike Mono.Android, where Paint.Color also has a
        /// getter.
        /// </summary>
        public Color Color
        {
            set { mSKPaint.Color = value.mSKColor; }
        }

        public float TextSize { get; set; }

        public Align TextAlign { get; set; }

        public void SetStyle(Style style)
        {
            mSKPaint.Style = style == Style.Fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke;
        }

        public float MeasureText(string text)
        {
            using (var font = NewFont())
                return font.MeasureText(text, mSKPaint);
        }

        internal SKFont NewFont()
        {
            return new SKFont(SKTypeface.Default, TextSize);
        }
    }

    public struct Color
    {
        internal readonly SKColor mSKColor;

        internal Color(SKColor color)
        {
            mSKColor = color;
        }

        public static Color White { get { return new Color(SKColors.White); } }

        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(new SKColor((byte)red, (byte)green, (byte)blue));
        }
    }

    public class Matrix
    {
        SKMatrix mSKMatrix = SKMatrix.Identity;

        public void Reset()
        {
            mSKMatrix = SKMatrix.Identity;
        }

        public void SetTranslate(float dx, float dy)
        {
            mSKMatrix = SKMatrix.CreateTranslation(dx, dy);
        }

        public void SetRotate(float degrees)
        {
            mSKMatrix = SKMatrix.CreateRotationDegrees(degrees);
        }

        /// <summary>maps each x, y pair of pts in place</summary>
        public void MapPoints(float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2)
            {
                var point = mSKMatrix.MapPoint(pts[i], pts[i + 1]);
                pts[i] = point.X;
                pts[i + 1] = point.Y;
            }
        }
    }

    public class Path
    {
        internal readonly SKPath mSKPath = new SKPath();

        public void MoveTo(float x, float y)
        {
            mSKPath.MoveTo(x, y);
        }

        public void LineTo(float x, float y)
        {
            mSKPath.LineTo(x, y);
        }
    }

    public class PointF
    {
        public float X;
        public float Y;

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}

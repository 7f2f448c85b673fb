// Stand-in de Mono.Android : couleurs, dessins et images en mémoire (ARGB 32 bits, lues et écrites en PNG) ;
// membres appelés seulement.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Android.Graphics
{
    /// <summary>Couleur ARGB.</summary>
    public struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Gray => new Color(unchecked((int)0xFF888888));
        public static Color Transparent => new Color(0);

        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));

        public static Color Argb(int alpha, int red, int green, int blue) => new Color((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));

        public int ToArgb() => _argb;

        public static explicit operator int(Color color) => color._argb;
    }

    public class PorterDuff
    {
        public enum Mode
        {
            SrcIn = 5,
            SrcAtop = 9
        }
    }

    public struct Point
    {
        public int X;
        public int Y;
    }

    /// <summary>Transformation affine 2D.</summary>
    public class Matrix : Java.Lang.Object
    {
        // x' = A x + B y + C ; y' = D x + E y + F
        internal float A = 1, B, C, D, E = 1, F;

        public bool PostTranslate(float dx, float dy)
        {
            C += dx;
            F += dy;
            return true;
        }

        public bool PreScale(float sx, float sy)
        {
            A *= sx;
            D *= sx;
            B *= sy;
            E *= sy;
            return true;
        }
    }

    public class Paint : Java.Lang.Object
    {
        public bool FilterBitmap { get; set; }
    }

    /// <summary>Image en mémoire, pixels ARGB.</summary>
    public class Bitmap : Java.Lang.Object
    {
        internal readonly int[] Pixels;

        private Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
            Pixels = new int[width * height];
        }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        /// <summary>Copie redimensionnée (plus proche voisin).</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // The filter argument is ignored and sampling is always nearest-neighbour, whereas
            // Android uses bilinear filtering when filter is true.
            var result = new Bitmap(dstWidth, dstHeight);
            for (var y = 0; y < dstHeight; y++)
                for (var x = 0; x < dstWidth; x++)
                    result.Pixels[y * dstWidth + x] = src.Pixels[(y * src.Height / dstHeight) * src.Width + x * src.Width / dstWidth];
            return result;
        }

        /// <summary>
        /// Config and isMutable are ignored, so the copy is always a writable ARGB bitmap, whereas
        /// Android returns an immutable copy when isMutable is false.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable)
        {
            var copy = new Bitmap(Width, Height);
            Array.Copy(Pixels, copy.Pixels, Pixels.Length);
            return copy;
        }

        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
                Array.Copy(Pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
        }

        public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
                Array.Copy(pixels, offset + row * stride, Pixels, (y + row) * Width + x, width);
        }

        /// <summary>
        /// The body is empty, so the pixels stay usable after the call; on Android a recycled
        /// bitmap's pixels are freed, and reading or drawing it afterwards throws.
        /// </summary>
        public void Recycle()
        {
        }

        /// <summary>Écrit l'image en PNG ; le JPEG n'est pas pris en charge par ce stand-in.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (format != CompressFormat.Png)
                throw new NotSupportedException($"{format} n'est pas pris en charge par l'appareil stand-in");
            Png.Write(this, stream);
            return true;
        }

        internal static Bitmap Create(int width, int height) => new Bitmap(width, height);

        public enum Config
        {
            Argb8888 = 5
        }

        public enum CompressFormat
        {
            Jpeg = 0,
            Png = 1
        }
    }

    /// <summary>
    /// Only 8-bit RGB or RGBA non-interlaced PNG decodes in this stub, and JPEG, grayscale or
    /// palette images give null, whereas Android decodes them.
    /// </summary>
    public static class BitmapFactory
    {
        /// <summary>Lit une image PNG, ou null si les données n'en sont pas une.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => Png.Read(data, offset, length);
    }

    public struct AndroidBitmapInfo
    {
        public uint Width;
        public uint Height;
    }

    public static class AndroidBitmap
    {
        public static AndroidBitmapInfo GetBitmapInfo(this Bitmap bitmap) => new AndroidBitmapInfo { Width = (uint)bitmap.Width, Height = (uint)bitmap.Height };
    }

    /// <summary>Dessine sur une image.</summary>
    public class Canvas : Java.Lang.Object
    {
        private readonly Bitmap _bitmap;

        public Canvas(Bitmap bitmap)
        {
            _bitmap = bitmap;
        }

        /// <summary>
        /// Every pixel is overwritten with the color, even a translucent one, whereas Android draws
        /// it in source-over mode and blends it with what is already there.
        /// </summary>
        public void DrawColor(Color color)
        {
            for (var i = 0; i < _bitmap.Pixels.Length; i++)
                _bitmap.Pixels[i] = color.ToArgb();
        }

        /// <summary>Dessine l'image transformée par la matrice (chaque pixel de destination pris de sa source).</summary>
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
            // The paint is ignored, and each covered pixel is replaced by its nearest source pixel
            // without alpha blending, whereas Android composites in source-over mode and applies
            // the paint's bitmap filtering.
            var det = matrix.A * matrix.E - matrix.B * matrix.D;
            for (var y = 0; y < _bitmap.Height; y++)
                for (var x = 0; x < _bitmap.Width; x++)
                {
                    var dx = x + 0.5f - matrix.C;
                    var dy = y + 0.5f - matrix.F;
                    var sx = (int)Math.Floor((matrix.E * dx - matrix.B * dy) / det);
                    var sy = (int)Math.Floor((matrix.A * dy - matrix.D * dx) / det);
                    if (sx >= 0 && sy >= 0 && sx < bitmap.Width && sy < bitmap.Height)
                        _bitmap.Pixels[y * _bitmap.Width + x] = bitmap.Pixels[sy * bitmap.Width + sx];
                }
        }
    }

    /// <summary>Lecture et écriture PNG (RVB ou RVBA 8 bits, non entrelacé).</summary>
    internal static class Png
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static void Write(Bitmap bitmap, Stream stream)
        {
            stream.Write(Signature, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, bitmap.Width);
            BigEndian(header, 4, bitmap.Height);
            header[8] = 8;
            header[9] = 6;
            Chunk(stream, "IHDR", header);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
                for (var y = 0; y < bitmap.Height; y++)
                {
                    z.WriteByte(0);
                    for (var x = 0; x < bitmap.Width; x++)
                    {
                        var p = bitmap.Pixels[y * bitmap.Width + x];
                        z.Write(new[] { (byte)(p >> 16), (byte)(p >> 8), (byte)p, (byte)(p >> 24) }, 0, 4);
                    }
                }
            Chunk(stream, "IDAT", raw.ToArray());
            Chunk(stream, "IEND", new byte[0]);
        }

        public static Bitmap Read(byte[] data, int offset, int length)
        {
            if (length < 8 || !data.Skip(offset).Take(8).SequenceEqual(Signature))
                return null;
            int width = 0, height = 0, colorType = 0;
            var idat = new MemoryStream();
            for (var pos = offset + 8; pos + 8 <= offset + length;)
            {
                var size = data[pos] << 24 | data[pos + 1] << 16 | data[pos + 2] << 8 | data[pos + 3];
                var type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    width = data[pos + 8] << 24 | data[pos + 9] << 16 | data[pos + 10] << 8 | data[pos + 11];
                    height = data[pos + 12] << 24 | data[pos + 13] << 16 | data[pos + 14] << 8 | data[pos + 15];
                    colorType = data[pos + 17];
                    if (data[pos + 16] != 8 || (colorType != 2 && colorType != 6) || data[pos + 20] != 0)
                        return null;
                }
                else if (type == "IDAT")
                    idat.Write(data, pos + 8, size);
                pos += size + 12;
            }
            var bpp = colorType == 6 ? 4 : 3;
            var stride = width * bpp;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                z.CopyTo(raw);
            var bytes = raw.ToArray();
            var bitmap = Bitmap.Create(width, height);
            var previous = new byte[stride];
            for (var y = 0; y < height; y++)
            {
                var filter = bytes[y * (stride + 1)];
                var line = new byte[stride];
                Array.Copy(bytes, y * (stride + 1) + 1, line, 0, stride);
                for (var i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = previous[i], c = i >= bpp ? previous[i - bpp] : 0;
                    int predictor = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? Paeth(a, b, c) : 0;
                    line[i] = (byte)(line[i] + predictor);
                }
                for (var x = 0; x < width; x++)
                {
                    var alpha = bpp == 4 ? line[x * 4 + 3] : 255;
                    bitmap.Pixels[y * width + x] = alpha << 24 | line[x * bpp] << 16 | line[x * bpp + 1] << 8 | line[x * bpp + 2];
                }
                previous = line;
            }
            return bitmap;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        private static void Chunk(Stream stream, string type, byte[] data)
        {
            var length = new byte[4];
            BigEndian(length, 0, data.Length);
            stream.Write(length, 0, 4);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            stream.Write(body, 0, body.Length);
            var crc = new byte[4];
            BigEndian(crc, 0, (int)Crc(body));
            stream.Write(crc, 0, 4);
        }

        private static uint Crc(byte[] bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return crc ^ 0xFFFFFFFFu;
        }

        private static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>Ce qui se dessine sur une vue.</summary>
    public class Drawable : Java.Lang.Object
    {
        public Color? ColorFilter { get; private set; }

        /// <summary>
        /// The mode is ignored and only the color is kept, whereas Android applies the filter to
        /// drawing with the given Porter-Duff mode.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;

        public void ClearColorFilter() => ColorFilter = null;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }

        public int Color { get; private set; }

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetColor(int argb) => Color = argb;

        /// <summary>
        /// The body is empty, so no stroke is recorded, whereas Android draws an outline of that
        /// width and color.
        /// </summary>
        public void SetStroke(int width, Graphics.Color color)
        {
        }
    }
}

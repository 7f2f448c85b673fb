// Stand-in de SignaturePad.Forms (paquet non servi ici) : zone de signature ; ses points forment un trait, son image PNG est dessinée à partir d'eux.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    /// <summary>Format de l'image produite.</summary>
    public enum SignatureImageFormat { Png }

    /// <summary>Point saisi sur la zone de signature.</summary>
    public struct SignaturePoint
    {
        public SignaturePoint(float x, float y) { X = x; Y = y; }
        public float X { get; }
        public float Y { get; }
    }

    /// <summary>Zone où l'on signe du doigt.</summary>
    public class SignaturePadView : ContentView
    {
        public static readonly BindableProperty IsBlankProperty =
            BindableProperty.Create(nameof(IsBlank), typeof(bool), typeof(SignaturePadView), true, BindingMode.OneWayToSource);

        private List<SignaturePoint> _points = new List<SignaturePoint>();

        public float StrokeWidth { get; set; } = 2f;
        public Color StrokeColor { get; set; } = Color.Black;
        public string CaptionText { get; set; }
        public Color CaptionTextColor { get; set; }
        public Color PromptTextColor { get; set; }

        /// <summary>Vrai tant que rien n'est signé.</summary>
        public bool IsBlank => (bool)GetValue(IsBlankProperty);

        /// <summary>Points du trait, dans l'ordre de saisie.</summary>
        public IEnumerable<SignaturePoint> Points
        {
            get => _points.AsReadOnly();
            set
            {
                _points = value?.ToList() ?? new List<SignaturePoint>();
                SetValue(IsBlankProperty, _points.Count == 0);
            }
        }

        /// <summary>Efface la signature.</summary>
        public void Clear() => Points = null;

        /// <summary>Image de la signature : le trait tracé sur le fond de la zone.</summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format)
        {
            if (_points.Count == 0)
                return Task.FromResult<Stream>(null);
            float epaisseur = Math.Max(1f, StrokeWidth);
            // The image takes the view's requested size or reaches to the furthest point, and it
            // is never cropped to the strokes, whereas the library crops by default.
            int largeur = (int)Math.Ceiling(WidthRequest > 0 ? WidthRequest : _points.Max(p => p.X) + epaisseur + 1);
            int hauteur = (int)Math.Ceiling(HeightRequest > 0 ? HeightRequest : _points.Max(p => p.Y) + epaisseur + 1);
            Color fond = BackgroundColor.A > 0 ? BackgroundColor : Color.White;
            var pixels = new byte[largeur * hauteur * 4];
            for (int i = 0; i < largeur * hauteur; i++)
                Peindre(pixels, i, fond);
            for (int i = 0; i < _points.Count; i++)
            {
                var a = _points[Math.Max(0, i - 1)];
                var b = _points[i];
                float longueur = Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
                for (float t = 0; t <= longueur; t += 0.5f)
                {
                    float f = longueur == 0 ? 0 : t / longueur;
                    float cx = a.X + (b.X - a.X) * f, cy = a.Y + (b.Y - a.Y) * f, r = epaisseur / 2;
                    for (int y = (int)(cy - r); y <= (int)(cy + r); y++)
                        for (int x = (int)(cx - r); x <= (int)(cx + r); x++)
                            if (x >= 0 && y >= 0 && x < largeur && y < hauteur)
                                Peindre(pixels, y * largeur + x, StrokeColor);
                }
            }
            // The format argument is ignored and a PNG is always written; the library's format
            // enum also offers JPEG.
            return Task.FromResult<Stream>(new MemoryStream(EncoderPng(pixels, largeur, hauteur)));
        }

        private static void Peindre(byte[] pixels, int i, Color c)
        {
            pixels[i * 4] = (byte)(c.R * 255);
            pixels[i * 4 + 1] = (byte)(c.G * 255);
            pixels[i * 4 + 2] = (byte)(c.B * 255);
            pixels[i * 4 + 3] = (byte)(c.A * 255);
        }

        private static byte[] EncoderPng(byte[] rgba, int largeur, int hauteur)
        {
            var brut = new MemoryStream();
            for (int y = 0; y < hauteur; y++)
            {
                brut.WriteByte(0);
                brut.Write(rgba, y * largeur * 4, largeur * 4);
            }
            byte[] donnees = brut.ToArray();
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
            using (var deflate = new DeflateStream(zlib, CompressionLevel.Optimal, true))
                deflate.Write(donnees, 0, donnees.Length);
            uint s1 = 1, s2 = 0;
            foreach (byte o in donnees) { s1 = (s1 + o) % 65521; s2 = (s2 + s1) % 65521; }
            Ecrire32(zlib, (s2 << 16) | s1);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var entete = new MemoryStream();
            Ecrire32(entete, (uint)largeur); Ecrire32(entete, (uint)hauteur);
            entete.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Bloc(png, "IHDR", entete.ToArray());
            Bloc(png, "IDAT", zlib.ToArray());
            Bloc(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Bloc(Stream s, string type, byte[] donnees)
        {
            Ecrire32(s, (uint)donnees.Length);
            byte[] contenu = System.Text.Encoding.ASCII.GetBytes(type).Concat(donnees).ToArray();
            s.Write(contenu, 0, contenu.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte o in contenu)
            {
                crc ^= o;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Ecrire32(s, ~crc);
        }

        private static void Ecrire32(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }
    }
}

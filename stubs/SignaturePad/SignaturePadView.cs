// Stand-in de SignaturePad pour Android (paquet non servi ici) : garde les points des traits ; l'image en est tracée.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Color = Android.Graphics.Color;

namespace Xamarin.Controls
{
    /// <summary>Zone de signature : légende, invite, bouton d'effacement et traits.</summary>
    public class SignaturePadView : RelativeLayout
    {
        private readonly List<PointF[]> _strokes = new List<PointF[]>();

        public SignaturePadView(Context context) : base(context)
        {
            Caption = new TextView(context);
            SignaturePrompt = new TextView(context);
            ClearLabel = new TextView(context);
            AddView(Caption);
            AddView(SignaturePrompt);
            AddView(ClearLabel);
            ClearLabel.Click += (s, e) => _strokes.Clear();
        }

        public TextView Caption { get; }

        public TextView SignaturePrompt { get; }

        public TextView ClearLabel { get; }

        public Color BackgroundColor { get; set; }

        public Color StrokeColor { get; set; }

        public bool IsBlank => _strokes.Count == 0;

        /// <summary>Ajoute les traits donnés (PointF.Empty sépare deux traits), comme une main sur l'écran.</summary>
        public void LoadPoints(PointF[] points)
        {
            var stroke = new List<PointF>();
            foreach (var point in points.Append(PointF.Empty))
            {
                if (point.IsEmpty)
                {
                    if (stroke.Count > 0)
                        _strokes.Add(stroke.ToArray());
                    stroke.Clear();
                }
                else
                    stroke.Add(point);
            }
        }

        /// <summary>Image des traits sur le fond donné, rognée aux traits si demandé.</summary>
        public Bitmap GetImage(Color strokeColor, Color fillColor, bool shouldCrop, bool keepAspectRatio)
        {
            var all = _strokes.SelectMany(s => s).ToArray();
            float left = shouldCrop ? all.Min(p => p.X) : 0, top = shouldCrop ? all.Min(p => p.Y) : 0;
            var width = (int)Math.Ceiling(all.Max(p => p.X) - left) + 1;
            var height = (int)Math.Ceiling(all.Max(p => p.Y) - top) + 1;
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            new Canvas(bitmap).DrawColor(fillColor);
            var pixels = new int[width * height];
            bitmap.GetPixels(pixels, 0, width, 0, 0, width, height);
            foreach (var stroke in _strokes)
                for (var i = 0; i < stroke.Length; i++)
                {
                    var from = stroke[Math.Max(0, i - 1)];
                    var steps = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(stroke[i].X - from.X), Math.Abs(stroke[i].Y - from.Y))));
                    for (var step = 0; step <= steps; step++)
                    {
                        var x = (int)(from.X + (stroke[i].X - from.X) * step / steps - left);
                        var y = (int)(from.Y + (stroke[i].Y - from.Y) * step / steps - top);
                        // Each step sets a single pixel, so lines come out one pixel wide whatever
                        // the stroke width, unlike the library, which draws with its StrokeWidth.
                        pixels[y * width + x] = strokeColor.ToArgb();
                    }
                }
            bitmap.SetPixels(pixels, 0, width, 0, 0, width, height);
            return bitmap;
        }
    }
}

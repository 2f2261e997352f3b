// PowerPoint stand-in's renderer: a slide as a small enhanced metafile written record by record (EMR_HEADER, one
// EMR_RECTANGLE per shape, each run of a text line as a font plus EMR_EXTTEXTOUTW, EMR_EOF; logical units are twips, 1/20 pt),
// and a slide or shape as a picture file (fills and outlines only) for Slide.Export and Shape.Export.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace PowerPointStandIn
{
    static class Emf
    {
        const int Twips = 20;

        public static byte[] Page(SlideImpl slide)
        {
            var pres = slide.Presentation;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            int records = 0;
            int W = (int)(pres.SlideWidth * Twips), H = (int)(pres.SlideHeight * Twips);

            w.Write(1); w.Write(88);                                            // EMR_HEADER
            w.Write(0); w.Write(0); w.Write(W - 1); w.Write(H - 1);               // bounds, device units
            w.Write(0); w.Write(0);                                             // frame, 0.01 mm
            w.Write((int)(pres.SlideWidth * 2540 / 72)); w.Write((int)(pres.SlideHeight * 2540 / 72));
            w.Write(0x464D4520); w.Write(0x10000);                              // " EMF", version
            w.Write(0); w.Write(0);                                             // bytes, records: set at the end
            w.Write((short)2); w.Write((short)0);                               // handles, reserved
            w.Write(0); w.Write(0); w.Write(0);                                  // description, palette
            w.Write(14400); w.Write(14400); w.Write(254); w.Write(254);          // reference device: 1 px = 1 twip
            records++;

            w.Write(70); w.Write(56); w.Write(44); w.Write(0x2B464D45);          // EMR_COMMENT holding EMF+ records:
            w.Write((short)0x4001); w.Write((short)1); w.Write(28); w.Write(16); // header (dual), its resolution
            w.Write(unchecked((int)0xDBC01002)); w.Write(0); w.Write(1440); w.Write(1440);
            w.Write((short)0x4004); w.Write((short)0); w.Write(12); w.Write(0);  // GetDC: the GDI records draw
            records++;

            var shapes = (slide.MasterSlide?.ShapeItems.Items.Where(s => s.Placeholder == null) ?? Enumerable.Empty<ShapeImpl>())
                .Concat(slide.ShapeItems.Items).Where(s => !s.Hidden).SelectMany(s => s.Flatten());
            foreach (var s in shapes)
            {
                if (s.Type != Microsoft.Office.Core.MsoShapeType.msoGroup && s.Cells == null && s.Width > 0 && s.Height > 0)
                {
                    w.Write(43); w.Write(24);                                   // EMR_RECTANGLE
                    w.Write(T(s.Left)); w.Write(T(s.Top)); w.Write(T(s.Left + s.Width)); w.Write(T(s.Top + s.Height));
                    records++;
                }
                if (s.Body == null)
                    continue;
                foreach (var p in s.Body.Paras)
                    foreach (var r in s.Body.Runs.Where(r => r.Start < p.Start + p.Length && r.Start + r.Length > p.Start))
                    {
                        // Each run of the line in its own font, from its place in the line.
                        int a = Math.Max(r.Start, p.Start), b = Math.Min(r.Start + r.Length, p.Start + p.Length);
                        string text = s.Body.Text.Substring(a, b - a).TrimEnd('\r').Replace('\v', ' ');
                        if (text.Trim().Length > 0)
                            records += Line(w, text, r.Props, s.Body.LineLeft(p) + (a - p.Start) * p.Size * 0.5f, s.Body.LineTop(p), p.Size);
                    }
            }

            w.Write(14); w.Write(20); w.Write(0); w.Write(16); w.Write(20);     // EMR_EOF
            records++;
            w.Flush();
            var bytes = ms.ToArray();
            BitConverter.GetBytes(bytes.Length).CopyTo(bytes, 48);
            BitConverter.GetBytes(records).CopyTo(bytes, 52);
            return bytes;
        }

        static int T(float points) => (int)Math.Round(points * Twips);

        /// <summary>One text line: create and select its font, draw it, then put the stock font back and delete it.</summary>
        static int Line(BinaryWriter w, string text, RunProps font, float left, float top, float size)
        {
            w.Write(82); w.Write(104); w.Write(1);                              // EMR_EXTCREATEFONTINDIRECTW, handle 1
            w.Write(-T(size)); w.Write(0); w.Write(0); w.Write(0);              // height, width, escapement, orientation
            w.Write(font.Bold ? 700 : 400);
            w.Write(new byte[] { (byte)(font.Italic ? 1 : 0), 0, 0, 1, 0, 0, 0, 0 });
            var face = new byte[64];
            Encoding.Unicode.GetBytes(font.Font.Length > 31 ? font.Font.Substring(0, 31) : font.Font).CopyTo(face, 0);
            w.Write(face);
            w.Write(37); w.Write(12); w.Write(1);                               // EMR_SELECTOBJECT

            int n = text.Length, str = (n * 2 + 3) / 4 * 4;
            int right = T(left + n * size * 0.5f), bottom = T(top + size * 1.2f);
            w.Write(84); w.Write(76 + str + n * 4);                             // EMR_EXTTEXTOUTW
            w.Write(T(left)); w.Write(T(top)); w.Write(right); w.Write(bottom); // bounds
            w.Write(2); w.Write(0f); w.Write(0f);                               // GM_ADVANCED, scales unused
            w.Write(T(left)); w.Write(T(top));                                  // reference point (top left)
            w.Write(n); w.Write(76); w.Write(0);                                // chars, string offset, options
            w.Write(T(left)); w.Write(T(top)); w.Write(right); w.Write(bottom); // rectangle
            w.Write(76 + str);                                                  // dx offset
            var chars = new byte[str];
            Encoding.Unicode.GetBytes(text).CopyTo(chars, 0);
            w.Write(chars);
            for (int i = 0; i < n; i++)
                w.Write(T(size * 0.5f));

            w.Write(37); w.Write(12); w.Write(unchecked((int)0x8000000D));      // select the stock SYSTEM_FONT
            w.Write(40); w.Write(12); w.Write(1);                               // EMR_DELETEOBJECT
            return 5;
        }

        /// <summary>Draws the shapes' fills and outlines (an area of the slide from left/top) into a PNG or JPEG file.</summary>
        public static void Picture(string file, string filter, int width, int height, float areaWidth, float areaHeight,
            float left, float top, IEnumerable<ShapeImpl> shapes)
        {
            width = width > 0 ? width : Math.Max(1, (int)(areaWidth * 96 / 72));
            height = height > 0 ? height : Math.Max(1, (int)(areaHeight * 96 / 72));
            float kx = width / Math.Max(areaWidth, 1), ky = height / Math.Max(areaHeight, 1);
            using (var bmp = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                foreach (var s in shapes.Where(s => !s.Hidden).SelectMany(s => s.Flatten()))
                {
                    var r = new RectangleF((s.Left - left) * kx, (s.Top - top) * ky, s.Width * kx, s.Height * ky);
                    if (s.FillFmt.Shown)
                        using (var b = new SolidBrush(Office(s.FillFmt.Rgb)))
                            g.FillRectangle(b, r);
                    if (s.LineFmt.Shown)
                        using (var p = new Pen(Office(s.LineFmt.Rgb)))
                            g.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
                }
                bool jpeg = filter.IndexOf("jp", StringComparison.OrdinalIgnoreCase) >= 0;
                bmp.Save(file, jpeg ? ImageFormat.Jpeg : ImageFormat.Png);
            }
        }

        static Color Office(int bgr) => Color.FromArgb(bgr & 0xFF, bgr >> 8 & 0xFF, bgr >> 16 & 0xFF);
    }
}

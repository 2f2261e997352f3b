// PowerPoint stand-in: reads a .pptx with DocumentFormat.OpenXml into the stand-in's slides, shapes, tables and text
// (placeholder geometry from the layout or master, group child coordinates, hyperlinks, hidden slides and shapes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using O = Microsoft.Office.Core;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointStandIn
{
    /// <summary>
    /// Reads the parts of a presentation package into slide and shape objects. ReadSlide records
    /// hidden state and layout, builds each slide master's shapes once (cached by part in masters),
    /// then walks the slide's shape tree with Tree. Tree sorts elements by kind and converts EMU to
    /// points through an Xf; nested groups get a new Xf built from the parent's. It also attaches
    /// fills, text bodies and table cells. The field part must hold the part being walked, because
    /// placeholder geometry, embedded images and hyperlink relationships are looked up through it.
    /// slideParts must be set before slide-jump hyperlinks can be resolved.
    /// </summary>
    class Reader
    {
        readonly Pres pres;
        readonly A.Theme theme;
        readonly Dictionary<SlideMasterPart, SlideImpl> masters = new Dictionary<SlideMasterPart, SlideImpl>();
        OpenXmlPart part;
        List<SlidePart> slideParts;

        public Reader(Pres pres, PresentationPart pp)
        {
            this.pres = pres;
            // Only the first slide master's theme is kept, so slides under any other master still
            // get this theme's colours and fonts, unlike PowerPoint, which resolves them from each
            // slide's own master theme.
            theme = pp.SlideMasterParts.FirstOrDefault()?.ThemePart?.Theme;
        }

        internal static O.MsoTriState Tri(bool b) => b ? O.MsoTriState.msoTrue : O.MsoTriState.msoFalse;

        internal static O.MsoLanguageID Lang(string tag, O.MsoLanguageID def)
        {
            try { return string.IsNullOrEmpty(tag) ? def : (O.MsoLanguageID)new CultureInfo(tag).LCID; }
            catch (ArgumentException) { return def; }
        }

        public void ReadSlide(SlideImpl slide, SlidePart sp, List<SlidePart> all)
        {
            slideParts = all;
            slide.Hidden = sp.Slide.Show != null && !sp.Slide.Show.Value;
            var layout = sp.SlideLayoutPart;
            slide.LayoutName = layout?.SlideLayout.CommonSlideData?.Name?.Value ?? "";
            slide.LayoutType = layout?.SlideLayout.Type?.InnerText;
            var mp = layout?.SlideMasterPart;
            if (mp != null && !masters.TryGetValue(mp, out slide.MasterSlide))
            {
                masters[mp] = slide.MasterSlide = new SlideImpl(pres, 0, 0);
                part = mp;
                Tree(mp.SlideMaster.CommonSlideData.ShapeTree, slide.MasterSlide.ShapeItems, null, new Xf());
            }
            part = sp;
            Tree(sp.Slide.CommonSlideData.ShapeTree, slide.ShapeItems, null, new Xf());
            slide.Transition = sp.Slide.Transition != null;
            // Shapes an animation of the slide's timing targets.
            var animated = new HashSet<string>(sp.Slide.Timing?.Descendants<P.ShapeTarget>().Select(t => t.ShapeId?.Value) ?? Enumerable.Empty<string>());
            foreach (var s in slide.ShapeItems.Items)
                s.Animated = animated.Contains(s.Id.ToString());
        }

        /// <summary>Maps EMU in a group's child space to slide points.</summary>
        class Xf
        {
            public double Ox, Oy, Cx, Cy, Kx = 1 / 12700.0, Ky = 1 / 12700.0;
            public float X(long v) => (float)(Ox + (v - Cx) * Kx);
            public float Y(long v) => (float)(Oy + (v - Cy) * Ky);
        }

        void Tree(OpenXmlCompositeElement tree, ShapeList into, ShapeImpl group, Xf xf)
        {
            foreach (var el in tree.ChildElements)
            {
                var nv = el.Descendants<P.NonVisualDrawingProperties>().FirstOrDefault();
                if (nv == null || el is P.NonVisualGroupShapeProperties)
                    continue;
                ShapeImpl s = null;
                A.Offset off = null;
                A.Extents ext = null;
                switch (el)
                {
                    case P.Shape sh:
                        var ph = sh.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape;
                        bool box = sh.NonVisualShapeProperties.NonVisualShapeDrawingProperties.TextBox?.Value == true;
                        s = New(into, nv, ph != null ? O.MsoShapeType.msoPlaceholder : box ? O.MsoShapeType.msoTextBox : O.MsoShapeType.msoAutoShape);
                        var xfrm = sh.ShapeProperties?.Transform2D ?? PlaceholderXfrm(ph);
                        (off, ext) = (xfrm?.Offset, xfrm?.Extents);
                        s.Rotation = (xfrm?.Rotation?.Value ?? 0) / 60000f;
                        if (ph != null)
                            s.Placeholder = PlaceholderType(ph);
                        break;
                    case P.ConnectionShape cx:
                        s = New(into, nv, O.MsoShapeType.msoAutoShape);
                        (off, ext) = (cx.ShapeProperties?.Transform2D?.Offset, cx.ShapeProperties?.Transform2D?.Extents);
                        break;
                    case P.Picture pic:
                        var media = pic.NonVisualPictureProperties.ApplicationNonVisualDrawingProperties;
                        bool movie = media.GetFirstChild<A.VideoFromFile>() != null, sound = media.GetFirstChild<A.AudioFromFile>() != null;
                        s = New(into, nv, movie || sound ? O.MsoShapeType.msoMedia : O.MsoShapeType.msoPicture);
                        s.Media = movie ? PP.PpMediaType.ppMediaTypeMovie : sound ? PP.PpMediaType.ppMediaTypeSound : s.Media;
                        if (pic.BlipFill?.Blip?.Embed?.Value is string embed && part.GetPartById(embed) is ImagePart img)
                            using (var data = img.GetStream())
                            using (var copy = new System.IO.MemoryStream())
                            {
                                data.CopyTo(copy);
                                s.ImageData = copy.ToArray();
                            }
                        (off, ext) = (pic.ShapeProperties?.Transform2D?.Offset, pic.ShapeProperties?.Transform2D?.Extents);
                        if (pic.BlipFill?.SourceRectangle is A.SourceRectangle src && ext != null)
                        {
                            // srcRect gives the crop in 1/1000 % of the picture; the shape shows the rest.
                            double l = src.Left ?? 0, t = src.Top ?? 0, r = src.Right ?? 0, b = src.Bottom ?? 0;
                            double w = ext.Cx * xf.Kx / Math.Max(1 - (l + r) / 1e5, 1e-3), h = ext.Cy * xf.Ky / Math.Max(1 - (t + b) / 1e5, 1e-3);
                            s.Crop = new[] { (float)(l / 1e5 * w), (float)(t / 1e5 * h), (float)(r / 1e5 * w), (float)(b / 1e5 * h) };
                        }
                        break;
                    case P.GraphicFrame gf:
                        var table = gf.Descendants<A.Table>().FirstOrDefault();
                        var ole = gf.Descendants<P.OleObject>().FirstOrDefault();
                        var uri = gf.Graphic?.GraphicData?.Uri?.Value ?? "";
                        // A table put in a content placeholder is a placeholder shape that holds a table.
                        var gph = gf.NonVisualGraphicFrameProperties?.ApplicationNonVisualDrawingProperties?.PlaceholderShape;
                        s = New(into, nv, table != null ? (gph != null ? O.MsoShapeType.msoPlaceholder : O.MsoShapeType.msoTable) : uri.EndsWith("/chart") ? O.MsoShapeType.msoChart
                            : uri.EndsWith("/diagram") ? O.MsoShapeType.msoSmartArt : O.MsoShapeType.msoEmbeddedOLEObject);
                        s.Chart = s.Type == O.MsoShapeType.msoChart;
                        s.ProgId = ole?.ProgId?.Value;
                        if (gph != null)
                            s.Placeholder = PlaceholderType(gph);
                        (off, ext) = (gf.Transform?.Offset, gf.Transform?.Extents);
                        break;
                    case P.GroupShape gs:
                        s = New(into, nv, O.MsoShapeType.msoGroup);
                        var g = gs.GroupShapeProperties?.TransformGroup;
                        (off, ext) = (g?.Offset, g?.Extents);
                        break;
                }
                if (s == null)
                    continue;
                var spPr = (el as P.Shape)?.ShapeProperties ?? (el as P.Picture)?.ShapeProperties;
                // Only the ellipse preset is recognised here; every other preset geometry leaves
                // AutoShape as ShapeImpl sets it, whereas PowerPoint reports the matching shape
                // type for each preset such as rounded rectangles or arrows.
                if (spPr?.GetFirstChild<A.PresetGeometry>()?.Preset?.Value == A.ShapeTypeValues.Ellipse)
                    s.AutoShape = O.MsoAutoShapeType.msoShapeOval;
                Fills(s, spPr);
                s.Parent = group;
                s.Left = off == null ? 0 : xf.X(off.X);
                s.Top = off == null ? 0 : xf.Y(off.Y);
                s.Width = ext == null ? 0 : (float)(ext.Cx * xf.Kx);
                s.Height = ext == null ? 0 : (float)(ext.Cy * xf.Ky);
                into.Items.Add(s);
                var txBody = el.GetFirstChild<P.TextBody>();
                if (el is P.Shape)
                    s.Body = Text(s, txBody, s.Placeholder);
                if (el is P.GraphicFrame gframe && gframe.Descendants<A.Table>().Any())
                    Table(s, gframe.Descendants<A.Table>().First());
                if (el is P.GroupShape grp && grp.GroupShapeProperties?.TransformGroup is A.TransformGroup tg)
                {
                    var ch = new Xf { Ox = s.Left, Oy = s.Top, Cx = tg.ChildOffset?.X ?? 0, Cy = tg.ChildOffset?.Y ?? 0 };
                    ch.Kx = xf.Kx * ((tg.Extents?.Cx ?? 0) == 0 || (tg.ChildExtents?.Cx ?? 0) == 0 ? 1 : (double)tg.Extents.Cx / tg.ChildExtents.Cx);
                    ch.Ky = xf.Ky * ((tg.Extents?.Cy ?? 0) == 0 || (tg.ChildExtents?.Cy ?? 0) == 0 ? 1 : (double)tg.Extents.Cy / tg.ChildExtents.Cy);
                    Tree(grp, s.Children, s, ch);
                }
            }
        }

        ShapeImpl New(ShapeList into, P.NonVisualDrawingProperties nv, O.MsoShapeType type)
            => new ShapeImpl(into, (int)(nv.Id?.Value ?? 0), nv.Name?.Value ?? "", type)
            {
                AlternativeText = nv.Description?.Value ?? "",
                Hidden = nv.Hidden?.Value == true,
                Click = Hyperlink(nv.HyperlinkOnClick, O.MsoHyperlinkType.msoHyperlinkShape)
            };

        static PP.PpPlaceholderType PlaceholderType(P.PlaceholderShape ph)
        {
            var t = ph.Type?.Value;
            // Every placeholder type other than title, centred title, subtitle and body comes out
            // as ppPlaceholderObject in this stub, while PowerPoint reports its own type, such as
            // date, footer, slide number or picture.
            return t == P.PlaceholderValues.Title ? PP.PpPlaceholderType.ppPlaceholderTitle
                : t == P.PlaceholderValues.CenteredTitle ? PP.PpPlaceholderType.ppPlaceholderCenterTitle
                : t == P.PlaceholderValues.SubTitle ? PP.PpPlaceholderType.ppPlaceholderSubtitle
                : t == P.PlaceholderValues.Body ? PP.PpPlaceholderType.ppPlaceholderBody
                : PP.PpPlaceholderType.ppPlaceholderObject;
        }

        /// <summary>A placeholder without its own position takes the layout's, else the master's.</summary>
        A.Transform2D PlaceholderXfrm(P.PlaceholderShape ph)
        {
            if (ph == null)
                return null;
            var layout = (part as SlidePart)?.SlideLayoutPart;
            var trees = new[] { layout?.SlideLayout.CommonSlideData.ShapeTree, (layout?.SlideMasterPart ?? part as SlideMasterPart)?.SlideMaster.CommonSlideData.ShapeTree };
            foreach (var tree in trees.Where(t => t != null))
                foreach (var sh in tree.Descendants<P.Shape>())
                {
                    var other = sh.NonVisualShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape;
                    bool same = other != null && (ph.Index != null && other.Index?.Value == ph.Index.Value
                        || ph.Type != null && other.Type?.Value == ph.Type.Value);
                    if (same && sh.ShapeProperties?.Transform2D != null)
                        return sh.ShapeProperties.Transform2D;
                }
            return null;
        }

        int Color(OpenXmlElement fill, int def)
        {
            var hex = fill?.GetFirstChild<A.RgbColorModelHex>()?.Val?.Value;
            var scheme = fill?.GetFirstChild<A.SchemeColor>()?.Val?.Value;
            if (hex == null && scheme != null && theme?.ThemeElements?.ColorScheme is A.ColorScheme cs)
            {
                // Scheme names map to theme slots by a fixed rule (text 1 to dark 1, background 1
                // to light 1), ignoring the master's colour map. Child modifiers such as lumMod,
                // tint or shade are also ignored. PowerPoint applies both.
                OpenXmlCompositeElement c = scheme == A.SchemeColorValues.Text1 || scheme == A.SchemeColorValues.Dark1 ? cs.Dark1Color
                    : scheme == A.SchemeColorValues.Background1 || scheme == A.SchemeColorValues.Light1 ? cs.Light1Color
                    : scheme == A.SchemeColorValues.Text2 || scheme == A.SchemeColorValues.Dark2 ? cs.Dark2Color
                    : scheme == A.SchemeColorValues.Background2 || scheme == A.SchemeColorValues.Light2 ? (OpenXmlCompositeElement)cs.Light2Color
                    : cs.Elements<OpenXmlCompositeElement>().FirstOrDefault(e => e.LocalName == scheme.ToString().Replace("Accent", "accent").Replace("Hyperlink", "hlink"));
                hex = c?.GetFirstChild<A.RgbColorModelHex>()?.Val?.Value ?? c?.GetFirstChild<A.SystemColor>()?.LastColor?.Value;
            }
            if (hex == null)
                return def;
            int rgb = int.Parse(hex, NumberStyles.HexNumber);
            return (rgb >> 16 & 0xFF) | (rgb & 0xFF00) | (rgb & 0xFF) << 16;   // Office colours are 0x00BBGGRR
        }

        void Fills(ShapeImpl s, P.ShapeProperties sp)
        {
            if (sp == null)
                return;
            var f = s.FillFmt;
            // Fill and outline come only from direct children of spPr; fills that a shape takes
            // from its style reference or from its layout are not read, so such shapes show no
            // fill here, unlike PowerPoint, which resolves them.
            f.Shown = sp.GetFirstChild<A.SolidFill>() != null || sp.GetFirstChild<A.GradientFill>() != null
                || sp.GetFirstChild<A.BlipFill>() != null || sp.GetFirstChild<A.PatternFill>() != null;
            f.FillType = sp.GetFirstChild<A.GradientFill>() != null ? O.MsoFillType.msoFillGradient
                : sp.GetFirstChild<A.BlipFill>() != null ? O.MsoFillType.msoFillPicture
                : sp.GetFirstChild<A.PatternFill>() != null ? O.MsoFillType.msoFillPatterned : O.MsoFillType.msoFillSolid;
            f.Rgb = Color(sp.GetFirstChild<A.SolidFill>(), 0xFFFFFF);
            f.Stops = sp.GetFirstChild<A.GradientFill>()?.GradientStopList?.Elements<A.GradientStop>().Select(g => Color(g, 0)).ToList() ?? f.Stops;
            var ln = sp.GetFirstChild<A.Outline>()?.GetFirstChild<A.SolidFill>();
            s.LineFmt.Shown = ln != null;
            s.LineFmt.Rgb = Color(ln, 0);
        }

        Link Hyperlink(A.HyperlinkType h, O.MsoHyperlinkType type)
        {
            if (h == null)
                return null;
            var link = new Link { LinkType = type, Kind = PP.PpActionType.ppActionHyperlink };
            string action = h.Action?.Value ?? "", id = h.Id?.Value;
            var jumps = new Dictionary<string, PP.PpActionType>
            {
                ["nextslide"] = PP.PpActionType.ppActionNextSlide, ["previousslide"] = PP.PpActionType.ppActionPreviousSlide,
                ["firstslide"] = PP.PpActionType.ppActionFirstSlide, ["lastslide"] = PP.PpActionType.ppActionLastSlide
            };
            if (action.StartsWith("ppaction://hlinkshowjump"))
                link.Kind = jumps.TryGetValue(action.Substring(action.IndexOf('=') + 1), out var k) ? k : PP.PpActionType.ppActionNone;
            else if (action.StartsWith("ppaction://hlinksldjump") && part.Parts.FirstOrDefault(p => p.RelationshipId == id)?.OpenXmlPart is SlidePart target)
            {
                int i = slideParts.IndexOf(target);
                var title = target.Slide.Descendants<P.Shape>().FirstOrDefault(x => x.Descendants<P.PlaceholderShape>()
                    .Any(p => p.Type?.Value == P.PlaceholderValues.Title || p.Type?.Value == P.PlaceholderValues.CenteredTitle))?.TextBody?.InnerText ?? "";
                link.SubAddress = i < 0 ? "" : pres.SlideList[i].SlideId + "," + (i + 1) + "," + title;
            }
            else if (action.Length > 0)
                link.Kind = PP.PpActionType.ppActionNone;
            else if (id != null)
                link.Address = part.HyperlinkRelationships.FirstOrDefault(r => r.Id == id)?.Uri.OriginalString ?? "";
            return link;
        }

        RunProps Props(A.TextCharacterPropertiesType rp, bool title)
        {
            var p = new RunProps();
            var fonts = theme?.ThemeElements?.FontScheme;
            string face = rp?.GetFirstChild<A.LatinFont>()?.Typeface?.Value ?? (title ? "+mj-lt" : "+mn-lt");
            p.Font = face == "+mj-lt" ? fonts?.MajorFont?.LatinFont?.Typeface?.Value ?? "Calibri Light"
                : face == "+mn-lt" ? fonts?.MinorFont?.LatinFont?.Typeface?.Value ?? "Calibri" : face;
            // With no explicit size or typeface, a run falls back to fixed defaults (44 pt for
            // titles, 18 pt otherwise, plus the theme's major or minor font) rather than
            // inheriting from the placeholder, layout and master text styles as PowerPoint does.
            p.Size = rp?.FontSize != null ? rp.FontSize.Value / 100f : title ? 44 : 18;
            p.Bold = rp?.Bold?.Value == true;
            p.Italic = rp?.Italic?.Value == true;
            p.Lang = Lang(rp?.Language?.Value, pres.DefaultLanguageID);
            p.Rgb = Color(rp?.GetFirstChild<A.SolidFill>(), 0);
            p.Outline = rp?.GetFirstChild<A.Outline>()?.GetFirstChild<A.SolidFill>() != null;
            p.FillType = rp?.GetFirstChild<A.GradientFill>() != null ? O.MsoFillType.msoFillGradient
                : rp?.GetFirstChild<A.BlipFill>() != null ? O.MsoFillType.msoFillPicture
                : rp?.GetFirstChild<A.PatternFill>() != null ? O.MsoFillType.msoFillPatterned : O.MsoFillType.msoFillSolid;
            p.Link = Hyperlink(rp?.GetFirstChild<A.HyperlinkOnClick>(), O.MsoHyperlinkType.msoHyperlinkRange);
            return p;
        }

        /// <summary>Reads a text body (a:p paragraphs of a:r runs, a:br breaks, a:fld fields) into the shape's text.</summary>
        TextBody Text(ShapeImpl owner, OpenXmlCompositeElement tx, PP.PpPlaceholderType? ph)
        {
            var body = new TextBody(owner);
            bool title = ph == PP.PpPlaceholderType.ppPlaceholderTitle || ph == PP.PpPlaceholderType.ppPlaceholderCenterTitle;
            bool bullets = ph == PP.PpPlaceholderType.ppPlaceholderBody || ph == PP.PpPlaceholderType.ppPlaceholderObject;
            var text = new System.Text.StringBuilder();
            var bodyPr = tx?.GetFirstChild<A.BodyProperties>();
            if (bodyPr?.TopInset != null) body.MarginTop = bodyPr.TopInset.Value / 12700f;
            if (bodyPr?.LeftInset != null) body.MarginLeft = bodyPr.LeftInset.Value / 12700f;
            var vert = bodyPr?.Vertical?.Value;
            body.Orientation = vert == A.TextVerticalValues.Vertical ? O.MsoTextOrientation.msoTextOrientationDownward
                : vert == A.TextVerticalValues.Vertical270 ? O.MsoTextOrientation.msoTextOrientationUpward
                : vert == null || vert == A.TextVerticalValues.Horizontal ? O.MsoTextOrientation.msoTextOrientationHorizontal
                : O.MsoTextOrientation.msoTextOrientationVertical;
            var paras = tx?.Elements<A.Paragraph>().ToList() ?? new List<A.Paragraph>();
            if (paras.Count == 0)
                paras.Add(new A.Paragraph());
            for (int i = 0; i < paras.Count; i++)
            {
                var pPr = paras[i].ParagraphProperties;
                var para = new Para { Start = text.Length, Level = (pPr?.Level?.Value ?? 0) + 1 };
                para.Bullet = pPr?.GetFirstChild<A.AutoNumberedBullet>() != null ? PP.PpBulletType.ppBulletNumbered
                    : pPr?.GetFirstChild<A.PictureBullet>() != null ? PP.PpBulletType.ppBulletPicture
                    : pPr?.GetFirstChild<A.CharacterBullet>() != null ? PP.PpBulletType.ppBulletUnnumbered
                    : pPr?.GetFirstChild<A.NoBullet>() == null && bullets ? PP.PpBulletType.ppBulletUnnumbered : PP.PpBulletType.ppBulletNone;
                var scheme = pPr?.GetFirstChild<A.AutoNumberedBullet>()?.Type?.InnerText;
                if (scheme != null && Enum.TryParse("ppBullet" + scheme.Replace("ParenR", "ParenRight"), true, out PP.PpNumberedBulletStyle style))
                    para.Style = style;
                para.BulletChar = pPr?.GetFirstChild<A.CharacterBullet>()?.Char?.Value?.FirstOrDefault() ?? 0;
                para.BulletFont = pPr?.GetFirstChild<A.BulletFont>()?.Typeface?.Value ?? "";
                para.SpaceBefore = (pPr?.SpaceBefore?.SpacingPoints?.Val?.Value ?? 0) / 100f;
                foreach (var el in paras[i].ChildElements)
                {
                    string t = el is A.Run r ? r.Text?.Text : el is A.Field f ? f.Text?.Text : el is A.Break ? "\v" : null;
                    if (string.IsNullOrEmpty(t))
                        continue;
                    var rp = el.GetFirstChild<A.RunProperties>();
                    body.Runs.Add(new Run { Start = text.Length, Length = t.Length, Props = Props(rp, title) });
                    text.Append(t);
                }
                var endProps = Props(paras[i].GetFirstChild<A.EndParagraphRunProperties>(), title);
                if (i < paras.Count - 1)
                    text.Append('\r');
                var last = body.Runs.LastOrDefault();
                if (last != null && last.Start >= para.Start)
                    last.Length = text.Length - last.Start;
                else
                    body.Runs.Add(new Run { Start = para.Start, Length = text.Length - para.Start, Props = endProps });
                para.Length = text.Length - para.Start;
                para.Size = body.Runs.First(r => r.Start >= para.Start).Props.Size;
                body.Paras.Add(para);
            }
            body.Text = text.ToString();
            foreach (var run in body.Runs.Where(r => r.Props.Link != null))
            {
                var rr = run;
                rr.Props.Link.Display = () => body.Text.Substring(rr.Start, rr.Length).TrimEnd('\r');
            }
            if (owner.Click != null)
                owner.Click.Display = () => body.Text;
            return body;
        }

        /// <summary>Cells get shapes over the grid; a merged cell's shape stands at every position it covers.</summary>
        void Table(ShapeImpl frame, A.Table table)
        {
            var widths = table.TableGrid.Elements<A.GridColumn>().Select(c => c.Width.Value / 12700f).ToList();
            var rows = table.Elements<A.TableRow>().ToList();
            var heights = rows.Select(r => r.Height.Value / 12700f).ToList();
            frame.Cells = new ShapeImpl[rows.Count, widths.Count];
            for (int r = 0; r < rows.Count; r++)
            {
                var cells = rows[r].Elements<A.TableCell>().ToList();
                for (int c = 0; c < cells.Count && c < widths.Count; c++)
                {
                    var tc = cells[c];
                    if (tc.HorizontalMerge?.Value == true && c > 0) { frame.Cells[r, c] = frame.Cells[r, c - 1]; continue; }
                    if (tc.VerticalMerge?.Value == true && r > 0) { frame.Cells[r, c] = frame.Cells[r - 1, c]; continue; }
                    int span = tc.GridSpan?.Value ?? 1, down = tc.RowSpan?.Value ?? 1;
                    var s = new ShapeImpl(frame.Owner, frame.Id, frame.Name, O.MsoShapeType.msoAutoShape)
                    {
                        Parent = null,
                        Left = frame.Left + widths.Take(c).Sum(), Top = frame.Top + heights.Take(r).Sum(),
                        Width = widths.Skip(c).Take(span).Sum(), Height = heights.Skip(r).Take(down).Sum()
                    };
                    s.FillFmt.Shown = tc.TableCellProperties?.GetFirstChild<A.SolidFill>() != null;
                    s.FillFmt.Rgb = Color(tc.TableCellProperties?.GetFirstChild<A.SolidFill>(), 0xFFFFFF);
                    s.Body = Text(s, tc.TextBody, null);
                    frame.Cells[r, c] = s;
                }
            }
        }
    }
}

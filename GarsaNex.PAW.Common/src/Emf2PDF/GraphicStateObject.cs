/*
 * Converts a stream of metafile drawing calls into PDF content-stream operators while tracking the
 * drawing state those calls depend on. Every coordinate passes through Transform, which multiplies
 * it by DCTM (the current CTM, a DPI scale, an optional extent scale and a Y flip against the page
 * height) and applies the window offsets before it reaches the iTextSharp content byte reached
 * through m_parent.CB. The constructor fills the object table with stock pens, brushes and a
 * palette, and SelectMetaObject later makes table entries current; the current pen, brush,
 * background mode and fill mode then decide which paint operator StrockAndFill, Strock, Fill and
 * Clip emit. SaveState and RestoreState keep a PDF q/Q pair in step with a stack of MetaState
 * snapshots, and the clipping helpers build on that pairing. GetBaseFont turns a metafile font
 * request into an iTextSharp BaseFont, using a built-in font list read once from fonts.xml and
 * remembering font files that failed to load.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using GarsaNex.PAW.Emf2PDF.EmfRecords;
using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.Exceptions;
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Emf2PDF
{
    /// <summary>
    /// Holds the drawing state for one metafile conversion; it extends MetaState so it can be
    /// snapshotted onto savedStates by SaveState and brought back by RestoreState.
    /// </summary>
    public class GraphicStateObject : MetaState
    {
        #region Public Proprties

        /// <summary>
        /// This holds the the transformation matrix that maps the the local space 
        /// to page space in their native format
        /// </summary>
        public GarsaNex.PAW.EmfParser.Matrix CTM
        {
            get { return _CTM; }
            set { _CTM = value; }
        }
        #endregion

        #region Private member
        /// <summary>
        /// Keyed by each font's Name attribute in fonts.xml, with the XML node as the value;
        /// GetBaseFont looks up both "Name" and "Name Bold", "Name Italic" or "Name BoldItalic"
        /// here.
        /// </summary>
        private System.Collections.Hashtable BuiltinFonts = new System.Collections.Hashtable();
        /// <summary>
        /// Font file names whose creation with the requested encoding already threw; a file listed
        /// here is not tried again with that encoding and goes straight to the CP1252 attempt.
        /// </summary>
        private System.Collections.Hashtable FontsFaildCreation = new System.Collections.Hashtable();
        #endregion

        public GraphicStateObject(EMFXmlWriter parent)
            : base(parent)
        {
            // Must run before the current pen and brush are picked, because those casts read the
            // entries that CreateStockObjects has just stored.
            CreateStockObjects();

            LoadBuiltinFontsNameList();

            currentPoint = new Point(0, 0);
            currentPen = (EmfPlusPen)metaObjects[(uint)enPenStyle.StockBlackPen];
            currentBrush = (EmfPlusBrush)metaObjects[(uint)enBrushStyle.WhiteBrush];

            currentFont = (EmBaseObject)metaObjects[(uint)enFontStyle.SystemFont];

        }
        
        private void LoadBuiltinFontsNameList()
        {
            XmlDocument xDoc = new XmlDocument();
            // The directory comes from a registry value, so the font list is read from the
            // installation folder rather than from the metafile.
            string path = RegistryUtility.GetValue("VerifiersLocation") + "\\fonts.xml";
            try
            {
                // Any load or parse error is replaced by PAWCorruptedInstallationException, so a
                // missing or broken fonts.xml stops construction of the state object.
                xDoc.Load(path);
            }
            catch
            {
                throw new PAWCorruptedInstallationException("Error loading fonts information from: " + path + "\nCorrupted Installation. Please re-install CommonLook Office.");
            }
            
            // The "//" XPath matches font elements under any BUILTIN element anywhere in the
            // document; Hashtable.Add throws on a duplicate Name, so each name must appear once.
            foreach (XmlNode fNode in xDoc.DocumentElement.SelectNodes("//BUILTIN/font"))
            {
                BuiltinFonts.Add(fNode.GetXMLAttributeValue(enMetaTags.Name), fNode);
            }
        }

        /// <summary>
        /// Brushes, pens and the default palette share the one metaObjects table keyed by their
        /// enum values cast to uint, so two enum values that coincide would leave only the object
        /// stored last.
        /// </summary>
        protected void CreateStockObjects()
        {
            metaObjects[(uint)enBrushStyle.BlackBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.BlackBrush);
            metaObjects[(uint)enBrushStyle.DCBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.DCBrush);
            metaObjects[(uint)enBrushStyle.DKGrayBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.DKGrayBrush);
            metaObjects[(uint)enBrushStyle.GrayBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.GrayBrush);
            metaObjects[(uint)enBrushStyle.LTGrayBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.LTGrayBrush);
            metaObjects[(uint)enBrushStyle.NullBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.NullBrush);
            metaObjects[(uint)enBrushStyle.WhiteBrush] = new EmfPlusBrush(m_parent, (uint)enBrushStyle.WhiteBrush);

            metaObjects[(uint)enPenStyle.StockBlackPen] = new EmfPlusPen(m_parent, (uint)enPenStyle.StockBlackPen);
            metaObjects[(uint)enPenStyle.StockDCPen] = new EmfPlusPen(m_parent, (uint)enPenStyle.StockDCPen);
            metaObjects[(uint)enPenStyle.StockNullPen] = new EmfPlusPen(m_parent, (uint)enPenStyle.StockNullPen);
            metaObjects[(uint)enPenStyle.StockWhitePen] = new EmfPlusPen(m_parent, (uint)enPenStyle.StockWhitePen);

            metaObjects[(uint)enPaletteMode.DefaultPalette] = new LogPalette(m_parent, (uint)enPaletteMode.DefaultPalette);
        }
        /// <summary>
        /// Moves the current position (cpx,cpy) to new position (x,y) in logical unit.
        /// </summary>
        /// <param name="x">new X position in logical units</param>
        /// <param name="y">new Y position in logical units</param>
        public void MoveTo(float x, float y)
        {
            // The stored current point is in PDF page space, not logical units, which is why
            // MoveToCurrentPos can emit it without transforming it again.
            Transform(ref x, ref y);
            m_CurrentX = x;
            m_CurrentY = y;
            m_parent.CB.MoveTo(m_CurrentX, m_CurrentY);
        }
        /// <summary>
        /// Re-emits the last stored page-space point as a moveto, for example to begin a new
        /// subpath where the previous drawing stopped.
        /// </summary>
        public void MoveToCurrentPos()
        {
            m_parent.CB.MoveTo(m_CurrentX, m_CurrentY);
        }

        /// <summary>
        /// iTextSharp's four-argument CurveTo uses the current point as the first control point, so
        /// only the second control point and the end point are transformed and sent.
        /// </summary>
        public void CurveTo(float x2, float y2, float x3, float y3)
        {
            Transform(ref x2, ref y2);
            Transform(ref x3, ref y3);
            m_CurrentX = x3;
            m_CurrentY = y3;
            m_parent.CB.CurveTo(x2, y2, x3, y3);
        }

        public void Arc(float x1, float y1, float x2, float y2, float startAngle, float sweepAngle)
        {
            Transform(ref x1, ref y1);
            Transform(ref x2, ref y2);
            // The Y flip in DCTM reverses the direction of angles, so both are mirrored: a start
            // of 30 and a sweep of 90 become 330 and -90. The current point is not updated here.
            startAngle = 360 - startAngle; // rotate with Y-AXis 
            sweepAngle = sweepAngle * -1;

            m_parent.CB.Arc(x1, y1, x2, y2, startAngle, sweepAngle);

        }

        /// <summary>
        /// All three points go through the same transform; the end point becomes the new current
        /// point so relative moves and lines continue from it.
        /// </summary>
        public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Transform(ref x1, ref y1);
            Transform(ref x2, ref y2);
            Transform(ref x3, ref y3);
            m_CurrentX = x3;
            m_CurrentY = y3;
            m_parent.CB.CurveTo(x1, y1, x2, y2, x3, y3);
        }

        public void RMoveTo(float x, float y)
        {
            // Transforming the origin and subtracting it removes the translation part of DCTM and
            // the window offsets, leaving only the scaled or flipped delta, which is then added to
            // the page-space current point.
            float ox = 0, oy = 0;
            Transform(ref ox, ref oy);
            Transform(ref x, ref y);
            m_CurrentX = m_CurrentX + x - ox;
            m_CurrentY = m_CurrentY + y - oy;
            m_parent.CB.MoveTo(m_CurrentX, m_CurrentY);
        }

        public void LineTo(float x, float y)
        {
            Transform(ref x, ref y);
            m_CurrentX = x;
            m_CurrentY = y;
            m_parent.CB.LineTo(m_CurrentX, m_CurrentY);
        }
        public void RLineTo(float x, float y)
        {
            // Same relative scheme as RMoveTo: the difference between the transformed point and
            // the transformed origin is a page-space delta, then a lineto is emitted to the new
            // current point.
            float ox = 0, oy = 0;
            Transform(ref ox, ref oy);
            Transform(ref x, ref y);
            m_CurrentX = m_CurrentX + x - ox;
            m_CurrentY = m_CurrentY + y - oy;

            m_parent.CB.LineTo(m_CurrentX, m_CurrentY);
        }
        /// <summary>
        /// close the current subpath.
        /// </summary>
        public void ClosePath()
        {
            m_parent.CB.ClosePath();
        }

        public void NewPath()
        {
            m_parent.CB.NewPath();
        }

        /// <summary>
        /// True only when both the current brush and pen are EmfPlus stock objects, the null brush
        /// and the null pen; a LogPen or LogBrushEx as current object always gives false.
        /// </summary>
        public bool NoDrawingTools
        {
            get
            {
                EmfPlusBrush brush = this.CurrentBrush as EmfPlusBrush;
                EmfPlusPen pen = this.CurrentPen as EmfPlusPen;
                return brush != null && pen != null && brush.StockID == (uint)enBrushStyle.NullBrush && pen.StockID == (uint)enPenStyle.StockNullPen;
            }
        }

        /// <summary>
        /// Instructs this PDF ContentByte object to stroke the path with the current color and line width
        /// </summary>
        public void Strock()
        {
            // A null stock pen ends the path with a close instead of a stroke, so the path is
            // consumed without drawing an outline; any pen that is not an EmfPlusPen is always
            // stroked.
            if(!(CurrentPen is EmfPlusPen) || (CurrentPen as EmfPlusPen).StockID != (uint)enPenStyle.StockNullPen)
                m_parent.CB.Stroke();
            else
                m_parent.CB.ClosePath();
        }
        public void Clip()
        {
            // ALTERNATE fill mode corresponds to PDF's even-odd rule, so EoClip is used; any other
            // mode uses the nonzero winding Clip.
            if (this.PolyFillMode == enPolygonFillMode.ALTERNATE)
                m_parent.CB.EoClip();
            else
                m_parent.CB.Clip();
        }

        public void StrockAndFill()
        {
            //Do not strock when pen is StockNullPen, and do not fill when brush is NullBrush
            if (CurrentPen is EmfPlusPen && (CurrentPen as EmfPlusPen).StockID == (uint)enPenStyle.StockNullPen) // only fill, no strock
            {
                // A null pen means only the interior is painted, still honouring the even-odd
                // versus nonzero rule chosen by PolyFillMode.
                if(this.PolyFillMode == enPolygonFillMode.ALTERNATE)
                    m_parent.CB.EoFill();
                else
                    m_parent.CB.Fill();
            }
            else // strock and fill
            {
                // Starts as true so a current brush that is not an EmfPlusBrush is always filled;
                // only EmfPlus brushes are checked further.
                bool fill = true;
                if (CurrentBrush is EmfPlusBrush)
                {
                    EmfPlusBrush brush = CurrentBrush as EmfPlusBrush;
                    // Fills only for a solid brush, or a hatch brush on an OPAQUE background; the
                    // null stock brush and any other brush type draw the outline alone.
                    fill = brush.StockID != (uint)enBrushStyle.NullBrush &&
                        ((brush.BrushType == enBrushType.BrushTypeSolidColor) ||
                        (brush.BrushType == enBrushType.BrushTypeHatchFill && this.BackgroundMode == enBackgroundMode.OPAQUE)); //when hatch fill with transparent background, no fill is performed
                }

                if (fill)
                {
                    if(this.PolyFillMode == enPolygonFillMode.ALTERNATE)
                        m_parent.CB.EoFillStroke();
                    else
                        m_parent.CB.FillStroke();
                }
                else // no fill
                    m_parent.CB.ClosePathStroke();
            }
        }

        /// <summary>
        /// Fills without stroking, picking the even-odd or nonzero operator from PolyFillMode as
        /// Clip does.
        /// </summary>
        public void Fill()
        {
            if (this.PolyFillMode == enPolygonFillMode.ALTERNATE)
                m_parent.CB.EoFill();
            else
                m_parent.CB.Fill();
        }



        /// <summary>
        /// Resolution order: clean the name, look up the built-in list, choose a font file, then
        /// create the BaseFont with the requested encoding, falling back to CP1252 if that fails.
        /// bRegulerStyleOnly is only passed through to FontUtil.FindFontFileName.
        /// </summary>
        public iTextSharp.text.pdf.BaseFont GetBaseFont(string fontName, bool bold, bool italic, string codePage, ref bool bRegulerStyleOnly)
        {
            iTextSharp.text.pdf.BaseFont baseFont = null;

            // remove the private prefix...
            if (fontName.Contains("-"))
                fontName = fontName.Substring(0, fontName.IndexOf('-'));

            // remove the leading '@'
            if (fontName.StartsWith("@"))
                fontName = fontName.Substring(1);

            // For example a bold italic "Courier" request searches for "Courier BoldItalic", and a
            // plain request searches for the bare name.
            string searchName = fontName + ((bold && italic ) ? " BoldItalic" :
                                            ((bold) ? " Bold" : 
                                            ((italic) ? " Italic" : "")));

            XmlNode node = BuiltinFonts[searchName] as XmlNode;
            //Some builtin fonts doesn't have the style combination sush as Courier-BoldOblique, Courier-Bold, Times-BoldItalic, Times-Italic etc. 
            //in the fonts.xml, hence we are looking for them match separately to drive style appropriate font file name.
            XmlNode regularTypeNode = fontName.CompareTo("Symbol") == 0 ? null : BuiltinFonts[fontName] as XmlNode;

            // The font counts as Unicode-capable when either entry carries a UNICODE attribute
            // equal to "yes" in any letter case.
            bool bUnicode = ((node != null && node.GetXMLAttributeValue(enMetaTags.UNICODE) != null && node.GetXMLAttributeValue(enMetaTags.UNICODE).ToLower() == "yes") ||
                                (regularTypeNode != null && regularTypeNode.GetXMLAttributeValue(enMetaTags.UNICODE) != null && regularTypeNode.GetXMLAttributeValue(enMetaTags.UNICODE).ToLower() == "yes"));


            // The built-in path is taken for Identity-H only when the font is Unicode-capable, and
            // for any other encoding whenever either list entry exists; everything else goes to
            // the non-built-in path.
            if ((codePage == iTextSharp.text.pdf.BaseFont.IDENTITY_H && bUnicode) ||
                ((codePage != iTextSharp.text.pdf.BaseFont.IDENTITY_H) && (node != null || regularTypeNode != null))) // Builtin font
            {
                string fontFile = "";
                // Times New Roman??
                if (fontName == "Times New Roman")
                {
                    // Times New Roman is mapped to the four standard Times face names, since the
                    // base names do not follow a single suffix rule.
                    if (bold)
                        if (italic)
                            fontFile = "Times-BoldItalic";
                        else
                            fontFile = "Times-Bold";
                    else
                        if (italic)
                            fontFile = "Times-Italic";
                        else
                            fontFile = "Times-Roman";
                }
                else if (fontName == "Courier" || fontName == "Helvetica" || fontName == "ZapfDingbats")
                {
                    // These families take the standard "-Bold", "-Oblique" and "-BoldOblique"
                    // suffixes; a regular request uses the family name unchanged.
                    if (bold)
                        if (italic)
                            fontFile = fontName + "-BoldOblique";
                        else
                            fontFile = fontName + "-Bold";
                    else
                        if (italic)
                            fontFile = fontName + "-Oblique";
                        else
                            fontFile = fontName;
                }
                else
                {
                    fontFile = FontUtil.FindFontFileName(fontName, bold, italic, codePage, ref bRegulerStyleOnly);
                }

                // Check for fontFile instead of node
                if ((fontFile == null || fontFile == "")) // did not find the font --> default to courier
                {
                    // Any built-in request whose file cannot be found ends up using a Courier face
                    // with the same bold and italic flags.
                    fontFile = FontUtil.GetFontFileName2("courier", bold, italic);
                }

                // this will be set to false if the base font was created successfully
                bool mustCreateBaseFont = true;

                if (FontsFaildCreation[fontFile] == null)
                {
                    try
                    {
                        // The third argument false creates the font without embedding it in the
                        // PDF.
                        baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(fontFile, codePage, false);
                        mustCreateBaseFont = false;
                    }
                    catch
                    {
                        // A failure that already used CP1252 has no further fallback and is
                        // rethrown as a plain Exception naming the font and encoding; other
                        // encodings mark the file as failed.
                        if (codePage.Equals(iTextSharp.text.pdf.BaseFont.CP1252))
                            throw new Exception("Unable to load Font " + fontName + " with encoding " + codePage);
                        else
                            FontsFaildCreation[fontFile] = 1;
                    }
                }

                // some error occurred while creating font --> try to recover
                // by creating a font with a different encoding
                if (mustCreateBaseFont)
                {
                    // Reached after a failure or when the file was marked earlier; this CP1252
                    // call is not guarded, so its exception reaches the caller.
                    baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(fontFile, iTextSharp.text.pdf.BaseFont.CP1252, false);
                }

            }
            else // non-builtin font
            {
                // Lookup order for other fonts: an installed file via FindFontFileName, then
                // GetFontFileName2 with the requested name, then a Courier face.
                string fontFile = FontUtil.FindFontFileName(fontName, bold, italic, codePage, ref bRegulerStyleOnly);
                if (fontFile == null || fontFile == "") // did not find the file --> look for an attached font
                {
                    fontFile = FontUtil.GetFontFileName2(fontName, bold, italic);
                }
                if(fontFile == null || fontFile == "") // Not Found the Attched Fonts
                {
                    fontFile = FontUtil.GetFontFileName2("courier", bold, italic);
                }

                // this will be set to false if the base font was created successfully
                bool mustCreateBaseFont = true;

                if (FontsFaildCreation[fontFile] == null)
                {
                    try
                    {
                        // TrueType collections are registered with FontFactory and fetched by
                        // family name instead of being opened directly by file name.
                        if (fontFile.EndsWith("ttc"))
                        {
                            /*
                             * The itextsharp v5.1.2 library couldn't convert the ttc -> BaseFont.
                             * Altough the bug is fixed in itextsharp v5.1.2-rc10, it couldn't still convert the ttc into BaseFont.
                             * Hence we register the ttc first then create the BaseFont.
                             */
                            FontFactory.Register(fontFile);
                            baseFont = FontFactory.GetFont(fontName, codePage).BaseFont;
                        }
                        else
                        {
                            // The third argument true embeds the font file in the PDF, unlike the
                            // built-in path.
                            baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(fontFile, codePage, true );
                        }
                        
                        mustCreateBaseFont = false;

                    }
                    catch
                    {

                        // fail if the font cannot be created with Cp1252 encoding
                        if (codePage.Equals(iTextSharp.text.pdf.BaseFont.CP1252))
                            throw new Exception("Unable to load Font " + fontName + " with encoding " + codePage);

                        else // creating the same font again with diff. encoding
                        {
                            // Marking the file makes later requests for it skip the failing
                            // encoding and go straight to the CP1252 attempt below.
                            FontsFaildCreation[fontFile] = 1;
                        }
                    }
                }

                // some error occurred while creating font --> try to recover
                // by creating a font with a different encoding
                if (mustCreateBaseFont)
                {
                    // one more try to recover
                    baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(fontFile, iTextSharp.text.pdf.BaseFont.CP1252, true);
                }
            }

            // Null is never returned: each branch either assigns a created font or lets the
            // creation exception propagate.
            return baseFont;
        }
        public void SetFontAndSize(iTextSharp.text.pdf.BaseFont bs, float fontSize)
        {
            /// Set the current font to 'bf' and the line height to 'size' in points. this last parameter we must consider the scale factor.
            m_parent.CB.SetFontAndSize(bs, fontSize);
            // The size is recorded so later code can read the font size currently set in the
            // content stream.
            currentFontSize = fontSize;
        }

        public void FillPie(float startAngle, float sweepAngle,
                            float x1, float y1,
                            float x2, float y2, bool strockAndFill)
        {
            // Both corners are transformed before the arc is built, so the arc geometry is
            // computed in page space.
            Transform(ref x1, ref y1);
            Transform(ref x2, ref y2);
            startAngle = 360 - startAngle; // rotate with Y-AXis 
            sweepAngle = sweepAngle * -1;
            // BezierArc needs a lower-left and upper-right corner, so min and max reorder the
            // corners the Y flip may have swapped; it returns one float[8] per curve segment
            // (start point, two control points, end point).
            System.Collections.ArrayList pointsArray = PdfContentByte.BezierArc((float)System.Math.Min(x1, x2), (float)System.Math.Min(y2, y1), (float)System.Math.Max(x2, x1), (float)System.Math.Max(y1, y2), startAngle, sweepAngle);
            // An empty segment list leaves the path untouched and paints nothing.
            if (pointsArray.Count == 0)
                return;
            // The pie apex is the centre of the transformed bounding box: move there, draw a line
            // to the arc's first point, add each segment's control and end points, then draw a
            // line back to the centre.
            float fx1 = (x1 + x2) / 2;
            float fy1 = (y1 + y2) / 2;
            float[] pts = (float[])(pointsArray[0]);
            m_parent.CB.MoveTo(fx1, fy1);
            m_parent.CB.LineTo(pts[0], pts[1]);
            for (int k = 0; k < pointsArray.Count; ++k)
            {
                pts = (float[])(pointsArray[k]);
                m_parent.CB.CurveTo(pts[2], pts[3], pts[4], pts[5], pts[6], pts[7]);
            }
            m_parent.CB.LineTo(fx1, fy1);
            // strockAndFill selects StrockAndFill with its pen and brush checks; otherwise only
            // the interior is filled.
            if (strockAndFill)
                StrockAndFill();
            else
                Fill();
        }

        /// <summary>
        /// Builds the same pie path and makes the same paint choice as FillPie.
        /// </summary>
        public void DrawPie(float startAngle, float sweepAngle,
                            float x1, float y1,
                            float x2, float y2, bool strockAndFill)
        {
            Transform(ref x1, ref y1);
            Transform(ref x2, ref y2);
            startAngle = 360 - startAngle; // rotate with Y-AXis 
            sweepAngle = sweepAngle * -1;
            System.Collections.ArrayList pointsArray = PdfContentByte.BezierArc((float)System.Math.Min(x1, x2), (float)System.Math.Min(y2, y1), (float)System.Math.Max(x2, x1), (float)System.Math.Max(y1, y2), startAngle, sweepAngle);
            if (pointsArray.Count == 0)
                return;
            float fx1 = (x1 + x2) / 2;
            float fy1 = (y1 + y2) / 2;
            float[] pts = (float[])(pointsArray[0]);
            m_parent.CB.MoveTo(fx1, fy1);
            m_parent.CB.LineTo(pts[0], pts[1]);
            for (int k = 0; k < pointsArray.Count; ++k)
            {
                pts = (float[])(pointsArray[k]);
                m_parent.CB.CurveTo(pts[2], pts[3], pts[4], pts[5], pts[6], pts[7]);
            }
            m_parent.CB.LineTo(fx1, fy1);
            if (strockAndFill)
                StrockAndFill();
            else
                Fill();
        }

        public virtual void SetColorFill(iTextSharp.text.Color value)
        {
            // Only the RGB components are passed on, so any alpha in the colour is dropped.
            this.SetRGBColorFill(value.R, value.G, value.B);
        }

        public void SetRGBColorFill(int r, int g, int b)
        {
            // currentFillColor caches the last fill sent to the PDF; a request matching all three
            // components emits nothing.
            if (currentFillColor == null ||
                currentFillColor.R != r ||
                currentFillColor.G != g ||
                currentFillColor.B != b)
            {
                // Equal components are sent as a gray fill, for example 128,128,128 becomes a gray
                // of about 0.502.
                if (r == g && g == b)
                    this.SetGrayFill(r / 255f);
                else
                {
                    m_parent.CB.SetRGBColorFill(r, g, b);
                    currentFillColor = new iTextSharp.text.Color(r, g, b);
                }
                // Any colour change ends pattern filling, so the next SetPatternFill call emits
                // its pattern again.
                currentPatternPainter = null;
            }
        }
        public void SetPatternFill(iTextSharp.text.pdf.PdfPatternPainter p)
        {
            // Patterns are compared by reference, so only a different painter object is emitted
            // again.
            if (p != currentPatternPainter)
            {
                m_parent.CB.SetPatternFill(p);
                currentPatternPainter = p;
                // Clearing the cached colour forces the next SetRGBColorFill to emit its colour
                // after a pattern was active.
                currentFillColor = null;
            }
        }

        //semi private in certain ways
        public void MoveText(float posX, float posY)
        {
            // The text position goes through the same transform as path coordinates before being
            // passed to MoveText.
            Transform(ref posX, ref posY);
            m_parent.CB.MoveText(posX, posY);
        }

        public void ShowText(string txt)
        {
            m_parent.CB.ShowText(txt);
        }

        public void ShowText(iTextSharp.text.pdf.PdfTextArray text)
        {
            m_parent.CB.ShowText(text);
        }

        public void EndText()
        {
            m_parent.CB.EndText();
        }
        public void Rectangle(float x1, float y1, float x2, float y2)
        {
            ///<summary>
            ///Add a rectangle to the current path. Here 'x'and 'y' will be the lower left cornor
            ///and 'w','h' will be the height and width of the rectangle.
            ///</summary>
            Transform(ref x1, ref y1);
            // Transforming can swap which corner is lower, so the rectangle is rebuilt from min
            // and absolute size: corners (10,700) and (110,650) give x 10, y 650, width 100,
            // height 50.
            Transform(ref x2, ref y2);
            float x = Math.Min(x1, x2);
            float y = Math.Min(y1, y2);
            float w = Math.Abs(x2 - x1);
            float h = Math.Abs(y2 - y1);

            m_parent.CB.Rectangle(x, y, w, h);
        }

        public void SetGrayFill(float gray)
        {
            // Skips the operator when every cached component divided by 255 equals the requested
            // gray.
            if (currentFillColor == null ||
                currentFillColor.R / 255f != gray ||
                currentFillColor.G / 255f != gray ||
                currentFillColor.B / 255f != gray)
            {
                m_parent.CB.SetGrayFill(gray);
                currentFillColor = new iTextSharp.text.Color(gray, gray, gray);
                currentPatternPainter = null;
            }
        }

        public virtual void SetGrayStroke(float value)
        {
            // Unlike the fill setters, stroke colours are not cached, so the operator is emitted
            // on every call.
            m_parent.CB.SetGrayStroke(value);
            currentStrockColor = new iTextSharp.text.Color(value, value, value);
        }

        /// <summary>
        /// The new matrix is multiplied on the right of the existing CTM, so points go through the
        /// old CTM first and then through m.
        /// </summary>
        public void ContactMatrix(Matrix m)
        {
            CTM = CTM * m;
        }
        public void SetCTM(Matrix ctm)
        {
            CTM = ctm;
        }

        ///<summary>  
        /// Sets the current line width for strocking purpose 
        ///</summary>
        ///
        public void SetLineWidth(float width)
        {
            // The requested width is rounded to two decimals for the comparison, while the
            // unrounded value is stored: with 1.5 stored, a request of 1.499 emits nothing.
            if (currentLineWidth == Math.Round(width, 2))
                return;

            currentLineWidth = width;
            m_parent.CB.SetLineWidth(width);
        }

        public void SetRGBColorStroke(int r, int g, int b)
        {
            // Equal components are sent through SetGrayStroke, mirroring the fill side.
            if (r == g && g == b)
            {
                this.SetGrayStroke(r / 255f);
            }
            else
            {
                m_parent.CB.SetRGBColorStroke(r, g, b);
                currentStrockColor = new iTextSharp.text.Color(r, g, b);
            }
        }

        public void BeginText()
        {
            m_parent.CB.BeginText();
            // The rendering mode is applied right after BT so every text object begins with the
            // current mode.
            m_parent.CB.SetTextRenderingMode(this.textRenderingMode);
        }
        public void SetLineJoin(enLineJoinType lineJoinType)
        {
            // Maps to the PDF join codes 0 miter, 1 round and 2 bevel; a value not listed keeps
            // the previous m_lineJoin, which is emitted again.
            switch (lineJoinType)
            {
                case enLineJoinType.LineJoinTypeBevel:
                    m_lineJoin = 2;
                    break;
                case enLineJoinType.LineJoinTypeMiter:
                case enLineJoinType.LineJoinTypeMiterClipped:
                    m_lineJoin = 0;
                    break;
                case enLineJoinType.LineJoinTypeRound:
                    m_lineJoin = 1;
                    break;

            }
            m_parent.CB.SetLineJoin(m_lineJoin);
        }
        /// <summary>
        /// end point cap style--Default is Square
        /// </summary>
        /// <param name="lineCapType"></param>
        public void SetLineCap(enLineCapType lineCapType)
        {
            // Maps to the PDF cap codes 0 butt, 1 round and 2 projecting square; a value not
            // listed keeps the previous m_LineCap.
            switch (lineCapType)
            {
                case enLineCapType.LineCapTypeFlat:
                case enLineCapType.LineCapTypeSquare:
                case enLineCapType.LineCapTypeTriangle:
                case enLineCapType.LineCapTypeNoAnchor:
                case enLineCapType.LineCapTypeSquareAnchor:
                case enLineCapType.LineCapTypeCustom:
                    m_LineCap = 0;
                    break;
                case enLineCapType.LineCapTypeRound:
                case enLineCapType.LineCapTypeRoundAnchor:
                    m_LineCap = 1;
                    break;
                case enLineCapType.LineCapTypeDiamondAnchor:
                case enLineCapType.LineCapTypeArrowAnchor:
                case enLineCapType.LineCapTypeAnchorMask:
                    m_LineCap = 2;
                    break;

            }
            m_parent.CB.SetLineCap(m_LineCap);
        }

        ///<summary>
        ///Set the miter limit. find the ratio of miter length-to-line width. when this ratio 
        ///exceeds the miter limit, a bevel join ( as opposed to a miter join ) is used.
        ///</summary>
        public void SetMiterLimit(float miterLimit)
        {
            // The limit is stored and emitted unchanged, without any transform scaling.
            m_miterLimit = miterLimit;
            m_parent.CB.SetMiterLimit(miterLimit);
        }

        public void SetCTM(float a, float b, float c, float d, float e, float f)
        {
            // Replaces the whole CTM rather than combining it with the current one, unlike
            // ContactMatrix.
            CTM = new Matrix(a, b, c, d, e, f);
        }
        ///<summary>
        /// Add a rounded rectangle to the current path.
        ///</summary>
        public void RoundRectangle(float x1, float y1, float x2, float y2, float r)
        {
            // Corners are transformed and normalized as in Rectangle, but the radius r is passed
            // to the PDF as given.
            Transform(ref x1, ref y1);
            Transform(ref x2, ref y2);
            float x = Math.Min(x1, x2);
            float y = Math.Min(y1, y2);
            float w = Math.Abs(x2 - x1);
            float h = Math.Abs(y2 - y1);

            m_parent.CB.RoundRectangle(x, y, w, h, r);
        }

        //This function will retrieve the specified graphics object from the graphics object list
        //and make this the current selected object for cur graphics state
        public void SelectMetaObject(uint index, bool plus)
        {
            // plus chooses the EMF+ table; the two tables are separate, so the same index can hold
            // different objects in each.
            EmBaseObject gObject = null;
            if (plus)
                gObject = (EmBaseObject)metaObjectsPlus[index];
            else
                gObject = (EmBaseObject)metaObjects[index];

            // An empty or deleted slot is ignored, leaving the current pen, brush and font
            // unchanged.
            if (gObject == null) return;

            // The object's own Select runs before it becomes current in this state.
            gObject.Select();

            SetCurrentObj(gObject);
        }

        public EmBaseObject GetMetaObject(uint index, bool plus)
        {
            // Returns the stored entry without selecting it; an empty slot yields null.
            if (plus)
                return (EmBaseObject)metaObjectsPlus[index];
            else
                return (EmBaseObject)metaObjects[index];
        }

        public void AddMetaObject(uint index, EmBaseObject obj, bool plus)
        {
            // Stores into the chosen table, overwriting whatever object held that index before.
            if (plus)
                metaObjectsPlus[index] = obj;
            else
                metaObjects[index] = obj;
        }

        public void SetCurrentObj(EmBaseObject obj)
        {
            // Dispatches on the object's type; an object of any type not listed leaves all three
            // current slots unchanged.
            if (obj is EmfPlusFont || obj is LogFont)
            {
                currentFont = obj;
            }
            else if (obj is LogFontExDv)
            {
                // An extended logical font is unwrapped through its LogFontEx and then LogFont
                // entries, so currentFont always holds the inner LogFont.
                currentFont = (obj["LogFontEx"] as LogFontEx)["LogFont"] as LogFont;
            }
            else if (obj is EmfPlusPen || obj is LogPen)
            {
                currentPen = obj as PenBase;
            }
            else if (obj is EmfPlusBrush || obj is LogBrushEx)
            {
                currentBrush = obj;
            }
        }

        public void DeleteMetaObject(int index)
        {
            // Clears only the non-plus table; a later SelectMetaObject with this index then does
            // nothing.
            metaObjects[index] = null;
        }
        
        public void SaveState(int level, EMFXmlWriter newParent)
        {
            // PDF q is emitted before the snapshot is pushed, so each stack entry matches one open
            // q on the content stream.
            m_parent.CB.SaveState();
            MetaState mS = new MetaState(this, level);
            savedStates.Push(mS);

            // The save is written to the old writer; a new writer, if given, receives all later
            // output, including the Q of RestoreState.
            if (newParent != null)
                m_parent = newParent;
        }
        public void RestoreState(int index)
        {
            if (index < 0)
            {
                // A negative index means "pop this many levels", capped by the stack size: -1 pops
                // one snapshot and emits one Q.
                int count = Math.Min(-index, savedStates.Count);
                MetaState restoreState = null;
                while (count-- != 0)
                {
                    m_parent.CB.RestoreState();
                    restoreState = (MetaState)savedStates.Pop();
                }

                // The last snapshot popped becomes the live state; if the stack was empty, nothing
                // is popped and metaState becomes null.
                metaState = restoreState;
            }
            else
            {
                // Pops and emits Q at least once, then keeps going while m_level differs from
                // index, so restoring to a level undoes every save made after it.
                do
                {
                    m_parent.CB.RestoreState();

                    metaState = (MetaState)savedStates.Pop();
                } while (m_level != index);

            }
        }

        public void Cleanup()
        {
            // Emits one Q per saved snapshot to balance every open q; the snapshots stay on the
            // stack.
            int count = savedStates.Count;
            while(count-- > 0)
            {
                m_parent.CB.RestoreState();
            }
        }

        public RectangleF Frame
        {
            get;
            set;
        }

        public float HDPI { get; set; }

        public float VDPI { get; set; }

        public bool Scaled { get; set; }

        public float ScaledWidth { get; set; }

        public float ScaledHieght { get; set; }

        public float WMFWidth { get; set; }

        public float WMFHieght { get; set; }

        public float PAGEHEIGHT
        {
            // The page size comes from the content byte, so it follows the writer currently set as
            // m_parent.
            get { return m_parent.CB.Height; }
        }

        public float PAGEWIDTH
        {
            get { return m_parent.CB.Width; }
        }

        public Matrix VCTM
        {
            get
            {
                // Converts logical pixels to points: at 96 DPI both diagonal entries are 72/96 =
                // 0.75. There is no Y flip and no page offset, so the result suits sizes and
                // vectors.
                Matrix m = new Matrix(72.0f / LogicalDpiX, 0, 0, 72.0f / LogicalDpiY, 0, 0);
                // When Scaled is set, the extent scale ScaledWidth/extentWx and
                // ScaledHieght/extentWy is applied before CTM.
                if (Scaled)
                    return new Matrix(ScaledWidth / extentWx, 0, 0, ScaledHieght / extentWy, 0, 0) * CTM * m;

                return CTM * m;
            }
        }

        public Matrix DCTM
        {
            get
            {
                /* The initial transformation matrix maps the logical space to the device space(i.e; converting nautial unit  to millemeter) and filps it over the X-AXis
                 * in equation of the location of the new MAIN image will be 
                /  /x' \ \     / 1  0  0 \   ( / x \     / scale-X   0     0 \               \      /offsetX \ \
                |  | y' |  =    |  0 -1  0 | * ( | y |  *  |  0     scale-Y 0 |    *    CTM  )  +   | offsetY| |
                \  \ 1  /    / 0  0  1  \    \ \ 1 /      \ 0        0     1  /               /      \   0    / / **/

                Matrix trans = new Matrix(1.0f, 0, 0, -1.0f, 0, PAGEHEIGHT);
                // EmfPlusMetafile parents use an identity here; other parents are scaled by
                // LogicalDpi/72, for example 96/72 ≈ 1.333.
                Matrix invPageScale = (m_parent is EmfPlusMetafile)?(new Matrix(1.0f, 0, 0, 1.0f, 0, 0)):(new Matrix(LogicalDpiX / 72.0f, 0, 0, LogicalDpiY / 72.0f, 0, 0));
                Matrix m = CTM * invPageScale;
                // With an identity CTM, no scaling and a DPI of 72, the point (10, 20) maps to
                // (10, PAGEHEIGHT - 20).
                return (!Scaled) ? m * trans : new Matrix(ScaledWidth / extentWx, 0, 0, ScaledHieght / extentWy, 0, 0) * m * trans;
            }
        }

        public Matrix TCTM1
        {
            get
            {
                /*
                 * TCTM1 mirrors the x-axis (flips the image) 
                 * ----------------------
                 * tCTM1 = CTM * transMat1 * transMat2
                 * */

                Matrix transMat1 = new Matrix(1.0f, 0, 0, -1.0f, 0, PAGEHEIGHT);
                Matrix tCTM1 = CTM * transMat1;
                Matrix transMat2 = new Matrix(-1.0f, 0, 0, 1.0f, 0, 0);
                // After the Y flip this negates X: a point whose CTM result is (x, y) ends at (-x,
                // PAGEHEIGHT - y).
                return tCTM1 * transMat2;
            }
        }

        public Matrix TCTM2
        {
            get
            {
                Matrix transMat1 = new Matrix(1.0f, 0, 0, -1.0f, 0, PAGEHEIGHT);
                Matrix tCTM1 = CTM * transMat1;
                Matrix transMat2 = new Matrix(1.0f, 0, 0, -1.0f, 0, 0);
                // The two Y flips cancel, leaving the CTM result shifted down by the page height:
                // (x, y) becomes (x, y - PAGEHEIGHT).
                return tCTM1 * transMat2;
            }
        }

        /// <summary>
        /// double , short , long  x and y 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public void Transform(ref float x, ref float y)
        {
            // The point is treated as a row vector multiplied by DCTM; the window offsets are
            // applied afterwards in page space, X subtracted and Y added.
            Matrix m = new Matrix(x, y);
            m = m * DCTM;
            x = m[0] - offsetWx;
            y = m[1] + offsetWy;
        }

        /// <summary>
        /// Find X in device space
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public float TransformX(float x)
        {
            // Applies the full DCTM with Y taken as 0 but, unlike Transform, does not apply
            // offsetWx.
            Matrix m = new Matrix(x, 0);
            m = m * DCTM;
            return m[0];
        }

        /// <summary>
        /// Find Y in device space
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public float TransformY(float y)
        {
            // Applies DCTM with X taken as 0, so the page-height shift is included but offsetWy is
            // not.
            Matrix m = new Matrix(0, y);
            m = m * DCTM;
            return m[1];
        }
        
        /// <summary>
        /// For FEMF convert y position before transform 
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public void VTransform(ref float x, ref float y)
        {
            // Uses VCTM, so there is no page flip, no page-height shift and no window offset.
            VCTM.VTransform(ref x, ref y);
        }
        /// <summary>
        /// For FEMF convert y position before transform 
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public float FontTransform(float fontSize)
        {
            // The size is passed as both coordinates and only the X result is returned, so it is
            // scaled by VCTM's horizontal factor.
            float y = fontSize;
            VCTM.VTransform(ref fontSize, ref y);
            return fontSize;
        }

        public float VTransformX(float x)
        {
            // Y is taken as 0 so only the X result of VCTM is returned.
            float y = 0;
            VCTM.VTransform(ref x, ref y);
            return x;
        }

        public float VTransformY(float y)
        {
            // X is taken as 0 so only the Y result of VCTM is returned.
            float x = 0;
            VCTM.VTransform(ref x, ref y);
            return y;
        }

        public void SetTextRenderingMode(enTextRenderingHint value)
        {
            // Only records the hint in textRendering; no PDF operator is emitted here.
            if (value == this.textRendering)
                return;

            textRendering = value;
        }

        /// <summary>
        /// Plain record of a piece of text and the X and Y position it was drawn at.
        /// </summary>
        public struct stTextOutInfo
        {
            public string Text;
            public float X;
            public float Y;
        }
        /// <summary>
        /// Public field holding text and a position as an stTextOutInfo; this class neither reads
        /// nor writes it.
        /// </summary>
        public stTextOutInfo LastPrintedCharInfo;

        /// <summary>
        /// Current point in PDF page space; Arc and the pie and rectangle helpers leave it
        /// unchanged.
        /// </summary>
        private float m_CurrentX, m_CurrentY;

        #region Clipping
        /// <summary>
        /// True while a clip save opened by SetClipState is still on the stack.
        /// </summary>
        private bool bClippedState = false;
        public bool ClippedState { get { return bClippedState; } }
        public void SetClipState()
        {
            // An existing clip is undone first by popping its saved level, because a PDF clip can
            // only be removed by restoring state; the new clip is then applied inside a fresh
            // save.
            if (bClippedState)
                RestoreState(-1);

            SaveState(-1, null);
            bClippedState = true;

        }
        public void ResetClipState()
        {
            // Pops the clip save only if one is open, so a call without an active clip emits no Q.
            if (bClippedState)
                RestoreState(-1);
            bClippedState = false;
        }
        #endregion
    }

}

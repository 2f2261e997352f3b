/*
 * Parses EMF+ linear gradient brushes, paths, line paths and embedded metafiles into named entries
 * set through the indexer, and turns them into PDF output with iTextSharp. Constructors read
 * fields in record order with GetUINT32, GetInt32 and similar calls, building child objects in
 * between, so the order of reads follows the record layout. A gradient brush's Select builds an
 * axial shading pattern and sets it as the current fill. A path lazily builds GDI+ GraphicsPath
 * objects with bounding boxes, or replays its points as MoveTo, LineTo and CurveTo calls on
 * GSObject. A metafile yields a PdfTemplate, through WmfPlaceable or an EMFConvertor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GraphicsPath = System.Drawing.Drawing2D.GraphicsPath;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    /// <summary>
    /// Linear gradient brush: the constructor stores the record's fields, and Select picks a
    /// shading builder from the flag bits and applies the result as the fill.
    /// </summary>
    internal class EmfPlusLinearGradientBrushData : EmBaseObject
    {
        /// <summary>
        /// Set by whichever Build method Select runs, then passed to SetShadingFill.
        /// </summary>
        private PdfShadingPattern m_PDFShadingPattern;

        /// <summary>
        /// Reads flags, wrap mode, rectangle, start and end colors and two further Int32 values,
        /// then the optional data whose layout depends on the flags.
        /// </summary>
        public EmfPlusLinearGradientBrushData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            // Each matching bit adds its name plus a trailing space to s, so flags with
            // BrushDataPath and BrushDataTransform set give "BrushDataPath BrushDataTransform ".
            UInt32 BrushDataFlags = GetUINT32();
            String s = "";

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH))
            {
                s += "BrushDataBlendFactorsH "; 
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsV))
            {
                s += "BrushDataBlendFactorsV ";
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataDoNotTransform))
            {
                s += "BrushDataDoNotTransform ";
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataFocusScales))
            {
                s += "BrushDataFocusScales ";
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataIsGammaCorrected))
            {
                s += "BrushDataIsGammaCorrected ";
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPath))
            {
                s += "BrushDataPath ";
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPresetColors))
            {
                s += "BrushDataPresetColors ";
            }

            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataTransform))
            {
                s += "BrushDataTransform ";
            }


            // The numeric flags must be stored before OptionalData is constructed, because its
            // constructor reads BrushDataFlagsID back from this object.
            this["BrushDataFlagsID"] = BrushDataFlags;
            this["BrushDataFlags"] = s;
            AddEnumAttribute("WrapMode", (enWrapMode)GetInt32());
            this["RectF"] = new EmfPlusRectF(this, "RectF");
            this["StartColor"] = new EmfPlusARGB(this, "StartColor");
            this["EndColor"] = new EmfPlusARGB(this, "EndColor");
            // These two Int32 values are consumed only to move past them; their values are not
            // kept.
            GetInt32();
            GetInt32();

            // Read last because the transform matrix and blend data follow the fixed fields in the
            // record.
            this["OptionalData"] = new EmfPlusLinearGradientBrushOptionalData(this, "OptionalData");
        }

        /// <summary>
        /// Chooses a builder from the preset-colors and blend-factor bits; the transform bit is
        /// handled inside the builders by looking up TransformMatrix.
        /// </summary>
        public override void Select()
        {
            UInt32 WrapModeID = GetUINT32Attribute("WrapModeID");
            UInt32 BrushDataFlagsID = GetUINT32Attribute("BrushDataFlagsID");
            Boolean Is2Colors = IsContains(BrushDataFlagsID, enBrushDataFlags.BrushDataPresetColors);
            Boolean BlendFactorH = IsContains(BrushDataFlagsID, enBrushDataFlags.BrushDataBlendFactorsH);
            Boolean BlendFactorV = IsContains(BrushDataFlagsID, enBrushDataFlags.BrushDataBlendFactorsV);

            EmfPlusLinearGradientBrushOptionalData ob = this["OptionalData"] as EmfPlusLinearGradientBrushOptionalData;
            // No blend data at all gives a plain two-color gradient from StartColor to EndColor.
            if (!Is2Colors && !BlendFactorH && !BlendFactorV)
            {
                BuildFromStartEndColors();
            }
            else if (Is2Colors && !BlendFactorH && !BlendFactorV)
            {
                // The blend pattern here was built as EmfPlusBlendColors by the optional-data
                // constructor, which uses the same flag test.
                BuildFromBelndColors(ob["BlendPattern"] as EmfPlusBlendColors);
            }
            else if (!Is2Colors & BlendFactorH && !BlendFactorV)
            {
                // Only horizontal blend factors use their factors; the vertical-only and
                // both-direction branches below fall back to the start and end colors.
                BuildFromBendFactors(ob["BlendPattern"] as EmfPlusBlendFactors);
            }
            else if (!Is2Colors && !BlendFactorH && BlendFactorV)
            {
                BuildFromStartEndColors();
            }
            else if (!Is2Colors & BlendFactorH & BlendFactorV)
            {
                BuildFromStartEndColors();
            }


            // When CB is the same object as OW.DirectContent the fill is set through OW, otherwise
            // directly on CB.
            if (CB == OW.DirectContent)
            {
                OW.SetShadingFill(m_PDFShadingPattern);
            }
            else
            {
                CB.SetShadingFill(m_PDFShadingPattern);
            }
        }

        /// <summary>
        /// Samples the start-to-end color ramp at each blend factor and builds a sampled (Type 0)
        /// function for an axial shading along the rectangle's horizontal midline.
        /// </summary>
        private void BuildFromBendFactors(EmfPlusBlendFactors bf)
        {
            float[] Bounds, Domain, Size, Encode;
            int[] BitsPerSample, Functions;
            bool[] Extend;
            PdfFunction pdfFunction;
            PdfShading pdfShading;

            EmfPlusARGB sc = (this["StartColor"] as EmfPlusARGB);
            EmfPlusARGB ec = (this["EndColor"] as EmfPlusARGB);
            System.Drawing.Color scc = sc.ARBGColor;
            System.Drawing.Color ecc = ec.ARBGColor;

            float[] Positions = bf.GetFloatArrayAttribute("BlendPositions");
            float[] factors = bf.GetFloatArrayAttribute("BlendFactors");
            // Clamps the count to between 0 and the number of factors read, so the loop below
            // never indexes past the factors array.
            int PositionCount = Math.Max(0, Math.Min(bf.GetInt32Attribute("PositionCount"), factors.Length));
            Byte[] colorBDTA = new Byte[PositionCount * 3];
            int dr = ecc.R - scc.R, dg = ecc.G - scc.G, db = ecc.B - scc.B;
            int k = 0;


            // Each factor interpolates per channel and the byte cast truncates: start R 0, end R
            // 200, factor 0.5 gives 100; factor 0.333 gives 66.6, stored as 66.
            for (int i = 0; i < PositionCount * 3; i += 3)
            {
                colorBDTA[i] = (Byte)(scc.R + dr * factors[k]);
                colorBDTA[i + 1] = (Byte)(scc.G + dg * factors[k]);
                colorBDTA[i + 2] = (Byte)(scc.B + db * factors[k]);

                k++;
            }
            // By the positional order of PdfFunction.Type0 these arrays act as domain [0,1], three
            // RGB output ranges, the sample count, the encode range 0..PositionCount-1 and the
            // decode ranges, so Bounds, BitsPerSample, Size and Encode do not hold what their
            // names say.
            Bounds = new float[2] { 0, 1 };
            Domain = new float[6] { 0, 1, 0, 1, 0, 1 };
            BitsPerSample = new int[1] { PositionCount };
            Size = new float[2] { 0, PositionCount - 1 };
            Encode = new float[6] { 0, 1, 0, 1, 0, 1 };
            Extend = new bool[2] { true, true };
            // With no TransformMatrix found, only GSObject.DCTM maps the axis end points.
            EmfPlusTransformMatrix tm = GetGrandChild("TransformMatrix") as EmfPlusTransformMatrix;

            EmfPlusRectF rf = this["RectF"] as EmfPlusRectF;
            // The axis runs from the rectangle's left edge to its right edge at half its height:
            // X1 10, Y1 20, Width 100, Height 40 gives (10,40) to (110,40) before transformation.
            float x0 = (float)rf.X1;
            float y0 = rf.Y1 + rf.Height / 2;
            float x1 = x0 + rf.Width;
            float y1 = y0;


            Matrix DCTM = new Matrix((72.0f / GSObject.LogicalDpiX), 0, 0,
                (72.0f / GSObject.LogicalDpiX), 0, 0);
            Matrix gsm = (tm == null) ? GSObject.DCTM : tm.Matrix * GSObject.DCTM;

            gsm.Transform(ref x0, ref y0);
            gsm.Transform(ref x1, ref y1);

            // Eight bits per sample matches the one byte per channel written into colorBDTA.
            pdfFunction = PdfFunction.Type0(PDF.writer, Bounds, Domain, BitsPerSample, 8, 1, Size, Encode, colorBDTA);


            // Extend is true at both ends, so colors beyond the axis end points keep the end
            // colors.
            pdfShading = PdfShading.Type2(PDF.writer, new iTextSharp.text.BaseColor(0, 0, 0), new float[] { x0, y0, x1, y1 }, null, pdfFunction, Extend);
            m_PDFShadingPattern = new PdfShadingPattern(pdfShading);
        }

        /// <summary>
        /// Builds a two-color axial shading from StartColor to EndColor, wrapped in a stitching
        /// (Type 3) function.
        /// </summary>
        private void BuildFromStartEndColors()
        {
            Single[] Domain = new float[2] { 0, 1 };

            ArrayList ar = new ArrayList();
            ArrayList Bnd = new ArrayList();
            EmfPlusARGB sc = (this["StartColor"] as EmfPlusARGB);
            EmfPlusARGB ec = (this["EndColor"] as EmfPlusARGB);
            Single[] col0 = new Single[3] { sc.Red / 255.0f, sc.Green / 255.0f, sc.Blue / 255.0f };
            Single[] col1 = new Single[3] { ec.Red / 255.0f, ec.Green / 255.0f, ec.Blue / 255.0f };

            // The exponential function runs from the end color at 0 to the start color at 1; the
            // encode pair {1, 0} added to Bnd reverses the input, so t = 0 yields the start color
            // and t = 1 the end color.
            ar.Add(PdfFunction.Type2(PDF.writer, Domain, null, col1, col0, 1));
            Bnd.Add(1.0f);
            Bnd.Add(0f);

            // One exponential function covers the whole domain 0 to 1.
            Single[] X = (Single[])(new ArrayList { 0.0f, 1.0f }).ToArray(typeof(Single));
            PdfFunction pdfDifFunction = PdfFunction.Type3(PDF.writer, new Single[] { 0, 1 }, null,
                (PdfFunction[])ar.ToArray(typeof(PdfFunction)), X, (Single[])Bnd.ToArray(typeof(Single)));

            EmfPlusTransformMatrix tm = GetGrandChild("TransformMatrix") as EmfPlusTransformMatrix;

            EmfPlusRectF rf = this["RectF"] as EmfPlusRectF;
            // Both axis end points use the rectangle height as their y value, so the untransformed
            // axis is horizontal at y = Height rather than at the vertical center.
            float x0 = (float)rf.X1;
            float x1 = x0 + rf.Width;
            float dy = (float)rf.Height;
            float dy1 = rf.Height;

            Matrix gsm = (tm == null) ? GSObject.DCTM : tm.Matrix * GSObject.DCTM;
            gsm.Transform(ref x0, ref dy);
            gsm.Transform(ref x1, ref dy1);
            PdfShading pdfShading = PdfShading.Type2(PDF.writer, new iTextSharp.text.BaseColor(0, 0, 0), new float[] { x0, dy, x1, dy1 }, null, pdfDifFunction, new bool[] { true, true });
            m_PDFShadingPattern = new PdfShadingPattern(pdfShading);


        }
        /// <summary>
        /// Builds one exponential segment per pair of neighbouring preset colors and stitches them
        /// at the interior blend positions.
        /// </summary>
        private void BuildFromBelndColors(EmfPlusBlendColors bc)
        {
            Single[] Domain = new float[2] { 0, 1 };
            ArrayList ar = new ArrayList();
            ArrayList Bnd = new ArrayList();
            // n colors give n - 1 segments; segment i runs from BlendColors i to BlendColors i+1,
            // each reversed by an encode pair {1, 0} as in BuildFromStartEndColors.
            int PositionCount = bc.GetInt32Attribute("PositionCount") - 1;
            for (int i = 0; i < PositionCount; i++)
            {
                EmfPlusARGB sc = (bc["BlendColors" + i.ToString()] as EmfPlusARGB);
                EmfPlusARGB ec = (bc["BlendColors" + (i + 1).ToString()] as EmfPlusARGB);
                Single[] col0 = new Single[3] { sc.Red / 255.0f, sc.Green / 255.0f, (sc.Blue / 255.0f) };
                Single[] col1 = new Single[3] { ec.Red / 255.0f, ec.Green / 255.0f, (ec.Blue / 255.0f) };

                ar.Add(PdfFunction.Type2(PDF.writer, Domain, null, col1, col0, 1));
                Bnd.Add(1.0f);
                Bnd.Add(0.0f);

            }
            char[] delimeters = new char[] { ',' };
            // BlendPositions is read as comma-separated invariant-culture numbers; only values
            // strictly between 0 and 1 become stitching bounds. Three colors at "0,0.5,1" give two
            // segments with the single bound 0.5 and encode {1,0,1,0}.
            string[] BlendedValues = bc["BlendPositions"].ToString().Split(delimeters);
            ArrayList bnd1 = new ArrayList();
            foreach (string v in BlendedValues)
            {
                float f = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
                if (f > 0 && f < 1)
                    bnd1.Add(f);

            }
            float[] X = (Single[])bnd1.ToArray(typeof(Single));


            PdfFunction pdfDifFunction = PdfFunction.Type3(PDF.writer, new Single[] { 0, 1 }, null,
                (PdfFunction[])ar.ToArray(typeof(PdfFunction)), X, (Single[])Bnd.ToArray(typeof(Single)));


            EmfPlusTransformMatrix tm = GetGrandChild("TransformMatrix") as EmfPlusTransformMatrix;

            EmfPlusRectF rf = this["RectF"] as EmfPlusRectF;
            // Same horizontal midline axis as BuildFromBendFactors, mapped through the brush
            // transform and GSObject.DCTM.
            float x0 = (float)rf.X1;
            float x1 = x0 + rf.Width;
            float y0 = rf.Y1 + rf.Height / 2;
            float y1 = y0;
            Matrix gsm = (tm == null) ? GSObject.DCTM : tm.Matrix * GSObject.DCTM;
            gsm.Transform(ref x0, ref y0);
            gsm.Transform(ref x1, ref y1);


            PdfShading pdfShading = PdfShading.Type2(PDF.writer, new iTextSharp.text.BaseColor(0, 0, 0), new float[] { x0, y0, x1, y1 }, null, pdfDifFunction, new bool[] { true, true });
            m_PDFShadingPattern = new PdfShadingPattern(pdfShading);
        }

    }

    /// <summary>
    /// Reads the optional tail of a linear gradient record; which entries exist depends on the
    /// parent's flags.
    /// </summary>
    internal class EmfPlusLinearGradientBrushOptionalData : EmBaseObject
    {
        public EmfPlusLinearGradientBrushOptionalData(EMFXmlWriter parent, string name) : base(parent, name)
        {
            // Relies on the parent having stored BrushDataFlagsID before creating this object.
            UInt32 BrushDataFlags = parent.GetUINT32Attribute("BrushDataFlagsID");
            if (IsContains(BrushDataFlags, enBrushDataFlags.BrushDataTransform))
            {
                // The transform matrix precedes any blend data, so it must be read first.
                this["TransformMatrix"] = new EmfPlusTransformMatrix(this, "TransformMatrix");
            }

            Boolean Is2Colors = IsContains(BrushDataFlags, enBrushDataFlags.BrushDataPresetColors);
            Boolean BlendFactorH = IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsH);
            Boolean BlendFactorV = IsContains(BrushDataFlags, enBrushDataFlags.BrushDataBlendFactorsV);

            // Preset colors together with either blend-factor bit match no branch, so no blend
            // data is read in that case.
            if (Is2Colors || BlendFactorH || BlendFactorV)
            {
                if (Is2Colors && !BlendFactorH && !BlendFactorV)
                {
                    this["BlendPattern"] = new EmfPlusBlendColors(this, "BlendPattern");
                }
                else if (!Is2Colors && BlendFactorH && !BlendFactorV)
                {
                    this["BlendPattern"] = new EmfPlusBlendFactors(this, "BlendPattern");

                }
                else if (!Is2Colors && !BlendFactorH && BlendFactorV)
                {
                    this["BlendPattern"] = new EmfPlusBlendFactors(this, "BlendPattern");
                }
                else if (!Is2Colors && BlendFactorH && BlendFactorV)
                {
                    // With both horizontal and vertical factors two patterns are read, under
                    // BlendPattern1 and BlendPattern2, and no BlendPattern entry exists.
                    this["BlendPattern1"] = new EmfPlusBlendFactors(this, "BlendPattern1");
                    this["BlendPattern2"] = new EmfPlusBlendFactors(this, "BlendPattern2");
                }
            }

        }
    }

    /// <summary>
    /// Length-prefixed path: reads the byte length, parses the path, then jumps to the end given by
    /// the length.
    /// </summary>
    internal class EmfPlusLinePath : EmBaseObject
    {
        public EmfPlusPath Path
        {
            get { return (EmfPlusPath)this["LinePath"]; }
        }
        public EmfPlusLinePath(EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 LinePathLength = GetInt32();
            this["LinePathLength"] = LinePathLength;
            // The end position is computed before parsing so the reader lands after the declared
            // length whatever EmfPlusPath actually consumed.
            Int32 currPos = Position + LinePathLength;

            this["LinePath"] = new EmfPlusPath(this, "LinePath");
            // Restoring Position here makes the next field read start right after this path's
            // data.
            Position = currPos;
        }
    }

    /// <summary>
    /// Embedded metafile record; loads a placeable WMF through WmfPlaceable or keeps the bytes
    /// (and, where possible, a GDI+ Metafile) for EMFConvertor.
    /// </summary>
    public class EmfPlusMetafile : EmBaseObject
    {
        private enum enMetafileDataType
        {
            MetafileDataTypeWmf = 0x00000001,
            MetafileDataTypeWmfPlaceable = 0x00000002,
            MetafileDataTypeEmf = 0x00000003,
            MetafileDataTypeEmfPlusOnly = 0x00000004,
            MetafileDataTypeEmfPlusDual = 0x00000005
        }

        private EMFParser m_EMFParser;
        private byte[] m_Data;
        /// <summary>
        /// Returns the parent's record data unless m_EMFParser is set, in which case that parser's
        /// data is used.
        /// </summary>
        public override EMFRecordData EMFRecordData
        {
            get
            {
                if (m_EMFParser == null)
                {
                    return this.Parent.EMFRecordData;
                }
                else
                {
                    return m_EMFParser.RecordData;
                }
            }
        }

        public override EMFParser Parser
        {
            get
            {
                return m_EMFParser;
            }
        }

        private PdfTemplate m_ImageTemplate;
        /// <summary>
        /// Drawing goes to the image template once one is assigned; until then the parent's content
        /// byte is used.
        /// </summary>
        public override PdfContentByte CB
        {
            get
            {
                if (m_ImageTemplate == null)
                {
                    return this.Parent.CB;
                }
                else
                {
                    return m_ImageTemplate;
                }
            }
            set
            {
                // The setter casts, so assigning anything that is not a PdfTemplate throws
                // InvalidCastException; assigning null returns CB to the parent's.
                m_ImageTemplate = (PdfTemplate)value;
            }
        }

        /// <summary>
        /// Reads the type and byte size, then the payload according to the type; values outside the
        /// enum store only Type and Size.
        /// </summary>
        public EmfPlusMetafile(EMFXmlWriter parent, string name) : base(parent, name)
        {
            try
            {
                // Registration in PDF.AllEmfPlusMetafiles is wrapped so that any exception there
                // is ignored and parsing continues.
                PDF.AllEmfPlusMetafiles.Add(this);
            }
            catch
            {

            }
            enMetafileDataType Type = (enMetafileDataType)(int)GetUINT32();
            AddEnumAttribute("Type", Type);
            UInt32 Size = GetUINT32();
            this["Size"] = Size;

            switch (Type)
            {
                case enMetafileDataType.MetafileDataTypeWmfPlaceable:
                    this["WMFP"] = new WmfPlaceable(this, "WMFP");
                    break;
                case enMetafileDataType.MetafileDataTypeWmf:
                case enMetafileDataType.MetafileDataTypeEmf:
                case enMetafileDataType.MetafileDataTypeEmfPlusOnly:
                case enMetafileDataType.MetafileDataTypeEmfPlusDual:

                    if (Type != enMetafileDataType.MetafileDataTypeWmf)
                    {
                        m_Data = new byte[Size];
                        // The payload is taken from the last Size bytes of DataArray, which
                        // assumes the embedded metafile ends the record's data; a Size larger than
                        // DataArray makes this throw.
                        Array.Copy(this.DataArray, this.DataArray.Length - (int)Size, m_Data, 0, (int)Size);
                    }
                    // Mono's GDI+ cannot load an EMF: there the converter reads the records from m_Data.
                    if (m_Data == null || System.Type.GetType("Mono.Runtime") == null)
                    {
                        // The stream covers the same trailing Size bytes that were copied into
                        // m_Data.
                        System.IO.MemoryStream s = new MemoryStream(this.DataArray, this.DataArray.Length - (int)Size, (int)Size);
                        // Bitmap.FromStream returns an Image; the cast to Metafile throws if the
                        // bytes load as some other image type.
                        Metafile m = (Metafile)System.Drawing.Bitmap.FromStream(s);
                        this["META"] = m;
                    }
                    break;
            }
        }

        /// <summary>
        /// Important to realase GDI resources
        /// </summary>
        public void ReleaseGdiResources()
        {
            // Disposes the GDI+ Metafile stored under META, ignoring any exception; the entry
            // itself remains.
            try
            {
                Metafile m = this["META"] as Metafile;
                if (m != null)
                {
                    m.Dispose();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each call for a non-placeable metafile creates a new EMFConvertor and reruns the
        /// conversion.
        /// </summary>
        public PdfTemplate GetImageTemplate()
        {
            if (this["WMFP"] != null)
            {
                return (this["WMFP"] as WmfPlaceable).GetImageTemplate();
            }
            else
            {
                Metafile m = this["META"] as Metafile;
                // Without a loaded Metafile, as on Mono, both resolutions are passed as 0 and the
                // converter gets the raw bytes in m_Data.
                EMFConvertor cr = new EMFConvertor(PDF.writer, m_xNode, m == null ? 0 : m.HorizontalResolution, m == null ? 0 : m.VerticalResolution);
                cr.ProcessEMF(m, true, m_Data);
                return cr.CB;
            }
        }
    }

    /// <summary>
    /// Path object: parses point coordinates and point types, then serves them as GDI+ paths,
    /// bounding boxes or drawing calls on GSObject.
    /// </summary>
    public class EmfPlusPath : EmBaseObject
    {
        /// <summary>
        /// Point storage follows flag precedence: relative points win over absolute integer points,
        /// which win over float points; types are stored per run when RLE is set.
        /// </summary>
        public EmfPlusPath(EMFXmlWriter parent, string name) : base(parent, name)
        {
            try
            {
                // Registration in PDF.AllPaths ignores any exception, as for metafiles.
                PDF.AllPaths.Add(this);
            }
            catch
            {

            }
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            Int32 PathPointCount = GetInt32();
            this["PathPointCount"] = PathPointCount;

            Int16 PathPointFlags = GetInt16();
            this["PathPointFlags"] = PathPointFlags;
            // GetBits3 is asked for one bit each at positions 14, 12 and 11 of PathPointFlags.
            Boolean absolute_locations = EMFXmlWriter.GetBits3(PathPointFlags, 14, 1) == 1;
            Boolean RLE = EMFXmlWriter.GetBits3(PathPointFlags, 12, 1) == 1;
            Boolean relative_to_previous_point = EMFXmlWriter.GetBits3(PathPointFlags, 11, 1) == 1;

            this["absolute_locations"] = absolute_locations;
            this["RLE"] = RLE;
            this["relative_to_previous_point"] = relative_to_previous_point;
            this["Reserved"] = GetInt16();

            if (relative_to_previous_point)
            {
                for (int i = 0; i < PathPointCount; i++)
                {
                    this["Point" + i.ToString()] = new EmfPlusPointR(this, "Point" + i.ToString());
                }
            }
            else if (absolute_locations)
            {
                for (int i = 0; i < PathPointCount; i++)
                {
                    this["Point" + i.ToString()] = new EmfPlusPoint(this, "Point" + i.ToString());
                }
            }
            else
            {
                for (int i = 0; i < PathPointCount; i++)
                {
                    this["Point" + i.ToString()] = new EmfPlusPointF(this, "Point" + i.ToString());
                }
            }
            // RLE entries are keyed by the index of the first point in each run: run counts 1 then
            // 3 give PathPointType0 and PathPointType1 and cover four points.
            if (RLE)
            {
                for (Int32 i = 0; i < PathPointCount;)
                {
                    EmfPlusPathPointTypeRLE iType = new EmfPlusPathPointTypeRLE(this, "PathPointType" + i.ToString());
                    this["PathPointType" + i.ToString()] = iType;
                    Int32 RunCount = iType.GetInt32Attribute("RunCount");
                    // A run count of zero or less would never advance i, so the loop stops there
                    // instead.
                    if (RunCount <= 0)
                    {
                        break;
                    }
                    i += RunCount;
                }
            }
            else
            {
                for (Int32 i = 0; i < PathPointCount; i++)
                {
                    this["PathPointType" + i.ToString()] = new EmfPlusPathPointType(this, "PathPointType" + i.ToString());
                }
            }
        }


        /// <summary>
        /// One point with its coordinates, point type and the type's flag bits, as returned by
        /// GetPointsInfo.
        /// </summary>
        public struct stPathPointInfo
        {
            public float X;
            public float Y;
            public enPathPointType Type;
            public Int32 TypeFlags;
        }

        /// <summary>
        /// Collects coordinates from the Point entries and types from the PathPointType entries,
        /// one per point.
        /// </summary>
        public stPathPointInfo[] GetPointsInfo()
        {
            Int32 PathPointCount = GetInt32Attribute("PathPointCount");
            Boolean absolute_locations = GetBoolAttribute("absolute_locations");
            Boolean RLE = GetBoolAttribute("RLE");
            Boolean relative_to_previous_point = GetBoolAttribute("relative_to_previous_point");
            // Relative and RLE paths are rejected here, so CreatePath cannot replay them.
            if (relative_to_previous_point || RLE) throw new NotImplementedException();

            stPathPointInfo[] pntArray = new stPathPointInfo[PathPointCount];

            for (Int32 i = 0; i < PathPointCount; i++)
            {
                if (absolute_locations)
                {
                    EmfPlusPoint pnt = (EmfPlusPoint)this["Point" + i.ToString()];
                    pntArray[i].X = pnt.X;
                    pntArray[i].Y = pnt.Y;
                }
                else
                {
                    EmfPlusPointF pnt = (EmfPlusPointF)this["Point" + i.ToString()];
                    pntArray[i].X = pnt.X;
                    pntArray[i].Y = pnt.Y;
                }

                EmfPlusPathPointType pptt = (EmfPlusPathPointType)this["PathPointType" + i.ToString()];
                pntArray[i].TypeFlags = pptt.GetInt32Attribute("FlagsID");
                pntArray[i].Type = (enPathPointType)pptt.GetInt32Attribute("TypeID");

            }

            return pntArray;
        }

        /// <summary>
        /// Selecting a path object does nothing; paths are used through CreatePath or the
        /// GraphicsPath properties.
        /// </summary>
        public override void Select()
        {
        }

        /// <summary>
        /// Both paths are built on first access and cached until ReleaseGdiResources clears them.
        /// </summary>
        private GraphicsPath m_GraphicsPath;
        private GraphicsPath m_GraphicsPathTrans;

        /// <summary>
        /// The first read also fills the four untransformed bounding box fields.
        /// </summary>
        public GraphicsPath GraphicsPath
        {
            get
            {
                if (m_GraphicsPath == null)
                {
                    CreateGraphicPath();
                }
                return m_GraphicsPath;
            }
        }

        public GraphicsPath GraphicsPathTrans
        {
            get
            {
                if (m_GraphicsPathTrans == null)
                {
                    CreateGraphicPathTrans();
                }
                return m_GraphicsPathTrans;
            }
        }

        /// <summary>
        /// Each path is disposed (errors ignored) and set to null, so a later property read builds
        /// it again.
        /// </summary>
        public void ReleaseGdiResources()
        {
            if (m_GraphicsPath != null)
            {
                try
                {
                    m_GraphicsPath.Dispose();
                }
                catch
                {

                }
                m_GraphicsPath = null;
            }
            if (m_GraphicsPathTrans != null)
            {
                try
                {
                    m_GraphicsPathTrans.Dispose();
                }
                catch
                {

                }
                m_GraphicsPathTrans = null;
            }
        }



        /// <summary>
        /// NaN marks a value not yet computed; the getters call CreateGraphicPath when they see it.
        /// </summary>
        private float m_BoundingBoxWidth = Single.NaN;
        private float m_BoundingBoxHeight = Single.NaN;
        private float m_BoundingBoxLeft = Single.NaN;
        private float m_BoundingBoxTop = Single.NaN;


        public float BoundingBoxWidth
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxWidth))
                {
                    CreateGraphicPath();
                }
                return m_BoundingBoxWidth;
            }
        }

        public float BoundingBoxHeight
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxHeight))
                {
                    CreateGraphicPath();
                }
                return m_BoundingBoxHeight;
            }
        }

        public float BoundingBoxLeft
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxLeft))
                {
                    CreateGraphicPath();
                }
                return m_BoundingBoxLeft;
            }
        }

        public float BoundingBoxTop
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxTop))
                {
                    CreateGraphicPath();
                }
                return m_BoundingBoxTop;
            }
        }

        /// <summary>
        /// Returns one GDI+ type byte per point, taken from the TypeID of the stored point types.
        /// </summary>
        private Byte[] GetPathPointTypes(Int32 PathPointCount, Boolean RLE)
        {
            Byte[] pntTypes = new Byte[PathPointCount];
            EmfPlusPathPointType pptt = null;
            for (Int32 i = 0; i < PathPointCount; i++)
            {
                // RLE types stand only at the start of each run; the run's points share its type
                if (this["PathPointType" + i.ToString()] != null)
                    pptt = RLE ? (EmfPlusPathPointType)((EmfPlusPathPointTypeRLE)this["PathPointType" + i.ToString()])["PointType"] : (EmfPlusPathPointType)this["PathPointType" + i.ToString()];
                pntTypes[i] = (Byte)pptt.GetInt32Attribute("TypeID");
            }
            return pntTypes;
        }

        /// <summary>
        /// Builds the untransformed GraphicsPath and its bounding box from the stored points and
        /// types.
        /// </summary>
        private void CreateGraphicPath()
        {
            Int32 PathPointCount = GetInt32Attribute("PathPointCount");
            Boolean absolute_locations = GetBoolAttribute("absolute_locations");
            Boolean RLE = GetBoolAttribute("RLE");
            Boolean relative_to_previous_point = GetBoolAttribute("relative_to_previous_point");

            Byte[] pntTypes = GetPathPointTypes(PathPointCount, RLE);

            // TBWidth and TBHeight hold the largest X and Y while scanning and become extents only
            // at the end.
            float TBWidth = Single.MinValue;
            float TBLeft = Single.MaxValue;
            float TBHeight = Single.MinValue;
            float TBTop = Single.MaxValue;

            if (absolute_locations)
            {
                Point[] pnts = new Point[PathPointCount];
                for (Int32 i = 0; i < PathPointCount; i++)
                {
                    EmfPlusPoint pnt = (EmfPlusPoint)this["Point" + i.ToString()];
                    pnts[i] = pnt.Point;

                    TBLeft = Math.Min(pnt.Point.X, TBLeft);
                    TBWidth = Math.Max(pnt.Point.X, TBWidth);

                    TBTop = Math.Min(pnt.Point.Y, TBTop);
                    TBHeight = Math.Max(pnt.Point.Y, TBHeight);
                }
                m_GraphicsPath = new GraphicsPath(pnts, pntTypes);
            }
            else
            {
                PointF[] pnts = new PointF[PathPointCount];
                for (Int32 i = 0; i < PathPointCount; i++)
                {
                    EmfPlusPointF pnt = (EmfPlusPointF)this["Point" + i.ToString()];
                    pnts[i] = pnt.Point;

                    TBLeft = Math.Min(pnt.Point.X, TBLeft);
                    TBWidth = Math.Max(pnt.Point.X, TBWidth);

                    TBTop = Math.Min(pnt.Point.Y, TBTop);
                    TBHeight = Math.Max(pnt.Point.Y, TBHeight);
                }
                m_GraphicsPath = new GraphicsPath(pnts, pntTypes);
            }
            m_BoundingBoxLeft = TBLeft;
            m_BoundingBoxTop = TBTop;
            // Points (2,5) and (10,1) give Left 2, Top 1, Width 8 and Height 4; with no points
            // Width and Height become MinValue minus MaxValue, which is negative infinity, not
            // NaN, so no rebuild follows.
            m_BoundingBoxWidth = TBWidth - TBLeft;
            m_BoundingBoxHeight = TBHeight - TBTop;
        }



        private float m_BoundingBoxWidthTrans = Single.NaN;
        private float m_BoundingBoxHeightTrans = Single.NaN;
        private float m_BoundingBoxLeftTrans = Single.NaN;
        private float m_BoundingBoxTopTrans = Single.NaN;

        public float BoundingBoxWidthTrans
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxWidthTrans))
                {
                    CreateGraphicPathTrans();
                }
                return m_BoundingBoxWidthTrans;
            }
        }

        public float BoundingBoxHeightTrans
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxHeightTrans))
                {
                    CreateGraphicPathTrans();
                }
                return m_BoundingBoxHeightTrans;
            }
        }

        public float BoundingBoxLeftTrans
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxLeftTrans))
                {
                    CreateGraphicPathTrans();
                }
                return m_BoundingBoxLeftTrans;
            }
        }

        public float BoundingBoxTopTrans
        {
            get
            {
                if (Single.IsNaN(m_BoundingBoxTopTrans))
                {
                    CreateGraphicPathTrans();
                }
                return m_BoundingBoxTopTrans;
            }
        }

        /// <summary>
        /// Same as CreateGraphicPath, but every point first goes through GSObject.VTransform and
        /// the box is in transformed coordinates.
        /// </summary>
        private void CreateGraphicPathTrans()
        {
            Int32 PathPointCount = GetInt32Attribute("PathPointCount");
            Boolean absolute_locations = GetBoolAttribute("absolute_locations");
            Boolean RLE = GetBoolAttribute("RLE");
            Boolean relative_to_previous_point = GetBoolAttribute("relative_to_previous_point");

            Byte[] pntTypes = GetPathPointTypes(PathPointCount, RLE);

            float TBWidth = Single.MinValue;
            float TBLeft = Single.MaxValue;
            float TBHeight = Single.MinValue;
            float TBTop = Single.MaxValue;

            if (absolute_locations)
            {
                System.Drawing.Point[] pnts = new System.Drawing.Point[PathPointCount];
                for (Int32 i = 0; i < PathPointCount; i++)
                {
                    EmfPlusPoint pnt = (EmfPlusPoint)this["Point" + i.ToString()];
                    float x = (float)pnt.X;
                    float y = (float)pnt.Y;
                    GSObject.VTransform(ref x, ref y);
                    // The integer path truncates the transformed values toward zero, while the
                    // bounding box uses the untruncated floats.
                    pnts[i] = new System.Drawing.Point((Int32)x, (Int32)y);

                    TBLeft = Math.Min(x, TBLeft);
                    TBWidth = Math.Max(x, TBWidth);

                    TBTop = Math.Min(y, TBTop);
                    TBHeight = Math.Max(y, TBHeight);
                }
                m_GraphicsPathTrans = new GraphicsPath(pnts, pntTypes);
            }
            else
            {
                System.Drawing.PointF[] pnts = new PointF[PathPointCount];
                for (Int32 i = 0; i < PathPointCount; i++)
                {
                    EmfPlusPointF pnt = (EmfPlusPointF)this["Point" + i.ToString()];
                    float x = pnt.X;
                    float y = pnt.Y;
                    GSObject.VTransform(ref x, ref y);
                    pnts[i] = new System.Drawing.PointF(x, y);

                    TBLeft = Math.Min(x, TBLeft);
                    TBWidth = Math.Max(x, TBWidth);

                    TBTop = Math.Min(y, TBTop);
                    TBHeight = Math.Max(y, TBHeight);
                }
                m_GraphicsPathTrans = new GraphicsPath(pnts, pntTypes);
            }
            m_BoundingBoxLeftTrans = TBLeft;
            m_BoundingBoxTopTrans = TBTop;
            m_BoundingBoxWidthTrans = TBWidth - TBLeft;
            m_BoundingBoxHeightTrans = TBHeight - TBTop;


        }

        /// <summary>
        /// Emits the path with the stored coordinates as they are.
        /// </summary>
        public void CreatePath()
        {
            CreatePath(false, 0, 0);
        }

        /// <summary>
        /// Create path, points are relative to x, y  
        /// </summary>
        public void CreatePath(float x, float y)
        {
            CreatePath(true, x, y);
        }

        /// <summary>
        /// Replays the points as MoveTo, CurveTo and LineTo on GSObject, adding x and y to each
        /// coordinate when bRelative is set.
        /// </summary>
        private void CreatePath(bool bRelative, float x, float y)
        {
            // This call is outside the try, so the NotImplementedException for RLE or relative
            // paths reaches the caller.
            stPathPointInfo[] pointInfo = GetPointsInfo();
            int iCount = pointInfo.Length;
            // Errors while emitting, such as a Bezier whose control points run past the last
            // point, are caught and ignored, leaving the path partly built.
            try
            {
                for (int i = 0; i < iCount; i++)
                {
                    switch (pointInfo[i].Type)
                    {
                        case enPathPointType.PathPointTypeStart:
                            if (bRelative)
                            {
                                GSObject.MoveTo(x + pointInfo[i].X, y + pointInfo[i].Y);
                            }
                            else
                            {
                                GSObject.MoveTo(pointInfo[i].X, pointInfo[i].Y);
                            }
                            break;
                        // A Bezier takes this point and the next two as one curve; i then advances
                        // by 2 so the loop resumes after the curve's end point.
                        case enPathPointType.PathPointTypeBezier:
                            if (bRelative)
                            {
                                GSObject.CurveTo(x + pointInfo[i].X, y + pointInfo[i].Y,
                                                 x + pointInfo[i + 1].X, y + pointInfo[i + 1].Y,
                                                 x + pointInfo[i + 2].X, y + pointInfo[i + 2].Y);
                            }
                            else
                            {
                                GSObject.CurveTo(pointInfo[i].X, pointInfo[i].Y,
                                                 pointInfo[i + 1].X, pointInfo[i + 1].Y,
                                                 pointInfo[i + 2].X, pointInfo[i + 2].Y);
                            }
                            i += 2;
                            break;
                        case enPathPointType.PathPointTypeLine:
                        default:
                            if (bRelative)
                            {
                                GSObject.LineTo(x + pointInfo[i].X, y + pointInfo[i].Y);
                            }
                            else
                            {
                                GSObject.LineTo(pointInfo[i].X, pointInfo[i].Y);
                            }
                            break;
                    }
                    // The close flag is tested on the point at i after any advance, which for a
                    // Bezier is its third point.
                    if (IsContains((uint)pointInfo[i].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath))
                    {
                        GSObject.ClosePath();
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handles a two-point straight line that is horizontal or vertical; returns false, drawing
        /// nothing, for any other input.
        /// </summary>
        private Boolean CreateLinePath(stPathPointInfo[] pointInfo)
        {
            // Rejects any count other than two, any Bezier point, and two points that differ in
            // both X and Y.
            if (pointInfo.Length != 2
                || pointInfo.Length == 2 && (pointInfo[0].Type == enPathPointType.PathPointTypeBezier || pointInfo[1].Type == enPathPointType.PathPointTypeBezier)
                || (pointInfo.Length == 2 && pointInfo[0].X != pointInfo[1].X && pointInfo[0].Y != pointInfo[1].Y)
                )
            {
                return false;
            }

            float[] lineCmp = null;
            if (GSObject.CurrentPen is EmfPlusPen)
            {
                lineCmp = (GSObject.CurrentPen as EmfPlusPen).CompnandData;
            }
            float x0 = pointInfo[0].X;
            float y0 = pointInfo[0].Y;
            float x1 = pointInfo[1].X;
            float y1 = pointInfo[1].Y;

            if (lineCmp == null)
            {
                GSObject.MoveTo(x0, y0);
                GSObject.LineTo(x1, y1);
                GSObject.ClosePath();
            }
            else
            {
                float PenWidth = (GSObject.CurrentPen["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");

                // Entries from index 1 each add a rectangle from the start point to the end point
                // pushed across the line by PenWidth times the entry: a vertical line at x 10 with
                // PenWidth 4 and entry 0.5 moves the far corner to x 12.
                for (int j = 1; j < lineCmp.Length; j++)
                {
                    float ddx = (x0 == x1) ? PenWidth * lineCmp[j] : 0;
                    float ddy = (y0 == y1) ? PenWidth * lineCmp[j] : 0;

                    GSObject.Rectangle(x0, y0, x1 + ddx, y1 + ddy);
                    GSObject.ClosePath();
                }
            }
            return true;
        }

        /// <summary>
        /// Handles four points forming an axis-aligned rectangle in either winding order; returns
        /// false otherwise.
        /// </summary>
        private Boolean CreateRectanglePath(stPathPointInfo[] pointInfo)
        {
            if (pointInfo.Length != 4)
            {
                return false;
            }


            // The first test checks edges 0-1 horizontal, 1-2 vertical, 2-3 horizontal and 3-0
            // vertical; the second checks the other order, and only when both fail is the shape
            // rejected.
            if ((pointInfo[0].Y != pointInfo[1].Y || pointInfo[1].X != pointInfo[2].X || pointInfo[2].Y != pointInfo[3].Y || pointInfo[3].X != pointInfo[0].X)
                && (pointInfo[0].Y != pointInfo[3].Y || pointInfo[0].X != pointInfo[1].X || pointInfo[1].Y != pointInfo[2].Y || pointInfo[2].X != pointInfo[3].X)
                )
            {
                return false;
            }

            float[] lineCmp = null;
            if (GSObject.CurrentPen is EmfPlusPen)
            {
                lineCmp = (GSObject.CurrentPen as EmfPlusPen).CompnandData;
            }

            // The rectangle is drawn from its minimum corner to its maximum corner whatever order
            // the points came in.
            float x0 = Math.Min(pointInfo[0].X, Math.Min(pointInfo[1].X, Math.Min(pointInfo[2].X, pointInfo[3].X)));
            float y0 = Math.Min(pointInfo[0].Y, Math.Min(pointInfo[1].Y, Math.Min(pointInfo[2].Y, pointInfo[3].Y)));
            float x1 = Math.Max(pointInfo[0].X, Math.Max(pointInfo[1].X, Math.Max(pointInfo[2].X, pointInfo[3].X)));
            float y1 = Math.Max(pointInfo[0].Y, Math.Max(pointInfo[1].Y, Math.Max(pointInfo[2].Y, pointInfo[3].Y)));

            GSObject.Rectangle(x0, y0, x1, y1);

            if (lineCmp != null)
            {
                float PenWidth = (GSObject.CurrentPen["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth");
                // Each entry from index 1 closes the previous rectangle and adds one inset by
                // PenWidth times the entry: corners (0,0)-(100,50) with PenWidth 10 and entry 0.25
                // give (2.5,2.5)-(97.5,47.5).
                for (int j = 1; j < lineCmp.Length; j++)
                {
                    GSObject.ClosePath();

                    float dd = PenWidth * lineCmp[j];

                    GSObject.Rectangle(x0 + dd, y0 + dd, x1 - dd, y1 - dd);
                }
                GSObject.ClosePath();
            }


            return true;
        }

    }


}

/*
 * Maps metafile drawing state and operations onto an iTextSharp PDF content stream. It holds the
 * stock and user-created pens, brushes, fonts and palettes in index tables, and tracks the current
 * pen, brush, font, fill and stroke colours and the transformation matrices. Every drawing call
 * first converts metafile coordinates to PDF space through DCTM (window-to-viewport scale, CTM,
 * device scale and a page flip). It then writes either to the parent's CB, when that is not the
 * writer's direct content (for example a template), or to the OW writer. Save and restore calls
 * keep a stack of MetaState snapshots in step with the PDF graphics-state stack, and the clip
 * helpers depend on that pairing.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using System.Drawing;
using System.Drawing.Drawing2D;

using iTextSharp;

using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;
using GarsaNex.PAW.EmfParser.EmfRecords;

using Color = iTextSharp.text.BaseColor;
using enMetaObjectIndex = GarsaNex.PAW.EmfParser.StockObjectsIDs;

namespace GarsaNex.PAW.EmfParser
{
	public class GraphicStateObject : MetaState
	{
		/// <summary>
		/// True for any parent other than the top-level EMF2PDFConvertor or a WmfPlaceable, i.e.
		/// when this state draws a metafile nested inside another.
		/// </summary>
		public bool IsSubDocument
		{
			get
			{
				return (!(m_parent is EMF2PDFConvertor)  && !(m_parent is WmfPlaceable));
			}
		}
		public Matrix CTM
		{
			get {return _CTM;}
			set 
			{
				_CTM = value;
			}
		}

		public struct stTextOutInfo
		{
			public String Text;
			public float  X;
			public float  Y;
		}
		/// <summary>
		/// Public slot for the text and position of the last character drawn; nothing in this class
		/// reads or writes it.
		/// </summary>
		public stTextOutInfo LastPrintedCharInfo;

		/// <summary>
		/// Current point in PDF coordinates, after Transform; RMoveTo and RLineTo add to it.
		/// </summary>
		private float m_CurrentX;
		private float m_CurrentY;

		/// <summary>
		/// Builtin font XML nodes keyed by the font's Name attribute, filled from fonts.xml;
		/// GetBaseFont looks up both "Name" and "Name Bold/Italic/BoldItalic" keys.
		/// </summary>
		private Hashtable BuiltinFonts = new Hashtable();
		/// <summary>
		/// File names whose creation with the requested encoding has already thrown, so later
		/// requests go straight to the Cp1252 fallback.
		/// </summary>
		private Hashtable FontsFaildCreation = new Hashtable();

		public GraphicStateObject(EMFXmlWriter parent)
			: base(parent)
		{
			// Stock objects must exist before the lines below pick the initial pen, brush and font
			// out of metaObjects.
			CreateStockObjects();

			LoadBuiltinFontsNameList();

			currentPoint =new Point(0,0);
			currentPen = (EmfPlusPen)metaObjects[(uint)enMetaObjectIndex.BLACK_PEN];
			currentBrush = (EmfPlusBrush)metaObjects[(uint)enMetaObjectIndex.WHITE_BRUSH];
			currentFont = (EmBaseObject)metaObjects[(uint)enMetaObjectIndex.SYSTEM_FONT];
		}

		private void LoadBuiltinFontsNameList()
		{
			XmlDocument doc = new XmlDocument();
			
			// The folder comes from the "VerifiersLocation" registry value; any failure to load or
			// parse the file is turned into a corrupted-installation exception.
			string file = Path.Combine(Common.RegistryUtility.GetValue("VerifiersLocation"),@"fonts.xml");
			try
			{
				doc.Load(file);

			}catch
			{
				throw new Exceptions.PAWCorruptedInstallationException("Error loading fonts information from: " + file + "\n" + "Corrupted Installation. Please re-install CommonLook Office.");
			}

			XmlNodeList nodes = doc.DocumentElement.SelectNodes("//BUILTIN/font");
			foreach(XmlNode node in nodes)
				BuiltinFonts.Add(node.GetXMLAttributeValue(enMetaTags.Name) , node);

		}
		//Create stock pens, brushes and fonts
		protected void CreateStockObjects()
		{
			//brushes
			metaObjects[(uint)enMetaObjectIndex.WHITE_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.WHITE_BRUSH);
			metaObjects[(uint)enMetaObjectIndex.LTGRAY_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.LTGRAY_BRUSH);
			metaObjects[(uint)enMetaObjectIndex.GRAY_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.GRAY_BRUSH);
			metaObjects[(uint)enMetaObjectIndex.DKGRAY_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.DKGRAY_BRUSH);
			metaObjects[(uint)enMetaObjectIndex.BLACK_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.BLACK_BRUSH);
			metaObjects[(uint)enMetaObjectIndex.NULL_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.NULL_BRUSH);
			metaObjects[(uint)enMetaObjectIndex.DC_BRUSH] = new EmfPlusBrush(m_parent, (uint)enMetaObjectIndex.DC_BRUSH);
			//pens
			metaObjects[(uint)enMetaObjectIndex.WHITE_PEN] = new EmfPlusPen(m_parent, (uint)enMetaObjectIndex.WHITE_PEN);
			metaObjects[(uint)enMetaObjectIndex.BLACK_PEN] = new EmfPlusPen(m_parent, (uint)enMetaObjectIndex.BLACK_PEN);
			metaObjects[(uint)enMetaObjectIndex.NULL_PEN] = new EmfPlusPen(m_parent, (uint)enMetaObjectIndex.NULL_PEN);
			metaObjects[(uint)enMetaObjectIndex.DC_PEN] = new EmfPlusPen(m_parent, (uint)enMetaObjectIndex.DC_PEN);
			//palette
			metaObjects[(uint)enMetaObjectIndex.DEFAULT_PALETTE] = new LogPalette(m_parent, (uint)enMetaObjectIndex.DEFAULT_PALETTE);
		}
		public void MoveTo(float x , float y)
		{
			Transform(ref x , ref y);
			m_CurrentX = x;
			m_CurrentY = y;
			// When CB is a separate content byte (such as a template), the path goes straight to
			// it; otherwise OW receives it and is given the point twice.
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.MoveTo(m_CurrentX, m_CurrentY);
			else
				m_parent.OW.MoveTo(m_CurrentX , m_CurrentY , m_CurrentX , m_CurrentY);
		}
		public void CurveTo(float x2 , float y2, float x3 , float y3)
		{
			Transform(ref x2,ref y2);
			Transform(ref x3,ref y3);
			m_CurrentX = x3;
			m_CurrentY = y3;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.CurveTo(x2, y2, x3 , y3);
			else
				m_parent.OW.CurveTo(x2 , y2 , x3 , y3);
		}
		public void Arc(float x1 , float y1 , float x2, float y2 , float startAngle , float sweepAngle)
		{
			Transform(ref x1,ref y1);
			Transform(ref x2,ref y2);

			// PDF's y axis is flipped relative to the metafile's, so a counter-clockwise angle
			// becomes clockwise: start 30, sweep 90 becomes start 330, sweep -90.
			startAngle = 360-startAngle;
			sweepAngle *= (-1);
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.Arc(x1 , y1 , x2, y2 , startAngle , sweepAngle);
			else
				m_parent.OW.Arc(x1 , y1 , x2, y2 , startAngle , sweepAngle);
		}
		public void CurveTo(float x1 ,float y1 , float x2 , float y2 , float x3 , float y3)
		{
			Transform(ref x1,ref y1);
			Transform(ref x2,ref y2);
			Transform(ref x3,ref y3);
			m_CurrentX = x3;
			m_CurrentY = y3;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.CurveTo(x1, y1, x2, y2, x3 , y3);
			else
				m_parent.OW.CurveTo(x1 , y1 , x2 , y2 , x3 , y3);
		}
		
		public void RMoveTo(float x , float y)
		{
			// The offset itself goes through Transform before it is added to the stored current
			// point.
			Transform(ref x , ref y);			
			m_CurrentX += x;
			m_CurrentY += y;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.MoveTo(m_CurrentX, m_CurrentY);
			else
				m_parent.OW.MoveTo(m_CurrentX , m_CurrentY , m_CurrentX, m_CurrentY);
		}

		public void LineTo(float x ,float y)
		{
			Transform(ref x , ref y);
			m_CurrentX = x ;
			m_CurrentY = y;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.LineTo(m_CurrentX, m_CurrentY);
			else
				m_parent.OW.LineTo(m_CurrentX, m_CurrentY);
		}

		public void RLineTo(float x ,float y)
		{
			Transform(ref x,ref y);
			m_CurrentX += x ;
			m_CurrentY += y;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.LineTo(m_CurrentX, m_CurrentY);
			else
				m_parent.OW.LineTo(m_CurrentX, m_CurrentY);
		}

		public void ClosePath()
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.ClosePath();
			else
				m_parent.OW.ClosePath();

		}
		public void NewPath()
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.NewPath();
			else
				m_parent.OW.NewPath();

		}

		public void Strock()
		{
			// A stock NULL_PEN draws nothing, so the path is only closed; any other pen, including
			// non-EmfPlusPen pens, strokes it.
			if (!(currentPen is EmfPlusPen) || ((EmfPlusPen)currentPen).StockID != (uint)enMetaObjectIndex.NULL_PEN )
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.Stroke();
				else
					m_parent.OW.Stroke();
			}
			else
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.ClosePath();
				else
					m_parent.OW.ClosePath();
			}
		}

		public void Clip()
		{		
			// ALTERNATE maps to the even-odd rule; any other fill mode uses nonzero winding.
			if (PolyFillMode == enPolygonFillMode.ALTERNATE)
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.EoClip();
				else
					m_parent.OW.EoClip();
			}
			else
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.Clip();
				else
					m_parent.OW.Clip();	
			}
		}

		public void StrockAndFill()
		{
			// With a stock NULL_PEN only the fill is painted and the outline is skipped entirely.
			if ((currentPen is EmfPlusPen) && ((EmfPlusPen)currentPen).StockID == (uint)enMetaObjectIndex.NULL_PEN)
			{
				if (PolyFillMode == enPolygonFillMode.ALTERNATE)
				{
					if (m_parent.CB != m_parent.OW.DirectContent)
						m_parent.CB.EoFill();
					else
						m_parent.OW.EoFill();
				}
				else
				{
					if (m_parent.CB != m_parent.OW.DirectContent)
						m_parent.CB.Fill();
					else
						m_parent.OW.Fill();
				}
				return;
			}
			
			bool bFillAndStroke = true;
			if (currentBrush is EmfPlusBrush)
			{
				EmfPlusBrush brush = (EmfPlusBrush)currentBrush;
				// A non-EmfPlusBrush brush keeps the default of fill-and-stroke. An EmfPlusBrush
				// fills only when it is not NULL_BRUSH and is solid, or hatched on an OPAQUE
				// background; other cases just close and stroke.
				bFillAndStroke = brush.StockID != (uint)enMetaObjectIndex.NULL_BRUSH && 
					(brush.BrushType == enBrushType.BrushTypeSolidColor || 
					 (brush.BrushType == enBrushType.BrushTypeHatchFill && BackgroundMode == enBackgroundMode.OPAQUE));
			}

			if (bFillAndStroke)
			{
				if (PolyFillMode == enPolygonFillMode.ALTERNATE)
				{
					if (m_parent.CB != m_parent.OW.DirectContent)
						m_parent.CB.ClosePathEoFillStroke();
					else
						m_parent.OW.ClosePathEoFillStroke();
				}
				else
				{
					if (m_parent.CB != m_parent.OW.DirectContent)
						m_parent.CB.ClosePathFillStroke();
					else
						m_parent.OW.ClosePathFillStroke();
				}
			}
			else
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.ClosePathStroke();
				else
					m_parent.OW.ClosePathStroke();
		}

		public void Fill()
		{
			if (PolyFillMode == enPolygonFillMode.ALTERNATE)
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.EoFill();
				else
					m_parent.OW.EoFill();
			}
			else
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.Fill();
				else
					m_parent.OW.Fill();
			}
		}
		
		public BaseFont GetBaseFont(string fontName , bool bold , bool italic, string codePage, ref bool bRegulerStyleOnly)
		{
			BaseFont bs=null;
			
			// Anything from the first '-' on is dropped, so "Arial-Bold" is looked up as "Arial".
			if (fontName.Contains("-"))
			{
			   fontName=fontName.Substring(0 ,fontName.IndexOf('-'));
			}

			if (fontName.StartsWith("@"))
			{
				//want to use Verticle orientation of CODE font don't need it. We create this font but when using remove '@' from the beginning
				fontName=fontName.Substring(1);
			}			

			// Builds the styled lookup key; bold and italic gives "Arial BoldItalic", bold only
			// gives "Arial Bold".
			string selector = fontName + (bold && italic ? " BoldItalic" : bold ? " Bold" : italic ? " Italic" : "");
			XmlNode node = (XmlNode)BuiltinFonts[selector];
			// The unstyled entry is not consulted for Symbol, so Symbol counts as builtin only
			// through its styled key.
			XmlNode node1 = fontName.CompareTo("Symbol") == 0 ? null : (XmlNode)BuiltinFonts[fontName];

			bool bIsUnicode = (node != null && node.GetXMLAttributeValue(enMetaTags.UNICODE) != null && node.GetXMLAttributeValue(enMetaTags.UNICODE).ToLower() == "yes") ||
				              (node1 != null && node1.GetXMLAttributeValue(enMetaTags.UNICODE) != null && node1.GetXMLAttributeValue(enMetaTags.UNICODE).ToLower() == "yes");

			// Identity-H needs a builtin entry marked UNICODE="yes"; any other encoding needs only
			// a builtin entry. Everything else takes the embedded-file branch below.
			if (((codePage == "Identity-H") && bIsUnicode) ||
				( (codePage != "Identity-H") && (node != null || node1 != null)))
			{
				string name = "";

				// Times New Roman and Courier/Helvetica/ZapfDingbats map to PDF standard Type 1
				// names, e.g. bold italic Helvetica becomes "Helvetica-BoldOblique".
				if (fontName == "Times New Roman")
				{
                    if (bold && italic)
						name = "Times-BoldItalic";
					else if (bold)
						name = "Times-Bold";
					else if (italic)
						name = "Times-Italic";
					else
						name = "Times-Roman";
				}
				else if (fontName == "Courier" || fontName == "Helvetica" || fontName == "ZapfDingbats")
				{
					if (bold && italic)
						name = fontName + "-BoldOblique";
					else if (bold)
						name = fontName + "-Bold";
					else if(italic)
						name = fontName + "-Oblique";
					else
						name = fontName;
				}
				else
					name = FontUtil.FindFontFileName(fontName , bold , italic , codePage , ref bRegulerStyleOnly);

				// A font whose file cannot be found falls back to a Courier file of the same
				// style.
				if (name == "" || name == null)
				{
                    name = FontUtil.GetFontFileName2("courier", bold, italic);
				}

				// Stays true when the first attempt is skipped or throws, which triggers the
				// Cp1252 retry below.
				bool bFirstSuccess = true;
				if (FontsFaildCreation[name] == null)
				{
					try
					{
						bs = BaseFont.CreateFont(name, codePage, false);
						bFirstSuccess = false;
					}
					catch
					{
						// A Cp1252 failure is final because the fallback would retry the same
						// encoding, so it is rethrown rather than cached.
						if (codePage.Equals("Cp1252"))
							throw new Exception("Unable to load Font " + fontName + " with encoding " + codePage);
						// Remembers the failure so the next request for this file skips straight
						// to Cp1252.
						FontsFaildCreation[name] = 1;
					}
				}	
				
				if (bFirstSuccess)
					bs = BaseFont.CreateFont(name, "Cp1252", false);
			}
			else
			{
				// Non-builtin fonts are located on disk and created embedded; the lookup falls
				// back first to GetFontFileName2 for the same name, then to Courier.
				string name = FontUtil.FindFontFileName(fontName, bold, italic, codePage, ref bRegulerStyleOnly);

				if (name == "" || name == null)
				{
					//we don't want to leve font unassigned :)
					name = FontUtil.GetFontFileName2(fontName, bold, italic);
				}

				if (name == "" || name == null)
				{
					//we don't want to leve font unassigned :)
					name = FontUtil.GetFontFileName2("courier", bold, italic);
				}

				bool bFirstSuccess = true;
				if (FontsFaildCreation[name] == null)
				{
					try
					{
                        // A .ttc collection holds several faces, so it is registered with
                        // FontFactory and the face is fetched by family name instead of passing
                        // the path to CreateFont.
                        if (name.EndsWith("ttc"))
                        {
                            iTextSharp.text.FontFactory.Register(name);
                            bs = iTextSharp.text.FontFactory.GetFont(fontName, codePage).BaseFont;
                        }
                        else
                            bs = BaseFont.CreateFont(name, codePage, true);
						bFirstSuccess = false;
					}
					catch
					{
						if (codePage.Equals("Cp1252"))
							throw new Exception("Unable to load Font " + fontName + " with encoding " + codePage);

						FontsFaildCreation[name] = 1;
					}
				}

				if (bFirstSuccess)
				{
					//for the case something goes wrong when creating font with expected encoding page
					//just no to get empty BaseFont and code should continue as planed
					bs = BaseFont.CreateFont(name, "Cp1252", true);
				}
			}
			
			return bs;
		}

		public void SetFontAndSize(BaseFont bs, float fontSize)
		{
			// Unlike the path operations, font selection always goes through OW, even when CB is a
			// separate content byte; the size is cached for later text code.
			m_parent.OW.SetFontAndSize(bs, fontSize);
			currentFontSize=fontSize;
		}

		public void FillPie(float  startAngle , float  sweepAngle ,
			float x1 , float y1 , float x2 , float y2, bool strockAndFill )
		{
			Transform(ref x1,ref y1);
			Transform(ref x2,ref y2);

			// Angles are mirrored the same way as in Arc to account for the flipped y axis.
			startAngle = 360-startAngle;
			sweepAngle *= (-1);

			// The box is normalised to min/max corners before asking iTextSharp for Bezier
			// segments. An empty result (nothing to draw) returns before any path is started.
			System.Collections.Generic.IList<double[]> ar = PdfContentByte.BezierArc(Math.Min(x1, x2), Math.Min(y2, y1), Math.Max(x2, x1), Math.Max(y1, y2), startAngle, sweepAngle);
			
			if (ar.Count == 0)
			    return;
			
			float xCenter = (x1+x2)/2;
			float yCenter = (y1+y2)/2;

			// Each segment holds eight values, a start point followed by two control points and an
			// end point. The first segment's start is where the straight edge from the centre
			// meets the arc.
			float[] pt = Array.ConvertAll(ar[0], v => (float)v);

			if (m_parent.CB != m_parent.OW.DirectContent)
			{
				m_parent.CB.MoveTo(xCenter, yCenter);
				m_parent.CB.LineTo(pt[0], pt[1]);
			}
			else
			{
				m_parent.OW.MoveTo(xCenter, yCenter  , xCenter, yCenter);
				m_parent.OW.LineTo(pt[0], pt[1]);
			}
	
				// Curves use indices 2 to 7 of each segment; the start points repeat the previous
				// end point and are skipped.
				for (int k = 0; k < ar.Count; ++k) 
				{
					pt = Array.ConvertAll(ar[k], v => (float)v);
					if (m_parent.CB != m_parent.OW.DirectContent)
						m_parent.CB.CurveTo(pt[2], pt[3], pt[4], pt[5], pt[6], pt[7]);
					else
						m_parent.OW.CurveTo(pt[2], pt[3], pt[4], pt[5], pt[6], pt[7]);
				}

				// Closing back to the centre makes the wedge shape before it is filled, or filled
				// and stroked.
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.LineTo(xCenter, yCenter);
				else
					m_parent.OW.LineTo(xCenter, yCenter);
			
			if (strockAndFill)
				StrockAndFill();
			else
				Fill();
		}

		public virtual void SetColorFill(Color value)
		{
			SetRGBColorFill(value.R , value.G , value.B);
		}		
		public void SetRGBColorFill(int r , int g , int b)
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetRgbColorFill(r,g,b);
			else
				m_parent.OW.SetRGBColorFill(r,g,b);

			// Setting a colour replaces any pattern, so both caches stay mutually exclusive.
			currentFillColor = new Color(r , g , b);
			currentPatternPainter = null;
		}
        public void SetRGBAColorFill(int r, int g, int b, int a)
        {

            if (m_parent.CB != m_parent.OW.DirectContent)
            {
                // Alpha 255 is opaque and needs no graphics state; otherwise the fill opacity is
                // a/255, e.g. 128 gives about 0.502. That state remains set on the content stream
                // for later fills.
                if (a != 255)
                {
                    // transparent definition
                    PdfGState gState = new PdfGState();
                    gState.FillOpacity = (a & 0xff) / 255f;
                    gState.BlendMode = new PdfName("Normal");
                    gState.Put(PdfName.TYPE, PdfName.Extgstate);
                    m_parent.CB.SetGState(gState);

                }
                m_parent.CB.SetRgbColorFill(r, g, b);
            }
            else
            {
                if (a != 255)
                {
                    // transparent definition
                    PdfGState gState = new PdfGState();
                    gState.FillOpacity = (a & 0xff) / 255f;
                    gState.BlendMode = new PdfName("Normal");
                    gState.Put(PdfName.TYPE, PdfName.Extgstate);
                    m_parent.OW.SetPdfGState(gState);

                }
                m_parent.OW.SetRGBColorFill(r, g, b);
            }

            currentFillColor = new Color(r, g, b);
            currentPatternPainter = null;
        }
        public void SetPatternFill(PdfPatternPainter p)
		{
			// Re-selecting the same painter object emits nothing.
			if ( p != currentPatternPainter)
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.SetPatternFill(p);
				else
					m_parent.OW.SetPatternFill(p);
			
				currentPatternPainter = p;
				currentFillColor = null;
			}
		}
		
		public void MoveText(float posX, float posY)
		{
			// Text positioning goes through the same Transform as path coordinates.
			Transform(ref posX , ref posY);
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.MoveText(posX,posY);
			else
				m_parent.OW.MoveText(posX , posY);
		}
		
		public void ShowText(string txt)
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.ShowText(txt);
			else
				m_parent.OW.ShowText(txt);
		}
		public void ShowText(PdfTextArray text)
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.ShowText(text);
			else
				m_parent.OW.ShowText(text);
		}
		public void EndText()
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.EndText();
			else
				m_parent.OW.EndText();
		}

		public void Rectangle(float x1 , float y1, float x2 , float y2)
		{
			Transform(ref x1,ref y1);
			Transform(ref x2,ref y2);

			// Corners are normalised to an origin and size: (10,50) and (30,20) become x 10, y 20,
			// width 20, height 30.
			float _x1 =  Math.Min(x1, x2);
			float _y1 =  Math.Min(y1, y2);
			float _x2 =  Math.Abs(x2-x1);
			float _y2 =  Math.Abs(y2-y1);


			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.Rectangle(_x1 , _y1, _x2 , _y2);
			else
				m_parent.OW.Rectangle(_x1 , _y1, _x2 , _y2);
		}

		public void SetGrayFill(float gray)
		{
			// Skipped when the cached fill colour already equals this gray, compared as each
			// channel divided by 255; a pattern fill (null colour) always emits.
			if ((currentFillColor == null) 
				|| ((currentFillColor.R / (float) 255.0 != gray) || (currentFillColor.G / (float) 255.0 != gray) || (currentFillColor.B / (float) 255.0 != gray)))
			{
				if (m_parent.CB != m_parent.OW.DirectContent)
					m_parent.CB.SetGrayFill(gray);
				else
					m_parent.OW.SetGrayFill(gray);	

				currentFillColor = new Color(gray, gray, gray);
				currentPatternPainter = null;
			}
		}

		public virtual void SetGrayStroke(float value)
		{	
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetGrayStroke(value);
			else
				m_parent.OW.SetGrayStroke(value);

			currentStrockColor = new Color(value , value, value);
		}
		public void ContactMatrix(Matrix m)
		{
			// Combines m into the current matrix through the property setter.
			CTM *= m;
		}
		public void SetCTM(Matrix ctm)
		{
			CTM = ctm;
		}
		public void SetLineWidth(float width)
		{
			// Skips the call when the stored width equals the new width rounded to two decimals,
			// e.g. 1.004 after 1.0 emits nothing.
			if (currentLineWidth == Math.Round(width, 2))
				return;

            currentLineWidth =  width;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetLineWidth(width);
			else
				m_parent.OW.SetLineWidth(width);
		}

		public void SetRGBColorStroke(int r , int g , int b)
		{
			// Equal components are emitted as a gray stroke, e.g. (128,128,128) becomes gray
			// 128/255 ≈ 0.502.
			if(r==g && g==b)
			{
				SetGrayStroke((float)r/(float)255.0);
				return;
			}

			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetRgbColorStroke(r,g,b);
			else
				m_parent.OW.SetRGBColorStroke(r,g,b);

			currentStrockColor = new Color(r , g , b);
		}
		public void BeginText()
		{
			if (m_parent.CB != m_parent.OW.DirectContent)
			{
				m_parent.CB.BeginText();
				// The rendering mode is re-applied after every BeginText so each text object
				// starts in the current mode.
				m_parent.CB.SetTextRenderingMode(textRenderingMode);
			}
			else
			{
				m_parent.OW.BeginText();
				m_parent.OW.SetTextRenderingMode(textRenderingMode);
			}
		}

		public void SetLineJoin(enLineJoinType lineJoinType)
		{
			// Both miter variants map to PDF's miter join. An unlisted value keeps the previous
			// m_lineJoin, which is still sent below.
			switch (lineJoinType) 
			{
				case enLineJoinType.LineJoinTypeBevel:
					m_lineJoin =(int) PdfContentByte.LINE_JOIN_BEVEL;
					break;
				case enLineJoinType.LineJoinTypeMiter:
				case enLineJoinType.LineJoinTypeMiterClipped:
					m_lineJoin =(int) PdfContentByte.LINE_JOIN_MITER;
					break;
				case enLineJoinType.LineJoinTypeRound:
					m_lineJoin = (int) PdfContentByte.LINE_JOIN_ROUND;
					break;
			}
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetLineJoin(m_lineJoin);
			else
				m_parent.OW.SetLineJoin(m_lineJoin);
		}

		public void SetLineCap(enLineCapType lineCapType)
		{
			// PDF has only butt, round and projecting caps, so all flat, square and custom styles
			// become butt, and diamond, arrow and mask become projecting. An unlisted value
			// resends the previous cap.
			switch (lineCapType)
			{
				case enLineCapType.LineCapTypeFlat:
				case enLineCapType.LineCapTypeSquare:
				case enLineCapType.LineCapTypeTriangle:
				case enLineCapType.LineCapTypeNoAnchor:
				case enLineCapType.LineCapTypeSquareAnchor:
				case enLineCapType.LineCapTypeCustom:
					m_LineCap =(int) PdfContentByte.LINE_CAP_BUTT;
					break;
				case enLineCapType.LineCapTypeRound:
				case enLineCapType.LineCapTypeRoundAnchor:
					m_LineCap = (int) PdfContentByte.LINE_CAP_ROUND;
					break;
				case enLineCapType.LineCapTypeDiamondAnchor:
				case enLineCapType.LineCapTypeArrowAnchor:
				case enLineCapType.LineCapTypeAnchorMask:
					m_LineCap = (int) PdfContentByte.LINE_CAP_PROJECTING_SQUARE;
					break;
			}
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetLineCap(m_LineCap);
			else
				m_parent.OW.SetLineCap(m_LineCap);
		}
		public void SetMiterLimit(float miterLimit)
		{
			m_miterLimit = miterLimit;
			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.SetMiterLimit(miterLimit);
			else
				m_parent.OW.SetMiterLimit(miterLimit);
		}
		
		public void SetCTM(float a , float b, float c , float d , float e , float f)
		{
			CTM = new Matrix(a , b , c , d , e , f);
		}
		
		public void RoundRectangle(float x1 , float y1 , float x2 , float y2 , float r)
		{
			Transform(ref x1,ref y1);
			Transform(ref x2,ref y2);

			float _x1 =  Math.Min(x1, x2);
			float _y1 =  Math.Min(y1, y2);
			float _x2 =  Math.Abs(x2-x1);
			float _y2 =  Math.Abs(y2-y1);

			if (m_parent.CB != m_parent.OW.DirectContent)
				m_parent.CB.RoundRectangle(_x1 , _y1, _x2 , _y2 , r );
			else
				m_parent.OW.RoundRectangle(_x1 , _y1, _x2 , _y2 , r );
        }

        public void SelectMetaObject(uint index, bool plus)
        {
            EmBaseObject obj = null;

            // Plus objects live in a separate table from classic EMF objects with the same index.
            // An empty slot is ignored and leaves the current objects unchanged.
            if (plus)
                obj = (EmBaseObject)metaObjectsPlus[index];
            else
                obj = (EmBaseObject)metaObjects[index];

            if (obj == null)
                return;

            obj.Select();
            SetCurrentObj(obj);
        }

		public EmBaseObject GetMetaObject(uint index , bool plus)
		{
			if (plus)
				return (EmBaseObject) metaObjectsPlus[index];
			else
				return (EmBaseObject) metaObjects[index];
		}
		
		public void AddMetaObject(uint index , EmBaseObject obj , bool plus)
		{
			if (plus)
				metaObjectsPlus[index] = obj;
			else
				metaObjects[index] = obj;
        }

		public void SetCurrentObj(EmBaseObject obj)
		{
			// LogFontExDv is unwrapped through its nested LogFontEx to the inner LogFont. Objects
			// that are not fonts, pens or brushes, such as palettes, are selected without changing
			// any current object.
			if (obj is EmfPlusFont || obj is LogFont)
				currentFont = obj;
			else
                if (obj is LogFontExDv)
                    currentFont = ((LogFontEx)obj["LogFontEx"])["LogFont"] as LogFont;
                else
				if (obj is EmfPlusPen || obj is LogPen)
            {
                currentPen = obj as PenBase;
            }
				else 
            if (obj is EmfPlusBrush || obj is LogBrushEx)
                currentBrush = obj;
            }

		public void DeleteMetaObject(int index)
		{
			// Only clears the classic table; plus objects are not removed here.
			metaObjects[(uint)index] = null;
		}

		public void SaveState(int level = -1, EMFXmlWriter newParent = null)
		{
			if(m_parent.CB!=m_parent.OW.DirectContent)
				m_parent.CB.SaveState();
			else
				m_parent.OW.SaveState();

			// The PDF state is pushed first and the snapshot second, so each MetaState pairs with
			// one PDF save. A new parent takes effect only after the snapshot is stored.
			MetaState state = new MetaState(this , level);
			savedStates.Push(state);
			if (newParent != null)
				m_parent = newParent;
		}

		public void RestoreState(int index = -1)
		{
            // A negative index pops up to -index entries, capped at the stack size. With -3 and
            // two saved states, two PDF restores and two pops happen, and the last popped snapshot
            // becomes the current state.
            if (index < 0)//Pop state
            {
                if (savedStates.Count == 0)
                    return;

                int count = Math.Min(-index, savedStates.Count);//To stay in bounds
                MetaState nextMeta = null;
                while (count-- != 0)
                {
                    if (m_parent.CB != m_parent.OW.DirectContent)
                        m_parent.CB.RestoreState();
                    else
                        m_parent.OW.RestoreState();
                    nextMeta = (MetaState)savedStates.Pop();

                }
                metaState = nextMeta;
            }
            else
            {
                if (savedStates.Count == 0)
                    return;
                // A non-negative index pops at least once and keeps popping until m_level equals
                // index or the stack empties.
                do
                {
                    if (m_parent.CB != m_parent.OW.DirectContent)
                        m_parent.CB.RestoreState();
                    else
                        m_parent.OW.RestoreState();

                    metaState = (MetaState)savedStates.Pop();
                }
                while (m_level != index && savedStates.Count > 0);
            }
		}
		public void Cleanup()
		{
			// Emits one PDF restore per saved state to balance the content stream, but leaves
			// savedStates itself untouched.
			for (int count = savedStates.Count;count > 0; count--)
			{
				if(m_parent.CB!=m_parent.OW.DirectContent)				
					m_parent.CB.RestoreState();
				else
					m_parent.OW.RestoreState();
			}
		}
	

		public float PAGEHEIGHT
		{
			get 
			{
				// A placeable WMF uses its Bottom bound minus the window y offset. Otherwise the
				// height of the template or current page is used.
				if (m_parent is WmfPlaceable)
					return ((int)((WmfPlaceable)m_parent)["Bottom"] - offsetWy);
				
				if (m_parent.CB is PdfTemplate)
					return ((PdfTemplate)m_parent.CB).Height;
				else
					return m_parent.PDF.CurrentPageHeight;
			}
		}
	
		public float PAGEWIDTH
		{
			get 
			{
				if (m_parent.CB is PdfTemplate)
					return ((PdfTemplate)m_parent.CB).Width;
				else
					return m_parent.PDF.CurrentPageWidth;
			}
		}

		public Matrix VCTM
		{
			get
			{
				// Converts device pixels to PDF points: at 96 DPI the factor is 72/96 = 0.75.
				Matrix mDevMat = new Matrix(72f/LogicalDpiX , 0 , 0 , 72f/LogicalDpiY , 0 , 0);
				return CTM * mDevMat;
			}
		}

		public Matrix DCTM
		{
			get 
			{
				// Flips y and moves the origin to the top of the placement rectangle, since PDF's
				// y axis points up.
				Matrix mRect = new Matrix(1f, 0, 0 , -1f, m_parent.RectanglePositionX, m_parent.RectanglePositionY + PAGEHEIGHT );
				// EMF+ coordinates are not rescaled by DPI here.
				Matrix mDevMat = m_parent is EmfPlusMetafile
                    ? new Matrix(1, 0, 0, 1, 0, 0) : new Matrix(72f / LogicalDpiX, 0, 0, 72f / LogicalDpiY, 0, 0);
                
				float origVx = this.origVx;
				float origVy = this.origVy;
				float extentVx = this.extentVx;
				float extentVy = this.extentVy;
				float offsetWx = this.offsetWx;
				float offsetWy = this.offsetWy;
				float extentWx = this.extentWx;
				float extentWy = this.extentWy;

				// Maps window to viewport: a window extent of 1000 against a viewport extent of
				// 500 scales by 0.5 and translates by -offsetW*0.5 + origV. If either viewport
				// extent is zero, the identity matrix is used instead.
				Matrix mScale = extentVx * extentVy == 0 ? new Matrix(1, 0, 0, 1, 0, 0) :
					new Matrix( extentVx / extentWx,0 ,0  ,	extentVy / extentWy
					, -offsetWx * extentVx/extentWx + origVx,
					- offsetWy * extentVy/extentWy + origVy);
				Matrix localCTM = this.CTM * mDevMat;
                // The order of the three factors matters, since matrix products do not commute.
                return (mScale * localCTM * mRect);
			}
		}
		public Matrix TCTM1
		{
			get 
			{
				Matrix mRect = new Matrix(1.0f, 0, 0 , -1.0f, m_parent.RectanglePositionX, m_parent.RectanglePositionY + PAGEHEIGHT );
				Matrix t1 = this.CTM * mRect;
				// TCTM1 and TCTM2 are the page-flipped CTM additionally mirrored in x or in y
				// respectively, without the DPI and window scaling DCTM adds.
				Matrix tempCTM1= new Matrix(-1, 0, 0, 1, 0, 0);
				return (t1 * tempCTM1); 
			}
		}
		public Matrix TCTM2
		{
			get 
			{
				Matrix mRect = new Matrix(1.0f, 0, 0 , -1.0f, m_parent.RectanglePositionX, m_parent.RectanglePositionY + PAGEHEIGHT );
				Matrix t1 = this.CTM * mRect;
				Matrix tempCTM2 = new Matrix(1, 0, 0, -1, 0, 0);
				return  (t1 * tempCTM2);
			}
		}
					
		public void Transform(ref float x , ref float y)
		{	
			Matrix pos = new Matrix(x,y);
			pos *= DCTM;
								 
			// After the full DCTM the window offset is removed again in x and added back in y.
			x = pos[0] - offsetWx;
			y = pos[1] + offsetWy;
		}

		public float TransformX(float x)
		{
			// Only one axis is transformed, with the other coordinate set to zero; DCTM's
			// translation is still included and no offset correction is applied.
			Matrix pos = new Matrix(x,0);
			pos *= DCTM;

			return pos[0];
		}

		public float TransformY(float y)
		{
			Matrix pos = new Matrix(0, y);
			pos *= DCTM;

			return pos[1];
		}
        public void VTransform(ref float x, ref float y)
        {
            // VCTM carries only CTM and DPI scaling, with no page flip or window mapping.
            VCTM.VTransform(ref x, ref y);
        }
		public float FontTransform(float fontSize)
		{
			// The size is passed as both coordinates and only the transformed x is returned.
			float y1=fontSize;
			VCTM.VTransform(ref fontSize, ref y1);

			return fontSize;
		}

		public float VTransformX(float x)
        {
            float y = 0;
            VCTM.VTransform(ref x, ref y);
            return x;
		}

		public float VTransformY(float y)
		{
			float x = 0;
			VCTM.VTransform(ref x, ref y);

			return y;
		}

		//used by PolyText(Exa)
		public void SetTextRenderingMode(enTextRenderingHint value)
		{
			// Only records the hint; nothing is written to the PDF here.
			if (value == textRendering)
				return;
			textRendering = value;
		}

		#region m_ClippedState control
		private bool bClippedState;

		public bool ClippedState
		{
			get { return this.bClippedState; }
		}

		public void SetClipState()
		{
			// A clip already in effect is restored away first, so at most one clip save is on the
			// stack and a new clip replaces rather than intersects the old one.
			if (bClippedState)
				this.RestoreState(-1);

			this.SaveState(-1 , null);
			bClippedState = true;
		}
		public void ResetClipState()
		{
			if (bClippedState)
				this.RestoreState(-1);

			bClippedState = false;
		}

		#endregion
		/// <summary>
		/// "Things" to perform during end of file
		/// </summary>
		public void FinilaizePage()
		{
			// Pops an outstanding clip save so the page ends with balanced save and restore
			// operators.
			if (ClippedState)
				ResetClipState();
		}
	}
}

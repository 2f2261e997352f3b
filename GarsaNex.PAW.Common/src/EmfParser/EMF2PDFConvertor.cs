using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GarsaNex.PAW.EmfParser.EmfObjects;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;
using System.Drawing.Text;
using GarsaNex.PAW.Exceptions;
using System.IO;
using System.Text;
using GarsaNex.PAW.EmfParser;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Class Name  : EMF2PDFConvertor
	/// Class Type  : Entry Point Supplementary Class
	/// Description : Contains some operations specific to PDF Format            
	/// </summary>
	public class EMF2PDFConvertor : EMFXmlWriter
	{
		private EMFParser m_EMFParser = null;
		private System.String sWMFPages = "";
		private bool bSkippedRecords = false;
		private bool bError = false;
		private AccessiblePDFDoc pdf;
		private bool m_bCreateEXML = false;
		private XmlDocument m_xDoc;
		private XmlNode m_xRoot;
		private GraphicStateObject gsobject;
		private ProgressDialog m_pd = null;
		private bool _subEMFProcessing;
		private string m_OrgDocumentName;
		public override float PPI{
			// PDF user space uses 72 units per inch.
			get{
				return 72f;
			}
		}

		/// <summary>
		/// Get the EMF Record Data Object
		/// </summary>
		public override EMFRecordData EMFRecordData{
			get{
				if(m_EMFParser==null)
					return null;
				return m_EMFParser.RecordData;			
			}
		}
		public override float RectanglePositionX
		{
			get {return 0;}
		}
		public override float RectanglePositionY
		{
			get {return 0;}

		}
        /// <summary>
        /// Inform the Convertor about the bounding box of the rectangular area in which the EMF will be drawn 
        /// </summary>
        public void SetRectBoundaries(float x, float y, float width, float height)
        {
            this.PDF.RectangleBB = new BoundingBox(x, y, width, height, true);
        }
        /// <summary>
        /// Access the parser Object
        /// </summary>
		public override EMFParser Parser 
		{
			get{return m_EMFParser;}
		}	
	    /// <summary>
		/// Get or Set the that the EMF contains records in a later version than what we can understand
		/// </summary>
		public override bool SkippedRecords 
		{
			get{return bSkippedRecords;}
			set{bSkippedRecords = value;}
		}
	    /// <summary>
		/// Gte or Set the informaiton whether an error occured
		/// </summary>
		public override bool Error 
		{
			get{return bError;}
			set{bError = value;}
		}
        /// <summary>
		/// gets/sets WMF Pages met in the EMF document
		/// </summary>
		public override string WMFPages
		{
			get{return sWMFPages;}
			// Each assignment appends rather than replaces: setting "3" then "7" yields "3,7".
			set
			{
				if(sWMFPages.Length==0)
				{
					sWMFPages += value;
				}
				else
				{
					sWMFPages+=",";
					sWMFPages+=value;
				}
			}
		}

		/// <summary>
		/// Get the directcontent object of the PdfWriter
		/// </summary>
		public override PdfContentByte CB
		{
			get
			{
				// Throws if the constructor has not set pdf.
				return pdf.writer.DirectContent;
			}
		}
        /// <summary>
        /// get the PdfWriter Object
        /// </summary>
		public override PdfOptimizedWriter OW
		{
			get{return pdf.writer;}
		}
        /// <summary>
        /// Get the PDF Document Object
        /// </summary>
        public override AccessiblePDFDoc PDF
        {
            get { return this.pdf; }
        }
        /// <summary>
        /// Access the Graphic State Object
        /// </summary>
        public override GraphicStateObject GSObject
		{
			get{return gsobject;}
		}
        /// <summary>
        /// get the progress dialog
        /// </summary>
		public override ProgressDialog ProgressDialog{
			get {return m_pd;}
		} 

		public override bool SubEMFProcessing{
			get {return this._subEMFProcessing;}
		}        /// <summary>
		/// set the involved Parser
		/// </summary>
		public void SetParser(EMFParser parser)
		{
			this.m_EMFParser = parser;
		}
		public EMF2PDFConvertor(string docFileName, string taggingXMLInfoFileName,
			string targetPDFFileName, bool bCreateEXML, ProgressDialog pd,
			bool subEmfProcessing)
		{
			// Removes every ".tag" occurrence, not only a trailing one, so the XML trace is saved
			// as the document name plus ".EXML".
			m_OrgDocumentName = taggingXMLInfoFileName.Replace(".tag",string.Empty);
			this.m_bCreateEXML = bCreateEXML;
			_subEMFProcessing = subEmfProcessing;
			// FileMode.Create overwrites an existing target file. The stream is handed to
			// AccessiblePDFDoc, and Close on the PDF ends it.
			this.pdf = new AccessiblePDFDoc(new FileStream(targetPDFFileName, FileMode.Create),
				taggingXMLInfoFileName,_subEMFProcessing);

			m_pd = pd;
			pdf.ProgressDialog = pd;

			if(m_bCreateEXML==true)
			{
				m_xDoc = new System.Xml.XmlDocument();

				// Create Header Information, <?xml version="1.0" encoding="utf-8" ?>
				XmlDeclaration xmldecl;
				xmldecl = m_xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
				m_xDoc.InsertBefore(xmldecl, m_xDoc.DocumentElement);

				// Create the root element
				m_xRoot = m_xDoc.CreateElement("EMF");
				m_xDoc.AppendChild(m_xRoot);
			}
		}

		/// <summary>
		/// Must be paired with EndPDFPage; the graphic state object is created fresh for every
		/// page.
		/// </summary>
		public void StartPDFPage()
		{
			if(m_bCreateEXML==true)
			{
				m_xNode = m_xDoc.CreateElement("Page");
				m_xRoot.AppendChild(m_xNode);
			}
			this.PDF.StartPage();

			// Created after StartPage because it is bound to the page that has just been opened.
			gsobject = new GraphicStateObject(this);
			pdf.GSObject = gsobject;
		}
		public void EndPDFPage()
		{
			// Finalizes the graphic state before EndPage so pending drawing reaches the page
			// content.
			gsobject.FinilaizePage();
			this.PDF.EndPage();
			
			// Feinheiten verbessern
			// an endpage wirft ein error, wenn es eine leere Seite ist!!!
			if(pdf.writer.DirectContent.ToString().Length < 25)
			{
				pdf.writer.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA,BaseFont.CP1250,BaseFont.EMBEDDED),12);
				pdf.writer.BeginText();
				pdf.writer.ShowText("");
				pdf.writer.EndText();
				pdf.writer.NewPage();
			}
			FlushPageGdi();
		}
		public void FinilizePDF()
		{
			// The PDF is closed before reflow problems are read, so warnings cover all pages.
			this.PDF.Close();
			if(m_bCreateEXML==true)
			{
				// changed with .tag to handle same name, but different type
				m_xDoc.Save(m_OrgDocumentName + ".EXML");
			}

			if(OW.PagesWithReflowProblems.Count>0)
			{
				System.String sPages = "";
				foreach(int page in OW.PagesWithReflowProblems)
				{
					sPages += page.ToString();
					sPages += ", ";
				}
				// Drops the trailing ", " so pages 2 and 5 give "2, 5.". This is safe because the
				// list holds at least one page here.
				sPages = sPages.Substring(0,sPages.Length-2);
				sPages +=  ".";

				System.String msg = "";
				// Container sorting selects the physical-order warning; otherwise the reflow
				// warning is shown. The singular or plural text follows the page count.
				if(OW.SortContainers==true)
				{
					if(OW.PagesWithReflowProblems.Count==1)
						msg = String.Format(ResourceManager.GetString("MSG_PHYSICAL_WARNING_ONE_PAGE"),sPages);
					else
						msg = String.Format(ResourceManager.GetString("MSG_PHYSICAL_WARNING_MUL_PAGES"),sPages);
				}
				else
				{
					if(OW.PagesWithReflowProblems.Count==1)
						msg = String.Format(ResourceManager.GetString("MSG_REFLOW_WARNING_ONE_PAGE"),sPages);
					else
						msg = String.Format(ResourceManager.GetString("MSG_REFLOW_WARNING_MUL_PAGES"),sPages);
				}
				// Only the message box depends on this flag; the text is built regardless.
				if(OW.DisplayOrderWarning) 
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_WARNING") + " " + msg, ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// various start and end page actions have been outsourced to an independent function for outside usage (SVG or HTML converters)
		/// </summary>
		public void ProcessEMF(string file)
		{
			try
			{
				this.ProcessEMF(File.ReadAllBytes(file));
			}
			catch(Exception ex)
			{
				// The PDF is closed before the error is rethrown so the output stream is not left
				// open; a failure while closing is ignored so the original error is the one
				// logged.
				try
				{
					this.PDF.Close();
				}
				catch{}
				ErrorLogger.LogException(ex);

				// Aborting errors pass through unchanged so a cancel is not reported as
				// unsupported content; all other errors become PAWUnsupportedFeatureException.
				if(ex is AbortingException)
					throw(ex);

				throw new PAWUnsupportedFeatureException(ResourceManager.GetString("ERROR_UNSUPPORTED"));
			}
		}
		public void ProcessEMF(IntPtr emfHandle, string EmfFile = null)
		{
			try
			{
				// A file name, when given, takes precedence over the handle; its bytes are read.
				// With the handle, false means the Metafile does not delete it on dispose, so the
				// caller keeps ownership.
				if (EmfFile != null) 
				{
					this.ProcessEMF(File.ReadAllBytes(EmfFile));
				}
				else 
				{
					this.ProcessEMF(new Metafile(emfHandle, false));
				}
			}
			catch(Exception ex)
			{
				try
				{
					this.PDF.Close();
				}
				catch{}
				ErrorLogger.LogException(ex);

				if(ex is AbortingException)
					throw(ex);

				throw new PAWUnsupportedFeatureException(ResourceManager.GetString("ERROR_UNSUPPORTED"));
			}
		}
		/// <summary>
		/// Processes one metafile as exactly one PDF page. The Metafile is always disposed here, so
		/// callers must not reuse it.
		/// </summary>
		private void ProcessEMF(Metafile mf)
		{
			ProcessEMF(mf, null);
		}

		/// <summary>
		/// One page from the bytes of an EMF file; the records are walked without GDI+.
		/// </summary>
		private void ProcessEMF(byte[] emf)
		{
			ProcessEMF(null, emf);
		}

		private void ProcessEMF(Metafile mf, byte[] emf)
		{
			try
			{
				if(m_bCreateEXML==true)
				{
					m_xNode = m_xDoc.CreateElement("Page");
					m_xRoot.AppendChild(m_xNode);
				}
				this.PDF.StartPage();

				gsobject = new GraphicStateObject(this);
				pdf.GSObject = gsobject;
				// The parser is recreated for every metafile and gets the current XML page node,
				// which is null when no XML trace is requested.
				m_EMFParser = new EMFParser(this, m_xNode);

				if (emf != null)
					m_EMFParser.ProcessMetaFile(emf);
				else
					m_EMFParser.ProcessMetaFile(mf);

				gsobject.FinilaizePage();

				this.PDF.EndPage();
			
				// Feinheiten verbessern
				// an endpage wirft ein error, wenn es eine leere Seite ist!!!
				if(pdf.writer.DirectContent.ToString().Length < 25)
				{
					pdf.writer.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA,BaseFont.CP1250,BaseFont.EMBEDDED),12);
					pdf.writer.BeginText();
					pdf.writer.ShowText("");
					pdf.writer.EndText();
					pdf.writer.NewPage();
				}
			}
			finally
			{
				try
				{
					if(mf!=null)
						mf.Dispose();
				}
				catch{}
				// Runs in finally so tracked GDI resources are released even when parsing throws;
				// otherwise handles pile up across pages until GDI runs out.
				FlushPageGdi();
			}
		}
		/// <summary>
		/// Releases and clears the per-page bitmap, path, metafile and placeable-WMF lists. Each
		/// release has its own try so one failing item does not stop the rest, and nothing here
		/// throws to the caller.
		/// </summary>
		private void FlushPageGdi()
		{
			try
			{
				if (PDF != null)
				{
					// Bitmaps
					if (PDF.AllBitmaps != null)
					{
						foreach (var b in PDF.AllBitmaps)
						{
							try { if (b != null) b.ReleaseGdiResources(); } catch { }
						}
						// Clearing after release keeps later pages from releasing the same items
						// twice.
						PDF.AllBitmaps.Clear();
					}

					// Paths
					if (PDF.AllPaths != null)
					{
						foreach (var p in PDF.AllPaths)
						{
							try { if (p != null) p.ReleaseGdiResources(); } catch { }
						}
						PDF.AllPaths.Clear();
					}

					// Embedded metafiles
					if (PDF.AllEmfPlusMetafiles != null)
					{
						foreach (var f in PDF.AllEmfPlusMetafiles)
						{
							try { if (f != null) f.ReleaseGdiResources(); } catch { }
						}
						PDF.AllEmfPlusMetafiles.Clear();
					}

					// рідше, але на всяк випадок
					if (PDF.AllWmfPlaceables != null)
					{
						foreach (var wmf in PDF.AllWmfPlaceables)
						{
							try { if (wmf != null) wmf.ReleaseGdiResources(); } catch { }
						}
						PDF.AllWmfPlaceables.Clear();
					}
				}
			}
			catch { }
		}
	}    
}

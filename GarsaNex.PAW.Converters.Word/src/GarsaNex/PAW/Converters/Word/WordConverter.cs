/*
 * Connects a running Word instance to the PDF pipeline by keeping the Word application, active
 * window and active document in static fields that the helper utilities also read.
 * ValidateDocument rejects documents with unsupported content. PrePDFGeneration hides form-field
 * text by recording original colors and checkbox states in three lists, and PostPDFGeneration
 * walks the fields again in the same order to restore them. Pages are then rendered to PDF either
 * from EMF files, from each page's metafile bits, or by Word's own export, and TagDocument tags
 * the result. A per-document hash decides when cached page, style and verification data must be
 * dropped, and CleanUpGlobalDocumentData resets all of those caches together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Exceptions;
using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.Converters.Word.OpenXMLProcessors;
using Dispatcher = System.Windows.Threading.Dispatcher;
using Application = Microsoft.Office.Interop.Word.Application;
using Rectangle = Microsoft.Office.Interop.Word.Rectangle;

namespace GarsaNex.PAW.Converters.Word
{
    using System.Diagnostics.CodeAnalysis;
    using DocumentFormat.OpenXml.Packaging;

    /// <summary>
    /// The attribute registers this class as the converter for the Word application type.
    /// </summary>
    [Converter(Globals.enOfficeAppType.Word)]
    public class WordConverter : IDocumentConverter
    {
        /// <summary>
        /// Logger for this type; CleanUpGlobalDocumentData writes its start message here.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(WordConverter));

        // Set to true will make the style dialog NOT show unused styles
        public static bool HideUnUsedStyle = true;

        // Set to true will make the style dialog show an unused style name if it's used in the document
        // for empty spaces only (contains space character " ")
        public static bool HideUsedStyleForEmptySpaces = true;

        // This is the main word document converter
        public event EventHandler CloseEvent;
        public event EventHandler OpenEvent;

        /// <summary>
        /// Holds WordApp.Version, captured when the application object is assigned, and returned by
        /// AppVersion.
        /// </summary>
        private string version;

        /// <summary>
        /// Static, so every instance and the static helpers share one Word application; assigned
        /// only through the OfficeApplicationObject setter.
        /// </summary>
        public static Application WordApp;
        /// <summary>
        /// Window whose first pane supplies the Page objects used for rectangle caching and PDF
        /// rendering.
        /// </summary>
        public static Window WWin;
        /// <summary>
        /// Document that every hash, validation, field and export step works on; also captured in
        /// the OfficeApplicationObject setter.
        /// </summary>
        public static Document WDoc;
        // This is used to avoid closing the real source document when Verify All creates a duplicate from the original file
        protected Document _docToClose;

        /// <summary>
        /// Page count taken from PageCount at the start of TagDocument.
        /// </summary>
        private int pagesBeforeTagging;

        /// <summary>
        /// View type saved by SwitchToPAWView so RestoreUserView can put the user's view back; a
        /// second SwitchToPAWView call would save print preview instead.
        /// </summary>
        private static WdViewType _wordUserView;

        /// <summary>
        /// -1 marks the count as not yet read; CharactersCount fills it on first access.
        /// </summary>
        private static int _CharactersCount = -1;

        /// <summary>
        /// Font colors of form fields, appended one per form field in document order by
        /// PrePDFGeneration and read back by position in PostPDFGeneration.
        /// </summary>
        private List<WdColor> origFieldsFontColorsList = new List<WdColor>();
        /// <summary>
        /// Highlight colors kept at the same index as the matching font color entry.
        /// </summary>
        private List<WdColorIndex> origFieldsBgColorsList = new List<WdColorIndex>();
        /// <summary>
        /// Checkbox states, with one entry only for each checkbox that has an enclosing form field;
        /// indexed separately from the color lists.
        /// </summary>
        private List<bool> origCheckboxStatusList = new List<bool>();

        // This Dictionary<int, List<PageRectInfo>> contains a synchronized list of page rectangle information for each page in the document
        public static Dictionary<int, List<PageRectInfo>> _pageCache = new Dictionary<int, List<PageRectInfo>>();

        // Document hash per document name
        protected Hashtable docsHash = new Hashtable();

        /// <summary>
        /// Backing field for MetaData; null means the WordObjects node is loaded again on the next
        /// read.
        /// </summary>
        private static XmlNode metaDatap = null;

        /// <summary>
        /// Lazy accessor: reading it when the backing field is null calls LoadMetaData, so setting
        /// it to null, as CleanUpGlobalDocumentData does, forces a fresh load from the verification
        /// data.
        /// </summary>
        public static XmlNode MetaData
        {
            get
            {
                if (metaDatap == null)
                    LoadMetaData();

                return metaDatap;
            }
            set
            {
                metaDatap = value;
            }
        }

        /// <summary>
        /// Page number to rectangle info used by ProcessEMFFiles and PrePDFGeneration.
        /// ProcessEMFFiles reads it with the indexer, so each page from 1 to the page count needs
        /// an entry there. It is cleared at the end of every ProcessEMFFiles call and by
        /// CleanUpGlobalDocumentData.
        /// </summary>
        public static Dictionary<int, List<PageRectInfo>> PageRectsDictionary = new Dictionary<int, List<PageRectInfo>>();

        /// <summary>
        /// Always reports that EMF processing is done inside this converter.
        /// </summary>
        public bool InternalEMFProcessing
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns the cached rectangle list for a 1-based page, or builds one from Word's page
        /// rectangles and caches it. If Word cannot supply the page, null is returned and nothing
        /// is cached, so a later call tries again.
        /// </summary>
        public static List<PageRectInfo> GetPageRectCache(int pageNo)
        {

            // A cache hit returns the same list instance that was stored, not a copy.
            if (_pageCache.ContainsKey(pageNo))
            {
                return _pageCache[pageNo];
            }
            else
            {
                // Dictionary object
                List<PageRectInfo> pageRectsInfoList = new List<PageRectInfo>();

                Page oNewPage = null;
                try
                {
                    // Get the Page object
                    oNewPage = WWin.Panes[1].Pages[pageNo];
                }
                catch (Exception ex)
                {
                    // Only access violations are logged; any other failure is silently treated as
                    // a missing page and leads to the null return below.
                    if (ex is AccessViolationException)
                        ErrorLogger.LogException(ex);
                }
                if (oNewPage == null)
                {
                    return null;
                }

                try
                {
                    // Page size and position are read once and copied into every entry for this
                    // page.
                    float pageWidth = oNewPage.Width;
                    float pageHeight = oNewPage.Height;
                    // The page's own area, used below to test whether a rectangle lies inside the
                    // page.
                    Region pageRegion = new Region(new RectangleF(oNewPage.Left, oNewPage.Top, pageWidth, pageHeight));

                    //header info
                    int rectCount = oNewPage.Rectangles.Count;
                    // Word collections are 1-based, so the loop runs from 1 to Count inclusive.
                    for (int i = 1; i <= rectCount; i++)
                    {
                        Rectangle rect = oNewPage.Rectangles[i];
                        //Check the GoodRectangle status here add add info to Dictionary
                        bool isGoodRect = MSWordUtility.IsValidRect(rect);

                        // Rectangles rejected by IsValidRect are still recorded with IsValid
                        // false, no range and main-text story type, and their Range is never
                        // touched. This keeps RectIndex aligned with Word's numbering while
                        // callers skip them.
                        if (!isGoodRect)
                        {
                            pageRectsInfoList.Add(new PageRectInfo
                            {
                                Page = oNewPage,
                                PageWidth = pageWidth,
                                PageHeight = pageHeight,
                                PageLeft = oNewPage.Left,
                                PageTop = oNewPage.Top,
                                Rectangle = rect,
                                RectangleRange = null,
                                RectIndex = i,
                                IsValid = isGoodRect,
                                StoryType = Microsoft.Office.Interop.Word.WdStoryType.wdMainTextStory,
                                IsRectangleWithinPage = false
                            });

                            // Skips the type and range queries below for the invalid rectangle.
                            continue;
                        }

                        //this is for header. regular rect is type of 0. Cells in tables are different type. Headers reports type as -2147483648
                        //note: we only wanted rectangle inside a page not the whole page area
                        WdRectangleType type = rect.GetRectangleType();

                        // The range supplies the story type that later separates header, footer
                        // and body rectangles.
                        Range rangePageRect = rect.Range;
                        // IsRectangleWithinPage is true only for text or shape rectangles that
                        // MSWordUtility finds inside the page region; every other rectangle type
                        // gets false.
                        pageRectsInfoList.Add(new PageRectInfo
                        {
                            Page = oNewPage,
                            PageWidth = pageWidth,
                            PageHeight = pageHeight,
                            PageLeft = oNewPage.Left,
                            PageTop = oNewPage.Top,
                            Rectangle = rect,
                            RectangleRange = rangePageRect,
                            RectIndex = i,
                            IsValid = isGoodRect,
                            RectangleType = type,
                            StoryType = rangePageRect.StoryType,
                            IsRectangleWithinPage = ((type == WdRectangleType.wdTextRectangle || type == WdRectangleType.wdShapeRectangle) && MSWordUtility.IsRectangleWithinPage(pageRegion, rect))
                        });
                    }
                }
                catch (Exception ex)
                {
                    // A failure partway through keeps the entries added so far, and that partial
                    // list is still cached below.
                    ErrorLogger.LogException(ex);
                }

                // Stroe in the cache;
                _pageCache[pageNo] = pageRectsInfoList;

                // Same list object that was just put in the cache.
                return pageRectsInfoList;
            }

        }

        // Loads the WordObjects node of the verification data, creating it when missing.
        public static void LoadMetaData()
        {
            // Needs WDoc to be set, because the verification data is looked up by the document's
            // full name.
            XmlDocManager metaDataXmlDoc = VerifiersUtility.GetVerificationDataXmlDoc(WDoc.FullName);

            // Looks up the first WordObjects element anywhere in the verification XML.
            metaDatap = metaDataXmlDoc.SelectSingleNode("//WordObjects");

            // When the node is missing, a new empty one is appended to the root element so later
            // reads and writes find it.
            if (metaDatap == null)
            {
                metaDatap = metaDataXmlDoc.CreateNode(XmlNodeType.Element, "WordObjects", "");
                metaDataXmlDoc.DocumentElement.AppendChild(metaDatap);
            }
        }

        /// <summary>
        /// Reads Word's character count once and serves the stored value after that.
        /// </summary>
        public static int CharactersCount
        {
            get
            {
                if (_CharactersCount == -1)
                {
                    _CharactersCount = WDoc.Characters.Count;
                }
                return _CharactersCount;
            }
        }
        /// <summary>
        /// No document is marked for closing until one is assigned elsewhere.
        /// </summary>
        public WordConverter()
        {
            _docToClose = null;
        }

        public object ActiveOfficeWindow => WWin;
        public string DocPath => WDoc.Path;

        /// <summary>
        /// Asks Word to compute the page statistic rather than counting Page objects in the window.
        /// </summary>
        public int PageCount
        {
            get
            {
                // The optional second argument is left missing so Word applies its default for it.
                object pages = Type.Missing;
                WdStatistic count = WdStatistic.wdStatisticPages;
                return WDoc.ComputeStatistics(count, ref pages);
            }
        }

        /// <summary>
        /// Saves the current view type, clears the undo stack, switches the window to print
        /// preview, undoes one step, and switches off the magnifier.
        /// </summary>
        public void SwitchToPAWView()
        {
            _wordUserView = WWin.View.Type;
            if (WWin.Application != null && WWin.Application.ActiveDocument != null && WWin.Application.ActiveDocument.Revisions != null)
            {
                int revCount = WWin.Application.ActiveDocument.Revisions.Count;
            }
            // Clearing undo history first means the single Undo below can only reach actions
            // recorded by the view switch, not earlier user edits.
            WDoc.UndoClear();
            WWin.View.Type = WdViewType.wdPrintPreview;
            // Undo the effects of the above toggling steps. 
            object undoClear = Type.Missing;
            WDoc.Undo(ref undoClear);

            //turn off magnifier will take up performance when modify eletronic form field. Turn it off.
            WWin.View.Magnifier = false;
        }

        /// <summary>
        /// Puts back the view saved by SwitchToPAWView, so it relies on that method having run
        /// before.
        /// </summary>
        public void RestoreUserView()
        {
            WWin.View.Type = _wordUserView;
        }

        /// <summary>
        /// Clears the status bar and brings Word to the front; any exception from either call is
        /// ignored.
        /// </summary>
        public void OfficeActivate()
        {
            try
            {
                //To restore back the Word name if it was changed to "PAW: Document tagging..."
                WordApp.StatusBar = "";
                //To bring the process into foreground so that user can see the pop-up of Text box cannot be modified etc.
                WDoc.Application.Activate();
            }
            catch {}
        }

        /// <summary>
        /// Runs in this order: drop cached data, refresh the stored document hash, point the
        /// OpenXML processor at the file, read the last author, save, mark saved with a new version
        /// id, then read styles through interop and through OpenXML.
        /// </summary>
        public void Initialize()
        {
            this.CleanUpGlobalDocumentData();
            this.InvalidateDocumentCash();
            OpenXMLProcessor.FullFilePath = WDoc.FullName;
            Globals.LastAuthor = MSWordUtility.GetDocumentProperty(WdBuiltInProperty.wdPropertyLastAuthor);

            if (WDoc != null)
            {
                // Saving here means the file at FullFilePath, set above, holds the current content
                // when the OpenXML style pass runs.
                WDoc.Save();
                // Gives the document a new FileUpdatedUUID and marks it saved after the real save.
                this.SaveOfficeDoc(true);
            }

            MSWordUtility.GetDocumentStyles(WDoc);
            MSWordUtility.GetDocumentStylesOpenXML();
        }

        /// <summary>
        /// Accepts only a Word interop Application object.
        /// </summary>
        public bool IsSupportedApplication(object app)
        {
            if (app is Application)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Assigning a new application also captures its active window, active document and
        /// version, and moves the close, save and open handlers to it. Later changes of active
        /// document in Word are not seen until this is set again.
        /// </summary>
        public object OfficeApplicationObject
        {
            get { return WordApp; }
            set
            {
                // Unhooking from the previous application first keeps each handler from being
                // registered twice or left on an old instance.
                if (WordApp != null)
                {
                    WordApp.DocumentBeforeClose -= oWord_DocumentBeforeClose;
                    WordApp.DocumentBeforeSave -= oWord_DocumentBeforeSave;
                    WordApp.DocumentOpen -= oWord_DocumentOpen;
                }
                // A value that is not a Word Application fails this cast with
                // InvalidCastException.
                WordApp = (Application)value;
                // MSWordUtility keeps its own reference to the same application.
                MSWordUtility.WordApp = WordApp;
                WWin = WordApp.ActiveWindow;
                WDoc = WordApp.ActiveDocument;
                version = WordApp.Version;
                WordApp.DocumentBeforeClose += oWord_DocumentBeforeClose;
                WordApp.DocumentBeforeSave += oWord_DocumentBeforeSave;
                WordApp.DocumentOpen += oWord_DocumentOpen;
            }
        }
        public string AppVersion => version;
        /// <summary>
        /// Delegates to MSWordUtility; InvalidateDocumentCash compares this value against the one
        /// stored per document name.
        /// </summary>
        public string GetDocumentHash()
        {
            return MSWordUtility.GetDocumentHash();
        }

        /// <summary>
        /// True only for the Word app type with a window present and that window in print preview,
        /// the view SwitchToPAWView sets.
        /// </summary>
        public bool IsPAWView => ((SupportedApp == Globals.enOfficeAppType.Word) && (WWin != null) && (WWin.View.Type == WdViewType.wdPrintPreview));
        public string DocName => WDoc.FullName;
        /// <summary>
        /// Returns false at the first table not marked verified in the verification data; a
        /// document with no tables returns true.
        /// </summary>
        public bool AllTablesVerified
        {
            get
            {
                // i holds the table count read once; j walks the 1-based table indexes.
                for (int i = WDoc.Tables.Count, j = 1; j <= i; j++)
                {
                    Table aTable = WDoc.Tables[j];
                    try
                    {
                        // The verification XML is fetched for each table on every pass of the
                        // loop.
                        if (!TableUtility.WasTablesVerified(aTable, VerifiersUtility.GetVerificationDataXmlDoc(DocName)))
                            return false;
                    }
                    finally
                    {
                        // The finally block releases each table's COM object even when the early
                        // return above is taken.
                        if (aTable != null)
                            ComCleanup.ReleaseComObject(aTable);
                    }
                }
                return true; // All of the tables were verified     
            }
        }

        /// <summary>
        /// Reading this property can show a message box: any checkpoint whose Completed attribute
        /// is 'no' shows the failure message and yields false.
        /// </summary>
        public bool AllVerifiersPassed
        {
            get
            {
                XmlDocManager dataXml = VerifiersUtility.GetVerificationDataXmlDoc(DocName);
                // If there are verified checkpoints, but the tagger is in an incomplete state, show an "incomplete" message.
                XmlNodeList incompleteCheckpoints = dataXml.SelectNodes("//Checkpoint[@Completed='no']");
                if (incompleteCheckpoints.Count > 0)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_CHECKPOINT_FAILED"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Reading this recomputes the document hash and, when it differs from the stored one,
        /// clears all cached document data.
        /// </summary>
        public bool DocumentChanged => InvalidateDocumentCash();
        /// <summary>
        /// Builds the PDF page by page, pairing Word page i with EMF file i-1. For each page it
        /// sets the PDF page size, works out content boundaries from cached rectangles and section
        /// margins, parses the EMF into the PDF, and releases the COM objects it used.
        /// </summary>
        public void ProcessEMFFiles(string[] files, string pdfFileName, ProgressDialog pd)
        {
            try
            {
                EMF2PDFConvertor oEMF2PDFConverter = new EMF2PDFConvertor(DocName, Globals.TempDocName + ".tag", pdfFileName, false, pd, true);
                Panes oPanes = WWin.Panes;
                Pane oPane = oPanes[1];
                Pages oPages = oPane.Pages;
                int iPagesCount = oPages.Count;
                // A null file array counts as zero EMF files.
                int iEMFCount = files?.Length ?? 0;
                // A mismatch is only logged: pages beyond the EMF count get a PDF page with no
                // metafile content, and extra EMF files are ignored.
                if (iEMFCount != iPagesCount)
                {
                    ErrorLogger.LogWarning($"ProcessEMFFiles: Word reports {iPagesCount} pages but {iEMFCount} EMF files were exported.");
                }

                for (int i = 1; i <= iPagesCount; i++)
                {
                    oEMF2PDFConverter.StartPDFPage();

                    // An abort returns after StartPDFPage without finalizing the PDF; the finally
                    // block below still clears the rectangle data.
                    if (pd != null && pd.IsAborting)
                        return;

                    Page oPage = null;
                    Section oSection = null;
                    Range oRange = null;

                    try
                    {
                        oPage = oPages[i];
                    }
                    catch (Exception)
                    {
                        // A page Word cannot supply is skipped for the rest of this iteration,
                        // including EndPDFPage.
                        continue;
                    }
                    // A 100 by 100 size is the fallback when no page object is available.
                    oEMF2PDFConverter.PDF.SetPageSize(new iTextSharp.text.Rectangle(oPage == null ? 100 : oPage.Width, oPage == null ? 100 : oPage.Height));

                    // open the document for writing the first time
                    if (!oEMF2PDFConverter.PDF.IsOpen())
                        oEMF2PDFConverter.PDF.OpenAfter();
                    // Each Word page becomes exactly one new PDF page.
                    oEMF2PDFConverter.PDF.NewPage();

                    // Both start at zero, so a page without header or footer rectangles leaves
                    // them at zero.
                    float fHeadingHeight = 0;
                    float fFooterHeight = 0;

                    // Calculating head and footer height for this page
                    var listPageRects = PageRectsDictionary[i];
                    // Uses the cached rectangle list instead of querying Word again. When several
                    // header rectangles exist, the last one wins: a header at top 36 with height
                    // 18 gives a heading height of 54.
                    foreach (PageRectInfo pageRectInfo in listPageRects)
                    {
                        // Invalid rectangles have no range or type data, so they are left out.
                        if (!pageRectInfo.IsValid)
                            continue;

                        // bug in word apparently. The Document.Rectangle call can kill word. We want to avoid letting this happen.
                        WdStoryType type = pageRectInfo.StoryType;

                        switch (type)
                        {
                            case WdStoryType.wdPrimaryFooterStory:
                            case WdStoryType.wdEvenPagesFooterStory:
                            case WdStoryType.wdFirstPageFooterStory:
                                fFooterHeight = pageRectInfo.RectangleTop;
                                break;
                        }

                        switch (type)
                        {
                            case WdStoryType.wdEvenPagesHeaderStory:
                            case WdStoryType.wdFirstPageHeaderStory:
                            case WdStoryType.wdPrimaryHeaderStory:
                                fHeadingHeight = pageRectInfo.RectangleTop + pageRectInfo.RectangleHeight;
                                break;
                        }

                    }

                    // Margins come from the section of the first page break, or, failing that, of
                    // the first rectangle; when neither exists, pageTop keeps the heading height
                    // and the rest stay zero.
                    if (oPage != null)
                    {
                        Breaks oPageBreaks = oPage.Breaks;
                        Rectangles oPageRects = oPage.Rectangles;
                        int iPageBreaksCount = oPageBreaks?.Count ?? 0;
                        int iPageRectCount = oPageRects?.Count ?? 0;
                        
                        //Page Top margin 
                        float pageTop = fHeadingHeight;
                        //Page Bottom margin
                        float pageBottom = 0;
                        float pageHeight = 0;
                        //Page Left margin
                        float pageLeft = 0;
                        float pageWidth = 0;
                        float pageRight = 0;
                        float pageContentBottom;

                        // Here the section's top margin replaces the heading height computed
                        // above.
                        if (iPageBreaksCount > 0)
                        {
                            oRange = oPageBreaks[1].Range;

                            if (oRange != null && oRange.Sections.Count > 0)
                            {
                                oSection = oRange.Sections[1];

                                if (oSection != null)
                                {
                                    PageSetup oPageSetup = oSection.PageSetup;
                                    pageTop = oPageSetup.TopMargin;
                                    pageBottom = oPageSetup.BottomMargin;
                                    pageHeight = oPageSetup.PageHeight;
                                    pageLeft = oPageSetup.LeftMargin;
                                    pageWidth = oPageSetup.PageWidth;
                                    pageRight = oPageSetup.RightMargin;
                                }

                            }
                        }
                        else if (iPageRectCount > 0)
                        {
                            //I don't think control should get here, because Word gives a  page break for empty documents.  
                            oRange = oPageRects[1].Range;
                            if (oRange != null && oRange.Sections.Count > 0)
                            {
                                oSection = oRange.Sections[1];

                                if (oSection != null)
                                {
                                    PageSetup oPageSetup = oSection.PageSetup;
                                    pageTop = oPageSetup.TopMargin;
                                    pageHeight = oPageSetup.PageHeight;
                                    pageBottom = oPageSetup.BottomMargin;
                                    pageLeft = oPageSetup.LeftMargin;
                                    pageWidth = oPageSetup.PageWidth;
                                    pageRight = oPageSetup.RightMargin;
                                }
                            }
                        }

                        // Bottom of the content area measured from the top; a 792-point page with
                        // a 72-point bottom margin gives 720.
                        pageContentBottom = pageHeight - pageBottom;

                        // Passes left margin, top, right edge and bottom; a 612-point width with a
                        // 72-point right margin puts the right edge at 540.
                        oEMF2PDFConverter.SetRectBoundaries(pageLeft, pageTop, pageWidth - pageRight, pageContentBottom);

                        // A fresh parser for each page, bound to the converter's current XML node.
                        EMFParser oEMFParser = new EMFParser(oEMF2PDFConverter, oEMF2PDFConverter.m_xNode);
                        oEMF2PDFConverter.SetParser(oEMFParser);


                        // Word pages are 1-based and the file array 0-based, hence files[i - 1].
                        if (i <= iEMFCount)
                        {
                            oEMFParser.ProcessMetaFile(File.ReadAllBytes(files[i - 1]));
                        }
                    }

                    oEMF2PDFConverter.EndPDFPage();

                    // COM objects are released in the reverse order they were obtained.
                    if (oSection != null) ComCleanup.ReleaseComObject(oSection);
                    if (oRange != null) ComCleanup.ReleaseComObject(oRange);
                    if (oPage != null) ComCleanup.ReleaseComObject(oPage);

                    // The following three lines reduce the memory usage during print generation
                    if (i % 20 == 0)
                        oEMF2PDFConverter.PDF.writer.Flush();

                    // Every 50 pages a full collection runs and pending finalizers complete.
                    if (i % 50 == 0)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }

                oEMF2PDFConverter.FinilizePDF();
            }
            catch (PAWCorruptedInstallationException p)
            {
                // The view is restored, the error shown, the dialog aborted, and the hidden fields
                // restored through PostPDFGeneration; pd must be non-null on this path.
                RestoreUserView();
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            catch (PAWUnsupportedFeatureException p)
            {
                RestoreUserView();
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            catch (Exception e)
            {
                // When the user is already aborting, no message is shown, but fields are still
                // restored and the dialog is ended.
                if (!pd.IsAborting)
                {
                    ErrorLogger.LogException(e);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + ":" + e.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    pd.Abort();
                }
                PostPDFGeneration(pd);
                pd.End();
            }
            finally
            {
                // Runs on every exit, including the abort return, so rectangle data from this run
                // never reaches the next one.
                PageRectsDictionary.Clear();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Same page loop as ProcessEMFFiles, but rectangles are read live from Word and each
        /// page's metafile comes from its EnhMetaFileBits instead of a file.
        /// </summary>
        public void GeneratePDFX(string pdfFileName, /* Late binding for ExportAsFixedFormat */ Object fixedFormatObject, ProgressDialog pd)
        {
            // In this implementation we don't use ExportAsFixedFormat, but a combination of EnhMetaFileBits with the EMFProcessing
            try
            {
                EMF2PDFConvertor oEMF2PDFConverter = new EMF2PDFConvertor(DocName, Globals.TempDocName + ".tag", pdfFileName, true, pd, true);
                // Page count is taken from the window's first pane, not from ComputeStatistics.
                int iPagesCount = WWin.Panes[1].Pages.Count;
                for (int i = 1; i <= iPagesCount; i++)
                {
                    oEMF2PDFConverter.StartPDFPage();

                    if (pd != null && pd.IsAborting)
                        return;

                    Page oPage = null;
                    Section oSection = null;
                    Range oRange = null;

                    try
                    {
                        // Pages are fetched live from the first pane on each iteration.
                        oPage = WWin.Panes[1].Pages[i];
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    oEMF2PDFConverter.PDF.SetPageSize(new iTextSharp.text.Rectangle(oPage == null ? 100 : oPage.Width, oPage == null ? 100 : oPage.Height));

                    // open the document for writing the first time
                    if (!oEMF2PDFConverter.PDF.IsOpen())
                        oEMF2PDFConverter.PDF.OpenAfter();
                    oEMF2PDFConverter.PDF.NewPage();

                    float fHeadingHeight = 0;
                    float fFooterHeight = 0;

                    // Calculating head and footer height for this page
                    foreach (Rectangle pageRect in oPage.Rectangles)
                    {
                        // Rectangles that fail IsValidRect are skipped before their range is
                        // touched.
                        if (!MSWordUtility.IsValidRect(pageRect))
                            continue;


                        // bug in word apparently. The Document.Rectangle call can kill word. We want to avoid letting this happen.
                        WdStoryType type = pageRect.Range.StoryType;

                        switch (type)
                        {
                            case WdStoryType.wdPrimaryFooterStory:
                            case WdStoryType.wdEvenPagesFooterStory:
                            case WdStoryType.wdFirstPageFooterStory:
                                fFooterHeight = pageRect.Top;
                                break;
                        }

                        switch (type)
                        {
                            case WdStoryType.wdEvenPagesHeaderStory:
                            case WdStoryType.wdFirstPageHeaderStory:
                            case WdStoryType.wdPrimaryHeaderStory:
                                fHeadingHeight = pageRect.Top + pageRect.Height;
                                break;
                        }

                    }

                    if (oPage != null)
                    {
                        // The page needs at least one break here; the margins come from the
                        // section that holds the first break.
                        oRange = oPage.Breaks[1].Range;
                        oSection = oRange.Sections[1];

                        PageSetup oPageSetup = oSection.PageSetup;

                        //Page Bottom margin
                        var pageBottom = (fFooterHeight == 0) ?
                            oPageSetup.PageHeight - oPageSetup.BottomMargin : fFooterHeight;
                        //Page Top margin 
                        var pageTop = Math.Max(oPageSetup.TopMargin, fHeadingHeight);

                        // Worked example: footer found at top 740 gives bottom 740, otherwise page
                        // height 792 minus bottom margin 72 gives 720; a top margin of 72 against
                        // a header bottom of 54 gives a top of 72.
                        oEMF2PDFConverter.SetRectBoundaries(oPageSetup.LeftMargin, pageTop,
                                                            oPageSetup.PageWidth - oPageSetup.RightMargin,
                                                            pageBottom);

                        EMFParser oEMFParser = new EMFParser(oEMF2PDFConverter, oEMF2PDFConverter.m_xNode);
                        oEMF2PDFConverter.SetParser(oEMFParser);

                        // Read late-bound through dynamic so the returned object converts to a
                        // byte array at runtime.
                        dynamic objHF = oPage;
                        Byte[] bHF = objHF.EnhMetaFileBits;
                        oEMFParser.ProcessMetaFile(bHF);

                        // Release happens only inside this block, that is, only when a page was
                        // obtained.
                        if (oSection != null) ComCleanup.ReleaseComObject(oSection);
                        if (oRange != null) ComCleanup.ReleaseComObject(oRange);
                        if (oPage != null) ComCleanup.ReleaseComObject(oPage);
                    }
                    oEMF2PDFConverter.EndPDFPage();
                }

                oEMF2PDFConverter.FinilizePDF();
            }
            catch (PAWCorruptedInstallationException p)
            {
                RestoreUserView();
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            catch (PAWUnsupportedFeatureException p)
            {
                RestoreUserView();
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            catch (Exception e)
            {
                if (!pd.IsAborting)
                {
                    ErrorLogger.LogException(e);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + ":" + e.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    pd.Abort();
                }
                PostPDFGeneration(pd);
                pd.End();
            }
            finally
            {
            }
        }

        /// <summary>
        /// Uses Word's own PDF export for the whole document, with markup, document properties,
        /// Word bookmarks and document structure tags. From and To are passed as 1, but the range
        /// covers the whole document, and no progress is reported.
        /// </summary>
        public void GeneratePDF(string pdfFileName, object fixedFormatObject, ProgressDialog pd)
        {
            // Generate the PDF --------------------------------
            try
            {
                WDoc.ExportAsFixedFormat(pdfFileName, WdExportFormat.wdExportFormatPDF, false, WdExportOptimizeFor.wdExportOptimizeForPrint, WdExportRange.wdExportAllDocument, 1, 1, WdExportItem.wdExportDocumentWithMarkup, true, true, WdExportCreateBookmarks.wdExportCreateWordBookmarks, true, false, false, ref fixedFormatObject);
            }
            catch (PAWCorruptedInstallationException p)
            {
                RestoreUserView();
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            catch (PAWUnsupportedFeatureException p)
            {
                RestoreUserView();
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            catch (Exception e)
            {
                if (!pd.IsAborting)
                {
                    ErrorLogger.LogException(e);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + ":" + e.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    pd.Abort();
                }
                PostPDFGeneration(pd);
                pd.End();
            }
            finally
            {
            }
        }

        /// <summary>
        /// Hides each form field's text by setting its font color to the page background and
        /// removing its highlight, and unchecks checked boxes, recording every original value in
        /// the three lists for PostPDFGeneration to restore.
        /// </summary>
        public void PrePDFGeneration(ProgressDialog pd)
        {
            int fieldsCount = 0;

            try
            {
                // If Word fails to report the count, it stays 0 and the loop below does not run.
                fieldsCount = WDoc.Fields.Count;
            }
            catch (Exception)
            {
                // Problem getting number of fields in document
            }

            // Progress is measured against all fields, including those that are not form fields.
            int numberToProcess = fieldsCount;

            int fieldIdx = 0;

            try
            {
                int iFields = fieldsCount;
                // Snapshot of each form field's story and span, taken once with each range
                // released at once, so checkbox fields can be matched to their FormField below
                // without further range queries.
                List<(WdStoryType story, int start, int end, FormField ff)> formFieldRanges = new List<(WdStoryType story, int start, int end, FormField ff)>();

                foreach (FormField ffObj in WDoc.FormFields)
                {
                    Range ffRange = ffObj.Range;
                    formFieldRanges.Add((ffRange.StoryType, ffRange.Start, ffRange.End, ffObj));
                    ComCleanup.ReleaseComObject(ffRange);
                }

                // Records the page numbers where the forced collection has already run, so each
                // qualifying page triggers it only once.
                HashSet<int> pagesWhereGCCalled = new HashSet<int>();

                for (int i = 1; i <= iFields; i++)
                {
                    // Fields are read by index; changing colors and checkbox values does not
                    // change the field count.
                    Field aField = WDoc.Fields[i];

                    try
                    {
                        WdFieldType fType = aField.Type;
                        
                        // Only process Form Field ranges
                        if (fType != WdFieldType.wdFieldFormTextInput && fType != WdFieldType.wdFieldFormCheckBox && fType != WdFieldType.wdFieldFormDropDown)
                            continue;

                        // White stays the color when no cached rectangles exist for the field's
                        // page.
                        WdColor backgroundColor = WdColor.wdColorWhite;

                        Range aRange = aField.Result;
                        int pageNumber;

                        //Find the page number for ref purpose.
                        MSWordUtility.GetPageNumber(aRange, 1, out pageNumber, true);
                        // An empty list stands in when the page is not in PageRectsDictionary, so
                        // the background lookup is skipped.
                        List<PageRectInfo> pageRectInfos = new List<PageRectInfo>();

                        // Get the synchronized version of pageRectInfos
                        if (PageRectsDictionary.ContainsKey(pageNumber))
                        {
                            pageRectInfos = PageRectsDictionary[pageNumber];
                        }

                        int rectCounter = pageRectInfos.Count;
                        if (rectCounter > 0)
                        {
                            // Runs on pages 50, 100 and so on; ten fields on page 100 still cause
                            // only one forced collection there.
                            if (pageNumber % 50 == 0 && pagesWhereGCCalled.Add(pageNumber))
                            {
                                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                                GC.WaitForPendingFinalizers();
                                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                            }

                            // Background color is picked from the page's cached rectangles.
                            backgroundColor = (WdColor)MSWordUtility.GetBackgroundColorForPage(pageRectInfos, rectCounter);
                        }

                        // The filter above makes this case always match.
                        switch (fType)
                        {
                            case WdFieldType.wdFieldFormTextInput:
                            case WdFieldType.wdFieldFormCheckBox:
                            case WdFieldType.wdFieldFormDropDown:
                                //save the field range foreground and background color. Only form field. We now also make check box field white.
                                origFieldsFontColorsList.Add(aRange.Font.Color);
                                // Entries are appended in field order, and PostPDFGeneration reads
                                // them back by position.
                                origFieldsBgColorsList.Add(aRange.HighlightColorIndex);

                                //change the foreground color of the field same as background to hide it
                                aRange.Font.Color = backgroundColor;

                                //remove the background
                                aRange.HighlightColorIndex = WdColorIndex.wdAuto;

                                break;
                        }
                        
                        // A checkbox's form field is the first one in the same story whose span
                        // encloses the field result; its state is recorded before it is set to
                        // false.
                        if (fType == WdFieldType.wdFieldFormCheckBox)
                        {
                            foreach (var (story, start, end, ff) in formFieldRanges)
                            {
                                // Skipped unless the story matches and the form field starts at or
                                // before and ends at or after the result range.
                                if (story != aRange.StoryType || start > aRange.Start || end < aRange.End)
                                    continue;

                                origCheckboxStatusList.Add(ff.CheckBox.Value);

                                if (ff.CheckBox.Value)
                                    ff.CheckBox.Value = false;

                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Don't let this silly thing kill the whole conversion
                        if (e is AccessViolationException)
                            ErrorLogger.LogException(e);
                    }
                    finally
                    {
                        // Progress runs in the finally block so skipped fields still count; field
                        // 3 of 12 gives 25 percent.
                        fieldIdx++;
                        pd.StepTo((int)(((float)fieldIdx / numberToProcess) * 100));
                        if (aField != null)
                            ComCleanup.ReleaseComObject(aField);
                    }

                    // An abort restores what has been changed so far before returning.
                    if (pd.IsAborting)
                    {
                        PostPDFGeneration(pd);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Any other failure restores the view, reports, aborts and restores the fields
                // changed so far.
                RestoreUserView();
                ErrorLogger.LogException(e);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + " " + e.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
                PostPDFGeneration(pd);
            }
            finally
            {
                // The progress dialog is ended on every exit path.
                pd.End();
            }
        }

        /// <summary>
        /// Reloads metadata, records the page count, hashes the checkpoint file, and hands the
        /// stored document hash and that checkpoint hash to a DocumentTagger that tags the active
        /// document.
        /// </summary>
        public void TagDocument(ProgressDialog pd)
        {
            try
            {
                // Metadata is reloaded so tagging sees the current verification data.
                LoadMetaData();

                pagesBeforeTagging = PageCount;

                // Empty string when the checkpoint file is missing or unreadable.
                string hash = GetCheckpointsInfoHash();

                // This is the document hash. We don't want to allow the tagging process to continue if
                // this doesn't match what likely what what it was when they started the conversion.
                object oWordDocHash = docsHash[DocName];

                // Here we are going to tag the PDF
                string tagXML = Globals.TempDocName + ".tag";

                // Writes the tag file path to the trace output.
                System.Diagnostics.Trace.WriteLine("TagDocument: tag XML file for this conversion: " + tagXML);

                XmlDocManager dataXml = VerifiersUtility.GetVerificationDataXmlDoc(DocName);

                //Build the document tagger.
                DocumentTagger dt = new DocumentTagger(pd, dataXml, oWordDocHash.ToString(), hash);

                // The tagger receives the stored hash; if InvalidateDocumentCash never stored one
                // for this name, the ToString call throws and the general handler reports it.
                dt.TagActiveDocument();

                if (pd.IsAborting)
                    return;
            }
            catch (PAWUnsupportedFeatureException p)
            {
                ErrorLogger.LogException(p);
                TopMostMessageBoxEx.Show(p.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                // That exact message is shown as is; any other message gets the fatal-error
                // prefix.
                string msg = e.Message == "The document changed during generation. Please regenerate the document." ? e.Message : ResourceManager.GetString("ERROR_FATAL") + " " + e.Message;
                TopMostMessageBoxEx.Show(msg, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd.Abort();
            }
            finally
            {
                // The dialog is ended whether tagging succeeded, failed or was aborted.
                pd.End();
            }
        }

        /// <summary>
        /// Restores what PrePDFGeneration changed by walking all fields in document order. Colors
        /// come from colorIdx, shared by every form field type, and checkbox values from checkIdx.
        /// Fields past the recorded counts, for example after an early abort, keep their current
        /// state. The lists are emptied at the end.
        /// </summary>
        public void PostPDFGeneration(ProgressDialog pd)
        {

            try
            {
                // All fields are collected before any changes so the walk follows the same index
                // order PrePDFGeneration used.
                var allFields = new List<Field>();
                var fields = WDoc.Fields;
                int iFields = fields.Count;
                for (var i = 1; i <= iFields; i++)
                {
                    allFields.Add(fields[i]);
                }

                // Each form field's story, start and end, read once as in PrePDFGeneration.
                var formFieldRanges = new List<(WdStoryType story, int start, int end, FormField ff)>();
                foreach (FormField ff in WDoc.FormFields)
                {
                    var r = ff.Range;
                    formFieldRanges.Add((r.StoryType, r.Start, r.End, ff));
                    ComCleanup.ReleaseComObject(r);
                }

                // Total for the progress percentage; the loop below counts every field, including
                // ones that are not form fields.
                int totalFields = allFields.Count;
                int unhighlightedFields = 0;
                int colorIdx = 0;
                int checkIdx = 0;

                foreach (Field aField in allFields)
                {
                    try
                    {
                        switch (aField.Type)
                        {
                            case WdFieldType.wdFieldFormTextInput:
                            case WdFieldType.wdFieldFormDropDown:
                                Range aRange = aField.Result;

                                // The bounds checks stop the walk from reading past what was
                                // recorded: with two recorded entries, the third form field finds
                                // colorIdx 2 and keeps its current colors.
                                if (colorIdx < origFieldsFontColorsList.Count)
                                {
                                    aRange.Font.Color = origFieldsFontColorsList[colorIdx];
                                }
                                if (colorIdx < origFieldsBgColorsList.Count)
                                {
                                    aRange.HighlightColorIndex = origFieldsBgColorsList[colorIdx];
                                }

                                colorIdx++;
                                break;

                            case WdFieldType.wdFieldFormCheckBox:
                                Range cbRange = aField.Result;

                                if (colorIdx < origFieldsFontColorsList.Count)
                                {
                                    cbRange.Font.Color = origFieldsFontColorsList[colorIdx];
                                }
                                if (colorIdx < origFieldsBgColorsList.Count)
                                {
                                    cbRange.HighlightColorIndex = origFieldsBgColorsList[colorIdx];
                                }

                                colorIdx++;

                                // The checkbox is looked up, as in PrePDFGeneration, by the form
                                // field whose range in the same story encloses the result. A
                                // checkbox with no such form field keeps its current value, and
                                // checkIdx does not advance for it.
                                FormField formField = formFieldRanges.FirstOrDefault(f => f.story == cbRange.StoryType && f.start <= cbRange.Start && f.end >= cbRange.End).ff;
                                if (formField != null)
                                {
                                    if (checkIdx < origCheckboxStatusList.Count)
                                    {
                                        formField.CheckBox.Value = origCheckboxStatusList[checkIdx++];
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception e) when (e is AccessViolationException)
                    {
                        // Only access violations are caught here; any other exception runs the
                        // finally block, leaves the loop, and reaches the outer handler.
                        ErrorLogger.LogException(e);
                    }
                    finally
                    {
                        // Progress is reported every 10 fields; with 30 fields it steps to 33, 66
                        // and 100.
                        unhighlightedFields++;

                        if (unhighlightedFields % 10 == 0)
                        {
                            pd?.StepTo((int)(((float)unhighlightedFields / totalFields) * 100));
                        }

                        if (aField != null)
                            ComCleanup.ReleaseComObject(aField);
                    }
                }
            }
            catch (Exception e)
            {
                // On failure the view is restored and the error shown, and table-of-contents page
                // numbers are refreshed except where restrictive switches are set.
                RestoreUserView();
                ErrorLogger.LogException(e);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + " " + e.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                pd?.Abort();

                foreach (TableOfContents toc in WDoc.TablesOfContents)
                {
                    if (!MSWordUtility.TocHasRestrictiveSwitches(toc))
                    {
                        toc.UpdatePageNumbers();
                    }
                }
            }
            finally
            {
                // Clearing the lists means the next PrePDFGeneration starts again at index 0;
                // TrimExcess releases their spare capacity.
                origFieldsFontColorsList?.Clear();
                origFieldsBgColorsList?.Clear();
                origCheckboxStatusList?.Clear();
                origFieldsFontColorsList?.TrimExcess();
                origFieldsBgColorsList?.TrimExcess();
                origCheckboxStatusList?.TrimExcess();
                pd?.End();
            }
        }

        /// <summary>
        /// This converter always reports Word as its application type.
        /// </summary>
        public Globals.enOfficeAppType SupportedApp => Globals.enOfficeAppType.Word;
        /// <summary>
        /// Checks run in order and the first failure sets error and returns false. Validation also
        /// turns off font embedding and may refresh table-of-contents page numbers. The status text
        /// is cleared in the finally block.
        /// </summary>
        public bool ValidateDocument(ref string error)
        {
            try
            {
                Globals.StatusEvent?.Invoke(-1, -1, "Validating the Document...");

                // is this reliable?
                if ((WDoc.FullName.IndexOf(":") < 0) && (WDoc.FullName.IndexOf("\\") < 0))
                {
                    // A full name with neither ':' nor '\\' is treated as a document that has
                    // never been saved to disk.
                    error = ResourceManager.GetString("MSG_SAVE_DOC");
                    return false;
                }

                // Any protection type fails validation.
                if (WDoc.ProtectionType != WdProtectionType.wdNoProtection)
                {
                    error = ResourceManager.GetString("MSG_UNPROTECT_DOC");
                    return false;
                }

                // A document with any comments fails validation.
                if (WDoc.Comments.Count > 0)
                {
                    error = ResourceManager.GetString("MSG_UNCOMMENT_DOC");
                    return false;
                }

                //embedded fonts in document may cause tagging failure. Turn it off.
                if (WDoc.EmbedTrueTypeFonts) WDoc.EmbedTrueTypeFonts = false;

                //possible subset fonts embedded to the word doc may cause tagging failure. Turn it off.
                if (WDoc.SaveSubsetFonts) WDoc.SaveSubsetFonts = false;

                try
                {
                    // Revision tracking turned on or any existing revision fails validation; an
                    // exception while reading them lets validation continue.
                    if (WDoc.TrackRevisions || WDoc.Revisions.Count > 0)
                    {
                        error = ResourceManager.GetString("MSG_DISABLE_REV_CTRL");
                        return false;
                    }
                }
                catch (Exception) // M1SBUG 10813 
                {
                    //Unable to get the revisions. So, continue with generation
                }


                // Field count is read once, before the loop.
                int fieldsCount = WDoc.Fields.Count;

                bool bChkOCXInited = false;

                Globals.StatusEvent?.Invoke(-1, -1, ResourceManager.GetString("MSG_Checking_document_Field_objects"));
                for (int i = 1; i <= fieldsCount; i++)
                {
                    Field aField = WDoc.Fields[i];
                    // error is reset for each field, and the switch below can set it again.
                    error = "";

                    // An embedded object whose OLE class name contains PowerPoint is selected in
                    // the document and rejected.
                    if ((aField.OLEFormat != null) && (aField.OLEFormat.ClassType != null) && (aField.OLEFormat.ClassType.Contains("PowerPoint")))
                    {
                        aField.Select();
                        error = ResourceManager.GetString("MSG_UNSUPPORTED_OBJECT");
                        return false;
                    }
                    // Field codes starting with "EQ " are selected and rejected as equations.
                    if ((aField.Code.Text != null) && (aField.Code.Text.StartsWith("EQ ")))
                    {
                        aField.Select();
                        error = ResourceManager.GetString("MSG_UNSUPPORTED_EQUATION");
                        return false;
                    }

                    switch (aField.Type)
                    {
                        case WdFieldType.wdFieldFormula:
                            error = ResourceManager.GetString("MSG_UNSUPPORTED_FORMULA");
                            break;
                        case WdFieldType.wdFieldGoToButton:
                            error = ResourceManager.GetString("MSG_UNSUPPORTED_GOTO_BUTTON");
                            break;
                        case WdFieldType.wdFieldHTMLActiveX:
                            error = ResourceManager.GetString("MSG_UNSUPPORTED_ACTIVE_X");
                            break;
                        case WdFieldType.wdFieldMacroButton:
                            error = ResourceManager.GetString("MSG_UNSUPPORTED_MACRO_BUTTON");
                            break;
                        case WdFieldType.wdFieldNext:
                        case WdFieldType.wdFieldNextIf:
                            error = ResourceManager.GetString("MSG_UNSUPPORTED_NEXT_FIELD");
                            break;
                        case WdFieldType.wdFieldOCX:
                            try
                            {
                                // Only the first OCX field is probed; once one probe succeeds,
                                // later OCX fields pass without being checked.
                                if (!bChkOCXInited)
                                {
                                    //to detect if the ocx control is supported. If control is not really installed, exception will be thrown.
                                    aField.GetType().InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, aField.OLEFormat.Object, null);
                                }
                                bChkOCXInited = true;
                            }
                            catch (Exception)
                            {
                                error = ResourceManager.GetString("MSG_UNSUPPORTED_OCX_FIELD");
                            }
                            break;
                    }
                    // A non-empty error from the switch selects the field for the user and fails
                    // validation.
                    if (!error.Equals(""))
                    {
                        aField.Select();
                        return false;
                    }
                }
                //check math fields. No math fields should be in the document. No display either.
                if (WDoc.OMaths.Count > 0)
                {
                    // Any math object in the document fails validation.
                    error = ResourceManager.GetString("MSG_UNSUPPORTED_MATH");
                    return false;
                }
                //if there are tables of content fields, give a choice to user whether they want to let PAW udpates TOC and replace the PageRef with the correct values.
                if (WDoc.TablesOfContents.Count > 0)
                {
                    // The prompt appears unless the preference says to update without asking. Cancel
                    // stops validation, and any other answer goes on to refresh the page numbers.
                    if (Utilities.UpdateTOC == PropertiesForm.enYesNo.No
                        && CustomizedTopMostMessageBox.Show(ResourceManager.GetString("MSG_UPDATE_TOC"), ResourceManager.ApplicationName, "Yes", "No", System.Drawing.SystemIcons.Warning) == DialogResult.Cancel)
                    {
                        // Only the Cancel answer reaches here; any other answer falls through to
                        // the refresh below.
                        error = ResourceManager.GetString("ERROR_UPDATE_TOC");
                        return false;
                    }
                    // Tables of contents with restrictive switches are left alone, and all others
                    // get their page numbers refreshed.
                    foreach (TableOfContents toc in WDoc.TablesOfContents)
                    {
                        if (!MSWordUtility.TocHasRestrictiveSwitches(toc))
                        {
                            toc.UpdatePageNumbers();
                        }
                    }
                }
            }
            finally
            {
                // Clears the status text on every exit path, including the early returns.
                Globals.StatusEvent?.Invoke(-1, -1, null);
            }

            return true;
        }
        /// <summary>
        /// Drops the document marked for closing without closing it.
        /// </summary>
        public void ResetDocumentToClose()
        {
            _docToClose = null;
        }

        /// <summary>
        /// Closing any document other than the one marked in _docToClose clears all cached document
        /// data; the mark is dropped in either case.
        /// </summary>
        private void oWord_DocumentBeforeClose(Document doc, ref bool Cancel)
        {
            if (doc != _docToClose)
            {
                CleanUpGlobalDocumentData();
            }
            _docToClose = null;
        }

        /// <summary>
        /// Opening a document needs no action here.
        /// </summary>
        private void oWord_DocumentOpen(Microsoft.Office.Interop.Word.Document doc)
        {
        }

        /// <summary>
        /// Cached data is keyed by document name, which Save As can change, so only the Save As
        /// path clears it; a plain save keeps it.
        /// </summary>
        private void oWord_DocumentBeforeSave(Document doc, ref bool SaveAsUI, ref bool Cancel)
        {
            if (SaveAsUI)
            {
                CleanUpGlobalDocumentData();
            }

            return;
        }

        // Return true if was invalidated
        public bool InvalidateDocumentCash()
        {
            // The first call for a name stores the hash and returns false. A later call with a
            // different hash clears the cached data, stores the new hash and returns true, and an
            // unchanged hash returns false.
            bool retValue = false;
            try
            {
                Globals.StatusEvent?.Invoke(-1, -1, ResourceManager.GetString("MSG_Creating_Document_Hash"));
                string woDocHas = GetDocumentHash();
                // if the new doc hash is different from the old one, clean our cached data.
                if (docsHash[DocName] != null)
                {
                    if (docsHash[DocName].ToString() != woDocHas)
                    {
                        CleanUpGlobalDocumentData();

                        // Update the doc hash of the current document
                        docsHash[DocName] = woDocHas;
                        retValue = true;
                    }
                }
                else
                {
                    docsHash[DocName] = woDocHas;
                }
            }
            finally
            {
                Globals.StatusEvent?.Invoke(-1, -1, null);
            }

            return retValue;
        }

        /// <summary>
        /// Resets every cache shared across conversions: metadata, table, verification, style and
        /// paragraph caches, and both page-rectangle dictionaries.
        /// </summary>
        public void CleanUpGlobalDocumentData()
        {
            Log.Info("CleanUpGlobalDocumentData: start.");
            // Setting null makes the next MetaData read reload the node.
            MetaData = null;

            // Reset so we get new data
            TableUtility.ResetDocumentData();
            // The per-document resets need WDoc because the verification data is keyed by DocName.
            if (WDoc != null)
            {
                VerifiersUtility.ResetDocumentData(DocName);
                StyleUtilityOpenXML.ResetDocumentData();
                StyleUtility.ResetDocumentData();
                StyleCache.ClearCache();
            }

            MSWordUtility.Reset();

            _pageCache.Clear();
            PageRectsDictionary.Clear();

            TGParagraph.ClearStyleIdXmlCache();
            TGParagraph.ResetSpanStyleMapSampling();
        }

        /// <summary>
        /// Hashes the root element of the TempDocName .dc.xml file with the shared hash algorithm
        /// and encoding and returns it Base64-encoded; it returns an empty string when the file is
        /// missing or cannot be loaded.
        /// </summary>
        private string GetCheckpointsInfoHash()
        {
            try
            {
                string dcXmlFileName = Globals.TempDocName + ".dc.xml";
                if (File.Exists(dcXmlFileName))
                {
                    XmlDocument lastMarkerUsedDoc = new XmlDocument();
                    // With no resolver, loading does not fetch any external resources the XML
                    // refers to.
                    lastMarkerUsedDoc.XmlResolver = null;
                    lastMarkerUsedDoc.Load(dcXmlFileName);

                    return Convert.ToBase64String(Globals.shaM.ComputeHash(Globals.encoding.GetBytes(lastMarkerUsedDoc.DocumentElement.OuterXml)));
                }
            }
            catch (Exception e)
            {
                if (e is AccessViolationException)
                    ErrorLogger.LogException(e);
            }

            return "";
        }

        /// <summary>
        /// RemoveAll strips every child and attribute from the WordObjects node; reading MetaData
        /// first loads it when needed.
        /// </summary>
        public void ResetVerificationData()
        {
            if (MetaData != null)
                MetaData.RemoveAll();
        }

        /// <summary>
        /// Closes only the document marked in _docToClose, then clears the mark.
        /// </summary>
        public void CloseDocument()
        {
            if (_docToClose != null)
            {
                _docToClose.Close();
            }

            _docToClose = null;
        }

        /// <summary>
        /// True when a document is open and Word reports unsaved changes.
        /// </summary>
        public bool IsEditing()
        {
            return (WDoc != null) && (!WDoc.Saved);
        }

        #region Office doc saving and updating management

        /// <summary>
        /// Version identifier replaced by SaveOfficeDoc(true).
        /// </summary>
        public static string FileUpdatedUUID
        {
            get; set;
        }

        /// <summary>
        /// Static OpenXML package reference; only code in this assembly can set it.
        /// </summary>
        public static WordprocessingDocument WDocXMl { get; internal set; }

        /// <summary>
        /// Marks the document as saved, optionally assigning a new version identifier.
        /// </summary>
        /// <param name="versionChange">True if this document's version identifier 
        /// should be made new, false otherwise.</param>
        public void SaveOfficeDoc(bool versionChange)
        {
            // Setting Saved only changes Word's dirty flag and writes nothing to disk.
            if (versionChange)
                FileUpdatedUUID = Guid.NewGuid().ToString();

            if (WDoc != null)
                WDoc.Saved = true;
        }

        #endregion

    }
}

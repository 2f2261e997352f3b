/*
 * Wraps one XML tag node of a parsed page as a unit of PDF tagging. It turns the node's coordinate
 * attributes into a GDI+ hit-test region, links itself into a parent/child tree and the document's
 * AllTags list, and writes marked content, artifacts, bookmarks and form-field annotations through
 * the shared AccessiblePDFDoc writer. Both constructors build the region at once. The geometry
 * queries (IsPointInRegion, GetIntersectArea, GetBounds, Width, Height) then read that region and
 * a bounding rectangle that is computed once and cached. BeginTag drives the output and EndTag
 * closes it; the form-field methods read string attributes through private indexers, and GDI+
 * handles are held until ReleaseGdiResources.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using log4net;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser;
using Color = iTextSharp.text.BaseColor;
using Rectangle = iTextSharp.text.Rectangle;


namespace GarsaNex.PAW.EmfParser
{
    public class TaggingInfo
    {
        // Per-document cache of per-TagType HasContent flags.
        private static readonly ConditionalWeakTable<XmlDocument, Dictionary<string, bool>> s_hasContentCache
            = new ConditionalWeakTable<XmlDocument, Dictionary<string, bool>>();

        public int CoverdtextLength { get; set; }
        public string Coverdtext { get; set; }
        /// <summary>
        /// Document writer shared by every tag of the document. Every output method goes through
        /// PDF.writer, and PDF.CurrentTag records which tag currently has an open marked-content
        /// sequence.
        /// </summary>
        AccessiblePDFDoc PDF;
        /// <summary>
        /// Region.GetBounds needs a Graphics to measure against, so one 1x1 bitmap and its Graphics
        /// are created once and shared by all instances, instead of a new Graphics being created
        /// for each bounds query.
        /// </summary>
        static Bitmap _sharedBmp = new Bitmap(1, 1);

        static Graphics _sharedG = Graphics.FromImage(_sharedBmp);
        /// <summary>
        /// Built in CreateTagRegion from either the xPath/yPath polygon or the
        /// Left/Top/Right/Bottom rectangle, then rotated if needed. It is disposed at once when its
        /// points fail validation, so a non-null PATH always has a matching TagRegion.
        /// </summary>
        GraphicsPath PATH;
        /// <summary>
        /// Hit-test region built from PATH. Null means the tag has no usable geometry: the region
        /// tests then return false and GetBounds returns an empty rectangle.
        /// </summary>
        Region TagRegion;
        /// <summary>
        /// Any coordinate whose absolute value exceeds this limit, or that is NaN or infinite, is
        /// rejected before it reaches GDI+.
        /// </summary>
        const float MaxTagCoordinate = 1000000f;
        private static readonly ILog s_geometryLog = LogManager.GetLogger(typeof(TaggingInfo));
        public XmlNode Tag;
        /// <summary>
        /// Set once a cell placeholder has been written or the call has been passed to the parent.
        /// Until one of those branches runs, later calls to CreateTableWorkAround repeat the
        /// ancestor search.
        /// </summary>
        bool bTableWrokaroundCreated;
        /// <summary>
        /// Lazy flag for boundingRect. CalculateSize sets it on first use, and after that Width,
        /// Height, Area and GetVerticalOffset reuse the cached value without asking GDI+ again.
        /// </summary>
        bool bBoundingRectInitiliaze;

		/// <summary>
		/// Stays -1 when the node has no Layer attribute and the tag has no parent. The first
		/// constructor copies the parent's layer in that case.
		/// </summary>
		int m_layer = -1;
        /// <summary>
        /// Degrees read from the Rotation attribute. A value of 0 (also the value when the
        /// attribute is absent) skips the rotation step in CreateTagRegion.
        /// </summary>
        float RotationAngle;
        RectangleF boundingRect;
        /// <summary>
        /// Boxes collected through SetBounds. The BoundingBox property unions them only when the
        /// node itself has no Left attribute.
        /// </summary>
        public List<GarsaNex.PAW.Common.BoundingBox> Bounds = new List<GarsaNex.PAW.Common.BoundingBox>();
        /// <summary>
        /// Stroke width taken from the LineWidth attribute, 0 when absent. IsRectangleInTag widens
        /// the tag rectangle by this amount; a non-integer value makes int.Parse throw.
        /// </summary>
        public int LineWidth
        {
            get
            {
                int lineWidth = 0;
                if (this[enMetaTags.LineWidth] != null)
                {
                    lineWidth = int.Parse(this[enMetaTags.LineWidth]);
                }
                return lineWidth;
            }
        }
        /// <summary>
        /// With a Left attribute present, the four edge attributes are parsed directly. Otherwise
        /// the result is the union of Bounds: for boxes (0,0,10,5) and (4,2,20,8) it gives Left 0,
        /// Top 0, Right 20, Bottom 8. With Bounds empty, the LINQ Min call throws
        /// InvalidOperationException.
        /// </summary>
        GarsaNex.PAW.Common.BoundingBox BoundingBox
        {
            get
            {
                if (this[enMetaTags.Left] != null)
                {
                    return new GarsaNex.PAW.Common.BoundingBox()
                    {
                        Left = float.Parse(this[enMetaTags.Left]),
                        Top = float.Parse(this[enMetaTags.Top]),
                        Right = float.Parse(this[enMetaTags.Right]),
                        Bottom = float.Parse(this[enMetaTags.Bottom])
                    };
                }
                else
                {
                    return new GarsaNex.PAW.Common.BoundingBox()
                    {
                        Left = Bounds.Min((GarsaNex.PAW.Common.BoundingBox a) => { return a.Left; }),
                        Top = Bounds.Min((GarsaNex.PAW.Common.BoundingBox a) => { return a.Top; }),
                        Right = Bounds.Max((GarsaNex.PAW.Common.BoundingBox a) => { return a.Right; }),
                        Bottom = Bounds.Max((GarsaNex.PAW.Common.BoundingBox a) => { return a.Bottom; })

                    };
                }
            }
        }
        /// <summary>
        /// Appends a box without checking its order or validity. Any number of calls accumulate,
        /// and BoundingBox later merges them by taking the minimum of the left and top edges and
        /// the maximum of the right and bottom edges.
        /// </summary>
        public void SetBounds(float x1, float y1, float x2, float y2)
        {
            Bounds.Add(new GarsaNex.PAW.Common.BoundingBox()
            {
                Left = x1,
                Top = y1,
                Right = x2,
                Bottom = y2
            });
        }

        private static Graphics SharedGraphics
        {
            get { return _sharedG; }
        }

        /// <summary>
        /// Example: 999999.5 and -1000000 pass, 1000001 fails, and float.NaN fails because the NaN
        /// test comes first.
        /// </summary>
        private static bool IsValidTagCoordinate(float value)
        {
            return !float.IsNaN(value) && !float.IsInfinity(value) && Math.Abs(value) <= MaxTagCoordinate;
        }

        /// <summary>
        /// Returns a message for the first point with an invalid X or Y and stops there; null means
        /// every point passed. An empty array also gives null, and the empty-path check in
        /// CreateTagRegion handles that case.
        /// </summary>
        private static string GetInvalidPointsReason(PointF[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                if (!IsValidTagCoordinate(points[i].X) || !IsValidTagCoordinate(points[i].Y))
                {
                    return string.Format(CultureInfo.InvariantCulture,
                        "point {0} ({1}, {2}) is NaN, infinite or outside +/-{3}",
                        i, points[i].X, points[i].Y, MaxTagCoordinate);
                }
            }
            return null;
        }

        public int PageNo { get; set; }
        public int Layer
        {
            get
            {
                // Either the value parsed from the node's Layer attribute, the parent's layer
                // copied by the first constructor, or -1.
                return m_layer;
            }
        }
        /// <summary>
        /// Region.IsVisible tests the point against the exact polygon, rotated if the tag was
        /// rotated, not against its bounding box. A tag without a region never contains any point.
        /// </summary>
        public bool IsPointInRegion(float x, float y)
        {
            if (TagRegion == null)
            {
                return false;
            }
            return TagRegion.IsVisible(x, y);
        }
        /// <summary>
        /// Integer from the BeginSapces attribute; both a missing and an empty attribute give 0. A
        /// non-numeric value makes int.Parse throw.
        /// </summary>
        public int BeingSpaces
        {
            get
            {
                string val = Tag.GetXMLAttributeValue(enMetaTags.BeginSapces);
                if (!string.IsNullOrEmpty(val))
                {
                    return int.Parse(val);
                }
                return 0;
            }
        }
        public int EndSapces
        {
            get
            {
                string val = Tag.GetXMLAttributeValue(enMetaTags.EndSpaces);
                if (!string.IsNullOrEmpty(val))
                {
                    return int.Parse(val);
                }
                return 0;
            }
        }
        /// <summary>
        /// True only for tags created with enTagType.ARTIFACT. Such tags are opened through
        /// BeginArtifact rather than as structure content.
        /// </summary>
        public bool isArtifact()
        {
            return Type == enTagType.ARTIFACT;
        }
        /// <summary>
        /// The region is copied through its region data, so intersecting the copy leaves TagRegion
        /// unchanged. The result is the area of the bounding box of the overlap, not the exact
        /// overlap area. An overlap whose bounding box is 10 by 4 gives 40 even when the overlap is
        /// L-shaped. It returns 0 when the rectangle does not touch the region at all.
        /// </summary>
        public float GetIntersectArea(RectangleF rect)
        {
            if (!IsRectInRegion(rect))
            {
                return 0.0f;
            }

            using (Region reg = new Region(TagRegion.GetRegionData()))
            {
                reg.Intersect(rect);

                RectangleF bounds = reg.GetBounds(SharedGraphics);
                return (float)bounds.Width * (float)bounds.Height;
            }
        }

        /// <summary>
        /// When the tag has kids, the bounds of the most recently added kid are returned, and the
        /// same rule applies inside that kid. So the result is the bounds of the last leaf on that
        /// chain, not the union of all kids.
        /// </summary>
        public RectangleF GetBounds()
        {
            if (_Kids.Count > 0)
                return (_Kids[_Kids.Count - 1] as TaggingInfo).GetBounds();
            // Checked before the cache, so after ReleaseGdiResources this returns an empty
            // rectangle even though boundingRect may still hold an earlier value.
            if (TagRegion == null)
                return new RectangleF(0, 0, 0, 0);
            if (!bBoundingRectInitiliaze)
                CalculateSize();
            return boundingRect;
        }

        bool bCellSpeakTextFixed = false;
        bool bFormFieldCreated;

        /// <summary>
        /// Writes empty marked-content placeholders for table cells that carry alternate text, and
        /// flushes the document's pending-cell list whenever output moves on to a different row.
        /// Recursion runs backwards through earlier sibling cells and upwards through parents.
        /// </summary>
        public void CreateTableWorkAround()
        {
            if (bTableWrokaroundCreated)
                return;

            // Pending cells exist: the code finds the nearest TR or Structure node, starting at
            // this tag and moving up. It compares that row with the row of the first pending cell
            // the enumerator yields, and only the first such ancestor is examined.
            if (PDF.CellsToCreateWorkaroundFor.Count > 0)
            {
                string RowID = "";
                XmlNode Node = Tag;
                while (Node != null)
                {
                    if (Node != null)
                    {
                        if (Node.Name == "TR" || Node.Name == "Structure")
                        {
                            if (Node.Name == "TR")
                                RowID = Node.GetXMLAttributeValue(enMetaTags.ID);

                            // The cell is looked up in the whole document by its ID attribute, so
                            // the pending key must be the cell's ID as written in the XML.
                            IDictionaryEnumerator en = PDF.CellsToCreateWorkaroundFor.GetEnumerator();
                            en.MoveNext();
                            XmlNode Cell = Tag.OwnerDocument.SelectSingleNode("//*[@ID='" + en.Key.ToString() + "']");
                            // Example: with a pending cell in row 7 and this tag under row 8, the
                            // IDs differ and CreateCellsWorkaround runs. Reaching a Structure node
                            // before any TR leaves RowID empty, and that is compared the same way.
                            if (RowID != Cell.ParentNode.GetXMLAttributeValue(enMetaTags.ID))
                            {
                                PDF.CreateCellsWorkaround();
                            }
                            break;
                        }
                    }
                    Node = Node.ParentNode;
                }
            }

            // Only header or data cells that have alternate text and are not artifacts get a
            // placeholder here. Any other tag falls through to its parent.
            if (Tag.Name == "TH" || Tag.Name == "TD")
            {
                // The cell removes itself from the pending list first, so a flush started later
                // does not process it a second time.
                if (Tag.GetXMLAttributeValue(enMetaTags.XPalinAltText) != null && Tag.GetXMLAttributeValue(enMetaTags.Artifact) == null)
                {
                    if (PDF.CellsToCreateWorkaroundFor[Tag.GetXMLAttributeValue(enMetaTags.ID)] != null)
                        PDF.CellsToCreateWorkaroundFor.Remove(Tag.GetXMLAttributeValue(enMetaTags.ID));

                    // Handling the preceding TD/TH sibling first makes its placeholder come out
                    // before this one. The chain continues back to the start of the row, and each
                    // sibling is looked up in PDF.Content2Tags by its ID.
                    XmlNode preNode = Tag.PreviousSibling;
                    if (preNode != null)
                    {
                        if (preNode.Name == "TD" || preNode.Name == "TH")
                        {
                            (PDF.Content2Tags[preNode.GetXMLAttributeValue(enMetaTags.ID)] as TaggingInfo).CreateTableWorkAround();

                        }

                    }

                    bTableWrokaroundCreated = true;
                    float y = 0.0f;
                    float x = 0.0f;

                    // The placeholder is positioned from the last kid's bounds, with Y flipped
                    // against the page height. Example: page height 792 and bounds.Y 100 give y =
                    // 692. Without kids, or when that width is 0, both coordinates stay at 0.
                    if (_Kids.Count > 0)
                    {
                        RectangleF bounds = (_Kids[_Kids.Count - 1] as TaggingInfo).GetBounds();
                        if (bounds.Width != 0)
                        {
                            y = PDF.CurrentPageHeight - bounds.Y;
                            x = bounds.X;
                        }
                    }
                    // An empty sequence is opened and closed at once, so the cell gets its
                    // structure entry with the alt text but no page content.
                    PDF.writer.BeginMarkedContentSequence(new RectangleF(x, y, x, y), StructElement, Order, true);
                    PDF.writer.EndMarkedContentSequence();

                    // Every TD/TH that directly follows this cell is queued under its row's ID.
                    // The loop stops at the first sibling that is not a cell, so later calls can
                    // flush or handle those siblings.
                    XmlNode nextNode = Tag.NextSibling;
                    while (nextNode != null)
                    {
                        if (nextNode.Name == "TD" || nextNode.Name == "TH")
                        {
                            PDF.CellsToCreateWorkaroundFor[nextNode.GetXMLAttributeValue(enMetaTags.ID)] = nextNode.ParentNode.GetXMLAttributeValue(enMetaTags.ID);
                            nextNode = nextNode.NextSibling;
                        }
                        else
                        {
                            break;
                        }
                    }
                    return;
                }
            }
            // A tag that is not such a cell hands the work to its parent and marks itself done. A
            // root tag that is not a cell leaves the flag unset.
            if (_Parent != null)
            {
                _Parent.CreateTableWorkAround();
                bTableWrokaroundCreated = true;
            }
        }

        /// <summary>
        /// Only reads the region's bounding box and sets the cache flag. A null region caches an
        /// empty rectangle.
        /// </summary>
        void CalculateSize()
        {
            if (TagRegion == null)
            {
                boundingRect = new RectangleF(0, 0, 0, 0);
            }
            else {
                boundingRect = TagRegion.GetBounds(SharedGraphics);
            }
            bBoundingRectInitiliaze = true;
        }

        /// <summary>
        /// Width, Height and Area all compute the bounding rectangle lazily and then reuse it, so
        /// they reflect the region as it was when first queried.
        /// </summary>
        public float Width
        {
            get
            {
                if (!bBoundingRectInitiliaze)
                    CalculateSize();
                return boundingRect.Width;
            }
        }

        public float Height
        {
            get
            {
                if (!bBoundingRectInitiliaze)
                    CalculateSize();
                return boundingRect.Height;
            }
        }

        public float Area
        {
            get
            {
                if (!bBoundingRectInitiliaze)
                    CalculateSize();
                return boundingRect.Width * boundingRect.Height;
            }
        }

        /// <summary>
        /// Sum of the distances of both horizontal edges. Example: cached top 100 and bottom 150
        /// queried with 98 and 155 give 2 + 5 = 7, and 0 means the edges match exactly.
        /// </summary>
        public float GetVerticalOffset(float top, float bottom)
        {
            if (!bBoundingRectInitiliaze)
                CalculateSize();
            return Math.Abs(top - boundingRect.Top) + Math.Abs(bottom - boundingRect.Bottom);
        }

        /// <summary>
        /// Tests whether more than 55% of the given rectangle lies inside the tag's bounding
        /// rectangle, which is widened by LineWidth on the right and bottom.
        /// </summary>
        public bool IsRectangleInTag(RectangleF rect)
        {
            if (!bBoundingRectInitiliaze && TagRegion != null)
                CalculateSize();
			// The widened tag rectangle is used only for the intersection step.
			RectangleF tagRect = new RectangleF (boundingRect.Left, boundingRect.Top, boundingRect.Width + LineWidth, boundingRect.Height + LineWidth);
			RectangleF intersected = rect;
			intersected.Intersect (tagRect);
            // The denominator is the area of the passed rectangle. Example: a 10x10 rect at (0,0)
            // against a tag rect at (5,0) that is 20 wide gives an overlap of 5x10 = 50, so 50/100
            // = 0.5 and the result is false. A zero-area rect gives 0/0 = NaN, which also compares
            // false.
            float tagRectArea = rect.Width * rect.Height;
            if ((intersected.Width * intersected.Height) / tagRectArea > 0.55)
            {
                return true;    
            }
            return false;
        }

        /// <summary>
        /// True when any part of the rectangle touches the region, which makes this a cheaper test
        /// than GetIntersectArea. It is false when there is no region.
        /// </summary>
        public bool IsRectInRegion(RectangleF rect)
        {
            if (TagRegion == null)
            {
                return false;
            }
            return TagRegion.IsVisible(rect);
        }

        /// <summary>
        /// Untyped kid list used by GetBounds and CreateTableWorkAround. The first constructor
        /// fills it together with Children, and the second constructor fills neither.
        /// </summary>
        ArrayList _Kids = new ArrayList();

        public ArrayList KIDS
        {
            get
            {
                return _Kids;
            }
        }

        /// <summary>
        /// Typed list of the same kids, filled by the first constructor alongside _Kids.
        /// </summary>
        public List<TaggingInfo> Children = new List<TaggingInfo>();

        private void AddToKids(TaggingInfo kid)
        {
            _Kids.Add(kid);
        }

        /// <summary>
        /// Frees the GDI+ handles and nulls them, swallowing any dispose error. After this call
        /// IsPointInRegion and IsRectInRegion return false and GetBounds returns an empty
        /// rectangle. Width, Height and Area keep any value they had already cached.
        /// </summary>
        public void ReleaseGdiResources()
        {
            if (TagRegion != null)
            {
                try
                {
                    TagRegion.Dispose();
                }
                catch
                {
                    // ignore
                }
                TagRegion = null;
            }
            if (PATH != null)
            {
                try
                {
                    PATH.Dispose();
                }
                catch
                {
                    // ignore
                }
                PATH = null;
            }
        }

        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }

        /// <summary>
        /// False for tags from the first constructor. The second constructor takes it from its
        /// bForceCreation argument.
        /// </summary>
        public bool ForceCreate
        {
            get
            {
                return m_bForceCreate;
            }
            set
            {
                m_bForceCreate = value;
            }
        }

        /// <summary>
        /// Registers the tag with its parent in both kid lists and in pdf.AllTags before building
        /// the region. Because of that, a failure later in CreateTagRegion still leaves the tag
        /// registered.
        /// </summary>
        public TaggingInfo(TaggingInfo parent, enTagType type, AccessiblePDFDoc pdf, PdfStructureElement structElement, string artifactType, string artifactSubType, int order, XmlNode xTag)
        {
            if (parent != null)
            {
                parent.Children.Add(this);
            }
              
            pdf.AllTags.Add(this);
            _Parent = parent;
            if (_Parent != null)
            {
                _Parent.AddToKids(this);
            }
            PDF = pdf;
            Type = type;
            StructElement = structElement;
            ArtifcatType = artifactType;
          
            ArtifactSubType = artifactSubType;
            this.order = order;
            m_bForceCreate = false;
            Tag = xTag;
            // Tag is assigned before CreateTagRegion runs, which the page-number fallback in that
            // method relies on.
            CreateTagRegion(xTag);
            // An element without a layer of its own lies on its parent's.
            if (xTag.GetXMLAttributeValue(enMetaTags.Layer) == null && parent != null)
                m_layer = parent.Layer;
        }
		/// <summary>
		/// This overload does not link the tag to a parent, so bookmark, table and Used lookups
		/// stop at this tag.
		/// </summary>
		public TaggingInfo(enTagType type, AccessiblePDFDoc pdf, PdfStructureElement structElement, string artifactType, string artifactSubType, int order, bool bForceCreation,XmlNode xTag)
        {
            PDF = pdf;
            pdf.AllTags.Add(this);
            Type = type;
            StructElement = structElement;
            ArtifcatType = artifactType;

            ArtifactSubType = artifactSubType;
            this.order = order;
            m_bForceCreate = bForceCreation;
            Tag = xTag;
            // Same region setup as the first constructor, but with no parent: the layer stays at
            // whatever CreateTagRegion reads, -1 when the node has no Layer attribute.
            CreateTagRegion(xTag);
        }
        public int ID { get; set; }
        public string TagName { get; set; }
        public string TagType { get; set; }
        public bool HasContent { get; set; }
        /// <summary>
        /// int.MinValue in both length properties marks a node without a TextLength attribute. A
        /// present attribute starts UsedLength at 0.
        /// </summary>
        public int TextLegnth { get; set; }
        public int UsedLength { get; set; }

        
        /// <summary>
        /// Reads the identity attributes, then builds the hit-test region. A polygon from
        /// xPath/yPath takes precedence over the Left/Top/Right/Bottom rectangle, and the shape may
        /// be rotated. Invalid geometry is logged and leaves the tag without a region instead of
        /// throwing.
        /// </summary>
        void CreateTagRegion(XmlNode xTag)
        {
            string invalidPointsReason;

            // Any exception here is swallowed, so a malformed ID, TextLength or page number leaves
            // the remaining properties in this block at their defaults and geometry processing
            // continues.
            try
            {
                int id = 0;
                // A missing or non-numeric ID gives 0 through TryParse.
                int.TryParse(xTag.GetXMLAttributeValue(enMetaTags.ID), out id);
                ID = id;
                TagName = xTag.LocalName;
                TagType = xTag.GetXMLAttributeValue(enMetaTags.Type);

                // Computed once per (document, TagType); the weak table
                // releases the cache together with the XmlDocument.
                XmlDocument doc = xTag.OwnerDocument;
                Dictionary<string, bool> perDocCache = s_hasContentCache.GetOrCreateValue(doc);
                string cacheKey = TagType ?? string.Empty;
                bool cachedHasContent;
                if (!perDocCache.TryGetValue(cacheKey, out cachedHasContent))
                {
                    // HasContent is true when any element below a Data element carries a type
                    // attribute equal to this tag's TagType. The query runs once per document and
                    // type, and every later tag of that type reuses the result.
                    cachedHasContent = doc.SelectNodes("//Data//*[@type='" + TagType + "']").Count > 0;
                    perDocCache[cacheKey] = cachedHasContent;
                }
                HasContent = cachedHasContent;

                if (xTag.GetXMLAttributeValue(enMetaTags.TextLength) != null)
                {
                    TextLegnth = int.Parse(xTag.GetXMLAttributeValue(enMetaTags.TextLength));
                    UsedLength = 0;
                }
                else
                {
                    TextLegnth = int.MinValue;

                    UsedLength = int.MinValue;
                }
                // The page comes from the node's own page attribute, otherwise from its first
                // child node. If neither has one, PageNo stays 0.
                if (xTag.GetXMLAttributeValue(enMetaTags.PAGE_NUMBER) != null)
                {
                    PageNo = int.Parse(xTag.GetXMLAttributeValue(enMetaTags.PAGE_NUMBER));
                }
                else {
                    // The fallback reads Tag rather than xTag. Both constructors set Tag
                    // before calling this method.
                    if (Tag.ChildNodes.Count > 0 && Tag.ChildNodes[0].Attributes["pageNo"] != null)
                    {
                        PageNo = int.Parse(Tag.ChildNodes[0].GetXMLAttributeValue(enMetaTags.PAGE_NUMBER));
                    }
                }

            }
            catch (Exception)
            {
            }
            // Nodes with neither an xPath nor a Top attribute get no region. For them the Layer
            // attribute below is also not read.
            if (xTag.GetXMLAttributeValue(enMetaTags.xPath) != null || xTag.GetXMLAttributeValue(enMetaTags.Top) != null)
            {
                if (xTag.GetXMLAttributeValue(enMetaTags.Rotation) != null)
                {
                    RotationAngle = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.Rotation));
                }
                invalidPointsReason = null;
                if (xTag.GetXMLAttributeValue(enMetaTags.xPath) != null) //Polygon Region
                {
                    // An empty xPath returns at once, before the Layer read at the end. Such a tag
                    // keeps no region and no layer of its own.
                    if (xTag.GetXMLAttributeValue(enMetaTags.xPath) == "")
                    {
                        return;
                    }
                    // Parallel comma lists: point i is (xPath[i], yPath[i]), and a missing y
                    // defaults to 0. Example: xPath "0,10,10" and yPath "0,0" give (0,0), (10,0),
                    // (10,0).
                    string[] _xPath = xTag.GetXMLAttributeValue(enMetaTags.xPath).Split(new char[] { ',' });
                    string[] _yPath = xTag.GetXMLAttributeValue(enMetaTags.yPath).Split(new char[] { ',' });
                    PointF[] points = new PointF[_xPath.Length];

                    byte[] types = new byte[_xPath.Length];
                    for (int i = 0; i < _xPath.Length; i++)
                    {
                        points[i] = new PointF(float.Parse(_xPath[i], CultureInfo.InvariantCulture), float.Parse(i < _yPath.Length ? _yPath[i] : "0", CultureInfo.InvariantCulture));
                        // GDI+ path point types: 0 starts the figure and 1 adds a line, so the
                        // points form one polyline figure that the Region treats as a closed
                        // polygon.
                        types[i] = (byte)(i > 0 ? 1 : 0);
                    }
                    invalidPointsReason = GetInvalidPointsReason(points);
                    if (invalidPointsReason == null)
                    {
                        PATH = new GraphicsPath(points, types);
                    }
                }
                else //Rectangular Region
                {
                    // Rectangle from edges. Example: Left 10, Top 20, Right 110, Bottom 70 give a
                    // rectangle at (10,20) that is 100 wide and 50 high. The right and bottom
                    // edges (left + width, top + height) are checked as well as the origin.
                    float left = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.Left));
                    float top = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.Top));
                    float width = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.Right)) - left;
                    float height = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.Bottom)) - top;
                    // float.Parse accepts "NaN", "Infinity" and overflowing
                    // values, which GDI+ rejects. Validate explicitly.
                    if (!IsValidTagCoordinate(left) || !IsValidTagCoordinate(top) ||
                        !IsValidTagCoordinate(left + width) || !IsValidTagCoordinate(top + height) ||
                        float.IsNaN(width) || float.IsInfinity(width) ||
                        float.IsNaN(height) || float.IsInfinity(height))
                    {
                        invalidPointsReason = "rectangle coordinates are NaN, infinite or outside +/-" +
                            MaxTagCoordinate.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        PATH = new GraphicsPath();
                        PATH.AddRectangle(new RectangleF(left, top, width, height));
                    }
                }
                // The rotation runs about the point given by RotationCenterX/Y, with (0,0) used
                // when they are missing. Example: 90 degrees about (0,0) maps the point (10,0) to
                // (0,10).
                if (PATH != null && RotationAngle != 0)
                {
                    // The rotation center may parse to NaN, so the
                    // transformed path is validated again.
                    float cx = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.RotationCenterX) ?? "0");
                    float cy = float.Parse(xTag.GetXMLAttributeValue(enMetaTags.RotationCenterY) ?? "0");
                    System.Drawing.Drawing2D.Matrix roteMatrix = new System.Drawing.Drawing2D.Matrix();
                    roteMatrix.RotateAt(RotationAngle, new PointF(cx, cy));
                    PATH.Transform(roteMatrix);
                    invalidPointsReason = GetInvalidPointsReason(PATH.PathPoints);
                }
                // Only empty geometry is rejected here.
                if (invalidPointsReason == null && PATH != null && PATH.PointCount == 0)
                {
                    invalidPointsReason = "GDI+ path is empty (degenerate zero-area geometry)";
                }
                // With any rejection reason the tag is kept but gets no region. Only PATH needs
                // disposing, because TagRegion has not been created yet.
                if (invalidPointsReason != null)
                {
                    if (s_geometryLog.IsWarnEnabled)
                    {
                        s_geometryLog.Warn(string.Format(CultureInfo.InvariantCulture,
                            "TaggingInfo: tag region not created - {0}. Tag ID={1}, Element={2}, Type={3}, Page={4}, Left={5}, Top={6}, Right={7}, Bottom={8}, xPath points={9}, Rotation={10}. Tag kept without a hit-test region; marked-content bounds will be empty.",
                            invalidPointsReason, ID, TagName, TagType, PageNo,
                            xTag.GetXMLAttributeValue(enMetaTags.Left),
                            xTag.GetXMLAttributeValue(enMetaTags.Top),
                            xTag.GetXMLAttributeValue(enMetaTags.Right),
                            xTag.GetXMLAttributeValue(enMetaTags.Bottom),
                            xTag.GetXMLAttributeValue(enMetaTags.xPath) == null ? 0 : xTag.GetXMLAttributeValue(enMetaTags.xPath).Split(new char[] { ',' }).Length,
                            RotationAngle));
                    }
                    if (PATH != null)
                    {
                        PATH.Dispose();
                        PATH = null;
                    }
                }
                else
                {
                    // The region takes the transformed path's shape. PATH is kept as well so that
                    // ReleaseGdiResources can dispose it later.
                    TagRegion = new Region(PATH);
                }

                // The layer is read only for nodes that reach this point, that is, nodes with
                // geometry attributes and a non-empty xPath. This happens whether or not the
                // geometry was valid.
                if (xTag.GetXMLAttributeValue(enMetaTags.Layer) != null)
				{
					m_layer = int.Parse(xTag.GetXMLAttributeValue(enMetaTags.Layer).ToString());
				}
            }
        }

        /// <summary>
        /// Stores the flag that EndTag checks. EndTag closes the sequence only when this flag or
        /// its bForce argument is true.
        /// </summary>
        public void SetEnded(bool ended)
        {
            bEnded = ended;
        }

        /// <summary>
        /// Creates the AcroForm field for a Form tag from its attributes and links it into the
        /// structure element through an object reference. It runs once per tag, and only while
        /// StructElement is set. It returns false only for non-Form tags; failures inside are
        /// logged and still return true.
        /// </summary>
        public bool CreateFormField()
        {
            if (Tag.Name != "Form")
            {
                return false;
            }
            if (!bFormFieldCreated && StructElement != null)
            {
                try
                {
                    PdfContentByte cb = PDF.writer.DirectContent;
                    string type = this["FieldType"];
                    string name = this["FieldName"];
                    // Value prefers the "Value" attribute and falls back to lowercase "value" when
                    // "Value" is missing or empty.
                    string value = this["Value"] != null && this["Value"] != "" ? this["Value"] : this["value"];
                    Color fontColor = this["FontColor", Color.Black];
                    Color bgColor = this["BgColor", Color.White];
                    int maxLen = this["MaxLen", 0];
                    string defValue = this["DefaultValue", ""];
                    string toolTip = XMLUtilities.Decode(this["ToolTip", ""]);
                    float left = this["left", 0.0f];
                    // The attributes measure from the top of the page and PDF measures from the
                    // bottom, so the vertical edges are flipped. Example: page height 792, top 100
                    // and bottom 150 give top 692, bottom 642, height 50 and width right minus
                    // left.
                    float top = PDF.PageSize.Height - this["top", 0.0f];
                    float right = this["right", 0.0f];
                    float bottom = PDF.PageSize.Height - this["bottom", 0.0f];
                    float width = right - left;
                    float height = top - bottom;
                    bool appearAfter = false;
                    string fontName = this["FontName"];
                    float fontSize = this["FontSize", 1.0f];
                    bool bFontBold = this["FontBold", false];
                    bool bFontItalic = this["FontItalic", false];
                    bool useUnicode = false;
                    // The font is looked up by name and style. If the factory returns no base
                    // font, Helvetica with WinAnsi encoding is used.
                    BaseFont bfText = FontFactory.GetFont(FontUtil.FindFontFileName(fontName, bFontBold, bFontItalic, "Cp1252", ref useUnicode), fontSize).BaseFont;
                    if (bfText == null)
                        bfText = BaseFont.CreateFont(BaseFont.HELVETICA, "winansi", false);

                    PdfFormField pdfFormField = null;
                    switch (type)
                    {
                        case "wdContentControlRichText":
                        case "wdContentControlText":
                        case "wdFieldFormTextInput":
                        case "Forms.TextBox.1":
                            TextField txtField = new TextField(PDF.writer, new iTextSharp.text.Rectangle(left, top, right, bottom), name);
                            txtField.Font = bfText;
                            txtField.FontSize = fontSize;
                            txtField.MaxCharacterLength = maxLen;
                            // Example: a 50-unit-high box with fontSize 10 exceeds 20, so the
                            // field is multi-line. A 15-unit box stays single-line.
                            if (height > fontSize * 2)
                            {
                                txtField.Options |= TextField.MULTILINE;
                            }
                            PdfTemplate tempAndSizeTemplate = PdfTemplate.CreateTemplate(PDF.writer, width, height);
                            tempAndSizeTemplate.SetFontAndSize(bfText, fontSize);
                            if (this["FontColor"] != null)
                            {
                                txtField.TextColor = fontColor;
                            }

                            if (this["BgColor"] != null)
                            {
                                txtField.BackgroundColor = bgColor;
                            }
                            pdfFormField = txtField.GetTextField();
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = Common.StringUtility.GetReadableString(value);
                            // The text field is flagged not to be exported when the form is
                            // submitted. Its value passes through GetReadableString first.
                            pdfFormField.SetFieldFlags(PdfFormField.FF_NO_EXPORT);
                            break;

                        case "wdFieldFormCheckBox":
                        case "Forms.CheckBox.1":
                            pdfFormField = PdfFormField.CreateCheckBox(PDF.writer);

                            // Any value other than "True" or "On" becomes "Off", matching the two
                            // appearance states registered below.
                            value = (value == "True" || value == "On") ? "On" : "Off";
                            defValue = (defValue == "True" || defValue == "On") ? "On" : "Off";

                            pdfFormField.AppearanceState = value;
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, "Off", CreateCheckBoxAppearance(left, top, width, height, cb, bfText, false));
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, "On", CreateCheckBoxAppearance(left, top, width, height, cb, bfText, true));
                            pdfFormField.SetWidget(new Rectangle(left, top, right, bottom), PdfAnnotation.HighlightInvert);
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = value;
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;

                        // Options hold items each ending in ",,,". The last three characters are
                        // cut and the rest is split on ",,,": "A,,,B,,," becomes "A,,,B" and then
                        // ["A","B"]. A value shorter than three characters makes Substring throw,
                        // which the outer catch logs.
                        case "Forms.ListBox.1":
                            string[] strItemValues = null;
                            if (this[enMetaTags.Options] != null && this[enMetaTags.Options].Length > 0)
                            {
                                string options = this[enMetaTags.Options];
                                string separatedOptions = options.Substring(0, options.Length - 3);
                                strItemValues = separatedOptions.Split(new string[] { ",,," }, StringSplitOptions.None);
                            }
                            else
                            {
                                strItemValues = new string[1];
                                strItemValues[0] = "";
                            }

                            pdfFormField = PdfFormField.CreateList(PDF.writer, strItemValues, 0);
                            PdfAppearance listAppearance = cb.CreateAppearance(width, height);
                            pdfFormField.MkBorderColor = new Color(128, 128, 128);
                            listAppearance.SetGrayStroke(0.5f);
                            listAppearance.Rectangle(0, 0, width, height);
                            listAppearance.Stroke();
                            listAppearance.SetFontAndSize(bfText, fontSize);

                            if (this["BgColor"] != null)
                            {
                                listAppearance.Rectangle(1, 1, width - 2, height - 2);
                                listAppearance.SetRgbColorFill(bgColor.R, bgColor.G, bgColor.B);
                                listAppearance.Fill();
                            }
                            listAppearance.Rectangle(0, 0, width, height);
                            listAppearance.Clip();
                            listAppearance.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                            listAppearance.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);

                            // Items are drawn top-down from one font size below the top edge, each
                            // line fontSize + 4 lower. Example: height 50 and fontSize 10 place
                            // items at y = 40, 26, 12. Items below 0 are cut off by the clip.
                            float yPos = height - fontSize;

                            for (int i = 0; i < strItemValues.Length; i++)
                            {
                                string Item = strItemValues[i];
                                listAppearance.BeginText();
                                listAppearance.MoveText(2, yPos);
                                listAppearance.ShowText(Item);
                                listAppearance.EndText();
                                yPos = yPos - fontSize - 4;
                            }

                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, listAppearance);
                            pdfFormField.MkBackgroundColor = new Color(bgColor.R, bgColor.G, bgColor.B);
                            pdfFormField.SetWidget(new Rectangle(left + 1, top - 1, right - 1, bottom + 1), PdfAnnotation.HighlightInvert);

                            // The first item becomes both the current and the default selection,
                            // whatever the Value attribute says.
                            pdfFormField.ValueAsString = strItemValues[0];
                            pdfFormField.DefaultValueAsString = strItemValues[0];
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;

                        // Option buttons join a radio group fetched from the document by their
                        // Group attribute. Their "on" appearance state is named after the field,
                        // and they are linked to the structure here, so appearAfter skips the
                        // shared ending. Because that ending is skipped, bFormFieldCreated stays
                        // false for them.
                        case "Forms.OptionButton.1":
                            appearAfter = true;
                            string Group = this[enMetaTags.Group];
                            PdfFormField radioBtn2 = PDF.GetRadioGroup(Group, this);

                            // The "on" state takes the field name, so within a group the checked
                            // button is identified by its name. The group value is set only when
                            // this button is checked.
                            value = (value == "True" || value == "On") ? name : "Off";
                            defValue = (defValue == "True" || defValue == "On") ? name : "Off";
                            if (value == name)
                                radioBtn2.ValueAsString = name;

                            float xleft = float.Parse(this[enMetaTags.xleft]);
                            float xtop = PDF.PageSize.Height - float.Parse(this[enMetaTags.xtop]);
                            float xright = float.Parse(this[enMetaTags.xright]);
                            float xbottom = PDF.PageSize.Height - float.Parse(this[enMetaTags.xbottom]);
                            float tleft = float.Parse(this[enMetaTags.tleft]);
                            string label = this[enMetaTags.Label];
                            float buttonWidth = xright - xleft;
                            float buttonHeight = xtop - xbottom;
                            // Button and label positions become offsets from the field's top-left
                            // corner, the origin of the appearance streams created below.
                            xleft = xleft - left;
                            xtop = top - xtop;
                            tleft = tleft - left;

                            pdfFormField = PdfFormField.CreateCheckBox(PDF.writer);
                            PdfAppearance off = cb.CreateAppearance(width, height);
                            float x3 = xleft;
                            float y3 = xtop;
                            float x4 = xleft + buttonWidth;
                            float y4 = y3 + buttonHeight;
                            off.SetLineWidth(0.5f);
                            off.SetGrayStroke(0.7f);
                            // Three overlapping arcs in different grays draw the round button
                            // outline. The "on" appearance repeats them and adds a filled dot.
                            off.Arc(x3 + 1.5f, y4 - 1.5f, x4 - 1.5f, y3 + 1.5f, 45, 180);
                            off.Stroke();
                            off.SetGrayStroke(0.8f);
                            off.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 225, 180);
                            off.Stroke();
                            off.SetGrayStroke(0.5f);
                            off.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 40, 180);
                            off.Stroke();
                            off.SetFontAndSize(bfText, fontSize);

                            if (fontColor != null)
                            {
                                off.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                                off.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);
                            }
                            off.BeginText();
                            off.MoveText(tleft, height / 2 - fontSize / 2);
                            off.ShowText(label);
                            off.EndText();


                            PdfAppearance offOn = cb.CreateAppearance(width, height);
                            offOn.SetLineWidth(0.5f);
                            offOn.SetGrayStroke(0.7f);
                            offOn.Arc(x3 + 1.5f, y4 - 1.5f, x4 - 1.5f, y3 + 1.5f, 45, 180);
                            offOn.Stroke();
                            offOn.SetGrayStroke(0.8f);
                            offOn.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 225, 180);
                            offOn.Stroke();
                            offOn.SetGrayStroke(0.5f);
                            offOn.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 40, 180);
                            offOn.Stroke();
                            // Dot radius is half the button width minus 3. Example: a 10-unit
                            // button gives radius 2.
                            offOn.Circle(xleft + buttonWidth / 2, xtop + buttonHeight / 2, buttonWidth / 2 - 2.5f - .5f);
                            offOn.Fill();
                            offOn.SetFontAndSize(bfText, fontSize);
                            if (this["FontColor"] != null)
                            {
                                offOn.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                                offOn.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);
                            }
                            offOn.BeginText();
                            offOn.MoveText(tleft, height / 2 - fontSize / 2);
                            offOn.ShowText(label);
                            offOn.EndText();


                            pdfFormField.AppearanceState = value;
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, "Off", off);
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, name, offOn);
                            pdfFormField.SetWidget(new Rectangle(left, top, right, bottom), PdfAnnotation.HighlightInvert);
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = value;
                            pdfFormField.UserName = toolTip;
                            pdfFormField.FieldName = name;
                            pdfFormField.SetPage();

                            // The structure element's /K entry is turned into an array if it held
                            // a single object, or nothing, so that the OBJR reference to the
                            // widget can be appended after its existing kids.
                            PdfObject kids = StructElement.Get(PdfName.K);

                            if (!(kids is PdfArray))
                            {
                                PdfArray array = new PdfArray();
                                if (kids != null)
                                {
                                    array.Add(kids);
                                }
                                kids = array;
                            }
                            PdfDictionary k1dict = new PdfDictionary(new PdfName("OBJR"));
                            k1dict.Put(new PdfName("Obj"), pdfFormField.IndirectReference);
                            k1dict.Put(PdfName.Pg, PDF.writer.GetPageReference(PDF.CurrentPageNumber));
                            (kids as PdfArray).Add(k1dict);
                            StructElement.Put(PdfName.K, kids);

                            StructElement.addAnnotationRef(pdfFormField);
                            radioBtn2.AddKid(pdfFormField);
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;

                        case "wdContentControlComboBox":
                        case "wdFieldFormDropDown":
                        case "Forms.ComboBox.1":
                        case "wdContentControlDropdownList":
                            string[] strVals = null;
                            string options2 = this["Options"];
                            if (options2 != null && options2.Length > 0)
                            {
                                string separatedOptions = options2.Substring(0, options2.Length - 3);
                                strVals = separatedOptions.Split(new string[] { ",,," }, StringSplitOptions.None);
                            }
                            else
                            {
                                strVals = new string[1];
                                strVals[0] = "";
                            }
                            // Only the drop-down-list type produces a non-editable combo box;
                            // every other type in this group lets the user type a value.
                            bool editable = !type.Equals("wdContentControlDropdownList");

                            pdfFormField = PdfFormField.CreateCombo(PDF.writer, editable, strVals, 0);
                            pdfFormField.SetWidget(new Rectangle(left, top, right, bottom), PdfAnnotation.HighlightInvert);
                            PdfAppearance tempTemplate = cb.CreateAppearance(width, height);
                            tempTemplate.SetFontAndSize(bfText, fontSize);
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, tempTemplate);
                            pdfFormField.ValueAsString = value;
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;

                        case "CommmandButton":
                        case "Forms.CommandButton.1":
                        case "Forms.ToggleButton.1":
                            string buttonType = this["ActionType", ""];
                            PushbuttonField btn_pdf = new PushbuttonField(PDF.writer,
                                                    new Rectangle(left, top, right, bottom), name);
                            if (this["FontColor"] != null)
                            {
                                btn_pdf.TextColor = new Color(fontColor.R, fontColor.G, fontColor.B);
                            }
                            if (this["BgColor"] != null)
                            {
                                btn_pdf.BackgroundColor = new Color(bgColor.R, bgColor.G, bgColor.B);
                            }
                            else
                            {
                                btn_pdf.BackgroundColor = Color.Gray;
                            }
                            btn_pdf.Font = bfText;
                            btn_pdf.FontSize = fontSize;
                            btn_pdf.BorderStyle = 2;
                            btn_pdf.Text = value;
                            btn_pdf.Options = BaseField.REQUIRED;
                            pdfFormField = btn_pdf.Field;
                            pdfFormField.MkNormalCaption = value;
                            // The action depends on ActionType. An unmatched ActionType, or an
                            // unmatched SubmitType under "Submit", leaves the button without an
                            // action.
                            switch (buttonType)
                            {
                                case "Custom Script":
                                    pdfFormField.Action = PdfAction.JavaScript(this["ActionScript", ""], PDF.writer);
                                    break;
                                case "Print":
                                    pdfFormField.Action = PdfAction.JavaScript("this.print();", PDF.writer);
                                    break;
                                case "Reset":
                                    pdfFormField.Action = PdfAction.CreateResetForm(null, 0);
                                    break;
                                case "Submit":
                                    string url = this["SubmitURL", ""];
                                    switch (this["SubmitType", ""])
                                    {
                                        case "HTML":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, PdfAction.SUBMIT_HTML_FORMAT);
                                            break;
                                        case "PDF":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, PdfAction.SUBMIT_PDF);
                                            break;
                                        case "FDF":
                                            // Flags 0 select the FDF format for the submitted
                                            // data.
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, 0);
                                            break;
                                        case "XFDF":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, PdfAction.SUBMIT_XFDF);
                                            break;
                                    }
                                    break;
                            }
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = value;
                            break;
                    }
                    // Shared ending for every field type except option buttons: it sets name and
                    // tooltip, links the widget to the structure element with an OBJR entry and
                    // adds the annotation to the page. Setting bFormFieldCreated here blocks any
                    // repeat.
                    if (!appearAfter)
                    {
                        pdfFormField.UserName = toolTip;
                        pdfFormField.FieldName = name;
                        pdfFormField.SetPage();
                        {
                            PdfObject kids = StructElement.Get(PdfName.K);

                            if (!(kids is PdfArray))
                            {
                                PdfArray array = new PdfArray();
                                if (kids != null)
                                {
                                    array.Add(kids);
                                }
                                kids = array;
                            }
                            PdfDictionary k1dict = new PdfDictionary(new PdfName("OBJR"));
                            k1dict.Put(new PdfName("Obj"), pdfFormField.IndirectReference);
                            k1dict.Put(PdfName.Pg, PDF.writer.GetPageReference(PDF.CurrentPageNumber));
                            (kids as PdfArray).Add(k1dict);
                            StructElement.Put(PdfName.K, kids);
                        }
                        StructElement.addAnnotationRef(pdfFormField);
                        PDF.writer.AddAnnotation(pdfFormField);
                        bFormFieldCreated = true;
                    }
                }
                catch (Exception e)
                {
                    ErrorLogger.LogException(e);
                }
            }
            return true;
        }

        /// <summary>
        /// Draws one state of a checkbox as a 3D-style box with its label beside it. When state is
        /// true it also draws a glyph inside. Box and label positions come from the
        /// xleft/xtop/xright/xbottom/tleft attributes and are made relative to the field's top-left
        /// corner.
        /// </summary>
        PdfAppearance CreateCheckBoxAppearance(float left, float top, float width, float height, PdfContentByte cb, BaseFont bf, bool state)
        {
            float xleft = this["xleft", 0.0f];
            float xtop = PDF.PageSize.Height - this["xtop", 0.0f];
            float xright = this["xright", 0.0f];
            float xbottom = PDF.PageSize.Height - this["xbottom", 0.0f];
            float tleft = this["tleft", 0.0f];
            string label = this["Label", ""];
            Color fontColor = this["FontColor", Color.Black];
            float fontSize = this["FontSize", 1.0f];

            float buttonWidth = xright - xleft;
            float buttonHeight = xtop - xbottom;
            // Example: page height 792, field top 692, xtop attribute 105 and xbottom 115 give 687
            // and 677 after the flip. Relative to the field top they become 5 and 15, with a
            // button height of 10.
            xleft = xleft - left;
            xtop = top - xtop;
            xbottom = top - xbottom;
            tleft = tleft - left;
            PdfAppearance appearance = cb.CreateAppearance(width, height);

            float x1 = xleft + 1;
            float y1 = xtop;
            float x2 = x1 + buttonWidth;
            float y2 = y1 + buttonHeight;

            // Three strokes make the bevel: a dark inner line on one side, a light line on the
            // opposite corner, and a mid-gray border.
            appearance.SetLineCap(2);

            appearance.SetRgbColorStroke(75, 75, 75);
            appearance.MoveTo(x1 + 1, y1 + 1);
            appearance.LineTo(x1 + 1, y2 - 1);
            appearance.LineTo(x2 - 1, y2 - 1);
            appearance.Stroke();

            appearance.SetRgbColorStroke(200, 200, 200);
            appearance.MoveTo(x1, y1);
            appearance.LineTo(x2, y1);
            appearance.LineTo(x2, y2);
            appearance.Stroke();

            appearance.SetLineWidth(1);
            appearance.SetRgbColorStroke(128, 128, 128);
            appearance.MoveTo(x1, y1);
            appearance.LineTo(x1, y2);
            appearance.LineTo(x2, y2);
            appearance.Stroke();
            appearance.SetFontAndSize(bf, fontSize);

            if (this["FontColor"] != null)
            {
                appearance.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                appearance.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);
            }
            appearance.BeginText();
            appearance.MoveText(tleft, (float)(height / 2) - (float)(fontSize / 2));
            appearance.ShowText(label);
            appearance.EndText();
            if (state)
            {
                // The glyph is sized 3 units smaller than the box: a 10-unit box uses size 7. It
                // is placed 3 units in from the box's left edge.
                appearance.SetFontAndSize(BaseFont.CreateFont("ZapfDingbats", "Cp1252", false), buttonHeight - 3);
                appearance.BeginText();
                appearance.MoveText(xleft + 3, xbottom - (buttonHeight - 3));
                appearance.ShowText(string.Format("{0:x}", 4));
                appearance.EndText();
            }
            return appearance;
        }


        /// <summary>
        /// Counts how many spaces of the current font fill the width, rounding down. Example: width
        /// 20 and a space width of 2.5 give 8 spaces.
        /// </summary>
        private string GetSpacesForWidth(PdfContentByte cb, float width)
        {
            float singleSpaceWidth = cb.GetEffectiveStringWidth(" ", false);


            return new string(' ', (int)(width / singleSpaceWidth));
        }



        /// <summary>
        /// GetRed, GetGreen and GetBlue read the first, second and third pair of hex digits.
        /// Example: "FF8000" gives 255, 128 and 0. A string shorter than the pair they read makes
        /// Substring throw.
        /// </summary>
        private int GetRed(string hexColor)
        {
            return Int32.Parse(hexColor.Substring(0, 2),
    System.Globalization.NumberStyles.HexNumber);
        }

        private int GetGreen(string hexColor)
        {
            return Int32.Parse(hexColor.Substring(2, 2),
    System.Globalization.NumberStyles.HexNumber);
        }
        private int GetBlue(string hexColor)
        {
            return Int32.Parse(hexColor.Substring(4, 2),
    System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// Reads and writes go through the enum-keyed attribute helpers. CreateFormFieldNew uses
        /// the setter to rewrite the tag's own XML before building the field.
        /// </summary>
        string this[enMetaTags t]
        {
            set
            {
                Tag.SetXMLAttributeValue(t, value);
            }
            get
            {
                return Tag.GetXMLAttributeValue(t);
            }

        }

        /// <summary>
        /// Raw attribute lookup by exact, case-sensitive name; null when the attribute is absent.
        /// </summary>
        string this[string n]
        {
            get
            {
                return Tag.Attributes[n] == null ? null : Tag.Attributes[n].Value;
            }
        }

        string this[string n, string def]
        {
            get
            {
                return Tag.Attributes[n] == null ? def : Tag.Attributes[n].Value;
            }
        }

        /// <summary>
        /// The typed overloads parse with TryParse and return the supplied default when the
        /// attribute is missing or does not parse. Example: "12.5" gives 12.5, and "abc" gives the
        /// default.
        /// </summary>
        float this[string n, float def]
        {
            get
            {
                float res;
                return float.TryParse(this[n], out res) ? res : def;
            }
        }

        int this[string n, int def]
        {
            get
            {
                int res;
                return int.TryParse(this[n], out res) ? res : def;
            }
        }

        bool this[string n, bool def]
        {
            get
            {
                bool res;
                return bool.TryParse(this[n], out res) ? res : def;
            }
        }

        /// <summary>
        /// Colors need at least six characters, and the first two must be hex. Non-hex digits later
        /// in the string make GetGreen or GetBlue throw, which the catch turns into the default.
        /// "FF8000" gives (255,128,0); "FF80" gives the default.
        /// </summary>
        Color this[string n, Color def]
        {
            get
            {
                string val = this[n];
                if (val == null || val.Length < 6)
                {
                    return def;
                }
                int tmp;
                if (!int.TryParse(val.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out tmp))
                {
                    return def;
                }
                try
                {
                    return new Color(GetRed(val), GetGreen(val), GetBlue(val));
                }
                catch
                {
                    return def;
                }
            }
        }

        /// <summary>
        /// PDS tags open structure content in BeginTag, and ARTIFACT tags open an artifact.
        /// NOT_DEFINED tags become the current tag but open no sequence.
        /// </summary>
        public enum enTagType
        {
            NOT_DEFINED = 0, PDS = 1, ARTIFACT = 2
        }

        public PdfStructureElement StructElement;
        public string ArtifcatType;
        public string ArtifactSubType;
        public enTagType Type;
        public bool bEnded;
        /// <summary>
        /// Set only by the first constructor. It is the link that SetUsed, CreateBookmark and
        /// CreateTableWorkAround follow upwards.
        /// </summary>
        TaggingInfo _Parent;

        int order;
        bool m_bForceCreate;

        /// <summary>
        /// Set by SetUsed on table cells reached from their content.
        /// </summary>
        public bool Used { get; set; }

        /// <summary>
        /// Variant of CreateFormField that first rewrites the tag's position attributes from
        /// BoundingBox according to FormFieldType, then builds the field. It adds an IsBefore flag
        /// to the object reference and can place the reference first in the kid list.
        /// </summary>
        public bool CreateFormFieldNew()
        {
            if (Tag.Name != "Form")
            {
                return false;
            }
            GarsaNex.PAW.Common.BoundingBox bd = BoundingBox;
            switch (this[enMetaTags.FormFieldType])
            {
                case "OCXForm":

                    // Unmatched FormFieldType values skip this rewrite and use the attributes as
                    // they are.
                    this[enMetaTags.Left] = bd.Left.ToString();
                    this[enMetaTags.Right] = bd.Right.ToString();
                    if (this[enMetaTags.WithinTable] == "yes" && this[enMetaTags.FieldType] == "wdFieldFormTextInput")
                    {
                        // Legacy text inputs inside tables are shifted down one unit.
                        this[enMetaTags.Top] = (bd.Top + 1).ToString();
                        this[enMetaTags.Bottom] = (bd.Bottom + 1).ToString();
                    }
                    else
                    {
                        this[enMetaTags.Top] = (bd.Top).ToString();
                        this[enMetaTags.Bottom] = (bd.Bottom).ToString();
                    }
                    // A spin control widens the field on the side it sits on. Example: Left 100,
                    // spin width 12 and location "Left" give Left 88 with Right unchanged.
                    if (this[enMetaTags.FormFieldSpinLocation] == "Left")
                    {
                        this[enMetaTags.Left] = (bd.Left - float.Parse(this[enMetaTags.FormFieldSpinWidth])).ToString();
                        this[enMetaTags.Right] = bd.Right.ToString();
                    }
                    else if (this[enMetaTags.FormFieldSpinLocation] == "Right")
                    {
                        this[enMetaTags.Left] = bd.Left.ToString();
                        this[enMetaTags.Right] = (bd.Right + float.Parse(this[enMetaTags.FormFieldSpinWidth])).ToString();
                    }
                    if (this[enMetaTags.FormClassType].StartsWith("forms.checkbox.") || this[enMetaTags.FormClassType].StartsWith("forms.optionbutton."))
                    {
                        // Checkbox and option button controls get a 10-unit square centered
                        // vertically in the box. Example: Top 100 and Bottom 120 give xtop 105 and
                        // xbottom 115.
                        this[enMetaTags.xtop] = (bd.Top + (bd.Bottom - bd.Top - 10) / 2).ToString();
                        this[enMetaTags.xbottom] = (bd.Top + (bd.Bottom - bd.Top - 10) / 2 + 10).ToString();
                        // Alignment "0" puts the square at the right edge with the label starting
                        // at the left. Any other value puts the square at the left and starts the
                        // label 20 units in.
                        if (this[enMetaTags.FormFieldChkbxAlign] == "0")
                        {
                            this[enMetaTags.xleft] = (float.Parse(this[enMetaTags.Right]) - 10).ToString();
                            this[enMetaTags.xright] = this[enMetaTags.Right];
                            this[enMetaTags.tleft] = this[enMetaTags.Left];
                        }
                        else
                        {
                            this[enMetaTags.xleft] = this[enMetaTags.Left];
                            this[enMetaTags.xright] = (float.Parse(this[enMetaTags.Left]) + 10).ToString();
                            this[enMetaTags.tleft] = (float.Parse(this[enMetaTags.Left]) + 20).ToString();
                        }
                    }
                    break;
                case "ContentControl":
                    this[enMetaTags.Left] = bd.Left.ToString();
                    this[enMetaTags.Right] = bd.Right.ToString();
                    this[enMetaTags.Top] = bd.Top.ToString();
                    this[enMetaTags.Bottom] = bd.Bottom.ToString();
                    break;
                case "Legacy":
                    this[enMetaTags.Left] = bd.Left.ToString();
                    this[enMetaTags.Right] = bd.Right.ToString();
                    this[enMetaTags.Top] = bd.Top.ToString();
                    this[enMetaTags.Bottom] = bd.Bottom.ToString();
                    // Legacy drop-downs also get the button attributes set to the full box.
                    if (this[enMetaTags.LegacyFormFieldType] == "wdFieldFormDropDown")
                    {
                        this[enMetaTags.xleft] = bd.Left.ToString();
                        this[enMetaTags.xright] = bd.Right.ToString();
                        this[enMetaTags.xtop] = bd.Top.ToString();
                        this[enMetaTags.xbottom] = bd.Bottom.ToString();
                    }
                    break;

            }
            if (!bFormFieldCreated && StructElement != null)
            {

                try
                {
                    PdfContentByte cb = PDF.writer.DirectContent;
                    // Written into the OBJR dictionary as IsBefore. It is false only for
                    // checkboxes and option buttons.
                    bool hasPreservedAnnotationRef = true;
                    string type = this["FieldType"];
                    string name = this["FieldName"];
                    string value = this["Value"] != null && this["Value"] != "" ? this["Value"] : this["value"];
                    Color fontColor = this["FontColor", Color.Black];
                    Color bgColor = this["BgColor", Color.White];
                    int maxLen = this["MaxLen", 0];
                    string defValue = this["DefaultValue", ""];
                    string toolTip = XMLUtilities.Decode(this["ToolTip", ""]);
                    float left = this["left", 0.0f];
                    float top = PDF.PageSize.Height - this["top", 0.0f];
                    float right = this["right", 0.0f];
                    float bottom = PDF.PageSize.Height - this["bottom", 0.0f];
                    float width = right - left;
                    float height = top - bottom;
                    bool appearAfter = false;



                    string fontName = this["FontName"];
                    float fontSize = this["FontSize", 1.0f];
                    bool bFontBold = this["FontBold", false];
                    bool bFontItalic = this["FontItalic", false];
                    bool useUnicode = false;
                    BaseFont bfText = FontFactory.GetFont(FontUtil.FindFontFileName(fontName, bFontBold, bFontItalic, "Cp1252", ref useUnicode), fontSize).BaseFont;
                    if (bfText == null)
                        bfText = BaseFont.CreateFont(BaseFont.HELVETICA, "winansi", false);

                  

                    PdfFormField pdfFormField = null;
                    switch (type)
                    {
                        case "wdContentControlRichText":
                        case "wdContentControlText":
                        case "wdFieldFormTextInput":
                        case "Forms.TextBox.1":
                            TextField txtField = new TextField(PDF.writer, new iTextSharp.text.Rectangle(left, top, right, bottom), name);
                            txtField.Font = bfText;
                            txtField.FontSize = fontSize;
                            txtField.MaxCharacterLength = maxLen;
                            if (height > fontSize * 2)
                            {
                                txtField.Options |= TextField.MULTILINE;
                            }
                            PdfTemplate tempAndSizeTemplate = PdfTemplate.CreateTemplate(PDF.writer, width, height);
                            tempAndSizeTemplate.SetFontAndSize(bfText, fontSize);
                            if (this["FontColor"] != null)
                            {
                                txtField.TextColor = fontColor;
                            }

                            if (this["BgColor"] != null)
                            {
                                txtField.BackgroundColor = bgColor;
                            }
                            pdfFormField = txtField.GetTextField();
                            pdfFormField.DefaultValueAsString = defValue;

                            
                            pdfFormField.ValueAsString = Common.StringUtility.GetReadableString(value);
                            pdfFormField.SetFieldFlags(PdfFormField.FF_NO_EXPORT);
                            break;
                        case "wdFieldFormCheckBox":
                        case "Forms.CheckBox.1":
                            hasPreservedAnnotationRef = false;
                            pdfFormField = PdfFormField.CreateCheckBox(PDF.writer);
                            value = (value == "True" || value == "On") ? "On" : "Off";
                            defValue = (defValue == "True" || defValue == "On") ? "On" : "Off";

                            pdfFormField.AppearanceState = value;
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, "Off", CreateCheckBoxAppearance(left, top, width, height, cb, bfText, false));
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, "On", CreateCheckBoxAppearance(left, top, width, height, cb, bfText, true));
                            pdfFormField.SetWidget(new Rectangle(left, top, right, bottom), PdfAnnotation.HighlightInvert);
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = value;
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;
                        case "Forms.ListBox.1":
                            string[] strItemValues = null;
                            if (this[enMetaTags.Options] != null && this[enMetaTags.Options].Length > 0)
                            {
                                string options = this[enMetaTags.Options];
                                string separatedOptions = options.Substring(0, options.Length - 3);
                                strItemValues = separatedOptions.Split(new string[] { ",,," }, StringSplitOptions.None);
                            }
                            else
                            {
                                strItemValues = new string[1];
                                strItemValues[0] = "";
                            }

                            pdfFormField = PdfFormField.CreateList(PDF.writer, strItemValues, 0);
                            PdfAppearance listAppearance = cb.CreateAppearance(width, height);
                            pdfFormField.MkBorderColor = new Color(128, 128, 128);
                            listAppearance.SetGrayStroke(0.5f);
                            listAppearance.Rectangle(0, 0, width, height);
                            listAppearance.Stroke();
                            listAppearance.SetFontAndSize(bfText, fontSize);

                            if (this["BgColor"] != null)
                            {
                                listAppearance.Rectangle(1, 1, width - 2, height - 2);
                                listAppearance.SetRgbColorFill(bgColor.R, bgColor.G, bgColor.B);
                                listAppearance.Fill();
                            }
                            listAppearance.Rectangle(0, 0, width, height);
                            listAppearance.Clip();
                            listAppearance.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                            listAppearance.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);

                            float yPos = height - fontSize;

                            for (int i = 0; i < strItemValues.Length; i++)
                            {
                                string Item = strItemValues[i];
                                listAppearance.BeginText();
                                listAppearance.MoveText(2, yPos);
                                listAppearance.ShowText(Item);
                                listAppearance.EndText();
                                yPos = yPos - fontSize - 4;
                            }

                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, listAppearance);
                            pdfFormField.MkBackgroundColor = new Color(bgColor.R, bgColor.G, bgColor.B);
                            pdfFormField.SetWidget(new Rectangle(left + 1, top - 1, right - 1, bottom + 1), PdfAnnotation.HighlightInvert);

                            pdfFormField.ValueAsString = strItemValues[0];
                            pdfFormField.DefaultValueAsString = strItemValues[0];
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;
                        case "Forms.OptionButton.1":
                            appearAfter = true;
                            hasPreservedAnnotationRef = false;
                            string Group = this[enMetaTags.Group];
                            PdfFormField radioBtn2 = PDF.GetRadioGroup(Group, this);

                            value = (value == "True" || value == "On") ? name : "Off";
                            defValue = (defValue == "True" || defValue == "On") ? name : "Off";
                            if (value == name)
                                radioBtn2.ValueAsString = name;

                            float xleft = float.Parse(this[enMetaTags.xleft]);
                            float xtop = PDF.PageSize.Height - float.Parse(this[enMetaTags.xtop]);
                            float xright = float.Parse(this[enMetaTags.xright]);
                            float xbottom = PDF.PageSize.Height - float.Parse(this[enMetaTags.xbottom]);
                            float tleft = float.Parse(this[enMetaTags.tleft]);
                            string label = this[enMetaTags.Label];
                            float buttonWidth = xright - xleft;
                            float buttonHeight = xtop - xbottom;
                            xleft = xleft - left;
                            xtop = top - xtop;
                            tleft = tleft - left;

                            pdfFormField = PdfFormField.CreateCheckBox(PDF.writer);
                            PdfAppearance off = cb.CreateAppearance(width, height);
                            float x3 = xleft;
                            float y3 = xtop;
                            float x4 = xleft + buttonWidth;
                            float y4 = y3 + buttonHeight;
                            off.SetLineWidth(0.5f);
                            off.SetGrayStroke(0.7f);
                            off.Arc(x3 + 1.5f, y4 - 1.5f, x4 - 1.5f, y3 + 1.5f, 45, 180);
                            off.Stroke();
                            off.SetGrayStroke(0.8f);
                            off.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 225, 180);
                            off.Stroke();
                            off.SetGrayStroke(0.5f);
                            off.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 40, 180);
                            off.Stroke();
                            off.SetFontAndSize(bfText, fontSize);

                            if (fontColor != null)
                            {
                                off.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                                off.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);
                            }
                            off.BeginText();
                            off.MoveText(tleft, (float)(height / 2) - (float)(fontSize / 2));
                            off.ShowText(label);
                            off.EndText();


                            PdfAppearance offOn = cb.CreateAppearance(width, height);
                            offOn.SetLineWidth(0.5f);
                            offOn.SetGrayStroke(0.7f);
                            offOn.Arc(x3 + 1.5f, y4 - 1.5f, x4 - 1.5f, y3 + 1.5f, 45, 180);
                            offOn.Stroke();
                            offOn.SetGrayStroke(0.8f);
                            offOn.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 225, 180);
                            offOn.Stroke();
                            offOn.SetGrayStroke(0.5f);
                            offOn.Arc(x3 + 2, y4 - 2, x4 - 2, y3 + 2, 40, 180);
                            offOn.Stroke();
                            offOn.Circle(xleft + buttonWidth / 2, xtop + buttonHeight / 2, buttonWidth / 2 - 2.5f - .5f);
                            offOn.Fill();
                            offOn.SetFontAndSize(bfText, fontSize);
                            if (this["FontColor"] != null)
                            {
                                offOn.SetRgbColorFill(fontColor.R, fontColor.G, fontColor.B);
                                offOn.SetRgbColorStroke(fontColor.R, fontColor.G, fontColor.B);
                            }
                            offOn.BeginText();
                            offOn.MoveText(tleft, (float)(height / 2) - (float)(fontSize / 2));
                            offOn.ShowText(label);
                            offOn.EndText();


                            pdfFormField.AppearanceState = value;
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, "Off", off);
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, name, offOn);
                            pdfFormField.SetWidget(new Rectangle(left, top, right, bottom), PdfAnnotation.HighlightInvert);
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = value;
                            pdfFormField.UserName = toolTip;
                            pdfFormField.FieldName = name;
                            pdfFormField.SetPage();

                            PdfObject kids = StructElement.Get(PdfName.K);

                            if (!(kids is PdfArray))
                            {
                                PdfArray array = new PdfArray();
                                if (kids != null)
                                {
                                    array.Add(kids);
                                }
                                kids = array;
                            }
                            PdfDictionary k1dict = new PdfDictionary(new PdfName("OBJR"));
                            k1dict.Put(new PdfName("Obj"), pdfFormField.IndirectReference);
                            k1dict.Put(PdfName.Pg, PDF.writer.GetPageReference(PDF.CurrentPageNumber));
                            // With AnnotationFirst set to "yes", the new reference is placed
                            // before the existing kids instead of after them. An empty kid array
                            // always just appends.
                            if (this[enMetaTags.AnnotationFirst] == "yes" && (kids as PdfArray).Size > 0)
                            {
                                PdfArray orderdedArray = new PdfArray();
                                orderdedArray.Add(k1dict);
                                for (int i = 0; i < (kids as PdfArray).Size; i++)
                                {
                                    orderdedArray.Add((kids as PdfArray)[i]);
                                }
                                kids = orderdedArray;
                            }
                            else
                            {
                                (kids as PdfArray).Add(k1dict);
                            }
                            StructElement.Put(PdfName.K, kids);

                            StructElement.addAnnotationRef(pdfFormField);
                            radioBtn2.AddKid(pdfFormField);
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;
                        case "wdContentControlComboBox":
                        case "wdFieldFormDropDown":
                        case "Forms.ComboBox.1":
                        case "wdContentControlDropdownList":
                            string[] strVals = null;
                            string options2 = this["Options"];
                            if (options2 != null && options2.Length > 0)
                            {
                                string separatedOptions = options2.Substring(0, options2.Length - 3);
                                strVals = separatedOptions.Split(new string[] { ",,," }, StringSplitOptions.None);
                            }
                            else
                            {
                                strVals = new string[1];
                                strVals[0] = "";
                            }
                            bool editable = !type.Equals("wdContentControlDropdownList");

                            pdfFormField = PdfFormField.CreateCombo(PDF.writer, editable, strVals, 0);
                            pdfFormField.SetWidget(new Rectangle(left, top, right, bottom), PdfAnnotation.HighlightInvert);
                            PdfAppearance tempTemplate = cb.CreateAppearance(width, height);
                            tempTemplate.SetFontAndSize(bfText, fontSize);
                            pdfFormField.SetAppearance(PdfAnnotation.AppearanceNormal, tempTemplate);
                            pdfFormField.ValueAsString = value;
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.Put(PdfName.F, new PdfNumber(PdfAnnotation.FLAGS_PRINT));
                            break;
                        case "CommmandButton":
                        case "Forms.CommandButton.1":
                        case "Forms.ToggleButton.1":
                            string buttonType = this["ActionType", ""];
                            PushbuttonField btn_pdf = new PushbuttonField(PDF.writer,
                                                    new Rectangle(left, top, right, bottom), name);
                            if (this["FontColor"] != null)
                            {
                                btn_pdf.TextColor = new Color(fontColor.R, fontColor.G, fontColor.B); ;
                            }
                            if (this["BgColor"] != null)
                            {
                                btn_pdf.BackgroundColor = new Color(bgColor.R, bgColor.G, bgColor.B); ;
                            }
                            else
                            {
                                btn_pdf.BackgroundColor = Color.Gray;
                            }
                            btn_pdf.Font = bfText;
                            btn_pdf.FontSize = fontSize;
                            btn_pdf.BorderStyle = 2;
                            btn_pdf.Text = value;
                            btn_pdf.Options = BaseField.REQUIRED;
                            pdfFormField = btn_pdf.Field;
                            pdfFormField.MkNormalCaption = value;
                            switch (buttonType)
                            {
                                case "Custom Script":
                                    pdfFormField.Action = PdfAction.JavaScript(this["ActionScript", ""], PDF.writer);
                                    break;
                                case "Print":
                                    pdfFormField.Action = PdfAction.JavaScript("this.print();", PDF.writer);
                                    break;
                                case "Reset":
                                    pdfFormField.Action = PdfAction.CreateResetForm(null, 0);
                                    break;
                                case "Submit":
                                    string url = this["SubmitURL", ""];
                                    switch (this["SubmitType", ""])
                                    {
                                        case "HTML":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, PdfAction.SUBMIT_HTML_FORMAT);
                                            break;
                                        case "PDF":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, PdfAction.SUBMIT_PDF);
                                            break;
                                        case "FDF":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, 0);
                                            break;
                                        case "XFDF":
                                            pdfFormField.Action = PdfAction.CreateSubmitForm(url, null, PdfAction.SUBMIT_XFDF);
                                            break;
                                    }
                                    break;
                            }
                            pdfFormField.DefaultValueAsString = defValue;
                            pdfFormField.ValueAsString = value;
                            break;
                    }
                    if (!appearAfter)
                    {
                        pdfFormField.UserName = toolTip;
                        pdfFormField.FieldName = name;
                        pdfFormField.SetPage();
                        {
                            PdfObject kids = StructElement.Get(PdfName.K);

                            if (!(kids is PdfArray))
                            {
                                PdfArray array = new PdfArray();
                                if (kids != null)
                                {
                                    array.Add(kids);
                                }
                                kids = array;
                            }
                            PdfDictionary k1dict = new PdfDictionary(new PdfName("OBJR"));
                            // IsBefore is a custom key in the OBJR dictionary, holding the value
                            // of hasPreservedAnnotationRef.
                            k1dict.Put(new PdfName("IsBefore"), new PdfBoolean(hasPreservedAnnotationRef));
                            k1dict.Put(new PdfName("Obj"), pdfFormField.IndirectReference);
                            k1dict.Put(PdfName.Pg, PDF.writer.GetPageReference(PDF.CurrentPageNumber));
                            if (this[enMetaTags.AnnotationFirst] == "yes" && (kids as PdfArray).Size > 0)
                            {
                                PdfArray orderdedArray = new PdfArray();
                                orderdedArray.Add(k1dict);
                                for (int i = 0; i < (kids as PdfArray).Size; i++)
                                {
                                    orderdedArray.Add((kids as PdfArray)[i]);
                                }
                                kids = orderdedArray;
                            }
                            else
                            {
                                (kids as PdfArray).Add(k1dict);
                            }
                            StructElement.Put(PdfName.K, kids);
                        }
                        StructElement.addAnnotationRef(pdfFormField);
                        PDF.writer.AddAnnotation(pdfFormField);
                        bFormFieldCreated = true;
                    }
                }
                catch (Exception e)
                {
                    ErrorLogger.LogException(e);
                }
            }
            return true;
        }

        /// <summary>
        /// Closes the open marked-content sequence and clears CurrentTag, but only when the tag was
        /// marked ended or the caller forces it. Both flags are always evaluated.
        /// </summary>
        public void EndTag(bool bForce)
        {
            if (bEnded | bForce)
            {
                PDF.writer.EndMarkedContentSequence();
                PDF.CurrentTag = null;
            }
        }


        bool bBookmarkProcessed = false;
        /// <summary>
        /// Finds the bookmark to nest under by walking the document's bookmark stack, popping
        /// entries that cannot be the parent. The loops rely on an entry tagged Root staying at the
        /// bottom of the stack, because First throws on an empty stack.
        /// </summary>
        AccessiblePDFDoc.BookMarkInfo GetParentBookMark(string tag)
        {
            // The pattern is not anchored, so it matches any tag containing H followed by a digit
            // from 1 to 9 and more digits, in either case.
            if (Regex.Match(tag, @"H[1-9][0-9]*", RegexOptions.IgnoreCase).Success)
            {
                int currentHeading = 0;
                if (tag.Length > 1 && int.TryParse(tag.Substring(1), out currentHeading))
                {
                    // Pops headings of the same or a deeper level and any non-heading entries, and
                    // returns the first shallower heading. Example: with stack Root, H1, H2, H3, a
                    // new H2 pops H3 and H2 and nests under H1.
                    while (PDF.BookmarkStack.First().Tag != "Root")
                    {
                        if (PDF.BookmarkStack.First().Tag.StartsWith("H") && PDF.BookmarkStack.First().Tag.Length > 1 )
                        {
                            int head = 0;
                            if (int.TryParse(PDF.BookmarkStack.First().Tag.Substring(1), out head))
                            {
                                if (head < currentHeading)
                                {
                                    return PDF.BookmarkStack.First();
                                }
                                else
                                {
                                    PDF.BookmarkStack.Pop();
                                }
                            }
                            else {
                                // A stack entry starting with H whose remainder is not an integer
                                // ends the walk and is returned as the parent.
                                break;
                            }
                        }
                        else
                        {
                            PDF.BookmarkStack.Pop();
                        }
                    }
                }
                return PDF.BookmarkStack.First();
            }
            else
            {
                // Non-heading bookmarks nest under the nearest heading or Root, and everything
                // above that entry is popped.
                while (!Regex.Match(PDF.BookmarkStack.First().Tag, @"H[1-9][0-9]*", RegexOptions.IgnoreCase).Success && !Regex.Match(PDF.BookmarkStack.First().Tag, "Root", RegexOptions.IgnoreCase).Success)
                {
                    PDF.BookmarkStack.Pop();
                }
                return PDF.BookmarkStack.First();
            }
        }

        /// <summary>
        /// Creates at most one outline entry per tag. A tag with a Bookmark attribute adds an entry
        /// titled with that text and pushes it, so later headings can nest under it. A tag without
        /// one passes the request to its parent, which then also runs only once.
        /// </summary>
        void CreateBookmark()
        {
            if (!bBookmarkProcessed)
            {
                if (Tag.GetXMLAttributeValue(enMetaTags.Bookmark) != null)
                {
                    PdfContentByte cb = PDF.writer.DirectContent;
                    PdfDestination pdfDest = new PdfDestination(PdfDestination.FITH);
                    // The PDFTag attribute, when present, decides the heading level instead of the
                    // element name.
                    string pdftag = Tag.Name;
                    if (Tag.GetXMLAttributeValue(enMetaTags.PDFTag) != null)
                    {
                        pdftag = Tag.GetXMLAttributeValue(enMetaTags.PDFTag);
                    }

                    PdfOutline bookMarBold = new PdfOutline(GetParentBookMark(pdftag).Bookmark, pdfDest, Tag.GetXMLAttributeValue(enMetaTags.Bookmark));
                    PDF.BookmarkStack.Push(new AccessiblePDFDoc.BookMarkInfo(bookMarBold, pdftag));
                }
                else
                {
                    if (_Parent != null)
                    {
                        _Parent.CreateBookmark();
                    }
                }
                bBookmarkProcessed = true;
            }
        }


        /// <summary>
        /// Marks the nearest TD or TH, starting at this tag and moving up, as used. A tag with no
        /// cell ancestor marks nothing.
        /// </summary>
        public void SetUsed()
        {
            if (Tag.Name == "TD" || Tag.Name == "TH")
            {
                Used = true;
            }
            else if (_Parent != null)
            {
                _Parent.SetUsed();
            }
        }
        /// <summary>
        /// Order matters here. Cells are marked used and pending table placeholders are written
        /// before this tag's content opens, then bookmarks are created. Only after that is the
        /// previously open tag forced closed, so that marked-content sequences never nest.
        /// </summary>
        public void BeginTag(bool skipUsed = false)
        {
             if (!skipUsed)
            {
                SetUsed();
            }

            CreateTableWorkAround();
            CreateBookmark();
            if (PDF.CurrentTag != null)
            {
                if (PDF.CurrentTag != this)
                {
                    PDF.CurrentTag.EndTag(true);
                }
            }
            // Calling BeginTag again on the current tag only repeats the preparation steps and
            // opens no second sequence.
            if (PDF.CurrentTag != this)
            {
                PDF.CurrentTag = this;
                if (Type == enTagType.PDS)
                {
                    // DetachKids runs before the sequence opens, which passes the tag's bounds and
                    // its Order value to the writer.
                    PDF.DetachKids(this);
                    PDF.writer.BeginMarkedContentSequence(GetBounds(), StructElement, Order, false);
                }
                else if (Type == enTagType.ARTIFACT)
                {
                    BeginArtifact(ArtifcatType, ArtifactSubType);
                }
            }
        }

        /// <summary>
        /// Opens an artifact marked-content sequence. Its property dictionary holds Type, Subtype,
        /// Attached and BBox when a type is given. Without a type, no dictionary is passed and the
        /// box stays empty.
        /// </summary>
        public void BeginArtifact(string type, string subType)
        {
            ExtendedPdfDictionary dict = null;
            RectangleF bbox = new RectangleF(0, 0, 0, 0);
            if (type != null && type.Length > 0)
            {
                dict = new ExtendedPdfDictionary();

                dict.Put(PdfName.TYPE, new PdfName(type));
                if (subType != null && subType.Length > 0)
                {
                    dict.Put(PdfName.Subtype, new PdfName(subType));
                }
                if (this.Tag.GetXMLAttributeValue(enMetaTags.Attached) != null)
                {
                    PdfArray attachedArray = new PdfArray();
                    string attached = this.Tag.GetXMLAttributeValue(enMetaTags.Attached).ToString();
                    // Surrounding braces are stripped, so "{Top}" becomes the name Top.
                    if (attached.StartsWith("{") && attached.EndsWith("}"))
                    {
                        attached = attached.Substring(1, attached.Length - 2);
                    }
                    attachedArray.Add(new PdfName(attached));
                    dict.Put(new PdfName("Attached"), attachedArray);

                }
                if (this.Tag.GetXMLAttributeValue(enMetaTags.Left) != null)
                {
                    var placeholderArray = new PdfArray();
                    float vercialLimit = PDF.writer.PageSize.Height;
                    // BBox is [left, H - bottom, right, H - top] in PDF bottom-up space. Example:
                    // page height 792 with Left 50, Top 20, Right 550 and Bottom 60 gives [50,
                    // 732, 550, 772].
                    var points = new float[] {
                    float.Parse(this.Tag.GetXMLAttributeValue(enMetaTags.Left)),
                    vercialLimit - float.Parse(this.Tag.GetXMLAttributeValue(enMetaTags.Bottom)),
                    float.Parse(this.Tag.GetXMLAttributeValue(enMetaTags.Right)),
                    vercialLimit - float.Parse(this.Tag.GetXMLAttributeValue(enMetaTags.Top))
                    };
                    // The rectangle passed to the writer keeps the raw Top as its Y but takes
                    // width and height from the flipped points. In the example that gives (50, 20,
                    // 500, 40).
                    bbox = new RectangleF(points[0], float.Parse(this.Tag.GetXMLAttributeValue(enMetaTags.Top)), points[2] - points[0], points[3] - points[1]);
                    placeholderArray.Add(points);
                    dict.Put(new PdfName("BBox"), placeholderArray);
                }
            }
            PDF.writer.BeginMarkedContentSequence(bbox, new PdfName("Artifact"), dict, true, order);
        }
    }
}

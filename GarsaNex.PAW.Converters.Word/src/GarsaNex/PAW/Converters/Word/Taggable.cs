/*
 * Builds the tag tree for a Word document through Word interop. A chain of Taggable objects, each
 * holding a parent link, files structure nodes into a structure tree and data nodes into a flat
 * data list inside a shared tags XML document. Most virtual properties forward up the parent
 * chain, so a subclass that overrides one (page, rectangle, story, document) supplies it to every
 * tagger below it. All taggers share static state: the root nodes, an ID counter, and dictionary
 * and sorted-list indexes that answer lookups by ID, page, range and text. AddStructureNode and
 * AddDataNode place a node and register it; UnregisterDataNode has to run before a data node's
 * attributes change, and InvalidateAllIndexes clears everything between runs. Range bounding boxes
 * are gathered from Word lines and rectangles, with a one-rectangle line cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Office.Interop.Word;

using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.CommonClasses;
using System.Xml.Linq;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// Each tagger holds a link to its parent, and most virtual members forward to it, so an
    /// override in one subclass answers for all taggers below it. With a null parent, the plain
    /// forwarding getters throw NullReferenceException unless overridden. Rectangle,
    /// ParentFigureID, Anchor, Placement, AddAdEndOfPage and ProgressDialog return null or false
    /// instead, and PageNumber falls back to CurrentPageNo. The static fields make all tagging
    /// share one set of indexes, IDs and roots.
    /// </summary>
    abstract class Taggable
    {
        /// <summary>
        /// Counter behind UniqueId, shared by all taggers; IDs keep rising until ResetId or the
        /// UniqueId setter resets it.
        /// </summary>
        private static int _uniqueId = 0;
        /// <summary>
        /// Static page and rectangle of the current tagging step, seen by every tagger through
        /// PageBeingTagged and RectangleBeingTagged.
        /// </summary>
        protected static Page _pageBeingTagged = null;
        protected static Microsoft.Office.Interop.Word.Rectangle _rectBeingTagged = null;

        /// <summary>
        /// Parent in the tagger chain; null marks the root, where ParentPath stops and the
        /// null-checking getters return their defaults.
        /// </summary>
        private Taggable parent;
        /// <summary>
        /// Structure node last handed to AddStructureNode, or the existing tree node it was matched
        /// to; it is set even when that argument is null. GetDuplicatedDataNode uses its ID to skip
        /// candidates under the same structure node in table ranges.
        /// </summary>
        private XmlNode currentStrcturNode = null;

        /// <summary>
        /// One UTF-16 encoder shared by all taggers.
        /// </summary>
        protected static System.Text.UnicodeEncoding _unicodeEncoding = new System.Text.UnicodeEncoding();

        /// <summary>
        /// Root elements of the tags document, shared by all taggers. AddDataNode inserts under
        /// _rootDataNode and reads the ID of _rootStructsNode for block figures; AddStructureNode
        /// appends under _rootStructsNode when no better place is found.
        /// </summary>
        protected static XmlNode _rootNode = null;
        protected static XmlNode _rootDataNode = null;
        protected static XmlNode _rootStructsNode = null;
        protected static XmlNode _rootHyperlinksNode = null;
        protected static XmlNode _rootBookmarksNode = null;
        protected static XmlNode _metadataNode = null;

        /// <summary>
        /// _tagsDoc creates the Link and P elements built in this class; both documents are exposed
        /// read-only through static getters.
        /// </summary>
        protected static XmlDocManager _verificationDoc = null;
        protected static XmlDocManager _tagsDoc = null;

        //+++ Data node indexes (built incrementally as tags are registered) +++
        protected static readonly Dictionary<string, XmlNode> _dataById = new Dictionary<string, XmlNode>(StringComparer.Ordinal);
        /// <summary>
        /// Children by ParentId. Each list keeps insertion order and rejects the same node twice. A
        /// list stays in the dictionary after UnregisterDataNode empties it, so DataNodesByParentId
        /// can return an empty list rather than null.
        /// </summary>
        protected static readonly Dictionary<string, List<XmlNode>> _dataByParentId = new Dictionary<string, List<XmlNode>>(StringComparer.Ordinal);
        /// <summary>
        /// The span index only takes nodes whose Display is "text" and whose page, type, start and
        /// end are all present. In both of these maps a later registration replaces an earlier one
        /// under the same key.
        /// </summary>
        protected static readonly Dictionary<string, XmlNode> _dataByShapeKey = new Dictionary<string, XmlNode>(StringComparer.Ordinal);   // pageNo|shapeId
        protected static readonly Dictionary<string, XmlNode> _dataBySpanKey = new Dictionary<string, XmlNode>(StringComparer.Ordinal);    // pageNo|type|start|end (text only)
        /// <summary>
        /// _dataByText and _dataByStart are keyed without the page number, so a node registered
        /// later with the same text or start replaces the earlier one across pages.
        /// </summary>
        protected static readonly Dictionary<string, XmlNode> _dataByText = new Dictionary<string, XmlNode>(StringComparer.Ordinal);
        protected static readonly Dictionary<string, XmlNode> _dataByStart = new Dictionary<string, XmlNode>(StringComparer.Ordinal);
        /// <summary>
        /// Per page and type, data nodes sorted by integer ShowStart. DataNodeFirstStartAfter
        /// binary searches its keys, and AssociateCaptionsWithFigure walks its values in start
        /// order. The first node to claim a start keeps it.
        /// </summary>
        protected static readonly Dictionary<string, SortedList<int, XmlNode>> _dataByPageType = new Dictionary<string, SortedList<int, XmlNode>>(StringComparer.Ordinal); // pageNo|type -> sorted starts
        /// <summary>
        /// First data node flagged AddAdEndOfPage="yes" per page and type. Later unflagged nodes of
        /// the same page and type are inserted in front of it. When this node is unregistered,
        /// UnregisterDataNode promotes a replacement.
        /// </summary>
        protected static readonly Dictionary<string, XmlNode> _dataAddAtEndOfPage = new Dictionary<string, XmlNode>(StringComparer.Ordinal); // pageNo|type -> first flagged node
        protected static readonly Dictionary<string, XmlNode> _dataByParentEnd = new Dictionary<string, XmlNode>(StringComparer.Ordinal);   // pageNo|parentId|end
        protected static readonly Dictionary<string, XmlNode> _figureByPageText = new Dictionary<string, XmlNode>(StringComparer.Ordinal);  // pageNo|text
        /// <summary>
        /// Per page, data nodes by float ElementOrder. GetDataElementOrder probes it for a free
        /// fractional slot, and GetDataElementOrderForNextPageItem scans it for the highest whole
        /// order.
        /// </summary>
        protected static readonly Dictionary<string, SortedList<float, XmlNode>> _dataByPageOrder = new Dictionary<string, SortedList<float, XmlNode>>(StringComparer.Ordinal); // pageNo -> nodes by element order
        /// <summary>
        /// Candidate buckets for GetDuplicatedDataNode: nodes sharing type, display, layer and
        /// exact ShowEnd.
        /// </summary>
        protected static readonly Dictionary<string, List<XmlNode>> _dataByDupKey = new Dictionary<string, List<XmlNode>>(StringComparer.Ordinal); // type|display|layer|end
        //+++ Hyperlink indexes (built incrementally as hyperlink nodes are registered) +++
        protected static readonly Dictionary<string, XmlNode> _hyperlinkByStartEnd = new Dictionary<string, XmlNode>(StringComparer.Ordinal); // start|end
        //+++ Structs node indexes (built incrementally as struct nodes are registered) +++
        protected static readonly Dictionary<string, XmlNode> _structById = new Dictionary<string, XmlNode>(StringComparer.Ordinal);
        /// <summary>
        /// _structById and _structByTypeStartEnd keep the last registration for a key. AddDataNode
        /// tries the exact type|start|end match before the containment search.
        /// </summary>
        protected static readonly Dictionary<string, XmlNode> _structByTypeStartEnd = new Dictionary<string, XmlNode>(StringComparer.Ordinal); // type|start|end

        //+++ Structure nodes sorted by (ShowStart, ShowEnd): _structIdx holds every registered
        //    structure node, _tdIndex only the TD/TH cells. +++
        protected static readonly List<(string StoryType, int Start, int End, XmlNode Node)> _structIdx = new List<(string, int, int, XmlNode)>();
        /// <summary>
        /// _structIdx is ordered by Start ascending and End descending, so among nodes that start
        /// together the widest comes first. _tdIndex is ordered by Start alone, and a new cell goes
        /// after existing cells with the same start. Both hold the values read at registration;
        /// lookups re-read the live attributes where containment matters.
        /// </summary>
        protected static readonly List<(string StoryType, int Start, int End, XmlNode Node)> _tdIndex = new List<(string, int, int, XmlNode)>();
        /// <summary>
        /// Every node passed to RegisterStructNode since the last InvalidateAllIndexes. It lets
        /// RemoveStructIndexEntries skip the list scans for new nodes, and lets the attribute
        /// watcher ignore nodes that were never filed.
        /// </summary>
        private static readonly HashSet<XmlNode> _structIdxNodes = new HashSet<XmlNode>();
        /// <summary>
        /// Attribute names of ShowStart, ShowEnd and Type, resolved once. TryGetCurrentRange reads
        /// by them, and OnStructIndexAttributeChanged filters events by them.
        /// </summary>
        private static readonly string _attrStart = System.Xml.MetaDataFactory.GetEnumDescription(enMetaTags.ShowStart);
        private static readonly string _attrEnd = System.Xml.MetaDataFactory.GetEnumDescription(enMetaTags.ShowEnd);
        private static readonly string _attrType = System.Xml.MetaDataFactory.GetEnumDescription(enMetaTags.Type);

        /// <summary>
        /// Six symbols cycled by GetChicagoSymbol; the array length drives both the symbol index
        /// and the repeat count.
        /// </summary>
        private static readonly char[] ChicagoSymbols = new char[] { '*', '†', '‡', '§', '‖', '¶' };

        /// <summary>
        /// Fixed switches, all true, each turning on one path. In order: cell descent for figure
        /// parents in AddDataNode, cell descent for structure parents in AddStructureNode, the
        /// per-rectangle line cache, the per-line cell cache, and the table-row overlap prefilter.
        /// </summary>
        private static readonly bool UseFigureCellParentLookup = true;
        private static readonly bool UseTableCellParentLookup = true;
        private static readonly bool UseLineRangeCache = true;
        private static readonly bool UseCellRangeCache = true;
        private static readonly bool UseRowOverlapPrefilter = true;

        /// <summary>
        /// Single-slot line cache. GetOrBuildLineCache keeps only the lines of the last rectangle
        /// measured and replaces them when another rectangle comes in.
        /// </summary>
        private static LineRangeCache _lineCache;

        protected Microsoft.Office.Interop.Word.WdRectangleType rectType;
        /// <summary>
        /// Read through the parent chain, giving null at the root. The setter discards its value.
        /// </summary>
        public virtual GarsaNex.PAW.Common.ProgressDialog ProgressDialog
        {
            get { return this.Parent != null ? this.Parent.ProgressDialog : null; }
            set { }
        }
        public static int LicenseType = -1;
        protected int rectLeft = -1, rectWidth = -1, rectTop = -1, rectHeight = -1, rectRangeStart = -1, rectRangeEnd = -1;

        /// <summary>
        /// Only stores the parent; nothing is created or registered here.
        /// </summary>
        public Taggable(Taggable parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Each read increments the shared counter before returning it, so after ResetId the reads
        /// give "1", "2", "3". The setter parses with int.Parse, so non-numeric text throws
        /// FormatException; after setting "40" the next read returns "41".
        /// </summary>
        public static string UniqueId
        {
            get { _uniqueId++; return _uniqueId.ToString(); }
            set { _uniqueId = int.Parse(value); }
        }

        /// <summary>
        /// Sets the counter to 0 so the next UniqueId read returns "1". The indexes are not
        /// touched; InvalidateAllIndexes clears those.
        /// </summary>
        public static void ResetId()
        {
            _uniqueId = 0;
        }

        public static Microsoft.Office.Interop.Word.Page PageBeingTagged
        {
            get { return _pageBeingTagged; }
        }

        public static Microsoft.Office.Interop.Word.Rectangle RectangleBeingTagged
        {
            get { return _rectBeingTagged; }
        }

        /// <summary>
        /// Unlike most forwarding members, this one checks the parent and returns null at the root.
        /// GetRangeBoundingBox reads it for every bounding box.
        /// </summary>
        public virtual Microsoft.Office.Interop.Word.Rectangle Rectangle
        {
            get { return this.parent==null?null: this.parent.Rectangle; }
        }
        public virtual int RectangleIndex
        {
            get { return this.parent.RectangleIndex; }
        }
        public virtual int Layer
        {
            get { return this.parent.Layer; }
        }

        public virtual Taggable Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public virtual string DataBlocksCounter
        {
            get { return this.parent.DataBlocksCounter; }
        }

        public virtual int CurrentPageNo
        {
            get { return this.parent.CurrentPageNo; }
        }

        public virtual bool ShapeExistsInCurrentPage
        {
            get { return this.parent.ShapeExistsInCurrentPage; }
        }

        public virtual BoundingBox BoundingBox
        {
            get { return this.parent.BoundingBox; }
        }

        /// <summary>
        /// Walks up to the root and takes its CurrentPageNo; every level in between forwards unless
        /// overridden.
        /// </summary>
        public virtual int PageNumber
        {
            get
            {
                return this.parent == null ? this.CurrentPageNo : this.parent.PageNumber;
            }
        }

        public virtual int PrintOrder
        {
            get { return this.parent.PrintOrder; }
        }

        public virtual int DataElementOrder
        {
            get { return this.parent.DataElementOrder; }
        }

        /// <summary>
        /// The setter also forwards, so a write on a child changes the value held wherever the
        /// chain overrides it.
        /// </summary>
        public virtual float DataElementOrderOfFigure
        {
            get { return this.parent.DataElementOrderOfFigure; }
            protected set { this.parent.DataElementOrderOfFigure = value; }
        }

        public virtual string ParentFigureID
        {
            get { return this.parent == null ? null : this.parent.ParentFigureID; }
        }

        public virtual string Anchor
        {
            get { return this.parent == null ? null : this.parent.Anchor; }
        }
        public virtual string Placement
        {
            get { return this.parent == null ? null : this.parent.Placement; }
        }
        public virtual Dictionary<int, bool> ProcessedFields
        {
            get { return this.parent.ProcessedFields; }
        }

        public virtual float PageHeight
        {
            get { return this.parent.PageHeight; }
        }

        public virtual float MasterRectTop
        {
            get { return this.parent.MasterRectTop; }
        }

        public virtual string StoryID
        {
            get { return this.parent.StoryID; }
        }

        /// <summary>
        /// False at the root, and writes at the root are ignored. AddDataNode reads it and stamps
        /// AddAdEndOfPage="yes" on the node, which sends the node down the append branch there.
        /// </summary>
        public virtual bool AddAdEndOfPage
        {
            get { return this.parent != null && this.parent.AddAdEndOfPage; }

            set
            {
                if (parent != null)
                    this.parent.AddAdEndOfPage = value;
            }
        }


        public virtual XmlNode TagXmlNode
        {
            get { return this.parent.TagXmlNode; }
        }

        public static XmlNode DataNode
        {
            get { return _rootDataNode; }
        }

        public static XmlNode StructuresNode
        {
            get { return _rootStructsNode; }
        }

        public static XmlNode hyperlinksNode
        {
            get { return _rootHyperlinksNode; }
        }

        public static XmlNode BookmarksNode
        {
            get { return _rootBookmarksNode; }
        }

        public static XmlNode MetadataNode
        {
            get { return _metadataNode; }
        }

        public static XmlDocManager VerificationDocument
        {
            get { return _verificationDoc; }
        }

        public static XmlDocManager TagsDocument
        {
            get { return _tagsDoc; }
        }
        
        public virtual int Start
        {
            get { return this.parent.Start; }
        }

        public virtual int End
        {
            get { return this.parent.End; }
        }

        public virtual bool IsHeaderStory
        {
            get { return this.parent.IsHeaderStory; }
        }

        public virtual bool IsFooterStory
        {
            get { return this.parent.IsFooterStory; }
        }

        public virtual int PageCount
        {
            get { return this.parent.PageCount; }
        }

        public virtual Microsoft.Office.Interop.Word.Range GetRange(int start, int end, bool bTruncate)
        {
            return this.parent.GetRange(start, end, bTruncate);
        }

        public virtual void ReportProgress(string message, int min, int max, int pos)
        {
            this.parent.ReportProgress(message, min, max, pos);
        }

        public virtual void ReportProgress(int pos)
        {
            this.parent.ReportProgress(pos);
        }

        public virtual Range GetRangeInPage(int PageNo, Range range)
        {
            return this.parent.GetRangeInPage(PageNo, range);
        }

        public virtual int RectRangeStart
        {
            get { return this.parent.RectRangeStart; }
        }

        public virtual int RectRangeEnd
        {
            get { return this.parent.RectRangeEnd; }
        }

        public virtual Microsoft.Office.Interop.Word.Document Document
        {
            get { return this.parent.Document; }
        }

        public virtual int TextColumnsCount
        {
            get { return this.parent.TextColumnsCount; }
        }

        public virtual bool MoveToProcessedPageRequired
        {
            get { return this.parent.MoveToProcessedPageRequired; }
        }

        public virtual Microsoft.Office.Interop.Word.WdStoryType StoryType
        {
            get { return this.parent.StoryType; }
        }

        #region Helper Methods

        /// <summary>
        /// Type names from this tagger up to, but not including, the root, outermost first. For C
        /// whose parent is B whose parent is the root A, the result is "B.C"; a root alone gives
        /// the empty string.
        /// </summary>
        public virtual string ParentPath
        {
            get
            {
                string result = string.Empty;
                Taggable t = this;

                while (t.parent != null)
                {
                    result = t.GetType().Name + (result != string.Empty ? "." + result : "");
                    t = t.Parent;
                }

                return result;
            }
        }

        /// <summary>
        /// Nests up to ten caller names, with the outermost caller on the outside. Frames 0 and 1
        /// (this getter and the method reading it) are skipped, then frames 2 to 11 are wrapped.
        /// Frame 3 as Y.g around frame 2 as X.f gives "Y.g(X.f())".
        /// </summary>
        public string CallStack
        {
            get
            {
                string result = "";
                var stackTrace = new StackTrace();
                var frames = stackTrace.GetFrames();
                int i = 0;

                foreach (var frame in frames)
                {
                    if (i > 1) result = frame.GetMethod().ReflectedType.Name + "." + frame.GetMethod().Name + "(" + result + ")";
                    if (i > 10) break;
                    i++;
                }
                return result;
            }
        }

        #endregion Helper Methods

        public XmlNode CurrentStrcturNode
        {
            get { return currentStrcturNode; }
            set { currentStrcturNode = value; }
        }

        /// <summary>
        /// The default tagging step does nothing and reports false; subclasses override it.
        /// </summary>
        public virtual bool Tag()
        { return false;}



        #region Data Nodes

        /// <summary>
        /// Adds every fourth byte into one of four lane sums, then packs the lanes high to low:
        /// bytes {1,2,3,4} give 0x01020304. Lane sums can exceed 255 and carry into the next lane,
        /// and int arithmetic wraps in an unchecked context. Bytes past the last whole group of
        /// four are not read, so a 6-byte array sums only its first four.
        /// </summary>
        protected int CalculateChecksum(byte[] data)
        {
            int ints = data.Length / 4;
            int result = 0;

            int byte0 = 0;
            int byte1 = 0;
            int byte2 = 0;
            int byte3 = 0;

            int currByte = 0;

            for (int i = 0; i < ints; ++i)
            {
                byte3 += (data[currByte++] & 0xff);
                byte2 += (data[currByte++] & 0xff);
                byte1 += (data[currByte++] & 0xff);
                byte0 += (data[currByte++] & 0xff);
            }
            result = byte0 + (byte1 << 8) + (byte2 << 16) + (byte3 << 24);

            return result;
        }
        #endregion Data Nodes

        #region Node indexes

        /// <summary>
        /// Discards every lookup index. Call between separately tagged runs, since the
        /// indexes are keyed by page number and would otherwise carry nodes over.
        /// </summary>
        public static void InvalidateAllIndexes()
        {
            _dataById.Clear();
            _dataByParentId.Clear();
            _dataByShapeKey.Clear();
            _dataBySpanKey.Clear();
            _dataByText.Clear();
            _dataByStart.Clear();
            _dataByPageType.Clear();
            _dataAddAtEndOfPage.Clear();
            _dataByParentEnd.Clear();
            _figureByPageText.Clear();
            _dataByPageOrder.Clear();
            _dataByDupKey.Clear();

            _hyperlinkByStartEnd.Clear();

            _structById.Clear();
            _structByTypeStartEnd.Clear();

            // The sorted snapshots and their membership set are cleared together, so
            // RemoveStructIndexEntries never searches for entries that are gone. The line cache
            // and the watched document are left as they are.
            _structIdx.Clear();
            _tdIndex.Clear();
            _structIdxNodes.Clear();
        }

        // ----- registration (called only when a node is actually added or maintained) -----

        protected static void RegisterDataNode(XmlNode node)
        {
            // Reads every key part once and files the node under each index whose parts are all
            // present. Registering the same node again is harmless for the lists and sorted lists,
            // which skip it; the plain dictionaries just overwrite. Keys are built from the
            // attribute values at this moment, so call it after they are final.
            if (node == null) return;
            string id = node.GetXMLAttributeValue(enMetaTags.ID);
            string pageNo = node.GetXMLAttributeValue(enMetaTags.PageNumber);
            string type = node.GetXMLAttributeValue(enMetaTags.Type);
            string start = node.GetXMLAttributeValue(enMetaTags.ShowStart);
            string end = node.GetXMLAttributeValue(enMetaTags.ShowEnd);
            string display = node.GetXMLAttributeValue(enMetaTags.Display);
            string parentId = node.GetXMLAttributeValue(enMetaTags.ParentId);
            string shapeId = node.GetXMLAttributeValue(enMetaTags.ShapeId);
            string text = node.GetXMLAttributeValue(enMetaTags.Text);
            string layer = node.GetXMLAttributeValue(enMetaTags.Layer);
            string addAdEndOfPage = node.GetXMLAttributeValue(enMetaTags.AddAdEndOfPage);
            string elementOrder = node.GetXMLAttributeValue(enMetaTags.ElementOrder);

            // The last registration wins for the ID, shape, span, text and start keys.
            if (!string.IsNullOrEmpty(id)) _dataById[id] = node;

            if (!string.IsNullOrEmpty(parentId))
            {
                List<XmlNode> children;
                if (!_dataByParentId.TryGetValue(parentId, out children)) _dataByParentId[parentId] = children = new List<XmlNode>();
                if (!children.Contains(node)) children.Add(node);
            }

            if (!string.IsNullOrEmpty(shapeId) && !string.IsNullOrEmpty(pageNo))
                _dataByShapeKey[pageNo + "|" + shapeId] = node;

            // Only nodes with text display enter the span index; a node with another display is
            // never found by DataNodeBySpanKey.
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end) && !string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type) && display == "text")
                _dataBySpanKey[pageNo + "|" + type + "|" + start + "|" + end] = node;

            if (!string.IsNullOrEmpty(text))
                _dataByText[text] = node;

            if (!string.IsNullOrEmpty(start))
                _dataByStart[start] = node;

            int startKey;
            // Filed under page|type by integer start: page 3, type wdMainTextStory and start 120
            // go into "3|wdMainTextStory" at key 120. A start that is not an integer keeps the
            // node out of this index.
            if (!string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type) && int.TryParse(start, out startKey))
            {
                string pageTypeKey = pageNo + "|" + type;
                SortedList<int, XmlNode> starts;
                if (!_dataByPageType.TryGetValue(pageTypeKey, out starts)) _dataByPageType[pageTypeKey] = starts = new SortedList<int, XmlNode>();
                if (!starts.ContainsKey(startKey)) starts[startKey] = node; // first wins
            }

            if (addAdEndOfPage == "yes" && !string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type))
            {
                string addKey = pageNo + "|" + type;
                if (!_dataAddAtEndOfPage.ContainsKey(addKey)) _dataAddAtEndOfPage[addKey] = node; // first wins
            }

            if (!string.IsNullOrEmpty(parentId) && !string.IsNullOrEmpty(end) && !string.IsNullOrEmpty(pageNo))
                _dataByParentEnd[pageNo + "|" + parentId + "|" + end] = node; // last wins

            if (node.Name == "Figure" && !string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(pageNo))
                _figureByPageText[pageNo + "|" + text] = node; // last wins

            // Element orders are floats such as 4.01, so nodes can be slotted between whole
            // orders. A second node whose order is already present on the page is not filed.
            if (!string.IsNullOrEmpty(pageNo) && float.TryParse(elementOrder, out float order))
            {
                SortedList<float, XmlNode> orders;
                if (!_dataByPageOrder.TryGetValue(pageNo, out orders)) _dataByPageOrder[pageNo] = orders = new SortedList<float, XmlNode>();
                if (!orders.ContainsKey(order)) orders[order] = node;
            }

            // A node with type T, display "text", layer 1 and end 245 lands in bucket
            // "T|text|1|245"; GetDuplicatedDataNode looks only in the bucket of its own key.
            if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(display) && !string.IsNullOrEmpty(layer) && !string.IsNullOrEmpty(end))
            {
                string dupKey = type + "|" + display + "|" + layer + "|" + end;
                List<XmlNode> dup;
                if (!_dataByDupKey.TryGetValue(dupKey, out dup)) _dataByDupKey[dupKey] = dup = new List<XmlNode>();
                if (!dup.Contains(node)) dup.Add(node);
            }
        }

        /// <summary>
        /// Mirrors RegisterDataNode using the node's current attributes. It has to run before the
        /// ID, page, type, start, end, display, parent, shape, text, layer, flag or order changes,
        /// or the old keys stay behind pointing at the node.
        /// </summary>
        protected static void UnregisterDataNode(XmlNode node)
        {
            if (node == null) return;
            string id = node.GetXMLAttributeValue(enMetaTags.ID);
            string pageNo = node.GetXMLAttributeValue(enMetaTags.PageNumber);
            string type = node.GetXMLAttributeValue(enMetaTags.Type);
            string start = node.GetXMLAttributeValue(enMetaTags.ShowStart);
            string end = node.GetXMLAttributeValue(enMetaTags.ShowEnd);
            string display = node.GetXMLAttributeValue(enMetaTags.Display);
            string parentId = node.GetXMLAttributeValue(enMetaTags.ParentId);
            string shapeId = node.GetXMLAttributeValue(enMetaTags.ShapeId);
            string text = node.GetXMLAttributeValue(enMetaTags.Text);
            string layer = node.GetXMLAttributeValue(enMetaTags.Layer);
            string addAdEndOfPage = node.GetXMLAttributeValue(enMetaTags.AddAdEndOfPage);
            string elementOrder = node.GetXMLAttributeValue(enMetaTags.ElementOrder);

            // Single-node keys are removed whatever node they hold now, so a later node that took
            // the same ID, start or text loses its entry too. Only the end-of-page entry below is
            // checked for identity.
            if (!string.IsNullOrEmpty(id)) _dataById.Remove(id);

            List<XmlNode> children;
            if (!string.IsNullOrEmpty(parentId) && _dataByParentId.TryGetValue(parentId, out children)) children.Remove(node);

            if (!string.IsNullOrEmpty(shapeId) && !string.IsNullOrEmpty(pageNo))
                _dataByShapeKey.Remove(pageNo + "|" + shapeId);

            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end) && !string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type) && display == "text")
                _dataBySpanKey.Remove(pageNo + "|" + type + "|" + start + "|" + end);

            if (!string.IsNullOrEmpty(text))
                _dataByText.Remove(text);

            if (!string.IsNullOrEmpty(start))
                _dataByStart.Remove(start);

            if (!string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type) && int.TryParse(start, out int startKey))
            {
                SortedList<int, XmlNode> starts;
                if (_dataByPageType.TryGetValue(pageNo + "|" + type, out starts)) starts.Remove(startKey);
            }

            if (addAdEndOfPage == "yes" && !string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type))
            {
                string addKey = pageNo + "|" + type;
                XmlNode placed;
                // Only the node actually holding the slot triggers removal. Unregistering another
                // flagged node of the same page and type leaves the slot alone.
                if (_dataAddAtEndOfPage.TryGetValue(addKey, out placed) && ReferenceEquals(placed, node))
                {
                    _dataAddAtEndOfPage.Remove(addKey);

                    // Registration is first-wins and never re-scans, so promote the next
                    // flagged node of the same page and type in its place.
                    if (_rootDataNode != null)
                    {
                        // The replacement is the first flagged node of that page and type in
                        // document order under _rootDataNode. This can differ from the next one
                        // registered.
                        foreach (XmlNode child in _rootDataNode.ChildNodes)
                        {
                            if (ReferenceEquals(child, node)) continue;
                            if (child.GetXMLAttributeValue(enMetaTags.PageNumber) == pageNo
                                && child.GetXMLAttributeValue(enMetaTags.Type) == type
                                && child.GetXMLAttributeValue(enMetaTags.AddAdEndOfPage) == "yes")
                            {
                                _dataAddAtEndOfPage[addKey] = child;
                                break;
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(parentId) && !string.IsNullOrEmpty(end) && !string.IsNullOrEmpty(pageNo))
                _dataByParentEnd.Remove(pageNo + "|" + parentId + "|" + end);

            if (node.Name == "Figure" && !string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(pageNo))
                _figureByPageText.Remove(pageNo + "|" + text);

            if (!string.IsNullOrEmpty(pageNo) && float.TryParse(elementOrder, out float order))
            {
                SortedList<float, XmlNode> orders;
                if (_dataByPageOrder.TryGetValue(pageNo, out orders)) orders.Remove(order);
            }

            if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(display) && !string.IsNullOrEmpty(layer) && !string.IsNullOrEmpty(end))
            {
                List<XmlNode> dup;
                string dupKey = type + "|" + display + "|" + layer + "|" + end;
                if (_dataByDupKey.TryGetValue(dupKey, out dup)) dup.Remove(node);
            }
        }

        /// <summary>
        /// Registers a Hyperlink node in the index keyed on its ShowStart|ShowEnd coordinates.
        /// </summary>
        protected static void RegisterHyperlinkNode(XmlNode node)
        {
            // The last registration wins for a start|end pair; a node missing either attribute is
            // not indexed.
            if (node == null) return;
            string start = node.GetXMLAttributeValue(enMetaTags.ShowStart);
            string end = node.GetXMLAttributeValue(enMetaTags.ShowEnd);
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end))
                _hyperlinkByStartEnd[start + "|" + end] = node;
        }

        protected static void UnregisterHyperlinkNode(XmlNode node)
        {
            if (node == null) return;
            string start = node.GetXMLAttributeValue(enMetaTags.ShowStart);
            string end = node.GetXMLAttributeValue(enMetaTags.ShowEnd);
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end))
                _hyperlinkByStartEnd.Remove(start + "|" + end);
        }

        /// <summary>
        /// Registers a structure node into the lookup indexes and the sorted snapshot.
        /// Every path that places a node inside the structure tree must end here.
        /// </summary>
        internal static void RegisterStructNode(XmlNode node)
        {
            // Re-filing works in this order: the node's snapshot entries are removed, the node is
            // recorded as registered, and its document is watched before the keys are read. Only
            // nodes with integer start and end and a type enter the sorted lists; others are
            // reachable through the dictionaries alone.
            if (node == null) return;

            // Without this step, a second registration of the same node, as the attribute watcher
            // does, would leave an old entry behind in _structIdx or _tdIndex.
            RemoveStructIndexEntries(node);
            _structIdxNodes.Add(node);
            WatchStructIndexDocument(node);

            string id = node.GetXMLAttributeValue(enMetaTags.ID);
            string storyType = node.GetXMLAttributeValue(enMetaTags.Type);
            string start = node.GetXMLAttributeValue(enMetaTags.ShowStart);
            string end = node.GetXMLAttributeValue(enMetaTags.ShowEnd);

            if (!string.IsNullOrEmpty(id)) _structById[id] = node;
            if (!string.IsNullOrEmpty(storyType) && !string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end))
                _structByTypeStartEnd[storyType + "|" + start + "|" + end] = node;

            // Keep _structIdx sorted by ShowStart ascending, ShowEnd descending on ties, so a
            // query for a containing range can stop scanning as soon as ShowStart is too small.
            int startV, endV;
            if (int.TryParse(start, out startV) && int.TryParse(end, out endV) && !string.IsNullOrEmpty(storyType))
            {
                int lo = 0, hi = _structIdx.Count;
                while (lo < hi)
                {
                    // Lower-bound search: entries with a smaller start, or the same start and a
                    // larger end, go before. Inserting (10,20) into [(10,50),(10,20),(12,15)]
                    // stops at index 1, so the new node sits before the existing (10,20).
                    int mid = (lo + hi) >> 1;
                    var cur = _structIdx[mid];
                    int cmp = cur.Start.CompareTo(startV);
                    if (cmp == 0) cmp = endV.CompareTo(cur.End);
                    if (cmp < 0) lo = mid + 1; else hi = mid;
                }
                _structIdx.Insert(lo, (storyType, startV, endV, node));

                // Table cells also enter _tdIndex, the list TdNodeContaining searches.
                if (node.Name == "TD" || node.Name == "TH")
                {
                    lo = 0; hi = _tdIndex.Count;
                    while (lo < hi)
                    {
                        int mid = (lo + hi) >> 1;
                        // Upper-bound search on start only, so a new cell goes after every cell
                        // with the same or a smaller start.
                        if (_tdIndex[mid].Start <= startV) lo = mid + 1; else hi = mid;
                    }
                    _tdIndex.Insert(lo, (storyType, startV, endV, node));
                }
            }
        }

        /// <summary>
        /// Takes an already registered node out of the sorted snapshots before it is re-filed.
        /// </summary>
        private static void RemoveStructIndexEntries(XmlNode node)
        {
            // Nodes never registered have no entries, so the two linear RemoveAll scans are
            // skipped for them.
            if (!_structIdxNodes.Contains(node)) return;
            _structIdx.RemoveAll(x => ReferenceEquals(x.Node, node));
            _tdIndex.RemoveAll(x => ReferenceEquals(x.Node, node));
        }

        private static XmlDocument _structIdxWatchedDoc;
        private static bool _structIdxReindexing;

        /// <summary>Re-files a registered structure node whenever one of its position
        /// attributes is changed, while it is in the watched document.</summary>
        private static void WatchStructIndexDocument(XmlNode node)
        {
            // Only one document is watched at a time. A node from another document moves both
            // handlers there and unhooks the previous one, so nodes still in the old document are
            // no longer re-filed on change. A node with no owner document is not watched.
            XmlDocument doc = node.OwnerDocument;
            if (doc == null || ReferenceEquals(doc, _structIdxWatchedDoc)) return;
            if (_structIdxWatchedDoc != null)
            {
                _structIdxWatchedDoc.NodeChanged -= OnStructIndexAttributeChanged;
                _structIdxWatchedDoc.NodeInserted -= OnStructIndexAttributeChanged;
            }
            _structIdxWatchedDoc = doc;
            doc.NodeChanged += OnStructIndexAttributeChanged;
            doc.NodeInserted += OnStructIndexAttributeChanged;
        }

        private static void OnStructIndexAttributeChanged(object sender, XmlNodeChangedEventArgs e)
        {
            // Ignores events raised while re-filing, events when nothing is registered, and events
            // without a node.
            if (_structIdxReindexing || _structIdxNodes.Count == 0 || e.Node == null) return;
            try
            {
                // The changed attribute may be the event's node itself, the parent it was inserted
                // into, or the parent of a changed child node; the three are tried in turn.
                XmlAttribute attr = e.Node as XmlAttribute ?? e.NewParent as XmlAttribute
                                    ?? e.Node.ParentNode as XmlAttribute;
                if (attr == null) return;
                string name = attr.Name;
                // Only ShowStart, ShowEnd and Type move a node in the indexes; other attribute
                // writes are ignored.
                if (name != _attrStart && name != _attrEnd && name != _attrType) return;
                XmlElement element = attr.OwnerElement;
                if (element == null || !_structIdxNodes.Contains(element)) return;
                // The flag blocks nested handling during the re-file, and the finally resets it
                // even when RegisterStructNode throws. The empty catch keeps a failure here from
                // reaching the code that wrote the attribute.
                _structIdxReindexing = true;
                RegisterStructNode(element);
            }
            catch
            {
            }
            finally
            {
                _structIdxReindexing = false;
            }
        }

        // ----- lookups -----

        public static XmlNode DataNodeById(string id)
        {
            // These lookups return null for a null or empty key part, or for a key with no entry.
            XmlNode node;
            return (!string.IsNullOrEmpty(id) && _dataById.TryGetValue(id, out node)) ? node : null;
        }

        public static List<XmlNode> DataNodesByParentId(string pid)
        {
            List<XmlNode> list;
            // Returns the index's own list. Later registrations change what the caller holds, and
            // a caller that edits the list edits the index.
            return (!string.IsNullOrEmpty(pid) && _dataByParentId.TryGetValue(pid, out list)) ? list : null;
        }

        public static XmlNode DataNodeByShapeId(string pageNo, string shapeId)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(shapeId) && _dataByShapeKey.TryGetValue(pageNo + "|" + shapeId, out node)) ? node : null;
        }

        public static XmlNode DataNodeBySpanKey(string pageNo, string type, string start, string end)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end)
                && _dataBySpanKey.TryGetValue(pageNo + "|" + type + "|" + start + "|" + end, out node)) ? node : null;
        }

        public static XmlNode DataNodeByText(string text)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(text) && _dataByText.TryGetValue(text, out node)) ? node : null;
        }

        public static XmlNode DataNodeByStart(string start)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(start) && _dataByStart.TryGetValue(start, out node)) ? node : null;
        }

        /// <summary>
        /// Data node of the given page and type with the smallest ShowStart strictly greater
        /// than <paramref name="currentStart"/>.
        /// </summary>
        public static XmlNode DataNodeFirstStartAfter(string pageNo, string type, int currentStart)
        {
            // With starts 100, 140 and 200 on page 2 and type T, currentStart 140 returns the node
            // at 200, while 200 returns null. AddDataNode passes int.MaxValue when the node has no
            // start, which yields null.
            if (string.IsNullOrEmpty(pageNo) || string.IsNullOrEmpty(type)) return null;

            SortedList<int, XmlNode> starts;
            if (!_dataByPageType.TryGetValue(pageNo + "|" + type, out starts)) return null;

            //+++ binary search for the first key > currentStart +++
            IList<int> keys = starts.Keys;
            // lo ends at the first key greater than currentStart; a key equal to it is passed
            // over.
            int lo = 0, hi = keys.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                if (keys[mid] > currentStart) hi = mid; else lo = mid + 1;
            }
            return lo < keys.Count ? starts.Values[lo] : null;
        }

        public static XmlNode DataNodeAddAtEndOfPage(string pageNo, string type, bool excludeFigure = false)
        {
            if (string.IsNullOrEmpty(pageNo) || string.IsNullOrEmpty(type)) return null;

            XmlNode node;
            // Only the single indexed node is tested. When excludeFigure is set and that node is a
            // Figure, null comes back even if a later flagged node is not a figure.
            if (_dataAddAtEndOfPage.TryGetValue(pageNo + "|" + type, out node))
                return (excludeFigure && node.Name == "Figure") ? null : node;

            return null;
        }

        public static XmlNode DataNodeByParentEnd(string pageNo, string parentId, string end)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(parentId) && !string.IsNullOrEmpty(end)
                && _dataByParentEnd.TryGetValue(pageNo + "|" + parentId + "|" + end, out node)) ? node : null;
        }

        public static XmlNode FigureNodeByPageText(string pageNo, string text)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(pageNo) && !string.IsNullOrEmpty(text) && _figureByPageText.TryGetValue(pageNo + "|" + text, out node)) ? node : null;
        }

        public static XmlNode HyperlinkByStartEnd(string start, string end)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end) && _hyperlinkByStartEnd.TryGetValue(start + "|" + end, out node)) ? node : null;
        }

        public static XmlNode StructNodeById(string id)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(id) && _structById.TryGetValue(id, out node)) ? node : null;
        }

        public static XmlNode StructNodeByTypeStartEnd(string type, string start, string end)
        {
            XmlNode node;
            return (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end) && _structByTypeStartEnd.TryGetValue(type + "|" + start + "|" + end, out node)) ? node : null;
        }

        /// <summary>
        /// Nearest table cell of the given story, scanning back from the range start, whose
        /// range reaches the range end.
        /// </summary>
        public static XmlNode TdNodeContaining(string storyType, int start, int end)
        {
            // Searches the TD/TH snapshot using the ranges recorded at registration; it does not
            // check that the cell is still attached to the tree.
            if (string.IsNullOrEmpty(storyType)) return null;
            var td = _tdIndex;
            int lo = 0, hi = td.Count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                // hi ends at the last cell with Start <= start, so every cell scanned from there
                // back starts at or before the range.
                if (td[mid].Start > start) hi = mid - 1; else lo = mid + 1;
            }
            for (int i = hi; i >= 0; i--)
            {
                var cur = td[i];
                if (cur.End >= end && cur.StoryType == storyType)
                    return cur.Node;
                // For [100,110], the scan ends at the first cell starting before 90.
                if (cur.Start < start - (end - start)) break; // too far from the target now
            }
            return null;
        }

        /// <summary>
        /// Narrowest structure node of the given story whose current range contains [start,end].
        /// Scans backward from the last node starting at or before <paramref name="start"/> and
        /// stops once a node starts too early to be narrower than the best match.
        /// </summary>
        private XmlNode FindParentInStructIndex(int start, int end, string storyType)
        {
            XmlNode best = null;
            int bestLength = int.MaxValue;

            var structs = _structIdx;
            int lo = 0, hi = structs.Count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                // hi becomes the last entry whose recorded Start is at or before start; only
                // entries from there back can contain the range.
                if (structs[mid].Start > start) hi = mid - 1; else lo = mid + 1;
            }
            for (int i = hi; i >= 0; i--)
            {
                var cur = structs[i];
                if (cur.StoryType != storyType) continue;
                if (!IsInStructureTree(cur.Node)) continue;
                // Entries are re-checked against the node's live ShowStart and ShowEnd, so a node
                // whose range changed after filing is judged by its current values.
                if (!TryGetCurrentRange(cur.Node, out int sStart, out int sEnd)) continue;
                if (sStart > start || sEnd < end) continue;
                int length = sEnd - sStart;
                // With <=, an equally narrow node found later in the backward scan replaces the
                // earlier find. For identical ranges, that is the one nearer the front of
                // _structIdx, which is the one registered or re-filed last.
                if (length <= bestLength)
                {
                    bestLength = length;
                    best = cur.Node;
                }
                // While no match exists, bestLength is int.MaxValue and this never fires for
                // non-negative starts. With start 500 and a best length of 40, the scan stops at
                // the first entry starting before 460, since any container starting there would be
                // longer than 40.
                if (cur.Start < start - bestLength) break; // too far from the target now
            }
            return best;
        }

        /// <summary>
        /// First structure node of the given story that starts at or after <paramref name="end"/>,
        /// widened to its outermost ancestor that still starts there.
        /// </summary>
        private XmlNode FindFirstStructNodeStartingAt(int end, string storyType)
        {
            // Lower bound on the recorded Start: lo is the first entry starting at or after end.
            int lo = 0, hi = _structIdx.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                if (_structIdx[mid].Start < end) lo = mid + 1; else hi = mid;
            }

            for (int i = lo; i < _structIdx.Count; i++)
            {
                var cur = _structIdx[i];
                // Takes the first entry of the story that is still attached and whose live start
                // is at or after end. Entries whose live start has moved before end are skipped.
                if (cur.StoryType == storyType && IsInStructureTree(cur.Node)
                    && TryGetCurrentRange(cur.Node, out int sStart, out int _) && sStart >= end)
                {
                    return OutermostStartingAt(cur.Node, end, storyType);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the outermost ancestor of <paramref name="node"/> of the same story that
        /// still starts at or after <paramref name="end"/>.
        /// </summary>
        private static XmlNode OutermostStartingAt(XmlNode node, int end, string storyType)
        {
            XmlNode outer = node;
            // Climbs element parents while they share the story type and still start at or after
            // end. The first parent that fails either test, or whose range cannot be read, ends
            // the climb.
            for (XmlNode parent = node.ParentNode;
                 parent != null && parent.NodeType == XmlNodeType.Element;
                 parent = parent.ParentNode)
            {
                if (parent.GetXMLAttributeValue(enMetaTags.Type) != storyType) break;
                if (!TryGetCurrentRange(parent, out int pStart, out int _) || pStart < end) break;
                outer = parent;
            }
            return outer;
        }

        /// <summary>
        /// True when <paramref name="node"/> is still attached to a document.
        /// </summary>
        private static bool IsInStructureTree(XmlNode node)
        {
            // A removed node, or a node in a detached subtree, has no Document ancestor. The
            // lookups skip it even though its snapshot entry remains.
            if (node == null) return false;
            for (XmlNode p = node.ParentNode; p != null; p = p.ParentNode)
                if (p.NodeType == XmlNodeType.Document) return true;
            return false;
        }

        /// <summary>
        /// Reads ShowStart/ShowEnd as they stand on the node right now.
        /// </summary>
        private static bool TryGetCurrentRange(XmlNode node, out int start, out int end)
        {
            // Non-element nodes have null Attributes, so text and comment children give false; so
            // does any value that is not an integer.
            XmlAttributeCollection atts = node.Attributes;
            XmlAttribute sa = atts?[_attrStart];
            XmlAttribute ea = atts?[_attrEnd];
            bool sOk = int.TryParse(sa?.Value, out start);
            bool eOk = int.TryParse(ea?.Value, out end);
            return sOk && eOk;
        }

        /// <summary>
        /// Formats a numbering label for an OpenXml number format.
        /// </summary>
        public static string GetNumbringText(DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues style, int startingNumber, int index)
        {
            // index counts from 1 on top of startingNumber: starting at 1, index 3 gives 3, so
            // UpperLetter yields "C " and LowerLetter "c ".
            int number = startingNumber + index - 1;

            string numberValue;
            switch (style)
            {
                case DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.UpperLetter:
                    // 0x40 + n maps 1..26 to 'A'..'Z'; 0x60 + n maps them to 'a'..'z'.
                    numberValue = ((char)(0x40 + number)).ToString();
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.LowerLetter:
                    numberValue = ((char)(0x60 + number)).ToString();
                    break;
                case DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.LowerRoman:
                    // Roman forms return directly, without the trailing space the other branches
                    // add.
                    return GetRomanNumber(number, true);
                case DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.UpperRoman:
                    return GetRomanNumber(number, false);
                case DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues.Chicago:
                    numberValue = GetChicagoSymbol(number);
                    break;
                default:
                    numberValue = number.ToString();
                    break;
            }

            return numberValue + " ";
        }

        /// <summary>
        /// Chicago manual symbol sequence (*, †, ‡, §, ‖, ¶), doubled once per cycle.
        /// number is 1-based; values &lt;= 0 fall back to the first symbol.
        /// </summary>
        private static string GetChicagoSymbol(int number)
        {
            // With six symbols, 1 gives "*", 6 gives "¶", 7 gives "**" and 13 gives "***".
            if (number <= 0) number = 1;
            int repeat = ((number - 1) / ChicagoSymbols.Length) + 1;
            char symbol = ChicagoSymbols[(number - 1) % ChicagoSymbols.Length];
            return new string(symbol, repeat);
        }

        /// <summary>
        /// Formats a note numbering label for a Word note number style.
        /// </summary>
        public static string GetNumbringText(Microsoft.Office.Interop.Word.WdNoteNumberStyle style, int StartingNumber, int index)
        {
            // Same arithmetic as the OpenXml overload: StartingNumber 1 and index 2 give 2.
            int number = StartingNumber + index - 1;

            string numberValue;
            switch (style)
            {
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleUppercaseLetter:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleSymbol:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleKanji:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleKanjiDigit:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleArabicFullWidth:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleKanjiTraditional:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleNumberInCircle:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleTradChinNum1:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleTradChinNum2:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleSimpChinNum1:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleSimpChinNum2:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHanjaRead:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHanjaReadDigit:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHebrewLetter1:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleArabicLetter1:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHebrewLetter2:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleArabicLetter2:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHindiLetter1:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHindiLetter2:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHindiArabic:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleHindiCardinalText:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleThaiLetter:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleThaiArabic:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleThaiCardinalText:
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleVietCardinalText:
                    // All of these styles share the uppercase-letter arithmetic, so 2 becomes "B "
                    // for each of them.
                    numberValue = ((char)(0x40 + number)).ToString();
                    break;
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleLowercaseLetter:
                    numberValue = ((char)(0x60 + number)).ToString();
                    break;
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleLowercaseRoman:
                    return GetRomanNumber(number, true);
                case Microsoft.Office.Interop.Word.WdNoteNumberStyle.wdNoteNumberStyleUppercaseRoman:
                    return GetRomanNumber(number, false);
                default:
                    numberValue = number.ToString();
                    break;
            }

            return numberValue + " ";
        }
        #endregion Node indexes

        /// <summary>
        /// Namespace management for extracting bookmarks from WordOpenXml text.
        /// </summary>
        public static XmlNamespaceManager _OfficeXmlNameSpaceManager = null;
        /// <summary>
        /// Created on first read and then reused. It maps pkg to the flat package namespace and w
        /// to the WordprocessingML main namespace, so XPath over WordOpenXML text can use those
        /// prefixes. The public field can also be assigned directly, and the getter then returns
        /// that value as is.
        /// </summary>
        public static XmlNamespaceManager OfficeXmlNameSpaceManager
        {
            get
            {
                if (_OfficeXmlNameSpaceManager == null)
                {
                    _OfficeXmlNameSpaceManager = new XmlNamespaceManager(new NameTable());
                    _OfficeXmlNameSpaceManager.AddNamespace("pkg", "http://schemas.microsoft.com/office/2006/xmlPackage");
                    _OfficeXmlNameSpaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                }
                return _OfficeXmlNameSpaceManager;
            }
        }

        /// <summary>
        /// Loads the range's WordOpenXML flat package into a new XmlDocManager; query it with
        /// OfficeXmlNameSpaceManager.
        /// </summary>
        protected XmlDocManager GetOpenXml(Range range)
        {
            XmlDocManager doc = new XmlDocManager();
            doc.LoadXml(range.WordOpenXML);

            return doc;
        }

        /// <summary>
        /// Converts decimal numbers to roman numerals with lower or upper case.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="lowerCase"></param>
        /// <returns></returns>
        public static string GetRomanNumber(int value, bool lowerCase)
        {
            // The row is the digit minus one, and the column is the place value from thousands
            // down to units. The thousands column only holds M to MMM.
            string[,] numbers = new string[,] {{"M","C","X","I"},
                                            {"MM","CC","XX","II"},
                                            {"MMM","CCC","XXX","III"},
                                            {null,"CD","XL","IV"},
                                            {null,"D","L","V"},
                                            {null,"DC","LX","VI"},
                                            {null,"DCC","LXX","VII"},
                                            {null,"DCCC","LXXX","VIII"},
                                            {null,"CM","XC","IX"}};
            StringBuilder sb = new StringBuilder(15);

            string result;
            int digit;
            for (int i = 0; i < 4; i++)
            {
                // Peels off one decimal digit per pass: 1994 gives 1 → M, 9 → CM, 9 → XC, 4 → IV,
                // so "MCMXCIV". Zero digits add nothing, and 0 gives the empty string.
                int factor = (int)Math.Pow(10, 3 - i);
                digit = value / factor;
                value -= digit * factor;
                if (digit > 0)
                    sb.Append(numbers[digit - 1, i]);
            }
            result = sb.ToString();

            return lowerCase ? result.ToLower() : result;
        }

        /// <summary>
        /// Descends from a Table to the narrowest cell containing the range, following nested
        /// tables inside that cell.
        /// </summary>
        private static XmlNode FindFigureCellParent(XmlNode table, int start, int end)
        {
            // Starts at the table and repeats two steps: pick the narrowest cell of any row whose
            // live range contains [start,end], then move into a nested Table of that cell that
            // also contains the range.
            XmlNode result = table;

            while (result != null && result.Name == "Table")
            {
                XmlNode picked = null;
                int smallestLength = int.MaxValue;

                foreach (XmlNode child in result.ChildNodes)
                {
                    if (child.Name != "TR") continue;

                    foreach (XmlNode childChild in child.ChildNodes)
                    {
                        if (!TryGetCurrentRange(childChild, out int sStart, out int sEnd)) continue;
                        if (sStart > start || sEnd < end) continue;

                        int length = sEnd - sStart;
                        // Strict < keeps the first cell found among equally narrow ones.
                        if (length < smallestLength)
                        {
                            smallestLength = length;
                            picked = childChild;
                        }
                    }
                }

                if (picked == null) return result; //no matching cell - keep tagging at this level

                //descend one level: a cell may contain the range through a nested Table
                XmlNode nested = null;
                foreach (XmlNode child in picked.ChildNodes)
                {
                    if (child.Name != "Table") continue;
                    if (!TryGetCurrentRange(child, out int sStart, out int sEnd)) continue;
                    if (sStart <= start && sEnd >= end)
                    {
                        nested = child;
                        break;
                    }
                }
                // With no containing nested table, the chosen cell is the answer.
                if (nested == null) return picked;
                result = nested;
            }

            return result;
        }

        /// <summary>
        /// Takes an XMLNode and adds it to data tags 
        /// </summary>
        /// <param name="xmlNode"></param>
        public void AddDataNode(XmlNode xmlNode, XmlNode parent = null, bool isList = false)
        {
            // The catch rethrows unchanged, so callers see every failure from the body.
            try
            {
                string nodeName = xmlNode.Name;
                // pageNo comes from CurrentPageNo and is the page used for every index lookup
                // below, even when the node already carries a different PageNumber.
                string pageNo = CurrentPageNo.ToString();
                string parentId =xmlNode.GetXMLAttributeValue(enMetaTags.ParentId);
                string type = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                // Range and type for the parent search are read from attributes literally named
                // start, end and type.
                string start = xmlNode.Attributes["start"]?.Value;
                string end = xmlNode.Attributes["end"]?.Value;

                //if the parentId is empty search for a node that matches the range
                if (parentId == null)
                {
                    // A node that already has a ParentId skips all of this. A missing one is
                    // filled in one of three ways. With an explicit parent argument, from that
                    // parent. For non-figures, from an exact type/start/end structure match, or
                    // else the narrowest containing structure node. For figures, from the
                    // containing structure node, adjusted below.
                    if (parent != null)
                    {
                        parentId = parent.GetXMLAttributeValue(enMetaTags.ID);
                        xmlNode.SetXMLAttributeValue(enMetaTags.ParentId, parentId);
                    }
                    else if (nodeName != "Figure" && start != null && end != null)
                    {
                        // If neither search finds a node, ParentId stays null, which later keeps a
                        // Span out of the data list unless isList is set.
                        XmlNode node = StructNodeByTypeStartEnd(xmlNode.Attributes["type"]?.Value, start, end);
                        if (node == null)
                        {
                            int startV = int.Parse(start), endV = int.Parse(end);
                            node = FindParentInStructIndex(startV, endV, xmlNode.Attributes["type"]?.Value);
                        }
                        if (node != null)
                        {
                            parentId = node.GetXMLAttributeValue(enMetaTags.ID);
                            xmlNode.SetXMLAttributeValue(enMetaTags.ParentId, parentId);
                        }
                    }
                    else if (nodeName == "Figure")
                    {
                        // int.Parse throws when a Figure lacks start or end, and the outer catch
                        // passes the exception on.
                        int startV = int.Parse(start), endV = int.Parse(end);
                        parent = FindParentInStructIndex(startV, endV, type);
                        // A table found as container is narrowed to the cell holding the figure,
                        // following nested tables.
                        if (UseFigureCellParentLookup && parent != null && parent.Name == "Table")
                            parent = FindFigureCellParent(parent, startV, endV);
                        if (parent != null)
                        {
                            // Remaps the container to where the figure belongs: a row to its first
                            // cell, a list to its first item's last child, an item to its last
                            // child. A null step throws inside the try and is swallowed, leaving
                            // ParentId unset.
                            try
                            {
                                //make it the table/cell parent
                                if (parent.Name == "TR")
                                    parent = parent.FirstChild;
                                else if (parent.Name == "L")
                                    parent = parent.FirstChild.LastChild;
                                else if (parent.Name == "LI")
                                    parent = parent.LastChild;
                                else if (parent.Name == "Caption" || parent.Name == "Table")
                                {
                                    // Under a Caption or Table, the figure's range collapses to
                                    // that node's end: a table ending at 480 gives start 480 and
                                    // end 480. The figure is then parented to that node's own
                                    // parent.
                                    string figureNodeStart = parent.GetXMLAttributeValue(enMetaTags.ShowEnd);
                                    xmlNode.SetXMLAttributeValue(enMetaTags.ShowStart, figureNodeStart);
                                    xmlNode.SetXMLAttributeValue(enMetaTags.ShowEnd, figureNodeStart);
                                    parent = parent.ParentNode;
                                }
                                // Figures in header cells get the PageNumber of the tagger chain.
                                if (parent.Name == "TH")
                                    xmlNode.SetXMLAttributeValue(enMetaTags.PageNumber, PageNumber);
                                parentId = parent.GetXMLAttributeValue(enMetaTags.ID);
                                xmlNode.SetXMLAttributeValue(enMetaTags.ParentId, parentId);
                            }
                            catch { }
                        }
                    }
                }


                // The flag is set before ordering so the branch below and RegisterDataNode see it.
                if (AddAdEndOfPage)
                    xmlNode.SetXMLAttributeValue(enMetaTags.AddAdEndOfPage, "yes");


                // Existing PrintOrder, PageNumber and ID are kept and only absent ones are filled;
                // filling the ID consumes a UniqueId.
                if (xmlNode.GetXMLAttributeValue(enMetaTags.PrintOrder) == null)
                    xmlNode.SetXMLAttributeValue(enMetaTags.PrintOrder, PrintOrder );

                if (xmlNode.GetXMLAttributeValue(enMetaTags.PageNumber) == null)
                    xmlNode.SetXMLAttributeValue(enMetaTags.PageNumber, CurrentPageNo);

                if (xmlNode.GetXMLAttributeValue(enMetaTags.ID) == null)
                    xmlNode.SetXMLAttributeValue(enMetaTags.ID, UniqueId);

                // RectIndex is always overwritten with the current rectangle's index.
                xmlNode.SetXMLAttributeValue(enMetaTags.RectIndex, RectangleIndex);

                // Paragraphs inside a figure are handled here, and the method then returns whether
                // or not they were placed. The node is inserted and registered only when the
                // figure node exists and is floating, and the parent tagger is neither a header
                // nor a footer story.
                if (ParentFigureID != null)
                {
                    //Figure Paragraphs
                    XmlNode existingFigureNode = DataNodeById(ParentFigureID);
                    if (existingFigureNode != null && existingFigureNode.GetXMLAttributeValue(enMetaTags.Floating) == "yes")
                    {
                        if (Parent.IsHeaderStory == false && Parent.IsFooterStory == false) //data blocks of floating pics in header/footer don't belong to the document
                        {
                            // The node is placed right before its figure in the data list, with an
                            // order just below the figure's. The figure's print order is copied to
                            // the node and, when known, to its structure parent.
                            _rootDataNode.InsertBefore(xmlNode, existingFigureNode);
                            float figureElementOrder = GetDataElementOrder(existingFigureNode);

                            xmlNode.SetXMLAttributeValue(enMetaTags.AnchrdImg, ParentFigureID);
                            xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, figureElementOrder);
                            var figurePrintOrder = existingFigureNode.GetXMLAttributeValue(enMetaTags.FigurePrintOrder);
                            if (parent != null)
                                parent.SetXMLAttributeValue(enMetaTags.PrintOrder, figurePrintOrder);
                            xmlNode.SetXMLAttributeValue(enMetaTags.FigurePrintOrder, figurePrintOrder);
                            RegisterDataNode(xmlNode);
                        }
                    }
                    return;
                }

                string nodeType = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                var showStart = xmlNode.GetXMLAttributeValue(enMetaTags.ShowStart);
                XmlNode existingNodeWithMinStart;
                int startValue;
                // Finds the next data node of the same page and type by start: a new node at 150,
                // with nodes at 100 and 200, gets the one at 200.
                existingNodeWithMinStart = DataNodeFirstStartAfter(pageNo, nodeType, int.TryParse(showStart, out startValue) ? startValue : int.MaxValue);

                if (existingNodeWithMinStart != null)
                {

                    if (nodeName == "Figure")
                    {
                        // Figures take the chain's DataElementOrder; AssociateCaptionsWithFigure
                        // may then move them next to a caption.
                        xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, DataElementOrder);
                        AssociateCaptionsWithFigure(xmlNode, existingNodeWithMinStart);
                    }
                    else
                    {
                        //order the node just before the next data node
                        float orderStart = GetDataElementOrder(existingNodeWithMinStart);
                        // Other nodes take a free order just below the next node, so a node before
                        // one ordered 7 gets about 6.001.
                        xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, orderStart);
                    }
                }
                else
                {
                    // With no later node on this page and type, the chain's DataElementOrder is
                    // used as is.
                    xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, DataElementOrder);
                }

                string addAdEndOfPage = xmlNode.GetXMLAttributeValue(enMetaTags.AddAdEndOfPage);

                // Regular nodes go before the first end-of-page node of their page and type;
                // figures and flagged nodes take the else branch.
                if (nodeName != "Figure" && addAdEndOfPage != "yes")
                {
                    var currNodeType = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                    var existingNode = DataNodeAddAtEndOfPage(pageNo, currNodeType);
                    // A Span with no ParentId is neither inserted nor registered unless it is a
                    // list label (isList); every other node is inserted.
                    if (!(parentId == null && nodeName == "Span")
                        || (nodeName == "Span" && isList)   //elements without parent such as list labels (bullets)
                        )
                    {
                        // With no end-of-page node, InsertBefore with a null reference appends at
                        // the end.
                        _rootDataNode.InsertBefore(xmlNode, existingNode);
                        RegisterDataNode(xmlNode);
                    }
                }
                else  //figures and elements added at the end of the page such as text in header/footer
                {
                    // A figure without a structure parent is marked Block, and a figure whose type
                    // starts with wdTextFrameStory gets print order -1.
                    if (nodeName == "Figure")
                    {
                        //have no parent -> orphan -> moved block 
                        if (parent == null)
                            xmlNode.SetXMLAttributeValue(enMetaTags.Placement, "Block");

                        var figureType = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                        if (figureType.StartsWith("wdTextFrameStory")) //to prevent text in a textframe from going in add at end of page
                            xmlNode.SetXMLAttributeValue(enMetaTags.PrintOrder, "-1");

                        // Figures go before the first end-of-page node of their type, unless that
                        // node is itself a figure; in that case, or when there is none, they are
                        // appended.
                        var existing = DataNodeAddAtEndOfPage(pageNo, figureType, true);
                        if (existing != null)
                            _rootDataNode.InsertBefore(xmlNode, existing);
                        else
                            _rootDataNode.AppendChild(xmlNode);

                        var placement = xmlNode.GetXMLAttributeValue(enMetaTags.Placement);
                        var anchoredBlock = placement == "Block";

                        // Block figures are re-parented to the structure root. When a structure
                        // parent is known, they take the order of the data node under that parent
                        // that ends where the parent ends.
                        if (anchoredBlock)
                        {
                            xmlNode.SetXMLAttributeValue(enMetaTags.ParentId, _rootStructsNode.GetXMLAttributeValue(enMetaTags.ID));

                            if (parent != null)
                            {
                                string parentOfParentId = parent.GetXMLAttributeValue(enMetaTags.ID);
                                string parentOfParentEnd = parent.GetXMLAttributeValue(enMetaTags.ShowEnd);
                                XmlNode parentOfparentNode = DataNodeByParentEnd(pageNo, parentOfParentId, parentOfParentEnd);
                                if (parentOfparentNode != null)
                                    xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, parentOfparentNode.GetXMLAttributeValue(enMetaTags.ElementOrder));
                            }
                        }
                        // Registered after the ParentId and order changes, so the indexes hold the
                        // final values.
                        RegisterDataNode(xmlNode);
                    }
                    else
                    {
                        // Flagged non-figure nodes, such as header and footer text, are appended
                        // at the end.
                        _rootDataNode.AppendChild(xmlNode);
                        RegisterDataNode(xmlNode);
                    }
                }

                string spanType = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                // A Span from a text frame story is tied to the figure on the same page whose Text
                // matches the Span's own, with single quotes turned into double quotes. The
                // figure's Text attribute is then set to null. Failures here are swallowed.
                if (nodeName == "Span" && spanType != null && spanType.StartsWith("wdTextFrameStory")) //this span is a figure
                {
                    try
                    {
                        string spanfigureKey = xmlNode.GetXMLAttributeValue(enMetaTags.Text);
                        if (spanfigureKey != null)
                        {
                            XmlNode FigureNodeFromText = FigureNodeByPageText(pageNo, spanfigureKey.Replace("'", "\""));
                            if (FigureNodeFromText != null)
                            {
                                xmlNode.SetXMLAttributeValue(enMetaTags.ParentId, FigureNodeFromText.GetXMLAttributeValue(enMetaTags.ID));
                                FigureNodeFromText.SetXMLAttributeValue(enMetaTags.Text, null);
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the ID of an existing Span data node that duplicates the given node
        /// (same type, display, layer and end, a start and line index within one, and the
        /// same text up to one leading character), or an empty string.
        /// </summary>
        public string GetDuplicatedDataNode(XmlNode xmlNode, bool _isTableRange)
        {
            // Start, end and LineIndex must all parse as integers, and type, display and layer
            // must be non-empty; otherwise no duplicate is reported.
            if (   int.TryParse(xmlNode.GetXMLAttributeValue(enMetaTags.ShowStart), out int start)
                && int.TryParse(xmlNode.GetXMLAttributeValue(enMetaTags.ShowEnd), out int end) 
                && int.TryParse(xmlNode.GetXMLAttributeValue(enMetaTags.LineIndex), out int lineIndex))
            {
                var type = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                var display = xmlNode.GetXMLAttributeValue(enMetaTags.Display);
                var layer = xmlNode.GetXMLAttributeValue(enMetaTags.Layer);
                if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(display) || string.IsNullOrEmpty(layer))
                    return string.Empty;

                // An existing start one before, at, or one after counts as the same position: for
                // start 120, "119", "120" and "121" pass.
                string startAt = start.ToString();
                string startBefore = (start - 1).ToString();
                string startAfter = (start + 1).ToString();
                string endAt = end.ToString();

                string dupKey = type + "|" + display + "|" + layer + "|" + endAt;
                List<XmlNode> candidates;
                // Only the bucket with the same type, display, layer and exact end is searched.
                if (!_dataByDupKey.TryGetValue(dupKey, out candidates) || candidates == null) return string.Empty;

                string text = xmlNode.GetXMLAttributeValue(enMetaTags.Text);
                if (string.IsNullOrEmpty(text)) return string.Empty;
                // Both texts are decoded before comparing, so encoded and plain forms match.
                text = GarsaNex.PAW.Common.XMLUtilities.Decode(text);

                XmlNode parentNodeInTags = currentStrcturNode;
                string parentNodeInTagsId = parentNodeInTags?.GetXMLAttributeValue(enMetaTags.ID);
                string xmlNodeName = xmlNode.Name;

                foreach (XmlNode existingNode in candidates)
                {
                    string existingStart = existingNode.GetXMLAttributeValue(enMetaTags.ShowStart);
                    if ((existingStart != startAt) && (existingStart != startBefore) && (existingStart != startAfter)) continue;
                    if (existingNode.Name != "Span") continue;

                    string existingText = existingNode.GetXMLAttributeValue(enMetaTags.Text);

                    existingText = GarsaNex.PAW.Common.XMLUtilities.Decode(existingText);
                    var ratio = Math.Abs(existingText.Length - text.Length);
                    // Texts match when equal, when one is the other with a leading space, or when
                    // they differ by exactly one leading character. "•Item" and "Item" match;
                    // "Items" and "Item" do not.
                    var isDuplicated = existingText == text || existingText == " " + text || " " + existingText == text
                        || ratio == 1 && (
                            existingText.Length > text.Length ? (existingText.Substring(1) == text) : (text.Substring(1) == existingText)
                            );

                    if (!isDuplicated) continue;

                    int existingLineIndex;
                    // Line indexes must be within one of each other; an existing node without a
                    // parsable LineIndex passes this test.
                    if (int.TryParse(existingNode.GetXMLAttributeValue(enMetaTags.LineIndex), out existingLineIndex)
                        && existingLineIndex != lineIndex && existingLineIndex != lineIndex - 1 && existingLineIndex != lineIndex + 1)
                        continue;

                    //in a table range an element is not compared against elements of the current structure node
                    if (_isTableRange && currentStrcturNode != null && parentNodeInTagsId == existingNode.GetXMLAttributeValue(enMetaTags.ParentId))
                        continue;

                    string floating = existingNode.GetXMLAttributeValue(enMetaTags.Floating);
                    string hidden = existingNode.GetXMLAttributeValue(enMetaTags.Hidden);
                    // The candidate also needs the same element name and must be neither floating
                    // nor hidden (case-insensitive "yes"). The first candidate that passes every
                    // test is returned, in bucket order.
                    bool matches = existingNode.Name == xmlNodeName
                        && (string.IsNullOrEmpty(floating) || floating.ToLower() != "yes")
                        && (string.IsNullOrEmpty(hidden) || hidden.ToLower() != "yes");

                    if (matches)
                        return existingNode.GetXMLAttributeValue(enMetaTags.ID);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Compares the contents of duplicated data nodes
        /// </summary>
        /// <param name="newNode"></param>
        /// <param name="OldNode"></param>
        /// <returns></returns>
        public bool duplicatedDataNodeHasDiffChar(XmlNode newNode, XmlNode OldNode)
        {
            // True only when both texts are present and differ by exactly one leading character,
            // as with old "•Item" and new "Item"; equal texts give false.
            if (newNode != null && OldNode != null) 
            {
                var value = newNode.GetXMLAttributeValue(enMetaTags.Text);
                if (string.IsNullOrEmpty(value))
                    return false;

                string newText = GarsaNex.PAW.Common.XMLUtilities.Decode(value);

                value = OldNode.GetXMLAttributeValue(enMetaTags.Text);
                if (string.IsNullOrEmpty(value))
                    return false;

                string oldText = GarsaNex.PAW.Common.XMLUtilities.Decode(value);

                var ratio = Math.Abs(oldText.Length - newText.Length);
                return ratio == 1
                            && (
                                oldText.Length > newText.Length ? (oldText.Substring(1) == newText) : (newText.Substring(1) == oldText)
                                );
            }
            else
                return false;
        }

        /// <summary>
        /// Element order just below the one of <paramref name="orderAfter"/> that is not yet
        /// used on the current page.
        /// </summary>
        private float GetDataElementOrder(XmlNode orderAfter)
        {
            // For a next node with order 5, the search starts at 4.001; if 4.001 is taken, it
            // tries 4.010, then 4.019. float.Parse throws when orderAfter has no ElementOrder.
            float objOrder = float.Parse(orderAfter.GetXMLAttributeValue(enMetaTags.ElementOrder));
            float start = objOrder - 0.999f;

            string pageNo = CurrentPageNo.ToString();
            SortedList<float, XmlNode> pageElements;
            if (!_dataByPageOrder.TryGetValue(pageNo, out pageElements) || pageElements.Count == 0)
                return start;

            // Each step adds 0.009, and the test covers everything from start up to objOrder, so
            // the result lands above every order already in that gap. With 4.001 and 4.5 taken, it
            // ends just above 4.5. An order close to objOrder can push the result to or past
            // objOrder.
            while (HasDataElementOrderInRange(pageElements, start, objOrder))
            {
                start = start + (float)0.009;
            }

            return start;
        }

        /// <summary>
        /// Binary search for any stored element order in the half-open range
        /// [lowerInclusive, upperExclusive).
        /// </summary>
        private static bool HasDataElementOrderInRange(SortedList<float, XmlNode> orders, float lowerInclusive, float upperExclusive)
        {
            // Lower-bound search for the first key at or above lowerInclusive; the range holds an
            // order when that key is below upperExclusive.
            if (orders == null || orders.Count == 0) return false;

            int lo = 0, hi = orders.Keys.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) >> 1;
                if (orders.Keys[mid] < lowerInclusive) lo = mid + 1; else hi = mid;
            }

            return lo < orders.Keys.Count && orders.Keys[lo] < upperExclusive;
        }

        /// <summary>
        /// Returns 1 + the highest integer ElementOrder recorded so far for the current page,
        /// ignoring the item with the given ID.
        /// </summary>
        public int GetDataElementOrderForNextPageItem(string itemId)
        {
            // Orders 1, 2, 3.5 and 4 give 5, because 3.5 does not parse as an integer and is
            // ignored. An empty or unknown page gives 1.
            int columnOrderNext = 0;
            string pageNo = CurrentPageNo.ToString();
            if (_dataByPageOrder.TryGetValue(pageNo, out var byOrder))
            {
                foreach (var entry in byOrder)
                {
                    if (entry.Value.GetXMLAttributeValue(enMetaTags.ID) == itemId) continue;
                    int order;
                    if (int.TryParse(entry.Value.GetXMLAttributeValue(enMetaTags.ElementOrder), out order) && order > columnOrderNext)
                        columnOrderNext = order;
                }
            }
            return columnOrderNext + 1;
        }

        private static XmlNode FindStructNodeById(string id)
        {
            // Falls back to an XPath search on an attribute literally named ID under the structure
            // root.
            if (string.IsNullOrEmpty(id)) return null;

            //indexed lookup first, descendant scan only if the node was never registered
            XmlNode parent = StructNodeById(id);
            if (parent == null && _rootStructsNode != null)
                parent = _rootStructsNode.SelectSingleNode(".//*[@ID='" + id + "']");
            return parent;
        }

        /// <summary>First TD or TH at or above the given node, or null when there is none.</summary>
        private static XmlNode CellAncestorOrSelf(XmlNode node)
        {
            // Climbs element parents only, so a null start, or reaching the document node, yields
            // null.
            for (XmlNode n = node; n != null && n.NodeType == XmlNodeType.Element; n = n.ParentNode)
                if (n.Name == "TD" || n.Name == "TH") return n;
            return null;
        }

        /// <summary>True when the figure's parent cell and the candidate's parent cell are
        /// both known and different.</summary>
        private static bool IsInOtherTableCell(XmlNode figure, XmlNode candidate)
        {
            // Any failure counts as not being in another cell, which leaves the candidate in
            // place.
            try
            {
                XmlNode fig = CellAncestorOrSelf(FindStructNodeById(figure.GetXMLAttributeValue(enMetaTags.ParentId)));
                if (fig == null) return false; //figure not inside a cell - nothing to protect
                XmlNode cand = CellAncestorOrSelf(FindStructNodeById(candidate.GetXMLAttributeValue(enMetaTags.ParentId)));
                if (cand == null) return false;
                return !ReferenceEquals(fig, cand);
            }
            catch { return false; }
        }

        private void AssociateCaptionsWithFigure(XmlNode xmlNode, XmlNode orderAfter)
        {
            // Nothing happens unless the next node carries a VTop. float.Parse throws on absent or
            // non-numeric box attributes.
            if (orderAfter == null || orderAfter.GetXMLAttributeValue(enMetaTags.VTop) == null) return;

            float figVBottom = float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.VBottom));
            float figHTop = float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.HTop));
            float figHBottom = float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.HBottom));

            float capVTop = float.Parse(orderAfter.GetXMLAttributeValue(enMetaTags.VTop));
            float capHTop = float.Parse(orderAfter.GetXMLAttributeValue(enMetaTags.HTop));
            float capHBottom = float.Parse(orderAfter.GetXMLAttributeValue(enMetaTags.HBottom));

            // Where these attributes are filled as AddStructureNode does, HTop is a left edge,
            // HBottom a right edge, and VTop and VBottom are top and bottom. The figure is left
            // alone if the next node's top is within 3 of the figure's bottom, or its left is
            // within 10 of the figure's right.
            if (!(Math.Abs(capVTop - figVBottom) <= 3) && !(Math.Abs(capHTop - figHBottom) <= 10))
            {
                var pageNo = CurrentPageNo.ToString();
                string type = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
                XmlNode node = null;
                // Otherwise, the first same-page, same-type node in start order whose top lies
                // within 1 of the figure's bottom (301 for a bottom at 300) is taken as its
                // caption.
                if (_dataByPageType.TryGetValue(pageNo + "|" + type, out var byStart))
                {
                    foreach (var entry in byStart.Values)
                    {
                        float top;
                        if (float.TryParse(entry.GetXMLAttributeValue(enMetaTags.VTop), out top) && top >= figVBottom - 1 && top <= figVBottom + 1)
                        {
                            node = entry;
                            break;
                        }
                    }
                }

                //a candidate in another table cell than the figure is not its caption
                if (node != null && IsInOtherTableCell(xmlNode, node))
                    node = null;

                // The figure adopts the caption's parent and an order just below the caption's.
                if (node != null)
                {
                    xmlNode.SetXMLAttributeValue(enMetaTags.ParentId, node.GetXMLAttributeValue(enMetaTags.ParentId));

                    float figElemPosition = GetDataElementOrder(node);
                    xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, figElemPosition);
                }
                else if (Math.Abs(capHBottom - figHTop) <= 10)
                {
                    //swap the element orders of the figure and the following node
                    string figureOrder = xmlNode.GetXMLAttributeValue(enMetaTags.ElementOrder);
                    // When no caption was found but the next node's right edge is within 10 of the
                    // figure's left, the two nodes exchange element orders.
                    xmlNode.SetXMLAttributeValue(enMetaTags.ElementOrder, orderAfter.GetXMLAttributeValue(enMetaTags.ElementOrder));
                    orderAfter.SetXMLAttributeValue(enMetaTags.ElementOrder, figureOrder);
                }
            }
        }

        private static XmlNode FindTightestContainingCell(XmlNode table, int start, int end)
        {
            // Unlike FindFigureCellParent, a cell starting exactly at start wins even when wider,
            // and a later such cell overrides an earlier one. Returns null when no cell contains
            // the range.
            XmlNode result = null;
            int smallestLength = int.MaxValue;

            foreach (XmlNode child in table.ChildNodes)
            {
                if (child.Name != "TR") continue;
                foreach (XmlNode childChild in child.ChildNodes)
                {
                    if (!TryGetCurrentRange(childChild, out int sStart, out int sEnd)) continue;
                    if (sStart > start || sEnd < end) continue;
                    int length = sEnd - sStart;
                    if (length < smallestLength || sStart == start)
                    {
                        smallestLength = length;
                        result = childChild;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a structure node xmlNode into the nodes Tree
        /// </summary>
        /// <param name="xmlNode">Xml node to add</param>
        /// <returns>The node that was placed in the tree</returns>
        public XmlNode AddStructureNode(XmlNode xmlNode, Range range)
        {
            // Recorded before the null check, so a null argument also clears the current structure
            // node.
            currentStrcturNode = xmlNode;

            if (xmlNode == null) return null;

            //add the word bounding box if the range is not null
            if (range != null)
            {
                // HTop, VTop, HBottom and VBottom receive the box's left, top, right and bottom.
                BoundingBox wordBBx = GetRangeBoundingBox(range);
                xmlNode.SetXMLAttributeValue(enMetaTags.HTop, wordBBx.Left);
                xmlNode.SetXMLAttributeValue(enMetaTags.VTop, wordBBx.Top);
                xmlNode.SetXMLAttributeValue(enMetaTags.HBottom, wordBBx.Right);
                xmlNode.SetXMLAttributeValue(enMetaTags.VBottom, wordBBx.Bottom);
            }


            // Anchor and Placement come from the tagger chain and are null when no tagger supplies
            // them.
            if (Anchor != null)
            {
                xmlNode.SetXMLAttributeValue(enMetaTags.Anchor, Anchor);
            }

            if (Placement != null)
            {
                xmlNode.SetXMLAttributeValue(enMetaTags.Placement, Placement);
            }


            //add the new structure node into the structure tree
            string start = xmlNode.GetXMLAttributeValue(enMetaTags.ShowStart);
            string end = xmlNode.GetXMLAttributeValue(enMetaTags.ShowEnd);
            string nodeType = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
            // A node lacking start, end or type cannot be placed by range and is appended at the
            // top level of the structure tree.
            if (start == null)
            {
                _rootStructsNode.AppendChild(xmlNode);
                RegisterStructNode(xmlNode);
                return xmlNode;
            }

            // Convert.ToInt32 throws on non-numeric start or end text.
            int startV = System.Convert.ToInt32(start);

            if (end == null)
            {
                _rootStructsNode.AppendChild(xmlNode);
                RegisterStructNode(xmlNode);
                return xmlNode;
            }

            int endV = System.Convert.ToInt32(end);

            if (nodeType == null)
            {
                _rootStructsNode.AppendChild(xmlNode);
                RegisterStructNode(xmlNode);
                return xmlNode;
            }

            //a shape that wraps text goes in a text frame 
            if (range != null && range.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory)
                xmlNode.SetXMLAttributeValue(enMetaTags.PrintOrder, "-1");


            //the narrowest node that contains the start and end of the given node
            XmlNode parentToPut = FindParentInStructIndex(startV, endV, nodeType);

            // Starts from the narrowest live container of the same story, then refines the choice
            // below.
            if (parentToPut != null)
            {
                //the structure node is in a cell: widen the vertical extents of both to each other
                if (parentToPut.Name == "TH" || parentToPut.Name == "TD")
                {
                    // For a node inside a cell, the vertical values are exchanged where they
                    // differ. Parent VTop 100 and node VTop 90 become node 100 and parent 90; the
                    // bottoms swap the same way when the node reaches lower. A value that does not
                    // parse counts as 0.
                    float parentTop;
                    float.TryParse(parentToPut.GetXMLAttributeValue(enMetaTags.VTop), out parentTop);
                    float parentBottom;
                    float.TryParse(parentToPut.GetXMLAttributeValue(enMetaTags.VBottom), out parentBottom);
                    float nodeVtop;
                    float.TryParse(xmlNode.GetXMLAttributeValue(enMetaTags.VTop), out nodeVtop);
                    float nodeVbottom;
                    float.TryParse(xmlNode.GetXMLAttributeValue(enMetaTags.VBottom), out nodeVbottom);

                    if (parentTop > nodeVtop)
                    {
                        xmlNode.SetXMLAttributeValue(enMetaTags.VTop, parentTop);
                        parentToPut.SetXMLAttributeValue(enMetaTags.VTop, nodeVtop);
                    }
                    if (parentBottom < nodeVbottom)
                    {
                        xmlNode.SetXMLAttributeValue(enMetaTags.VBottom, parentBottom);
                        parentToPut.SetXMLAttributeValue(enMetaTags.VBottom, nodeVbottom);
                    }
                }

                // Descends until no child contains [start,end]. Each pass first narrows a Table to
                // its tightest cell, then moves to the narrowest containing child, or to one that
                // starts exactly at start.
                bool foundParent = false;
                while (!foundParent)
                {
                    if (UseTableCellParentLookup && parentToPut.Name == "Table")
                    {
                        XmlNode cell = FindTightestContainingCell(parentToPut, startV, endV);
                        if (cell != null) parentToPut = cell;
                    }
                    foundParent = true;
                    int smallestLength = int.MaxValue;

                    //descend into the narrowest child containing the node
                    foreach (XmlNode childNode in parentToPut.ChildNodes)
                    {
                        var childStart = childNode.GetXMLAttributeValue(enMetaTags.ShowStart);
                        if (childStart == null) continue;

                        var childEnd = childNode.GetXMLAttributeValue(enMetaTags.ShowEnd);
                        if (childEnd == null) continue;

                        int childStartV = Convert.ToInt32(childStart);
                        int childEndV = Convert.ToInt32(childEnd);
                        if (childStartV <= startV && childEndV >= endV)
                        {
                            int length = childEndV - childStartV;
                            // A child starting exactly at start is taken even when it is wider
                            // than the current pick.
                            if (length < smallestLength || childStartV == startV)
                            {
                                smallestLength = length;
                                parentToPut = childNode;
                            }
                            // Any containing child means another pass, starting from the new
                            // parent.
                            foundParent = false;
                        }
                    }
                }

                // A table still selected after the descent is not used as a parent, so the node
                // goes through the gap-filling branch.
                if (parentToPut.Name == "Table")
                    parentToPut = null;
            }

            // An LI with exactly two children hands over to its second child, which is stretched
            // to end where the item ends.
            if (parentToPut != null && parentToPut.Name == "LI" && parentToPut.ChildNodes.Count == 2)
            {
                var listEnd = parentToPut.GetXMLAttributeValue(enMetaTags.ShowEnd);
                parentToPut = parentToPut.ChildNodes[1];
                parentToPut.SetXMLAttributeValue(enMetaTags.ShowEnd, listEnd);
            }

            var nodeZoneType = xmlNode.GetXMLAttributeValue(enMetaTags.ZoneType);
            var xmlNodeName = xmlNode.Name;
            // A P parent is used only when the node has a ZoneType not starting with H, or the
            // node is a Reference. Any other parent is used whenever one is found.
            bool putInParent = parentToPut != null
                && (parentToPut.Name != "P"
                    || (nodeZoneType != null && !nodeZoneType.StartsWith("H"))
                    || currentStrcturNode.Name == "Reference");

            if (putInParent)
            {
                // When the parent has the same name and the same start and end, the node counts as
                // already present. Nothing is inserted, and the existing node becomes current and
                // is returned.
                if (!parentToPut.Name.Equals(xmlNodeName) || !parentToPut.GetXMLAttributeValue(enMetaTags.ShowStart).Equals(startV.ToString())
                        || !parentToPut.GetXMLAttributeValue(enMetaTags.ShowEnd).Equals(endV.ToString()))
                {
                    var parentToPutNodeZoneType = parentToPut.GetXMLAttributeValue(enMetaTags.ZoneType);
                    // Inline flags: a Reference inside a Reference-zone parent marks the parent. A
                    // Table_x0020_Grid, P or P-zone node inside a P, or a Link-zone Normal node
                    // inside a P, marks the node itself.
                    if (parentToPutNodeZoneType == "Reference" && currentStrcturNode.Name == "Reference")
                        parentToPut.SetXMLAttributeValue(enMetaTags.Inline, "yes");
                    else if ((xmlNodeName == "Table_x0020_Grid" || xmlNodeName == "P" || nodeZoneType == "P") && parentToPut.Name == "P")
                        xmlNode.SetXMLAttributeValue(enMetaTags.Inline, "yes");
                    else if (nodeZoneType == "Link" && xmlNodeName == "Normal" && parentToPut.Name == "P")
                        xmlNode.SetXMLAttributeValue(enMetaTags.Inline, "yes");

                    // Children stay in reading order: the node goes before the first child that starts
                    // after it (a nested list made before its item's own paragraph, for one).
                    XmlNode nextChild = parentToPut.ChildNodes.Cast<XmlNode>().FirstOrDefault(c =>
                        int.TryParse(c.GetXMLAttributeValue(enMetaTags.ShowStart), out int childStartAt) && childStartAt > startV);
                    // When no child starts after the node, InsertBefore with null appends it as
                    // the last child.
                    parentToPut.InsertBefore(xmlNode, nextChild);
                    RegisterStructNode(xmlNode);
                }
                else
                {
                    //the same node is already in the tree: it becomes the current structure node
                    currentStrcturNode = xmlNode = parentToPut;
                }
            }
            else //fill the gap between the nodes of the tree
            {
                // With no usable parent, the node goes in front of the first structure node
                // starting at or after its end, widened to the outermost such ancestor.
                XmlNode firstNodeToChange = FindFirstStructNodeStartingAt(endV, nodeType);

                XmlNode overlappingNode = null;
                // When that node is a table row, a first row is replaced by its table. For a later
                // row, the node is instead placed after the last leaf of the previous row.
                if (firstNodeToChange != null && firstNodeToChange.Name == "TR")
                {
                    if (firstNodeToChange.PreviousSibling == null)
                        firstNodeToChange = firstNodeToChange.ParentNode;
                    else
                    {
                        //the last leaf of the previous row
                        XmlNodeList childNodes = firstNodeToChange.PreviousSibling.SelectNodes(".//node()[not(node())]");
                        // Leaves are nodes with no children, text nodes included; the node is
                        // inserted after the last one, inside that leaf's parent.
                        overlappingNode = childNodes[childNodes.Count - 1];
                        firstNodeToChange = null;
                    }
                }

                // currentStrcturNode is still the node being added here, so this tests the node's
                // own name.
                bool isReference = currentStrcturNode.Name == "Reference" || nodeZoneType == "Reference";
                string rangeText = range != null ? range.Text : null;

                // Before inserting, the node may be merged into the sibling just before the
                // insertion point when MergeTags finds them on one line. Without a range, no merge
                // is tried.
                if (!isReference && firstNodeToChange != null)
                {
                    XmlNode beforeSibling = firstNodeToChange.PreviousSibling;
                    if (beforeSibling != null)
                    {
                        XMLWordObject currentObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(currentStrcturNode.OuterXml);
                        XMLWordObject previousObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(beforeSibling.OuterXml);
                        if (range == null || !MergeTags(xmlNode, beforeSibling, rangeText, currentObject, previousObject))
                        {
                            firstNodeToChange.ParentNode.InsertBefore(xmlNode, firstNodeToChange);
                            RegisterStructNode(xmlNode);
                        }
                    }
                    else
                    {
                        firstNodeToChange.ParentNode.InsertBefore(xmlNode, firstNodeToChange);
                        RegisterStructNode(xmlNode);
                    }
                }
                else if (!isReference && overlappingNode != null)
                {
                    // Same merge attempt, made against the node following the leaf.
                    XmlNode afterSibling = overlappingNode.NextSibling;
                    if (afterSibling != null)
                    {
                        XMLWordObject currentObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(currentStrcturNode.OuterXml);
                        XMLWordObject nextObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(afterSibling.OuterXml);
                        if (range == null || !MergeTags(xmlNode, afterSibling, rangeText, currentObject, nextObject))
                        {
                            overlappingNode.ParentNode.InsertAfter(xmlNode, overlappingNode);
                            RegisterStructNode(xmlNode);
                        }
                    }
                    else
                    {
                        overlappingNode.ParentNode.InsertAfter(xmlNode, overlappingNode);
                        RegisterStructNode(xmlNode);
                    }
                }
                else if (isReference)
                {
                    // References are collected into the last top-level node. A new P paragraph is
                    // started when no top-level node exists or the reference is not on its line.
                    XMLWordObject currentObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(currentStrcturNode.OuterXml);
                    XmlNode lastChild = _rootStructsNode.LastChild;
                    XMLWordObject lastObject = lastChild != null ? GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(lastChild.OuterXml) : null;

                    //a reference not on the same line as the last node gets a paragraph of its own
                    if (lastChild == null || lastObject == null || !currentObject.AreOnSameLine(lastObject))
                    {
                        // The generated paragraph takes page, story, layer and alignment from the
                        // chain and the Word range, and its start and end from the range or the
                        // node. It is appended at the top level and registered.
                        string paragraphTag = "P";
                        XmlNode paragraph = _tagsDoc.CreateNode(XmlNodeType.Element, paragraphTag, "");
                        paragraph.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
                        paragraph.SetXMLAttributeValue(enMetaTags.ZoneType, paragraphTag);
                        paragraph.SetXMLAttributeValue(enMetaTags.PageNumber, PageNumber.ToString());
                        paragraph.SetXMLAttributeValue(enMetaTags.Type, StoryID);
                        paragraph.SetXMLAttributeValue(enMetaTags.Layer, Layer.ToString());
                        paragraph.SetXMLAttributeValue(enMetaTags.Display, "text");
                        paragraph.SetXMLAttributeValue(enMetaTags.ShowStart, range != null ? range.Start : startV);
                        paragraph.SetXMLAttributeValue(enMetaTags.ShowEnd, range != null ? range.End : endV);
                        if (range != null)
                            paragraph.SetXMLAttributeValue(enMetaTags.Alignment, range.ParagraphFormat.Alignment.ToString());
                        lastChild = paragraph;
                        _rootStructsNode.AppendChild(lastChild);
                        RegisterStructNode(lastChild);
                    }

                    // The reference goes inside. The container's right edge becomes the
                    // reference's right, and a bookmark attribute on the container, if present,
                    // grows by the range text.
                    lastChild.AppendChild(xmlNode);
                    RegisterStructNode(xmlNode);
                    lastChild.SetXMLAttributeValue(enMetaTags.HBottom, currentObject.Right);
                    XmlAttribute bookmarkAttribute = lastChild.Attributes["bookmark"];
                    if (bookmarkAttribute != null)
                        bookmarkAttribute.Value += XMLNodeModifier.RemoveInvalidXmlChars(rangeText);
                }
                else if (_rootStructsNode.LastChild?.Name == currentStrcturNode.Name)
                {
                    // When the node has the same element name as the last top-level node, it is
                    // merged into that node if on one line, and appended otherwise.
                    XMLWordObject currentObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(currentStrcturNode.OuterXml);
                    XmlNode lastChild = _rootStructsNode.LastChild;
                    XMLWordObject lastObject = GarsaNex.PAW.Converters.Word.CommonClasses.XMLObjectWordMapper.MapFromXml(lastChild.OuterXml);

                    if (range == null || !MergeTags(xmlNode, lastChild, rangeText, currentObject, lastObject))
                    {
                        _rootStructsNode.AppendChild(xmlNode);
                        RegisterStructNode(xmlNode);
                    }
                }
                else
                {
                    // Everything else is appended at the top level.
                    _rootStructsNode.AppendChild(xmlNode);
                    RegisterStructNode(xmlNode);
                }
            }

            // Returns the placed node, or the existing tree node it matched.
            return xmlNode;
        }
        #region Merge Tags

        /// <summary>
        /// Merges the tag into <paramref name="superNode"/> when both are on the same line, or
        /// are adjacent headings of the same kind.
        /// </summary>
        /// <param name="xmlNode">The tag to merge; it should have the start and end</param>
        /// <param name="superNode">The node the tag may be merged into</param>
        /// <param name="text">Text of the tag's range</param>
        /// <param name="currentObject">The current structure node's object</param>
        /// <param name="previousObject">The super node's object</param>
        /// <returns>True when the tag was merged</returns>
        private static bool MergeTags(XmlNode xmlNode, XmlNode superNode, string text, XMLWordObject currentObject, XMLWordObject previousObject)
        {
            // superNode is the sibling or container the tag may join; the tag's start is compared
            // with superNode's end.
            var eStart = xmlNode.GetXMLAttributeValue(enMetaTags.ShowStart);
            var eEnd = superNode.GetXMLAttributeValue(enMetaTags.ShowEnd);

            int nodeStart = 0, lastChildEnd = 0;
            int.TryParse(eStart, out nodeStart);
            int.TryParse(eEnd, out lastChildEnd);

            // Merges when the two objects are on the same line, or when both carry the same PdfTag
            // starting with H and the tag starts within 3 of the super node's end. A super end of
            // 200 with tag start 202 merges; start 203 does not.
            if (currentObject.AreOnSameLine(previousObject)
                || currentObject.PdfTag.StartsWith("H") && currentObject.PdfTag == previousObject.PdfTag && nodeStart < lastChildEnd + 3)
            {
                xmlNode.SetXMLAttributeValue(enMetaTags.Inline, "yes");
                superNode.AppendChild(xmlNode);
                RegisterStructNode(xmlNode);
                // Only the heading case stretches the super node's ShowEnd to the tag's end;
                // same-line merges keep it.
                if (currentObject.PdfTag.StartsWith("H") && currentObject.PdfTag == previousObject.PdfTag && nodeStart < lastChildEnd + 3)
                    superNode.SetXMLAttributeValue(enMetaTags.ShowEnd, xmlNode.GetXMLAttributeValue(enMetaTags.ShowEnd));

                // The super node's right edge becomes the tag's right, and a bookmark attribute on
                // it collects the tag's text.
                superNode.SetXMLAttributeValue(enMetaTags.HBottom, currentObject.Right);
                XmlAttribute bookmarkAttribute = superNode.Attributes["bookmark"];
                if (bookmarkAttribute != null)
                    bookmarkAttribute.Value += XMLNodeModifier.RemoveInvalidXmlChars(text);
                return true;
            }
            return false;
        }
        #endregion Merge Tags

        private XmlNode GetStructParent(int start, int end, string storyType)
        {
            // Plain alias of FindParentInStructIndex.
            return FindParentInStructIndex(start, end, storyType);
        }


        /// <summary>
        /// A Link node for the HyperLinks list: page, the link's box on it, its shown range (start/end),
        /// display text, and its address (TargetURL) or, for a link inside the document, the bookmark
        /// it goes to (BookmarkName). The box is the link range's box in this tagger's rectangle.
        /// </summary>
        protected XmlNode CreateHyperlinkNode(Microsoft.Office.Interop.Word.Hyperlink hyperlink, int pageNo)
        {
            // A failed box lookup is logged, and the node is built without coordinates.
            BoundingBox box = null;
            try { box = GetRangeBoundingBox(hyperlink.Range); }
            catch (Exception ex) { ErrorLogger.LogException(ex); }
            return CreateHyperlinkNode(hyperlink, box, pageNo);
        }

        /// <summary>A Link node for the HyperLinks list with the given box (see the two-argument form).</summary>
        protected XmlNode CreateHyperlinkNode(Microsoft.Office.Interop.Word.Hyperlink hyperlink, BoundingBox box, int pageNo)
        {
            // Each group of attributes is written in its own try, so a COM failure in one group
            // leaves the others set.
            XmlNode hl = _tagsDoc.CreateNode(XmlNodeType.Element, "Link", "");
            hl.SetXMLAttributeValue(enMetaTags.PAGE_NUMBER, pageNo.ToString());
            if (box != null)
            {
                hl.SetXMLAttributeValue(enMetaTags.Left, box.Left.ToString());
                hl.SetXMLAttributeValue(enMetaTags.Top, box.Top.ToString());
                hl.SetXMLAttributeValue(enMetaTags.Right, box.Right.ToString());
                hl.SetXMLAttributeValue(enMetaTags.Bottom, box.Bottom.ToString());
            }
            try
            {
                Range range = hyperlink.Range;
                hl.SetXMLAttributeValue(enMetaTags.ShowStart, range.Start.ToString());
                hl.SetXMLAttributeValue(enMetaTags.ShowEnd, range.End.ToString());
                // Display text falls back to the range text, then to the empty string.
                hl.SetXMLAttributeValue(enMetaTags.Text, XMLUtilities.Encode(hyperlink.TextToDisplay ?? range.Text ?? ""));
            }
            catch (Exception ex) { ErrorLogger.LogException(ex); }
            // An external link gets TargetURL: the address, plus "#" and the sub-address when
            // present. A link with only a sub-address gets BookmarkName instead, and a link with
            // neither gets no target.
            try
            {
                // A link inside the document has no address, only a sub-address (a bookmark name).
                if (!string.IsNullOrWhiteSpace(hyperlink.Address))
                    hl.SetXMLAttributeValue(enMetaTags.TargetURL, XMLUtilities.Encode(hyperlink.Address +
                        (string.IsNullOrWhiteSpace(hyperlink.SubAddress) ? "" : "#" + hyperlink.SubAddress)));
                else if (!string.IsNullOrWhiteSpace(hyperlink.SubAddress))
                    hl.SetXMLAttributeValue(enMetaTags.BookmarkName, XMLUtilities.Encode(hyperlink.SubAddress));
            }
            catch (Exception ex) { ErrorLogger.LogException(ex); }
            return hl;
        }

        protected BoundingBox GetRangeBoundingBox(Range range)
        {
            // A shape rectangle yields its whole box from its left, top, width and height. Other
            // rectangles measure the range's lines, with the line cache allowed.
            Microsoft.Office.Interop.Word.Rectangle rect = this.Rectangle;
            if (rect.RectangleType == Microsoft.Office.Interop.Word.WdRectangleType.wdShapeRectangle)
                return new BoundingBox(rect.Left, rect.Top, rect.Width, rect.Height, true);

            return GetRangeBoundigBoxFromRectangle(range, rect, true);
        }


        protected BoundingBox GetRangeBoundigBoxFromRectangle(Microsoft.Office.Interop.Word.Range range, Microsoft.Office.Interop.Word.Rectangle rect)
        {
            return GetRangeBoundigBoxFromRectangle(range, rect, false);
        }

        private BoundingBox GetRangeBoundigBoxFromRectangle(Microsoft.Office.Interop.Word.Range range, Microsoft.Office.Interop.Word.Rectangle rect, bool allowLineCache)
        {
            // Starts inverted (left and top at MaxValue, right and bottom at MinValue), so the
            // first Union or Min/Max sets real values. A result that is still inverted means
            // nothing of the range was found.
            var boundingBox = new BoundingBox(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);

            if (rect == null)
                return boundingBox;


            //get the bounding box of the words
            Lines lines = rect.Lines;
            int count = lines.Count;
            // A rectangle without lines contributes its full box when its range overlaps the
            // requested one, using half-open tests, so [10,20) and [20,30) do not overlap. If
            // anything in this step throws, the full rectangle box is used.
            if (count == 0) //coordinates come from the rectangle and not the lines 
            {
                try
                {
                    Microsoft.Office.Interop.Word.Range _range = rect.Range;
                    try
                    {
                        int _start = _range.Start;
                        int _end = _range.End;
                        if (_start < range.End && range.Start < _end)
                        {
                            float left = rect.Left;
                            float top = rect.Top;
                            boundingBox.Left = Math.Min(boundingBox.Left, left);
                            boundingBox.Top = Math.Min(boundingBox.Top, top);
                            boundingBox.Right = Math.Max(boundingBox.Right, left + rect.Width);
                            boundingBox.Bottom = Math.Max(boundingBox.Bottom, top + rect.Height);
                        }
                    }
                    finally
                    {
                        ComCleanup.ReleaseComObject(_range);
                    }
                }
                catch
                {
                    //use the whole rectangle when its range cannot be read
                    float left = rect.Left;
                    float top = rect.Top;
                    boundingBox.Left = left;
                    boundingBox.Top = top;
                    boundingBox.Right = left + rect.Width;
                    boundingBox.Bottom = top + rect.Height;
                }
                return boundingBox;
            }

            // The cache serves only rectangles with more than one line; single-line rectangles and
            // cache failures take the plain walk at the end.
            if (allowLineCache && UseLineRangeCache && count > 1)
            {
                LineRangeCache _cachedStore = GetOrBuildLineCache(rect, lines, count);
                if (_cachedStore != null)
                {
                    int spanStart = range.Start;
                    int spanEnd = range.End;
                    for (int i = 1; i <= count; i++)
                    {
                        // Kind 0 marks a line whose range could not be read; such lines are always
                        // measured.
                        byte kind = _cachedStore.Kind[i];
                        if (kind != 0) //known line outside the requested range
                        {
                            int lineStart = _cachedStore.Start[i];
                            int lineEnd = _cachedStore.End[i];
                            // Lines that do not overlap the span are skipped, such as line [40,60)
                            // for span [70,80). A table row whose cached range is empty is still
                            // measured.
                            if (!(lineStart < spanEnd && spanStart < lineEnd) && (kind == 1 || lineEnd > lineStart)) continue;
                        }
                        // Table rows use the per-line cell cache; other lines are measured
                        // directly.
                        if (kind == 2 && UseCellRangeCache)
                            boundingBox.Union(GetTableRowBoxCached(range, lines[i], _cachedStore, i, spanStart, spanEnd));
                        else
                            boundingBox.Union(GetRangeBoundigBoxFromLine(range, lines[i]));
                    }
                    return boundingBox;
                }
            }

            // Uncached path: every line is measured.
            for (int idx = 1; idx <= count; idx++)
                boundingBox.Union(GetRangeBoundigBoxFromLine(range, lines[idx]));
            return boundingBox;
        }

        /// <summary>
        /// Bounding box of a table row line, with the cell ranges cached per line.
        /// </summary>
        private BoundingBox GetTableRowBoxCached(Microsoft.Office.Interop.Word.Range range,
            Microsoft.Office.Interop.Word.Line line, LineRangeCache c, int lineIndex,
            int spanStart, int spanEnd)
        {
            // Measures the row's rectangles one by one, skipping cells whose cached range misses
            // the span. Both loops run from 1 to count - 1, matching GetRangeBoundigBoxFromLine.
            BoundingBox boundingBox = new BoundingBox(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            Microsoft.Office.Interop.Word.Rectangles rectLines = line.Rectangles;
            int count = rectLines.Count;
            CellRangeCache cc = c.Cells[lineIndex];
            // A line's cell cache is rebuilt when absent or when the row's rectangle count has
            // changed.
            if (cc == null || cc.Count != count)
            {
                cc = new CellRangeCache
                {
                    Count = count,
                    Start = new int[count + 1],
                    End = new int[count + 1],
                    Kind = new byte[count + 1]
                };
                for (int i = 1; i < count; i++)
                {
                    try
                    {
                        Microsoft.Office.Interop.Word.Rectangle r = rectLines[i];
                        Microsoft.Office.Interop.Word.Range rr = r.Range;
                        try
                        {
                            cc.Start[i] = rr.Start;
                            cc.End[i] = rr.End;
                        }
                        finally
                        {
                            ComCleanup.ReleaseComObject(rr);
                        }
                        cc.Kind[i] = 1;
                    }
                    catch { cc.Kind[i] = 0; }
                }
                c.Cells[lineIndex] = cc;
            }
            for (int i = 1; i < count; i++)
            {
                if (cc.Kind[i] == 1)
                {
                    int cs = cc.Start[i];
                    int ce = cc.End[i];
                    // Only cells with a readable, non-empty cached range that misses the span are
                    // skipped.
                    if (ce > cs && !(cs < spanEnd && spanStart < ce)) continue;
                }
                // The two-argument overload disables the line cache, so measuring a cell does not
                // replace _lineCache, which holds the enclosing rectangle's lines.
                boundingBox.Union(GetRangeBoundigBoxFromRectangle(range, rectLines[i]));
            }
            return boundingBox;
        }

        /// <summary>
        /// Returns the cached line Start/End of a rectangle, keyed by Rectangle identity, extent and line count.
        /// </summary>
        private static LineRangeCache GetOrBuildLineCache(
            Microsoft.Office.Interop.Word.Rectangle rect,
            Microsoft.Office.Interop.Word.Lines rectLines,
            int linesCount)
        {
            // Reads the rectangle's range and returns the cached entry when the same wrapper
            // object, range and line count match. Otherwise it reads every line's range and type
            // and stores a fresh entry. A failure in the outer steps returns null, and the caller
            // then measures without the cache.
            try
            {
                int start, end;
                Microsoft.Office.Interop.Word.Range rr = rect.Range;
                try
                {
                    start = rr.Start;
                    end = rr.End;
                }
                finally
                {
                    ComCleanup.ReleaseComObject(rr);
                }
                LineRangeCache cached = _lineCache;
                // The WeakReference target is null once the wrapper has been collected, which
                // forces a rebuild.
                if (cached != null
                    && cached.Count == linesCount
                    && cached.RectStart == start
                    && cached.RectEnd == end
                    && ReferenceEquals(cached.Rect.Target, rect))
                {
                    return cached;
                }
                // Arrays are sized count + 1 and used from index 1, matching Word's 1-based Lines
                // collection.
                var fresh = new LineRangeCache
                {
                    Rect = new WeakReference(rect),
                    Count = linesCount,
                    RectStart = start,
                    RectEnd = end,
                    Start = new int[linesCount + 1],
                    End = new int[linesCount + 1],
                    Kind = new byte[linesCount + 1],
                    Cells = new CellRangeCache[linesCount + 1]
                };
                for (int i = 1; i <= linesCount; i++)
                {
                    try
                    {
                        Microsoft.Office.Interop.Word.Line line = rectLines[i];
                        Microsoft.Office.Interop.Word.WdLineType lt = line.LineType;
                        Microsoft.Office.Interop.Word.Range lr = line.Range;
                        try
                        {
                            fresh.Start[i] = lr.Start;
                            fresh.End[i] = lr.End;
                        }
                        finally
                        {
                            ComCleanup.ReleaseComObject(lr);
                        }
                        // Kind 2 marks a table row and 1 any other readable line; a line whose
                        // range or type throws keeps 0.
                        fresh.Kind[i] = lt == Microsoft.Office.Interop.Word.WdLineType.wdTableRow ? (byte)2 : (byte)1;
                    }
                    catch
                    {
                        fresh.Kind[i] = 0;
                    }
                }
                // Replaces the single slot, dropping the previous rectangle's data along with its
                // cell caches.
                _lineCache = fresh;
                return fresh;
            }
            catch
            {
                return null;
            }
        }

        private BoundingBox GetRangeBoundigBoxFromLine(Microsoft.Office.Interop.Word.Range range, Microsoft.Office.Interop.Word.Line line)
        {
            // Box of the part of one line that the range covers; a line outside the range gives
            // the inverted empty box.
            var boundingBox = new BoundingBox(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
            // Store these as local variables so the COM call is made once
            int rangeStart = range.Start;
            int rangeEnd = range.End;
            switch (line.LineType)
            {
                case Microsoft.Office.Interop.Word.WdLineType.wdTableRow:
                    // Skip rows that provably cannot overlap the requested span; a row whose
                    // range cannot be read falls back to the walk below.
                    if (UseRowOverlapPrefilter)
                    {
                        try
                        {
                            Microsoft.Office.Interop.Word.Range _range = line.Range;
                            try
                            {
                                int _start = _range.Start;
                                int _end = _range.End;
                                // A readable, non-empty row range that ends at or before the
                                // span's start, or starts at or after its end, is skipped. An
                                // unreadable one falls through to the cell walk.
                                if (_end > _start && (_start >= rangeEnd || !(rangeStart < _end)))
                                    return boundingBox;
                            }
                            finally
                            {
                                ComCleanup.ReleaseComObject(_range);
                            }
                        }
                        catch { }
                    }
                    // Rectangles 1 to count - 1 are measured through the rectangle overload, which
                    // disables the line cache.
                    Microsoft.Office.Interop.Word.Rectangles rectLines = line.Rectangles;
                    int count = rectLines.Count;
                    for (int i = 1; i < count; i++)
                        boundingBox.Union(GetRangeBoundigBoxFromRectangle(range, rectLines[i]));
                    break;
                default:
                    try
                    {
                        Microsoft.Office.Interop.Word.Range _range = line.Range;
                        try
                        {
                            int _start = _range.Start;
                            int _end = _range.End;
                            // Overlap is half-open: a line [100,150) and a range starting at 150
                            // do not overlap.
                            if (_start < rangeEnd && rangeStart < _end)
                            {
                                float left = line.Left;
                                float width = line.Width;
                                float lineL = left;
                                float lineR = left + width;

                                // When the range starts inside the line, the left edge is the
                                // horizontal page position of the range's first character.
                                if (rangeStart > _start)
                                {
                                    Microsoft.Office.Interop.Word.Range _charStart = range.Characters[1];
                                    try
                                    {
                                        lineL = (float)_charStart.Information[
                                            Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage];
                                    }
                                    finally
                                    {
                                        ComCleanup.ReleaseComObject(_charStart);
                                    }
                                }
                                if (rangeEnd < _end)
                                {
                                    Microsoft.Office.Interop.Word.Characters chars = _range.Characters;
                                    try
                                    {
                                        int charCount = chars.Count;
                                        // When the range ends inside the line, the right edge is
                                        // the position of the character just past the range. For
                                        // line start 100 and range end 130, that is character 31
                                        // of the line, the one at 130. The index is clamped to the
                                        // line's character count.
                                        int offsetInLine = rangeEnd - _start + 1;
                                        offsetInLine = offsetInLine <= charCount ? offsetInLine : charCount;
                                        Microsoft.Office.Interop.Word.Range _charEnd = chars[offsetInLine];
                                        try
                                        {
                                            lineR = (float)_charEnd.Information[
                                                Microsoft.Office.Interop.Word.WdInformation.wdHorizontalPositionRelativeToPage];
                                        }
                                        finally
                                        {
                                            ComCleanup.ReleaseComObject(_charEnd);
                                        }
                                    }
                                    finally
                                    {
                                        ComCleanup.ReleaseComObject(chars);
                                    }
                                }
                                float lineTop = line.Top;
                                // The bottom is the top plus the line height.
                                float lineBottom = line.Height;
                                boundingBox.Left = Math.Min(boundingBox.Left, lineL);
                                boundingBox.Top = Math.Min(boundingBox.Top, lineTop);
                                boundingBox.Right = Math.Max(boundingBox.Right, lineR);
                                boundingBox.Bottom = Math.Max(boundingBox.Bottom, lineTop + lineBottom);
                            }
                        }
                        finally
                        {
                            ComCleanup.ReleaseComObject(_range);
                        }
                    }
                    catch
                    {
                        // If any read above throws, the whole line's box is used, whether or not
                        // the line overlaps the range.
                        float left = line.Left;
                        float top = line.Top;
                        boundingBox.Left = left;
                        boundingBox.Top = top;
                        boundingBox.Right = left + line.Width;
                        boundingBox.Bottom = top + line.Height;
                    }
                    break;
            }

            return boundingBox;
        }

        /// <summary>
        /// Line ranges of one rectangle. Rect is held weakly so the cache does not keep the COM
        /// wrapper alive. RectStart, RectEnd and Count form part of the cache key. Start, End, Kind
        /// and Cells are indexed from 1 by line number.
        /// </summary>
        private sealed class LineRangeCache
        {
            public WeakReference Rect;
            public int Count;
            public int RectStart;
            public int RectEnd;
            public int[] Start;
            public int[] End;
            public byte[] Kind;
            public CellRangeCache[] Cells;
        }

        /// <summary>
        /// Cell ranges of one table-row line, indexed from 1; Kind 1 means the range was read, 0
        /// that it could not be.
        /// </summary>
        private sealed class CellRangeCache
        {
            public int Count;
            public int[] Start;
            public int[] End;
            public byte[] Kind;
        }
    }
}

/*
 * Reorders and reshapes an XML tag document built from a Word document, so that structure elements
 * and the data elements they own end up in reading order. The PAW root of that document holds
 * Structure, Data, Bookmarks and MetaData sections. The TGSorter constructor stores the document
 * and the four section roots in static fields shared by every instance. PerformFinalProcessing
 * then cleans up the Structure tree, flags repeated table-header spans and copies page numbers
 * onto endnote bookmarks, in that order. Data elements name their owning structure element through
 * a ParentID attribute, so each structure move or removal repoints those ParentIDs.
 * ProcessDataNodes is a separate pass that reorders Data children by story, page and position and
 * stamps an Order on each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word
{
    internal class TGSorter
    {
        /// <summary>
        /// Static, so constructing a second TGSorter replaces the document for every instance, and
        /// the root fields below are reset from it.
        /// </summary>
        protected static XmlDocManager _tagsDoc;
        /// <summary>
        /// Null when the document has no /PAW/Data element. The passes below select from this node
        /// directly, so a Data section is expected.
        /// </summary>
        protected static XmlNode _rootDataNode = null;
        /// <summary>
        /// Root of the Structure tree. Several queries issued from it begin with "//" or "/PAW/",
        /// so they search the whole document rather than only this subtree.
        /// </summary>
        protected static XmlNode _rootStructsNode = null;
        /// <summary>
        /// May be null; ProcessBookmarksNodes returns early in that case.
        /// </summary>
        protected static XmlNode _rootBookmarksNode = null;
        /// <summary>
        /// Read by GetPageParamaters for page width, height and colour.
        /// </summary>
        protected static XmlNode _rootMetaNode = null;

        /// <summary>
        /// Maps an int page number to the int bottom of a header data element with one fixed xPath
        /// value on that page. Filled by EstablishHeaderAndFooterBoundaries; a later header on the
        /// same page overwrites an earlier one.
        /// </summary>
        Hashtable _headerBottoms = new Hashtable();
        /// <summary>
        /// Maps an int page number to the int top of a Footer data element on that page. Filled by
        /// EstablishHeaderAndFooterBoundaries; the last footer seen for a page wins.
        /// </summary>
        Hashtable _footerTops = new Hashtable();

        // Indexing mode. When true, GetParentFromParentID consults a hash index on the Structure tree instead of
        // running an XPath per call. The index keeps itself in sync via XmlDocument events while the sorter mutates
        // the tree.
        private static readonly bool UseSorterIdIndex = true;

        /// <summary>
        /// Hash index from element "ID" attribute value to the matching element(s) in the live document tree.
        /// Built on first use; subscribes to NodeInserted/NodeRemoved/NodeChanged so the table stays
        /// consistent while the tree is modified.
        /// </summary>
        private sealed class ElementIdIndex : IDisposable
        {
            /// <summary>
            /// The attribute indexed; the XPath fallback in GetParentFromParentID matches the same
            /// attribute name.
            /// </summary>
            private const string IdAttr = "ID";
            /// <summary>
            /// The whole document is indexed, not only Structure. This matches the "//" XPath
            /// fallback, which also searches from the document root.
            /// </summary>
            private readonly XmlDocument _doc;
            /// <summary>
            /// Each list holds every element that shares an ID, so duplicates can be detected. Null
            /// after Dispose.
            /// </summary>
            private Dictionary<string, List<XmlElement>> _map;
            /// <summary>
            /// Starts true so the first lookup does a full build. While dirty, the event handlers
            /// do nothing, because the next Rebuild rescans everything anyway. Any change that
            /// touches an ID attribute sets it again.
            /// </summary>
            private bool _dirty = true;

            /// <summary>
            /// The handlers stay attached until Dispose, so the owner must dispose the index when
            /// its pass ends, or the document keeps calling into it on every edit.
            /// </summary>
            public ElementIdIndex(XmlDocument doc)
            {
                _doc = doc;
                _doc.NodeInserted += OnNodeInserted;
                _doc.NodeRemoved += OnNodeRemoved;
                _doc.NodeChanged += OnNodeChanged;
            }

            /// <summary>
            /// Detaches the three handlers subscribed in the constructor and drops the map.
            /// </summary>
            public void Dispose()
            {
                _doc.NodeInserted -= OnNodeInserted;
                _doc.NodeRemoved -= OnNodeRemoved;
                _doc.NodeChanged -= OnNodeChanged;
                _map = null;
            }

            /// <summary>
            /// Returns an element only when exactly one element carries the ID. A missing ID, or
            /// one shared by two or more elements, gives null. The caller then falls back to XPath,
            /// which takes the first match in document order.
            /// </summary>
            public XmlNode GetUnique(string id)
            {
                // Lazy rebuild: the first call after construction, or after an ID attribute
                // changed, scans the whole document once.
                if (_dirty) Rebuild();
                if (_map.TryGetValue(id, out List<XmlElement> list) && list.Count == 1)
                    return list[0];
                return null;
            }

            /// <summary>
            /// Full rescan from the document element; a document without one leaves an empty map.
            /// Ordinal comparison matches the exact string equality the XPath fallback uses for ID
            /// values.
            /// </summary>
            private void Rebuild()
            {
                _map = new Dictionary<string, List<XmlElement>>(StringComparer.Ordinal);
                if (_doc.DocumentElement != null)
                    AddSubtree(_doc.DocumentElement);
                _dirty = false;
            }

            /// <summary>
            /// Iterative depth-first walk using an explicit stack, so very deep trees cannot
            /// overflow the call stack. A non-element root is ignored, because only elements carry
            /// the ID attribute.
            /// </summary>
            private void AddSubtree(XmlNode root)
            {
                if (root.NodeType != XmlNodeType.Element) return;
                var stack = new Stack<XmlNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    var n = stack.Pop();
                    if (!(n is XmlElement el)) continue;
                    var attr = el.Attributes[IdAttr];
                    if (attr != null)
                    {
                        if (!_map.TryGetValue(attr.Value, out List<XmlElement> list))
                        {
                            // The first element seen for an ID gets a list of capacity one, the
                            // usual case of a unique ID.
                            list = new List<XmlElement>(1);
                            _map[attr.Value] = list;
                        }
                        // The Contains check keeps an element from being listed twice if an insert
                        // event reports a subtree that is already indexed.
                        if (!list.Contains(el)) list.Add(el);
                    }
                    // Only element children are pushed; text, comments and other node kinds cannot
                    // hold attributes.
                    for (var c = el.FirstChild; c != null; c = c.NextSibling)
                        if (c.NodeType == XmlNodeType.Element)
                            stack.Push(c);
                }
            }

            /// <summary>
            /// Reverse of AddSubtree for a removed subtree. Each element with an ID leaves its
            /// list, and an emptied list is dropped, so later lookups miss instead of finding an
            /// empty list.
            /// </summary>
            private void RemoveSubtree(XmlNode root)
            {
                if (root.NodeType != XmlNodeType.Element) return;
                var stack = new Stack<XmlNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    if (!(stack.Pop() is XmlElement el)) continue;
                    var attr = el.Attributes[IdAttr];
                    if (attr != null && _map.TryGetValue(attr.Value, out List<XmlElement> list))
                    {
                        list.Remove(el);
                        if (list.Count == 0) _map.Remove(attr.Value);
                    }
                    for (var c = el.FirstChild; c != null; c = c.NextSibling)
                        if (c.NodeType == XmlNodeType.Element)
                            stack.Push(c);
                }
            }

            /// <summary>
            /// Walks up the parent chain to a document node. A subtree that is detached or built in
            /// memory has no document ancestor and yields false, and a node from another document
            /// also yields false.
            /// </summary>
            private bool IsInLiveTree(XmlNode n)
            {
                while (n != null)
                {
                    if (n.NodeType == XmlNodeType.Document) return n == _doc;
                    n = n.ParentNode;
                }
                return false;
            }

            /// <summary>
            /// True when the change involves an ID attribute: the attribute node itself, or a node
            /// whose old or new parent is such an attribute, such as its text content.
            /// </summary>
            private static bool TouchesIdAttribute(XmlNodeChangedEventArgs e)
            {
                if (e.Node is XmlAttribute a && a.Name == IdAttr) return true;
                if (e.NewParent is XmlAttribute b && b.Name == IdAttr) return true;
                if (e.OldParent is XmlAttribute c && c.Name == IdAttr) return true;
                return false;
            }

            /// <summary>
            /// Indexes an inserted element subtree only when it lands in the live document. An
            /// insertion involving an ID attribute marks the whole index dirty instead.
            /// </summary>
            private void OnNodeInserted(object sender, XmlNodeChangedEventArgs e)
            {
                if (_dirty) return;
                if (TouchesIdAttribute(e)) { _dirty = true; return; }
                // An element inserted under a detached parent stays out of the map. If that parent
                // is later inserted into the document, its own insert event adds the whole
                // subtree, children included.
                if (e.Node.NodeType == XmlNodeType.Element && IsInLiveTree(e.NewParent))
                    AddSubtree(e.Node);
            }

            /// <summary>
            /// Removal needs no live-tree check: elements that were never indexed are simply not
            /// found. Removing an element takes its whole subtree out of the map.
            /// </summary>
            private void OnNodeRemoved(object sender, XmlNodeChangedEventArgs e)
            {
                if (_dirty) return;
                if (TouchesIdAttribute(e)) { _dirty = true; return; }
                if (e.Node.NodeType == XmlNodeType.Element)
                    RemoveSubtree(e.Node);
            }

            /// <summary>
            /// Only ID attribute changes matter; other value changes leave the map untouched.
            /// </summary>
            private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
            {
                if (_dirty) return;
                if (TouchesIdAttribute(e)) _dirty = true;
            }
        }

        /// <summary>
        /// Parsed copy of an endnote span's start and end, so the bookmark loop can filter spans
        /// without re-reading attributes.
        /// </summary>
        private struct SpanInfo
        {
            public XmlNode Node;
            public float Start;
            public float End;
        }

        // Populated for the duration of MarkRepeatedHeaderSpansToBeIgnored. Null outside that method.
        private static ElementIdIndex _idIndex = null;

        /// <summary>
        /// Stores the document and caches the four section roots by absolute path. A missing
        /// section leaves its field null.
        /// </summary>
        public TGSorter(XmlDocManager tagsDoc)
        {
            _tagsDoc = tagsDoc;

            _rootStructsNode = _tagsDoc.SelectSingleNode("/PAW/Structure");
            _rootDataNode = _tagsDoc.SelectSingleNode("/PAW/Data");
            _rootMetaNode = _tagsDoc.SelectSingleNode("/PAW/MetaData");
            _rootBookmarksNode = _tagsDoc.SelectSingleNode("/PAW/Bookmarks");
        }
        /// <summary>
        /// Entry point for the final pass. The header pass runs on the tree left by
        /// ProcessStructureNodes, so its table checks see the restructured Structure. The bookmark
        /// pass reads Data spans and writes only bookmark page numbers.
        /// </summary>
        public void PerformFinalProcessing()
        {
            ProcessStructureNodes();
            MarkRepeatedHeaderSpansToBeIgnored();
            ProcessBookmarksNodes();
        }

        /// <summary>
        /// Gives each endnote bookmark the pageNo of the endnote-story span that covers it. A span
        /// covers a bookmark when span.start ≤ bookmark.start and span.end ≥ bookmark.end − 1,
        /// which allows one position of slack at the end. For example, a bookmark at 100–121 is
        /// covered by a span at 95–120. Several covering spans are narrowed by text; when none
        /// covers the bookmark, spans that contain only its start are used.
        /// </summary>
        protected void ProcessBookmarksNodes()
        {//match endnote bookmarks with endnote data and copy the page number of the matching endnote

            // Nothing to do without a Bookmarks section or with an empty one.
            if (_rootBookmarksNode == null || _rootBookmarksNode.ChildNodes.Count == 0)
                return;

            // Only direct bookmark children whose name attribute begins with "Endnote" take part.
            var
            endnoteBMs = _rootBookmarksNode.SelectNodes("bookmark[starts-with(@name,'Endnote')]");
            if (endnoteBMs == null || endnoteBMs.Count == 0) return;
            var endnoteList = new List<SpanInfo>();

            // Candidate spans are direct Data children in the endnote story. Those whose start or
            // end does not parse as a float are left out of the matching entirely.
            foreach (XmlNode spanEndnote in _rootDataNode.SelectNodes("Span[@type='wdEndnotesStory']"))
            {
                float start, end;
                if (!float.TryParse(spanEndnote.GetXMLAttributeValue(enMetaTags.Start), out start) ||
                    !float.TryParse(spanEndnote.GetXMLAttributeValue(enMetaTags.End), out end))
                    continue;

                endnoteList.Add(new SpanInfo { Node = spanEndnote, Start = start, End = end });
            }

            // Each bookmark is matched on its own; spans may serve several bookmarks.
            foreach (XmlNode endNoteBm in endnoteBMs)
            {
                float endNoteBMStart = 0, endNoteBMEnd = 0;
                // A bookmark whose start or end does not parse keeps whatever pageNo it had.
                if (!float.TryParse(endNoteBm.GetXMLAttributeValue(enMetaTags.Start), out endNoteBMStart) ||
                    !float.TryParse(endNoteBm.GetXMLAttributeValue(enMetaTags.End), out endNoteBMEnd))
                    continue;

                // Filters the cached spans with the one-position end slack described above.
                var matchingEndnoteSpans = endnoteList
                    .Where(s => s.Start <= endNoteBMStart && s.End >= (endNoteBMEnd - 1))
                    .Select(s => s.Node).ToList();

                // Exactly one covering span: its page number is copied to the bookmark.
                if (matchingEndnoteSpans.Count == 1)
                {
                    // exactly one match — copy its page number
                    var matchingEndnoteSpan = matchingEndnoteSpans[0];
                    var pageNo = matchingEndnoteSpan.GetXMLAttributeValue(enMetaTags.pageNo);
                    endNoteBm.SetXMLAttributeValue(enMetaTags.pageNo, pageNo);
                }
                else if (matchingEndnoteSpans.Count > 1)
                {
                    // found multiple, narrow down by comparing text
                    foreach (var matchingEndnoteSpan in matchingEndnoteSpans)
                    {
                        // Both texts pass through XMLUtilities.Decode and
                        // StringUtility.RemoveWhitespace and are compared after ToLower. The first
                        // covering span whose text equals the bookmark's supplies the page; if
                        // none matches, the bookmark gets no page number.
                        string span1Text = StringUtility.RemoveWhitespace(
                            XMLUtilities.Decode(endNoteBm.GetXMLAttributeValue(enMetaTags.Text)));
                        string span2Text = StringUtility.RemoveWhitespace(
                            XMLUtilities.Decode(matchingEndnoteSpan.GetXMLAttributeValue(enMetaTags.Text)));

                        if (span1Text.ToLower() == span2Text.ToLower())
                        {
                            var pageNo = matchingEndnoteSpan.GetXMLAttributeValue(enMetaTags.pageNo);
                            endNoteBm.SetXMLAttributeValue(enMetaTags.pageNo, pageNo);
                            break;
                        }
                    }
                }
                else
                {
                    // No span covers the bookmark even with the slack. Spans that contain the
                    // bookmark's start are tried instead, such as a span at 95–120 for a bookmark
                    // at 100–130.
                    var subsetMatches = endnoteList
                        .Where(s => s.Start <= endNoteBMStart && s.End >= endNoteBMStart)
                        .Select(s => s.Node).ToList();
                    if (subsetMatches.Count >= 1)
                    {
                        // Find the node whose range is the smallest containing the needed range
                        XmlNode closestMatch = null;
                        // Smallest-range search over those spans. A candidate is kept only when it
                        // also reaches the bookmark's end, and a smaller range replaces a larger
                        // one.
                        float closestRange = float.MaxValue;

                        foreach (var candidate in subsetMatches)
                        {
                            // float.Parse succeeds here, because these spans come from the cached
                            // list, whose start and end already parsed.
                            float candStart = float.Parse(candidate.GetXMLAttributeValue(enMetaTags.Start));
                            float candEnd = float.Parse(candidate.GetXMLAttributeValue(enMetaTags.End));
                            float candRange = candEnd - candStart;

                            if (candStart <= endNoteBMStart && candEnd >= endNoteBMEnd && candRange < closestRange)
                            {
                                closestMatch = candidate;
                                closestRange = candRange;
                            }
                        }

                        // If none strictly contained both start and end, fallback by start only
                        if (closestMatch == null && subsetMatches.Count > 0)
                            closestMatch = subsetMatches[0];

                        // When the range search keeps nothing, the first start-containing span in
                        // Data order supplies the page.
                        if (closestMatch != null)
                        {
                            string pageNo = closestMatch.GetXMLAttributeValue(enMetaTags.pageNo);
                            endNoteBm.SetXMLAttributeValue(enMetaTags.pageNo, pageNo);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Looks up a structure element by ID. While the header pass runs, the ID index answers
        /// directly. The index is skipped for null IDs and for IDs containing an apostrophe. A
        /// miss, or an ID held by several elements, falls through to XPath.
        /// </summary>
        protected XmlNode GetParentFromParentID(string parentID)
        {
            if (UseSorterIdIndex && _idIndex != null && parentID != null && _rootStructsNode != null
                && parentID.IndexOf('\'') < 0)
            {
                var hit = _idIndex.GetUnique(parentID);
                if (hit != null) return hit;
            }
            // "//" makes the search document-wide even though the context node is the Structure
            // root. The first match in document order is returned, or null if there is none.
            var xPath = "//*[@ID='" + parentID + "']";
            var node = (XmlNode)_rootStructsNode.SelectSingleNode(xPath);
            return node;
        }

        /// <summary>
        /// Returns true if the node is inside a table header (TH).
        /// </summary>
        protected bool IsWithinTableHeader(XmlNode node)
        {
            // Walks from the node itself up through its ancestors, so a node that is itself a TH
            // counts. The document node ends the walk.
            if (node == null) return false;
            while (node != null)
            {
                if (node.Name == "TH") return true;
                node = node.ParentNode;
            }
            return false;
        }

        /// <summary>
        /// Returns true if the node is within a table (TH, TD, TR or Table element).
        /// </summary>
        protected bool IsWithinTable(XmlNode node)
        {
            // Same walk as IsWithinTableHeader, but any TH, TD, TR or Table counts, so a Table
            // element or any descendant of one returns true.
            if (node == null) return false;
            while (node != null)
            {
                if (node.Name == "TH" || node.Name == "TD" || node.Name == "TR" || node.Name == "Table")
                    return true;

                node = node.ParentNode;
            }
            return false;
        }
        /// <summary>
        /// Returns the first element anywhere in the document, Data included, whose start is at
        /// least the given start and whose end is at most the given end. That is an element lying
        /// inside the range, not one enclosing it. The quoted values compare as numbers. Example:
        /// range 40–90 matches an element at 50–60 but not one at 30–100.
        /// </summary>
        protected XmlNode GetIDFromRange(string start, string end)
        {
            var xPath = "//*[@start>='" + start + "' and @end<='" + end + "']";

            var node = (XmlNode)_rootStructsNode.SelectSingleNode(xPath);
            return node;
        }
        /// <summary>
        /// Use the header spans that have already been found to mark corresponding repeated header spans such that the algorithm ignores them
        /// </summary>
        protected void MarkRepeatedHeaderSpansToBeIgnored()
        {
            // Optional ID index for the lifetime of this pass. Built lazily on first GetParentFromParentID call;
            // kept in sync via XmlDocument events for the rest of the method.
            var idIndex = UseSorterIdIndex ? new ElementIdIndex(_tagsDoc) : null;
            // Publishing the index in the static field enables the fast path in
            // GetParentFromParentID. The index itself builds lazily on the first lookup.
            _idIndex = idIndex;
            try
            {
                MarkRepeatedHeaderSpansToBeIgnoredCore();
            }
            finally
            {
                // Cleared before disposal, in a finally block. No lookup can reach a disposed
                // index, and the document's event handlers are detached even when the core throws.
                _idIndex = null;
                idIndex?.Dispose();
            }
        }

        /// <summary>
        /// Walks main-text Data elements sorted by page, then DataElementOrder. A Span whose left
        /// equals float.MaxValue's text counts as a repeated header on a later page; if its
        /// structure parent lies in a table, it moves to follow the previous element. Elements
        /// owned under a TH are tracked by integer start, and a later TH element whose start is ≤
        /// the largest start so far gets Repeated="yes". Example: a header at start 500 sets the
        /// maximum to 500, and a later header again at 500 is flagged.
        /// </summary>
        private void MarkRepeatedHeaderSpansToBeIgnoredCore()
        {
            // Find the Data for the Header spans that have already been marked to be ignored
            var nav = _tagsDoc.CreateNavigator();
            // Only direct Data children in the main text story; their own children are not
            // visited.
            var xPath = "/PAW/Data/*[@type='wdMainTextStory']";
            var tableHeaderXPathExpression = nav.Compile(xPath);

            // Both sort keys are numeric, so page 10 follows page 9 rather than page 1.
            tableHeaderXPathExpression.AddSort("@pageNo", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                XmlDataType.Number);
            tableHeaderXPathExpression.AddSort("@DataElementOrder", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                XmlDataType.Number);

            // The sorted selection is built once, before the loop starts moving nodes.
            var tableheadernodes = nav.Select(tableHeaderXPathExpression);
            // Reused as the TryParse output for each element's start. A value of -1, or a start
            // that does not parse, skips the TH check.
            var previousTableHeaderId = -1;
            // Largest TH element start seen so far, across all pages.
            var maxtableheaderId = -1;
            XmlNode prevNode = null;
            // Compared as an exact string with the left attribute, so only a left written from
            // float.MaxValue with the same formatting matches.
            string maxFloat = float.MaxValue.ToString();
            while (tableheadernodes.MoveNext())
            {
                var headerNode = (XmlNode)tableheadernodes.Current.UnderlyingObject;
                // The first element of the walk, and every non-Span element, skips the
                // repeated-header branch.
                if (prevNode != null && headerNode.Name == "Span")
                {
                    var currTag = headerNode.GetXMLAttributeValue(enMetaTags.Left);
                    if (currTag == maxFloat)
                    {//repeating header page 2+
                        var parentID = headerNode.GetXMLAttributeValue(enMetaTags.ParentID);
                        // The owner is looked up by ParentID first, then as the first element
                        // lying inside the span's own range.
                        var parenthNode = GetParentFromParentID(parentID);
                        if (parenthNode == null)
                            parenthNode = GetIDFromRange(headerNode.GetXMLAttributeValue(enMetaTags.Start), headerNode.GetXMLAttributeValue(enMetaTags.End));

                        // Outside a table the span stays where it is, but it still becomes the new
                        // previous node.
                        if (parenthNode != null && IsWithinTable(parenthNode))
                        {
                            var par = headerNode.ParentNode;
                            // Both nodes are direct children of Data, so the remove and re-insert
                            // put the span immediately after the previous element. Because
                            // prevNode is then set to it, a run of such spans keeps its sorted
                            // order.
                            par.RemoveChild(headerNode);
                            par.InsertAfter(headerNode, prevNode);
                        }
                        prevNode = headerNode;
                        // These spans skip the TH marking below.
                        continue;
                    }
                }
                // Every other element, Span or not, becomes the anchor for a following
                // repeated-header span.
                prevNode = headerNode;
                var spanIdTxt = headerNode.GetXMLAttributeValue(enMetaTags.Start);

                // The start must be an integer other than -1.
                if (!int.TryParse(spanIdTxt, out previousTableHeaderId) || previousTableHeaderId == -1)
                    continue;

                var header_parentID = headerNode.GetXMLAttributeValue(enMetaTags.ParentID);
                // Without a ParentID no owner can be found, so the element is left alone.
                if (header_parentID == null)
                {
                    continue;
                }
                var header_parentNode = GetParentFromParentID(header_parentID);
                // Same fallback as above: the first element lying inside this element's range.
                if (header_parentNode == null)
                    header_parentNode = GetIDFromRange(spanIdTxt, headerNode.GetXMLAttributeValue(enMetaTags.End));

                // Only elements whose owner is a TH or lies under one take part in the repeat
                // test.
                if (header_parentNode != null && IsWithinTableHeader(header_parentNode))
                {
                    // A start at or below the maximum means this TH element does not move past
                    // earlier header text, so it is flagged. Otherwise it raises the maximum.
                    if (previousTableHeaderId <= maxtableheaderId)
                        // Set Span.Repeated = "yes" so the XPaths in the main algorithm ignore this span that otherwise would give incorrect results as
                        // it is a repeated column header
                        headerNode.SetXMLAttributeValue(enMetaTags.Repeated, "yes");
                    else
                        maxtableheaderId = previousTableHeaderId;
                }
            }
        }

        /// <summary>
        /// Removes a structure element together with all of its structure descendants. Data
        /// elements whose ParentID names this element are repointed to its parent's ID, so they
        /// stay owned. Data pointing at its descendants is not repointed, so callers that want to
        /// keep the children move them out first.
        /// </summary>
        private void RemoveStructureNode(XmlNode node)
        {
            // Read before removal, while the parent link still exists.
            var parentID = node.ParentNode.GetXMLAttributeValue(enMetaTags.ID);
            var dataNodes = _rootDataNode.SelectNodes(".//*[@ParentID='" + node.GetXMLAttributeValue(enMetaTags.ID) + "']");
            foreach (XmlNode n in dataNodes)
            {
                n.SetXMLAttributeValue(enMetaTags.ParentID, parentID);
            }
            // The element leaves the tree with its whole subtree.
            node.ParentNode.RemoveChild(node);
        }
        /// <summary>
        /// Runs the structure clean-up steps in a fixed order, each working on the tree the
        /// previous one left. Any exception is logged and rethrown.
        /// </summary>
        protected void ProcessStructureNodes()
        {
            // This merges the repeated toc blocks, but only handles them when they are not overlaping pages.
            var task = "task1";
            try
            {
                //merge repeated toc blocks that were broken by overlap
                XmlNodeList tocNodes = _rootStructsNode.SelectNodes("/PAW/Structure//*[name()='toc_x0020_1']");

                // Only TOC blocks placed directly under Document take part. NextElementSibling
                // skips non-element siblings, so whitespace or comments between two blocks do not
                // stop a merge.
                foreach (XmlNode cm in tocNodes)
                {
                    if (cm != null && cm.ParentNode != null && cm.ParentNode.Name == "Document")
                    {
                        // Get second element might be separated by pagebreaks
                        var mergingPartner = NextElementSibling(cm);
                        // The pair merges only when these hold: top, bottom, page and type match
                        // exactly as text; the first block's right equals the partner's left; and
                        // the first block's end equals the partner's start. Example: first at left
                        // 72, right 300, start 10, end 40 and partner at left 300, right 540,
                        // start 40, end 90. The partner becomes left 72, start 10, and the first
                        // is removed.
                        if (mergingPartner != null && mergingPartner.ParentNode != null &&
                            mergingPartner.ParentNode.Name == "Document")
                        {
                            // Check if the second element continues the first one to see if they should merge.
                            if (cm.GetXMLAttributeValue(enMetaTags.Top) ==
                                mergingPartner.GetXMLAttributeValue(enMetaTags.Top)
                                && cm.GetXMLAttributeValue(enMetaTags.Bottom) ==
                                mergingPartner.GetXMLAttributeValue(enMetaTags.Bottom)
                                && cm.GetXMLAttributeValue(enMetaTags.pageNo) ==
                                mergingPartner.GetXMLAttributeValue(enMetaTags.pageNo)
                                && cm.GetXMLAttributeValue(enMetaTags.Type) ==
                                mergingPartner.GetXMLAttributeValue(enMetaTags.Type)
                                && cm.GetXMLAttributeValue(enMetaTags.Right) ==
                                mergingPartner.GetXMLAttributeValue(enMetaTags.Left)
                                && cm.GetXMLAttributeValue(enMetaTags.End) ==
                                mergingPartner.GetXMLAttributeValue(enMetaTags.Start))
                            {
                                // Set second block to start where the first one started, effectively merging the two blocks
                                mergingPartner.SetXMLAttributeValue(enMetaTags.Left,
                                    cm.GetXMLAttributeValue(enMetaTags.Left));
                                // Only left and start are widened, because the partner already
                                // holds the right and end of the merged block.
                                mergingPartner.SetXMLAttributeValue(enMetaTags.Start,
                                    cm.GetXMLAttributeValue(enMetaTags.Start));

                                // Move the dataNode children to point to the new parent
                                XmlNodeList dataNodes =
                                    _rootDataNode.SelectNodes(".//*[@ParentID='" + cm.GetXMLAttributeValue(enMetaTags.ID) + "']");
                                // Data owned by the removed block moves to the partner. The
                                // block's own structure children are removed with it, not moved.
                                foreach (XmlNode n in dataNodes)
                                {
                                    // Data children of the removed block get the partner's own ID,
                                    // so they stay inside the merged block.
                                    n.SetXMLAttributeValue(enMetaTags.ParentID,
                                        mergingPartner.GetXMLAttributeValue(enMetaTags.ID));
                                }

                                // Remove the first block since it is now obsolete and we have merged it with the second block
                                cm.ParentNode.RemoveChild(cm);
                            }
                        }
                    }
                }

                // Push all list paragraphs to be direct children of body
                XmlNodeList lNodes = _rootStructsNode.SelectNodes("/PAW/Structure//*[name()='List_x0020_Paragraph']");
                // List paragraphs that are not direct children of Document are unwrapped. Their
                // children move in front of them, then the emptied element is removed and its data
                // is repointed to its former parent.
                foreach (XmlNode ml in lNodes)
                {
                    if (ml.ParentNode.Name != "Document")
                    {
                        // The children are copied into a list first, since each move removes a
                        // node from the live ChildNodes list.
                        foreach (XmlNode n in ml.ChildNodes.Cast<XmlNode>().ToList())
                        {
                            // Each InsertBefore puts the child just before the list paragraph, so
                            // the children keep their order.
                            ml.ParentNode.InsertBefore(n, ml);
                        }
                        // After the loop the element has no structure children left, so only the
                        // element itself is deleted.
                        RemoveStructureNode(ml);
                    }
                }

                // Works on Data Form elements. It can widen structure ranges, change ParentIDs and
                // add P elements, and the steps after it see those changes.
                MergeFormFieldWithText();


                // Moves top-level tables into the structure element that encloses their range.
                MoveSubTablesToCorrectLocation();

                // Sort the contents of each TD

                SortTDContents();

                // Gives text-frame structure elements an AfterPrintOrder and moves them next to
                // the main-text content they follow.
                MoveTextBoxeToCorrectLocationUseData();
                // Text-frame figures in Data are placed only when they have no ParentID; the
                // placement may give them one.
                XmlNodeList imageNodesWithoutLocation = _rootDataNode.SelectNodes("Figure[starts-with(@type,'wdTextFrameStory')]");
                foreach (XmlNode n in imageNodesWithoutLocation)
                {
                    // The anchor returned by the call is not used here; only the attributes it
                    // sets on the figure matter.
                    if (n.GetXMLAttributeValue(enMetaTags.ParentID) == null)
                        MoveImageInsideTextBoxeToCorrectLocation(n);
                }

                // Main-text figures in Data that have full geometry, an ID, a ParentID and no
                // artifact flag are moved in front of the first qualifying sibling on the same
                // page. A sibling qualifies when it lies below the figure, or level with it and to
                // its right.
                XmlNodeList figureNodes = _rootDataNode.SelectNodes("Figure[starts-with(@type,'wdMainTextStory')]");
                foreach (XmlNode fig in figureNodes)
                {
                    string Order = fig.GetXMLAttributeValue(enMetaTags.ID);
                    string start = fig.GetXMLAttributeValue(enMetaTags.Start);
                    string end = fig.GetXMLAttributeValue(enMetaTags.End);
                    string left = fig.GetXMLAttributeValue(enMetaTags.Left);
                    string top = fig.GetXMLAttributeValue(enMetaTags.Top);
                    string right = fig.GetXMLAttributeValue(enMetaTags.Right);
                    string bottom = fig.GetXMLAttributeValue(enMetaTags.Bottom);
                    string parentId = fig.GetXMLAttributeValue(enMetaTags.ParentID);
                    string artifact = fig.GetXMLAttributeValue(enMetaTags.Artifact);
                    // Every listed attribute must be present, and artifact="yes" figures are left
                    // alone.
                    if (fig.ParentNode.Name != "Document" && Order != null && start != null && end != null &&
                        left != null && right != null && top != null && bottom != null && parentId != null &&
                        (artifact == null || !artifact.Equals("yes")))
                        // needs to be inserted before the closest location by x,y.
                    {
                        // Values that fail to parse stay 0.
                        float s;
                        float.TryParse(start, out s);
                        float f;
                        float.TryParse(end, out f);
                        float l;
                        float.TryParse(left, out l);
                        float t;
                        float.TryParse(top, out t);
                        float r;
                        float.TryParse(right, out r);
                        float b;
                        float.TryParse(bottom, out b);
                        float parent;
                        float.TryParse(parentId, out parent);
                        float or;
                        float.TryParse(Order, out or);
                        float page;
                        float.TryParse(fig.GetXMLAttributeValue(enMetaTags.pageNo), out page);
                        float order;
                        float.TryParse(fig.GetXMLAttributeValue(enMetaTags.DataElementOrder), out order);

                        // The ID test uses "<", so it compares numerically, and only siblings with
                        // a lower ID than the figure qualify. @pageNo is compared as text against
                        // the float page in default formatting; for example, page 3 becomes "3".
                        XmlNodeList leftNodes =
                            fig.ParentNode.SelectNodes(string.Format(
                                "*[@end>@start and @ID<'{0}' and @Order>='0' and @pageNo='{1}' and ( (@top>='{2}' and @top>='{3}') or (@top>='{4}' and @left>='{5}') )]",
                                or, page, t, b, t, l));

                        if (leftNodes.Count > 0)
                        {
                            int m = -1;
                            // The first qualifying sibling in document order wins. The figure
                            // takes that sibling's DataElementOrder when it has one and is
                            // inserted right before it.
                            foreach (var node in leftNodes)
                            {
                                m++;
                                //Check if the closest one has the same parent
                                if (fig.ParentNode ==
                                    leftNodes[m].ParentNode)
                                {
                                    if (leftNodes[m].GetXMLAttributeValue(enMetaTags.DataElementOrder) != null)
                                        fig.SetXMLAttributeValue(enMetaTags.DataElementOrder,
                                            leftNodes[m].GetXMLAttributeValue(enMetaTags.DataElementOrder));
                                    fig.ParentNode.InsertBefore(fig, leftNodes[m]);
                                    break;
                                }
                            }
                        }
                    }
                }

                // Move the contents of list bodies marked for cleanup out of the list
                XmlNodeList cleanupListNodes = _rootStructsNode.SelectNodes("L[@cleanup='yes']//LBody/*");
                // Children of LBody inside a list marked cleanup="yes" are lifted to Structure,
                // each placed before the list. The node three levels up must be a direct child of
                // Structure, as in L/item/LBody/child, because InsertBefore throws otherwise.
                foreach (XmlNode n in cleanupListNodes)
                {
                    _rootStructsNode.InsertBefore(n, n.ParentNode.ParentNode.ParentNode);
                }

                // Remove all structure nodes marked for cleanup
                XPathNavigator cleanupNav = _tagsDoc.CreateNavigator();
                // Matches are gathered into a list first and removed afterwards, so removals
                // cannot disturb the running XPath iterator.
                XPathExpression cleanupXPath = cleanupNav.Compile("/PAW/Structure//*[@cleanup='yes']");
                XPathNodeIterator cleanupNodes = cleanupNav.Select(cleanupXPath);
                var cleanupList = new List<XmlNode>();
                while (cleanupNodes.MoveNext())
                {
                    cleanupList.Add((XmlNode)cleanupNodes.Current.UnderlyingObject);
                }
                foreach (XmlNode n in cleanupList)
                {
                    // Each removal repoints the removed element's data to its parent.
                    RemoveStructureNode(n);
                }

                task = "task3";

                // Push all headings to be direct children of body
                XmlNodeList hNodes = _rootStructsNode.SelectNodes("H1|H2|H3|H4|H5|H6|H7|H8|H9");

                // Headings directly under Structure all get block display before their boxes are
                // adjusted.
                foreach (XmlNode h in hNodes)
                {
                    h.SetXMLAttributeValue(enMetaTags.Display, "Block");
                }

                // A heading's box is replaced by its data span's box only when two conditions
                // hold. Exactly one non-empty span of the heading's type must lie inside the
                // heading's range, and that span must have an xPath.
                foreach (XmlNode h in hNodes)
                {
                    // get the bounding box of the single span that makes up the heading
                    var start = h.GetXMLAttributeValue(enMetaTags.Start);
                    if (start != null)
                    {
                        var xPathHHC = "Span[@type='" + h.GetXMLAttributeValue(enMetaTags.Type) + "' and @start>='" + start +
                                       "' and  @end>@start and @end<='" + h.GetXMLAttributeValue(enMetaTags.End) + "']";
                        var hDataNodes = _rootDataNode.SelectNodes(xPathHHC);
                        // Zero spans, or several, leave the heading's coordinates untouched.
                        if (hDataNodes.Count == 1)
                        {
                            var hdcNode = hDataNodes[0];
                            var bbox = hdcNode.GetXMLAttributeValue(enMetaTags.xPath);
                            //if we can't determine the actual bounding box, then do not change the anchor coordinates
                            if (bbox != null)
                            {
                                // BoundingBox is built from the span's xPath and yPath strings.
                                // Its edges overwrite the heading's top, bottom, left and right.
                                var mbbox = new BoundingBox(bbox,
                                    hdcNode.GetXMLAttributeValue(enMetaTags.yPath));
                                h.SetXMLAttributeValue(enMetaTags.Top, mbbox.Top.ToString());
                                h.SetXMLAttributeValue(enMetaTags.Bottom, mbbox.Bottom.ToString());
                                h.SetXMLAttributeValue(enMetaTags.Left, mbbox.Left.ToString());
                                h.SetXMLAttributeValue(enMetaTags.Right, mbbox.Right.ToString());
                            }
                        }
                    }
                }
                task = "task4";
                // Paragraphs anywhere in Structure. A paragraph with no start or end is skipped,
                // and int.Parse throws on a non-integer value, which ends the whole method through
                // the outer catch.
                XmlNodeList pNodes = _rootStructsNode.SelectNodes(".//P");
                foreach (XmlNode p in pNodes)
                {
                    int start, end;
                    var start_val = p.GetXMLAttributeValue(enMetaTags.Start);
                    if (start_val == null)
                    {
                        continue; // this is not a paragraph
                    }
                    else
                        start = int.Parse(start_val);

                    var end_val = p.GetXMLAttributeValue(enMetaTags.End);
                    if (end_val == null)
                    { continue; }//this is not a paragraph


                    end = int.Parse(end_val);


                    var isPageArtifact = false;
                    var isArtifactOnlyParagraph = true;

                    // Non-empty Data elements lying inside the paragraph's range.
                    var dataNodes = _rootDataNode.SelectNodes("*[@start>='" + start + "' and @end<='" + end + "' and @end>@start]");

                    // A paragraph that holds only Figure nodes may be removed.
                    foreach (XmlNode x in dataNodes)
                    {
                        // Any non-Figure element keeps the paragraph. A paragraph covering no data
                        // element at all keeps the flag true and is treated like a figure-only
                        // paragraph.
                        if (!x.Name.Equals("Figure"))
                        {
                            isArtifactOnlyParagraph = false; //paragraph has other nodes
                            break;
                        }
                        // Reads the raw "artifact" attribute. Any Figure flagged "yes" marks the
                        // paragraph as holding a page artifact.
                        if (x.Attributes["artifact"] != null && x.Attributes["artifact"].Value == "yes")
                        {
                            isPageArtifact = true;
                        }
                    }

                    if (isArtifactOnlyParagraph)
                    {
                        // Removed when it has no GroupID, or when one of its figures is an
                        // artifact, even if it has a GroupID. Example: a P over 10–20 covering
                        // only a Figure with artifact="yes" is removed whatever its GroupID.
                        if (p.Attributes["GroupID"] == null | isPageArtifact)
                            RemoveStructureNode(p);
                    }
                }

                // Sometimes the parser creates a redundant paragraph and a link is placed in it
                // We need to remove the redundant paragraph and bring the link back to the previous parent
                pNodes = _rootStructsNode.SelectNodes(".//*[@pdftag='P']");
                // Elements with pdftag="P" get nested P children flattened. A failure on one
                // element is swallowed, so the rest still run.
                foreach (XmlNode p in pNodes)
                {
                    try
                    {
                        RemoveRedundantParents(p);
                    }
                    catch (Exception)
                    { }
                }

                task = "task5";

                //Caption and Sibling TD in same TR...move Caption outside TR
                XmlNodeList trNodes = _rootStructsNode.SelectNodes("//TR[Caption]");

                // Caption children of any TR move just in front of the row. A row left with no
                // children is removed, and its data is repointed to its parent.
                foreach (XmlNode tr in trNodes)
                {
                    foreach (XmlNode caption in tr.ChildNodes)
                    {
                        if (caption.LocalName.Contains("Caption"))
                            tr.ParentNode.InsertBefore(caption, tr);
                    }
                    if (tr.ChildNodes.Count == 0)
                        RemoveStructureNode(tr);
                }

                task = "task6";
                // add extra table cell for gridBefore
                XmlNodeList rows = _rootStructsNode.SelectNodes("Table/TR[@gridBefore]");
                var iteration = rows.Count;
                // Synthetic IDs count down from int.MaxValue, two per row. The first row's P gets
                // int.MaxValue and its TD int.MaxValue−1; the second row's P gets int.MaxValue−2
                // and its TD int.MaxValue−3.
                int tempid = int.MaxValue; //start in reverse to avoid intersections of existing numbers
                // Rows of top-level tables with a gridBefore attribute get a leading placeholder
                // TD. Rows without children, or with a non-integer gridBefore, are left unchanged.
                foreach (XmlNode tr in rows)
                {
                    int gridBefore = 0;

                    if (int.TryParse(tr.GetXMLAttributeValue(enMetaTags.gridBefore), out gridBefore))
                    {
                        if (tr.ChildNodes.Count > 0)
                        {
                            XmlNode existingTD = tr.ChildNodes[0];
                            if (existingTD != null)
                            {
                                XmlNode emptyTD = _tagsDoc.CreateElement("TD");
                                String xml = "<P ID=\"" + tempid;
                                xml += "\" type=\"wdMainTextStory\" layer=\"0\" dataType=\"text\" textAlignment=\"wdAlignParagraphLeft\" />";
                                // InnerXml gives the new TD a single empty P child, which
                                // FirstChild addresses below.
                                emptyTD.InnerXml = xml;

                                tempid--;

                                // Add attributes to the newly created TD element
                                var typ = tr.GetXMLAttributeValue(enMetaTags.Type);
                                // The row's type is copied to both the TD and its P. The modBottom
                                // value comes from the row's first existing cell.
                                emptyTD.SetXMLAttributeValue(enMetaTags.Type, typ);
                                emptyTD.FirstChild.SetXMLAttributeValue(enMetaTags.Type, typ);

                                emptyTD.SetXMLAttributeValue(enMetaTags.modBottom,
                                    existingTD.GetXMLAttributeValue(enMetaTags.modBottom));
                                emptyTD.SetXMLAttributeValue(enMetaTags.ID, tempid.ToString());
                                tempid--;
                                emptyTD.SetXMLAttributeValue(enMetaTags.Placement, "1");

                                // ColSpan equals gridBefore, so a row with gridBefore="2" gets one
                                // TD covering two grid columns.
                                emptyTD.SetXMLAttributeValue(enMetaTags.ColSpan, gridBefore.ToString());
                                emptyTD.SetXMLAttributeValue(enMetaTags.RowSpan, "1");

                                // The row's Exclude flag, when present, is carried onto the new
                                // cell.
                                var ge = tr.GetXMLAttributeValue(enMetaTags.Exclude);
                                if (ge != null)
                                {
                                    emptyTD.SetXMLAttributeValue(enMetaTags.Exclude, ge);
                                }
                                // Inserted before the first existing child, so it becomes the
                                // first cell.
                                tr.InsertBefore(emptyTD, existingTD);


                            }
                        }
                    }
                }

                task = "task7";
                // Untagged tables directly under Structure.
                XmlNodeList tableNodes = _rootStructsNode.SelectNodes("Table[@NoTag='yes']");

                iteration = tableNodes.Count;

                // Remove empty table cells
                foreach (XmlNode tn in tableNodes)
                {
                    // For every element marked Empty="yes" at cell-child depth, Data elements of
                    // the same type inside its range are removed, except Form elements.
                    XmlNodeList emptyCells = tn.SelectNodes("TR/*/*[@Empty='yes']");
                    foreach (XmlNode m in emptyCells)
                    {
                        string type = m.GetXMLAttributeValue(enMetaTags.Type);
                        // Start and end are inserted unquoted and compared as numbers;
                        // @start!=@end leaves empty elements out.
                        XmlNodeList spans = _rootDataNode.SelectNodes("*[@start>="
                                                                      + m.GetXMLAttributeValue(enMetaTags.Start)
                                                                      + " and @end<="
                                                                      + m.GetXMLAttributeValue(enMetaTags.End)
                                                                      + " and @start!=@end and @type='"
                                                                      + type + "']");
                        // Copied to a list before removal, so the selection is not consumed while
                        // it changes.
                        foreach (XmlNode span in spans.Cast<XmlNode>().ToList())
                        {
                            if (!span.Name.Equals("Form"))
                            {
                                _rootDataNode.RemoveChild(span);
                            }
                        }
                    }
                }
                task = "task8";

                // Footnote-story elements lying inside a Note are moved into it.
                nestTagsinNotes();

                task = "task9";
                // Rows of tagged tables that contain an excluded cell. A row is itself marked
                // excluded only when its excluded-cell count equals its child count. Example:
                // three children all with Exclude="yes" mark the row; two of three leave it
                // unchanged.
                XmlNodeList excludeTableRows = _rootStructsNode.SelectNodes("Table[not(@NoTag)]/TR[*[@Exclude='yes']]");
                foreach (XmlNode tn in excludeTableRows)
                {
                    XmlNodeList excludeTableTD = tn.SelectNodes("*[@Exclude='yes']");
                    if (tn.ChildNodes.Count == excludeTableTD.Count)
                    {
                        foreach (XmlNode td in excludeTableTD)
                            td.SetXMLAttributeValue(enMetaTags.Exclude, "yes");
                        tn.SetXMLAttributeValue(enMetaTags.Exclude, "yes");
                    }
                }

                task = "task10";
                // Each Caption still inside a TR is deep-copied to just after the row. The row is
                // then removed with everything in it, including the original caption and any other
                // cells, and its data is repointed to the table.
                XmlNodeList tableCaptionNodes = _rootStructsNode.SelectNodes("Table/TR/Caption");

                // Caption should be at the same level as the TR
                foreach (XmlNode tcn in tableCaptionNodes)
                {
                    XmlNode tr1 = tcn.ParentNode.ParentNode;
                    XmlNode capclone = tcn.Clone();
                    tr1.InsertAfter(capclone, tcn.ParentNode);
                    RemoveStructureNode(tcn.ParentNode);
                }

                task = "task11";
                // Moves captions into the tables they label and merges duplicate captions.
                AssociateCaptionsWithTables();

                task = "task12";
                // Strips the children of References inside TOC items.
                FixTOCStructure();
            }
            catch (Exception ex)
            {
                // Logged here, then rethrown to the caller.
                Log.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Flattens nested P elements under rootNode. A child that, like rootNode, carries
        /// pdftag="P" has its own children hoisted into rootNode just before it; each hoisted
        /// node's numeric layer attribute drops by one, and the emptied child is removed. Nothing
        /// happens unless rootNode has a FormCleaner attribute. Example: a child P holding a Link
        /// with layer="3" is replaced by that Link with layer="2".
        /// </summary>
        public void RemoveRedundantParents(XmlNode rootNode)
        {
            // Get a list of child nodes
            var tmpParent = rootNode.ChildNodes;
            // Copied to a list because children are removed and inserted during the loop.
            List<XmlNode> nodeList = tmpParent.Cast<XmlNode>().ToList();

            foreach (var childnode in nodeList)
            {
                // Always rootNode, since every item comes from its ChildNodes.
                var parentNode = childnode.ParentNode;
                // Check flag to see if form cleaner ran
                if (parentNode.Attributes["FormCleaner"] == null)
                {
                    continue;
                }

                if (parentNode != null && parentNode.Attributes?["pdftag"]?.Value == "P" && childnode.Attributes?["pdftag"]?.Value == "P")
                {
                    var oldParentNode = childnode;
                    List<XmlNode> childNodes = oldParentNode.ChildNodes.Cast<XmlNode>().ToList();
                    var prevElement = childnode;
                    foreach (var node in childNodes)
                    {
                        oldParentNode.RemoveChild(node);
                        var layerAttr = node.Attributes["layer"];
                        if (layerAttr != null)
                        {
                            // Convert.ToInt32 throws on a non-integer layer; the caller catches
                            // the exception and moves on to the next element.
                            layerAttr.Value = (Convert.ToInt32(layerAttr.Value) - 1).ToString();
                        }
                        // prevElement stays the child being dissolved. Each hoisted node lands
                        // right before it and after the ones moved earlier, so the order is
                        // preserved.
                        parentNode.InsertBefore(node, prevElement);
                    }
                    parentNode.RemoveChild(oldParentNode);
                }
            }
        }
        /// <summary>
        /// Chooses between the form's previous and next Data siblings as its label. It applies only
        /// when the previous sibling's ParentID names a structure element, other than Lbl, whose
        /// name contains "Table"; otherwise null is returned. The gap from the previous sibling's
        /// right edge to the form's left is compared with the gap from the form's right to the next
        /// sibling's left. The smaller gap wins, the previous sibling on a tie.
        /// </summary>
        private XmlNode FindClosestLabel(XmlNode form)
        {
            XmlNode label = null;
            var next = form.NextSibling;
            var prev = form.PreviousSibling;
            if (prev != null)
            {
                var labelIDortxt = prev.GetXMLAttributeValue(enMetaTags.ParentID);
                if (labelIDortxt != null)
                {
                    // The ID is inserted unquoted, so it is matched as a number, and "//" searches
                    // the whole document.
                    var labelNode = _rootStructsNode.SelectSingleNode("//*[@ID=" + labelIDortxt + "]");
                    if (labelNode != null && labelNode.Name != "Lbl" && labelNode.Name.Contains("Table"))
                    {
                        float Prevright;
                        // Prevright receives the left edge and Prevleft the right edge; only
                        // Prevleft is used below.
                        float.TryParse(prev.GetXMLAttributeValue(enMetaTags.Left), out Prevright);

                        float Prevleft;
                        float.TryParse(prev.GetXMLAttributeValue(enMetaTags.Right), out Prevleft);

                        float nextleft;
                        // Without a following sibling these stay 0 and the preceding sibling is
                        // used as the label.
                        float.TryParse(next?.GetXMLAttributeValue(enMetaTags.Left), out nextleft);
                        float nextright;
                        float.TryParse(next?.GetXMLAttributeValue(enMetaTags.Right), out nextright);

                        float formleft;
                        float.TryParse(form.GetXMLAttributeValue(enMetaTags.Left), out formleft);
                        float formright;
                        float.TryParse(form.GetXMLAttributeValue(enMetaTags.Right), out formright);

                        // Example: previous right 100, form 110–130 and next left 135 give gaps 10
                        // and 5, so the next sibling is chosen.
                        float distLeft = Math.Abs(formleft - Prevleft);
                        float distRight = Math.Abs(nextleft - formright);
                        // With no next sibling, the previous sibling is always taken.
                        if (next == null || distLeft <= distRight)
                            label = prev;
                        else
                            label = next;

                    }
                }
            }

            return label;
        }

        /// <summary>
        /// Returns the nearest TD or TH at or above the node. The walk stops at the first
        /// non-element ancestor, such as the document, and returns null when there is no cell.
        /// </summary>
        private static XmlNode CellAncestorOrSelf(XmlNode node)
        {
            for (var n = node;
                 n != null && n.NodeType == XmlNodeType.Element;
                 n = n.ParentNode)
            {
                if (n.Name == "TD" || n.Name == "TH") return n;
            }
            return null;
        }

        /// <summary>
        /// Decides whether a chosen label belongs to a different context than its form;
        /// MergeFormFieldWithText then drops it. There are two tests: the type prefixes before the
        /// first '-' differ, or the form sits in a different table cell than the label. Any
        /// uncertainty, and any exception, answers false, so the label is kept.
        /// </summary>
        private bool IsLabelOutsideFormContext(XmlNode form, XmlNode label)
        {
            try
            {
                var formType = form.GetXMLAttributeValue(enMetaTags.Type);
                var labelType = label.GetXMLAttributeValue(enMetaTags.Type);
                // Example: types "A-1" and "A-2" share the prefix "A" and pass on to the cell
                // test; "A-1" and "B-1" return true.
                if (formType != null && labelType != null &&
                    formType.Split(new[] { '-' })[0] != labelType.Split(new[] { '-' })[0])
                    return true;

                // The cell test needs a form type and integer start and end.
                if (!(formType != null &&
                      int.TryParse(form.GetXMLAttributeValue(enMetaTags.Start), out var fs) &&
                      int.TryParse(form.GetXMLAttributeValue(enMetaTags.End), out var fe)))
                    return false; // cannot determine

                // Find the smallest Table cell that covers the form's range. Forms outside any cell
                // keep the existing label-lookup behavior.
                XmlNode containingCell = null;
                // The narrowest enclosing cell wins, and the first one found wins a tie.
                int bestSpan = int.MaxValue;
                // Among TD and TH elements of the form's type whose range encloses the form's, the
                // one with the smallest end − start is taken. Example: cells at 10–200 and 50–80
                // both enclose a form at 60–70; spans of 190 and 30 select the 50–80 cell.
                foreach (XmlNode cell in _rootStructsNode.SelectNodes(
                    "//*[(name()='TD' or name()='TH') and @type='" + formType + "' " +
                    "and @start<=" + fs + " and @end>=" + fe + "]"))
                {
                    if (!int.TryParse(cell.GetXMLAttributeValue(enMetaTags.Start), out var cs)) continue;
                    if (!int.TryParse(cell.GetXMLAttributeValue(enMetaTags.End), out var ce)) continue;
                    int span = ce - cs;
                    if (span < bestSpan) { bestSpan = span; containingCell = cell; }
                }
                if (containingCell == null) return false;

                var labelID = label.GetXMLAttributeValue(enMetaTags.ParentID);
                if (labelID == null) return false;
                // The label's owning structure element. A missing ParentID, or a missing element,
                // keeps the label.
                var labelElement = _rootStructsNode.SelectSingleNode("//*[@ID='" + labelID + "']");
                if (labelElement == null) return false;
                var labelCell = CellAncestorOrSelf(labelElement);
                if (labelCell == null) return false; // label is outside any cell

                // Reference comparison: the label is rejected only when its cell is a different
                // node from the form's cell.
                return containingCell != labelCell;
            }
            catch { return false; }
        }
        /// <summary>
        /// Pairs each Data Form with a neighbouring Span or Form as its label. The Subscript
        /// attribute acts as alignment: "Right" takes the next sibling; "Left" takes the previous
        /// one, which FindClosestLabel may replace; any other value takes a preceding Form. A kept
        /// label's owning structure element is widened to include the form, and the form takes the
        /// label's text and ParentID. Without a label, a new P owner is created and placed by
        /// position.
        /// </summary>
        private void MergeFormFieldWithText()
        {
            XmlNodeList formNodes = _rootDataNode.SelectNodes("Form");
            XmlNode label = null;
            // Declared outside the loop; every branch that picks a label sets it.
            bool isLabelAfter = true;
            foreach (XmlNode form in formNodes)
            {
                // Reset per form, so a label never carries over from the previous form.
                label = null;

                string alignment = form.GetXMLAttributeValue(enMetaTags.Subscript);

                // Right alignment: the following sibling is the label, so the owner's start, not
                // its end, is extended later.
                if (alignment == "Right" && form.NextSibling != null &&
                    (form.NextSibling.Name == "Span" || form.NextSibling.Name == "Form"))
                {
                    label = form.NextSibling;
                    isLabelAfter = false;

                    // Check boxes and option buttons use a line test: the label is dropped when
                    // the form's vertical midpoint is below the label's top. Example: form top 100
                    // and bottom 112 give a midpoint of 106, so a label with top 115 is dropped.
                    if (form.GetXMLAttributeValue(enMetaTags.FormFieldType).Contains("CheckBox") ||
                form.GetXMLAttributeValue(enMetaTags.FormFieldType).Contains("OptionButton"))
                    {
                        // For the right aligned checkbox if the span is on the same line take the span as the label otherwise look for the left as closest label
                        float stop;
                        float.TryParse(form.GetXMLAttributeValue(enMetaTags.Top), out stop);
                        float bottom;
                        float.TryParse(form.GetXMLAttributeValue(enMetaTags.Bottom), out bottom);
                        float mid = (stop + bottom) / 2;

                        // stop is reused for the label's top.
                        float.TryParse(label.GetXMLAttributeValue(enMetaTags.Top), out stop);
                        if (mid < stop)
                        {
                            label = null;
                        }


                    }
                }
                else if (alignment == "Left" && form.PreviousSibling != null &&
                         (form.PreviousSibling.Name == "Span" || form.PreviousSibling.Name == "Form"))
                {
                    // Left alignment starts from the previous sibling. FindClosestLabel may swap
                    // in the next sibling, and isLabelAfter is true unless that happened.
                    label = form.PreviousSibling;
                    label = FindClosestLabel(form) ?? label;
                    isLabelAfter = label != form.NextSibling;

                    // The line test here applies only when the chosen label is itself a check-box
                    // or option-button Form.
                    var labelType = label.GetXMLAttributeValue(enMetaTags.FormFieldType);
                    if (labelType != null && (labelType.Contains("CheckBox") || labelType.Contains("OptionButton")))
                    {
                        // For the left aligned checkbox if the span is on the same line take the span as the label

                        float stop;
                        float.TryParse(form.GetXMLAttributeValue(enMetaTags.Top), out stop);
                        float bottom;
                        float.TryParse(form.GetXMLAttributeValue(enMetaTags.Bottom), out bottom);
                        float mid = (stop + bottom) / 2;

                        float.TryParse(label.GetXMLAttributeValue(enMetaTags.Top), out stop);

                        int start;
                        int.TryParse(form.GetXMLAttributeValue(enMetaTags.Start), out start);
                        int end;
                        int.TryParse(form.GetXMLAttributeValue(enMetaTags.End), out end);

                        var labelParentID = label.GetXMLAttributeValue(enMetaTags.ParentID);
                        // The label is dropped when two things hold: the form's midpoint is
                        // greater than the label's top, and the form starts after the end of the
                        // label's structure owner.
                        if (labelParentID != null)
                        {
                            // Unquoted ID, matched as a number anywhere in the document.
                            var labelParent = _rootStructsNode.SelectSingleNode("//*[@ID=" + labelParentID + "]");
                            int parentStart;
                            int.TryParse(labelParent.GetXMLAttributeValue(enMetaTags.Start), out parentStart);
                            int parentEnd;
                            int.TryParse(labelParent.GetXMLAttributeValue(enMetaTags.End), out parentEnd);

                            //Span is on a different line than the Checkbox
                            if (mid > stop && start > parentEnd)
                                label = null;
                        }
                    }


                }

                else if (form.PreviousSibling != null && form.PreviousSibling.Name == "Form")
                {
                    // No alignment: a directly preceding Form serves as the label, and the owner's
                    // end is extended.
                    label = form.PreviousSibling;
                    isLabelAfter = true;
                }

                // Reject a label that lives in a different Table cell than the form.
                if (label != null && IsLabelOutsideFormContext(form, label))
                    label = null;

                // The form's range; values that fail to parse stay 0.
                int formStart;
                int.TryParse(form.GetXMLAttributeValue(enMetaTags.Start), out formStart);
                int formEnd;
                int.TryParse(form.GetXMLAttributeValue(enMetaTags.End), out formEnd);

                if (label != null)
                {
                    // The label's owning structure element becomes the form's owner.
                    var parentID = label.GetXMLAttributeValue(enMetaTags.ParentID);
                    if (parentID != null)
                    {
                        // if checkbox is in a table cell and if it's on the same line
                        // make sure that the form starts after the label
                        // Done to seperate the form and the text
                        var targetNode = _rootStructsNode.SelectSingleNode("//*[@ID=" + parentID + "]");
                        // An Lbl owner, or an ID that matches nothing, leaves this form unchanged.
                        if (targetNode != null && targetNode.Name != "Lbl")
                        {
                            // For an owner whose name contains "Table", a form lying wholly right
                            // of the owner's right edge is skipped altogether.
                            if (targetNode.Name.Contains("Table"))
                            {
                                float right;
                                float left;
                                float.TryParse(targetNode.GetXMLAttributeValue(enMetaTags.Right), out right);
                                float.TryParse(form.GetXMLAttributeValue(enMetaTags.Left), out left);
                                if (right < left)
                                {
                                    continue;
                                }
                            }

                            int targetStart;
                            int.TryParse(targetNode.GetXMLAttributeValue(enMetaTags.Start), out targetStart);
                            int targetEnd;
                            int.TryParse(targetNode.GetXMLAttributeValue(enMetaTags.End), out targetEnd);
                            //If Form is after the label
                            if (isLabelAfter)
                            {
                                // Label before form: the owner's end becomes the larger of formEnd
                                // and its own end. Example: owner 100–150 and form 150–155 give
                                // 100–155.
                                targetNode.SetXMLAttributeValue(enMetaTags.End,
                                    (formEnd > targetEnd ? formEnd : targetEnd));
                            }
                            else
                            {
                                // Label after form: the owner's start becomes the smaller of
                                // formStart and its own start.
                                targetNode.SetXMLAttributeValue(enMetaTags.Start,
                                    (formStart < targetStart ? formStart : targetStart));
                            }

                            // From here on the form carries the label's text.
                            form.SetXMLAttributeValue(enMetaTags.Text,
                                label.GetXMLAttributeValue(enMetaTags.Text));

                            // LabelTooltip="yes" marks a label that followed the form.
                            if (label == form.NextSibling)
                                form.SetXMLAttributeValue(enMetaTags.LabelTooltip, "yes");

                            // The form joins the label's owner.
                            form.SetXMLAttributeValue(enMetaTags.ParentID, parentID);
                            // A Span label is removed from Data unless the form is a command
                            // button. Otherwise, and for Form labels, a new P is appended to the
                            // owner, with a fresh ID, the form's page, type and dataType, and the
                            // form's range.
                            if (label.Name == "Span" && !(form.GetXMLAttributeValue(enMetaTags.FormFieldType).Contains("CommandButton")))
                                _rootDataNode.RemoveChild(label);
                            else
                            {
                                XmlNode lbl = _tagsDoc.CreateNode(XmlNodeType.Element, "P", "");
                                string id = form.GetXMLAttributeValue(enMetaTags.ID);

                                // Give it a unique ID
                                id = Taggable.UniqueId;

                                lbl.SetXMLAttributeValue(enMetaTags.ID, id);
                                lbl.SetXMLAttributeValue(enMetaTags.pdftag, "P");
                                lbl.SetXMLAttributeValue(enMetaTags.pageNo, form.GetXMLAttributeValue(enMetaTags.pageNo));
                                lbl.SetXMLAttributeValue(enMetaTags.Type, form.GetXMLAttributeValue(enMetaTags.Type));
                                lbl.SetXMLAttributeValue(enMetaTags.dataType, form.GetXMLAttributeValue(enMetaTags.dataType)); // this will have to be changed if there is single checkbox
                                lbl.SetXMLAttributeValue(enMetaTags.textAlignment, "any");
                                lbl.SetXMLAttributeValue(enMetaTags.Start, formStart);
                                lbl.SetXMLAttributeValue(enMetaTags.End, formEnd);
                                targetNode.AppendChild(lbl);
                            }
                        }
                    }
                }
                else
                {
                    // Insert the checkbox after the end most node. (Checkboxes are usually at the end of the sentence the are intended to answer)
                    var parentID = form.GetXMLAttributeValue(enMetaTags.ID);
                    // No label: searches structure elements, other than the form's own ID, whose
                    // range encloses the form. Only those with integer IDs are kept; they are
                    // ordered by ID text, and the last is taken. Only a null result leads to the
                    // branch below.
                    var endMostNode = _rootStructsNode.SelectNodes("//*[@ID != '" + parentID + "' and @start<=" + formStart.ToString() + " and @end>=" + formEnd.ToString() + "]").Cast<XmlNode>().OrderBy(ndNode => ndNode.Attributes["ID"].Value).Where(ndNode => { int num; return int.TryParse(ndNode.Attributes["ID"].Value, out num); }).LastOrDefault(); ;
                    // Handle the case where the form falls in a structure item that only occured once (resulting in an un-tagged form).
                    if (endMostNode == null)
                    {

                        // The previous Data sibling, if there is one, decides where the new P
                        // goes.
                        label = form.PreviousSibling;

                        // New P owner for the form: a fresh ID, the form's page, type and
                        // dataType, and the form's range.
                        XmlNode lbl = _tagsDoc.CreateNode(XmlNodeType.Element, "P", "");

                        // Give it a unique ID
                        parentID = Taggable.UniqueId;

                        lbl.SetXMLAttributeValue(enMetaTags.ID, parentID);
                        lbl.SetXMLAttributeValue(enMetaTags.pdftag, "P");
                        lbl.SetXMLAttributeValue(enMetaTags.pageNo, form.GetXMLAttributeValue(enMetaTags.pageNo));
                        lbl.SetXMLAttributeValue(enMetaTags.Type, form.GetXMLAttributeValue(enMetaTags.Type));
                        lbl.SetXMLAttributeValue(enMetaTags.dataType, form.GetXMLAttributeValue(enMetaTags.dataType)); // this will have to be changed if there is single checkbox
                        lbl.SetXMLAttributeValue(enMetaTags.textAlignment, "any");
                        lbl.SetXMLAttributeValue(enMetaTags.Start, formStart);
                        lbl.SetXMLAttributeValue(enMetaTags.End, formEnd);
                        // The form is owned by the new P before the P is placed.
                        form.SetXMLAttributeValue(enMetaTags.ParentID, parentID);
                        // With no previous sibling, the P becomes the first child of Structure's
                        // first child.
                        if (label == null)
                        {
                            // Insert right at the front
                            if (_rootStructsNode.FirstChild.ChildNodes.Count > 0)
                                _rootStructsNode.FirstChild.InsertBefore(lbl, _rootStructsNode.FirstChild.FirstChild);
                            else
                                _rootStructsNode.FirstChild.AppendChild(lbl);
                        }
                        else
                        {//insert adjacent label
                            // A previous sibling without a ParentID: the form's FieldType
                            // attribute is read from a separate parse of its markup.
                            string labelParentID = label.GetXMLAttributeValue(enMetaTags.ParentID);
                            if (labelParentID == null)
                            {//assing the label in the very end (the order of checks is important)
                                XmlDocument parentsXML = new XmlDocument();
                                parentsXML.LoadXml(form.OuterXml);
                                XmlElement rootgrid = parentsXML.DocumentElement;
                                string FormFieldType = rootgrid.GetAttribute("FieldType");

                                // Right-aligned check boxes go into the structure element with the
                                // smallest start greater than the form's start. Other forms go
                                // into the element with the smallest start at or before it. Form
                                // elements and elements with non-integer IDs are excluded, and
                                // with no candidate the P is appended to Structure's first child.
                                if (FormFieldType == WdFieldType.wdFieldFormCheckBox.ToString() && alignment == "Right")
                                {
                                    var endNode = _rootStructsNode.SelectNodes("//*[@ID != '" + parentID + "' and @start > " + formStart.ToString() + " ]").Cast<XmlNode>().Where(ndNode => ndNode.Name != "Form" && int.TryParse(ndNode.Attributes["ID"]?.Value, out _)).OrderBy(ndNode => int.Parse(ndNode.Attributes["start"].Value));
                                    var parent = endNode.FirstOrDefault();
                                    (parent ?? _rootStructsNode.FirstChild).AppendChild(lbl);
                                }

                                else
                                {
                                    var endNode = _rootStructsNode.SelectNodes("//*[@ID != '" + parentID + "' and @start<=" + formStart.ToString() + " ]").Cast<XmlNode>().Where(ndNode => ndNode.Name != "Form" && int.TryParse(ndNode.Attributes["ID"]?.Value, out _)).OrderBy(ndNode => int.Parse(ndNode.Attributes["start"].Value));
                                    var parent = endNode.FirstOrDefault();
                                    (parent ?? _rootStructsNode.FirstChild).AppendChild(lbl);
                                }
                            }
                            else
                            {
                                // A previous sibling with a ParentID: its owner is climbed up to
                                // the child of Document, and the P is inserted after that
                                // top-level element.
                                label = _rootStructsNode.SelectSingleNode("//*[@ID=" + labelParentID + "]");
                                while (label != null && label.ParentNode != null && label.ParentNode.Name != "Document")
                                    label = label.ParentNode;
                                if (label != null)
                                {
                                    // InsertAfter throws when the climbed element is not a child
                                    // of Structure's first child. The exception is swallowed, and
                                    // the P is then not inserted.
                                    try
                                    {
                                        _rootStructsNode.FirstChild.InsertAfter(lbl, label);
                                    }
                                    catch
                                    {
                                        if (_rootStructsNode.FirstChild.Name == "Document" && label.NodeType.ToString() == "Document")
                                        {
                                            continue;
                                        }
                                    }
                                }
                                else
                                    _rootStructsNode.FirstChild.AppendChild(lbl);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Reorders the children of every table cell by numeric start. Each pass scans adjacent
        /// pairs; at the first pair out of order it moves the earlier node after the later one and
        /// restarts from the beginning. Example: starts 30, 10, 20 become 10, 30, 20, then 10, 20,
        /// 30. Every child needs an integer start attribute, or int.Parse throws.
        /// </summary>
        protected void SortTDContents()
        {
            // Get all the cell elements
            XmlNodeList tddataNodes = _rootDataNode.SelectNodes("//Table/TR/*");
            // "//" makes this document-wide even though the context is Data, so it reaches
            // Table/TR cells in the Structure tree.
            foreach (XmlNode th in tddataNodes)
            {
                bool isSorted = false;
                while (!isSorted)
                {
                    isSorted = true;
                    for (int i = 0; i < th.ChildNodes.Count - 1; i++)
                    {
                        XmlNode node1 = th.ChildNodes[i];
                        XmlNode node2 = th.ChildNodes[i + 1];

                        int node1Start = int.Parse(node1.Attributes["start"].Value);
                        int node2Start = int.Parse(node2.Attributes["start"].Value);

                        // One swap per pass; isSorted stays true only after a full pass with no
                        // swap.
                        if (node1Start > node2Start)
                        {
                            isSorted = false;
                            th.RemoveChild(node1);
                            th.InsertAfter(node1, node2);
                            break;
                        }

                    }
                }
            }

        }
        /// <summary>
        /// Moves each table directly under Structure/Document into the deepest structure element
        /// whose range encloses it and whose type matches the table's first row. The table itself
        /// and its descendants are not candidates. Inside that element, the table goes before the
        /// first child whose start exceeds the table's start, or is appended when the element has
        /// no children.
        /// </summary>
        protected void MoveSubTablesToCorrectLocation()
        {
            // This function moves the sub-tables to the proper TD of the TABLE.
            try
            {
                XmlNodeList tableNodes = _rootStructsNode.SelectNodes("//Structure/Document/Table");
                foreach (XmlNode tn in tableNodes)
                {
                    var start = tn.GetXMLAttributeValue(enMetaTags.Start);
                    var end = tn.GetXMLAttributeValue(enMetaTags.End);
                    // Tables without children, or whose first child is not a TR, stay where they
                    // are.
                    XmlNode firstRow = tn.FirstChild;

                    // if this table has no children then move to the next table.
                    if (tn.ChildNodes.Count == 0 || firstRow.Name != "TR")
                    {

                    }
                    else
                    {
                        string type = firstRow.GetXMLAttributeValue(enMetaTags.Type);
                        string id = tn.GetXMLAttributeValue(enMetaTags.ID);
                        // Start and end are quoted, but with <= and >= they compare as numbers.
                        XmlNodeList parentNodes = _rootStructsNode.SelectNodes("//*[@ID != '" + id + "' and @start<='" + start.ToString() + "' and @end>='" + end.ToString() + "' and @type ='" + type + "' and not(ancestor::*[@ID='" + id + "'])]");

                        // if there are no parent nodes then move to the next table.
                        if (parentNodes.Count == 0)
                        {
                            // No enclosing element of matching type: the table stays at top level.
                            continue;
                        }

                        // Pick the most deeply nested candidate parent.
                        XmlNode parentTd = parentNodes[0];
                        foreach (XmlNode tr in parentNodes)
                        {
                            // GetLevel decides which candidate wins; the first one found is kept
                            // on a tie.
                            if (System.Xml.XMLExtensions.GetLevel(tr) > System.Xml.XMLExtensions.GetLevel(parentTd))
                                parentTd = tr;
                        }


                        if (parentTd.ChildNodes.Count > 0)
                        {
                            // When no child starts after the table, maxID keeps the first child,
                            // and the table is inserted before it.
                            XmlNode maxID = parentTd.FirstChild;
                            foreach (XmlNode trd in parentTd.ChildNodes)
                            {
                                // Every child of the chosen element needs an integer start.
                                if (int.Parse(trd.GetXMLAttributeValue(enMetaTags.Start)) > int.Parse(start))
                                {
                                    maxID = trd;
                                    break;
                                }

                            }
                            parentTd.InsertBefore(tn, maxID);
                        }
                        else
                        {
                            parentTd.AppendChild(tn);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Logged, then rethrown with the original stack.
                throw;
            }
        }


        /// <summary>
        /// Moves each text-frame element directly under Document. It goes just before the first
        /// structure element, in document order, that is on the same page, is not itself, is of
        /// main-text or text-frame type, and has a start at least its AfterPrintOrder. Nothing
        /// moves when no such element exists.
        /// </summary>
        protected void MoveTextBoxesToCorrectLocationNEW()
        {
            try
            {
                XmlNodeList tableNodes = _rootStructsNode.SelectNodes("//Structure/Document/*[starts-with(@type,'wdTextFrameStory')]");
                foreach (XmlNode tn in tableNodes)
                {

                    var id = tn.GetXMLAttributeValue(enMetaTags.ID);
                    string type = tn.GetXMLAttributeValue(enMetaTags.Type);
                    string pageNo = tn.GetXMLAttributeValue(enMetaTags.pageNo);
                    string start = tn.GetXMLAttributeValue(enMetaTags.AfterPrintOrder);


                    // pageNo and start are inserted unquoted and compared as numbers.
                    var docCompNode =
                _rootStructsNode.SelectSingleNode("//Structure/Document//*[ @pageNo = " + pageNo + " and @ID != '" + id + "' and  (@type = 'wdMainTextStory' or starts-with(@type,'wdTextFrameStory')  )  and @start >= " + start + " ]");

                    // if there is no document composition node then move to the next text box.
                    if (docCompNode != null)
                        // One needs to insert the text box before the node
                        docCompNode.ParentNode.InsertBefore(tn, docCompNode);



                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Places a text-frame Figure from Data relative to the structure tree and returns the
        /// chosen anchor, or null. Candidates on the same page are main-text elements or Order=0
        /// text frames. They are sought in three tiers: those entirely above the figure, then those
        /// spanning its top, then those starting within its height. The figure's Order is set to 0,
        /// and its ParentID is set when an anchor is found.
        /// </summary>
        protected XmlNode MoveImageInsideTextBoxeToCorrectLocation(XmlNode tx)
        {
            XmlNode anchorNode = null;
            try
            {
                var tid = tx.GetXMLAttributeValue(enMetaTags.ID);
                var type = tx.GetXMLAttributeValue(enMetaTags.Type);
                var pageNo = tx.GetXMLAttributeValue(enMetaTags.pageNo);
                var bbox = GetBoundingBox(tx);
                // pageNo and the box values are inserted unquoted, so they compare as numbers.
                var xPathDC =
            string.Format(
                "//Structure/Document//*[ @pageNo = {0} and @ID != '{1}' and  ((@Order = 0 and starts-with(@type,'wdTextFrameStory')) or  @type = 'wdMainTextStory')  and @bottom <= {2} ]",
                pageNo, tid, bbox.Top);
                var docCompNodes = _rootStructsNode.SelectNodes(xPathDC);

                if (docCompNodes.Count == 0)
                {
                    xPathDC = string.Format("//Structure/Document//*[ @pageNo = {0} and @ID != '{1}' and  ((@Order = 0 and starts-with(@type,'wdTextFrameStory')) or  @type = 'wdMainTextStory')  and @top <= {2} and @bottom > {3}]", pageNo, tid, bbox.Top, bbox.Top);
                    docCompNodes = _rootStructsNode.SelectNodes(xPathDC);
                }

                if (docCompNodes.Count == 0)
                {
                    xPathDC = string.Format("//Structure/Document//*[ @pageNo = {0} and @ID != '{1}' and  ((@Order = 0 and starts-with(@type,'wdTextFrameStory')) or  @type = 'wdMainTextStory')  and @top > {2} and @top <= {3} ]", pageNo, tid, bbox.Top, bbox.Bottom);
                    // The XPath is absolute, so selecting from Data still searches the Structure
                    // tree.
                    docCompNodes = _rootDataNode.SelectNodes(xPathDC);
                }
                // Set whether or not an anchor is found.
                tx.SetXMLAttributeValue(enMetaTags.Order, 0);
                var isinside = false;
                if (docCompNodes.Count > 0)
                {
                    // The last candidate in document order is the starting anchor.
                    anchorNode = docCompNodes[docCompNodes.Count - 1];
                    var bbox1 = GetBoundingBox(anchorNode);
                    // For a candidate's bottom edge, a horizontal line, the point-to-line distance
                    // reduces to the vertical gap between that bottom and the figure's top.
                    // Example: bottoms at 250 and 280 against a figure top of 300 give 50 and 20,
                    // so the second wins. Ties go to the smaller straight distance from the
                    // candidate's bottom-left corner to the figure's top-left.
                    var closest = DistanceFromPointToLine(bbox1.Left, bbox1.Bottom,
        bbox1.Right, bbox1.Bottom,
        bbox.Left, bbox.Top);
                    var closestAbs = DistanceFromPointToPoint(bbox1.Left, bbox1.Bottom,
         bbox.Left, bbox.Top);
                    for (int i = 1; i < docCompNodes.Count; i++)
                    {
                        var bbox2 = GetBoundingBox(docCompNodes[i]);
                        var dist = DistanceFromPointToLine(bbox2.Left, bbox2.Bottom,
                            bbox2.Right, bbox2.Bottom,
                            bbox.Left, bbox.Top);

                        var distAbs = DistanceFromPointToPoint(bbox2.Left, bbox2.Bottom,
                               bbox.Left, bbox.Top);
                        // A candidate that fully contains the figure and is not a table cell is
                        // taken whatever its distance.
                        isinside = bbox2.Left <= bbox.Left && bbox.Right <= bbox2.Right && bbox2.Top <= bbox.Top &&
                                   bbox.Bottom <= bbox2.Bottom &&
                                   (docCompNodes[i].Name != "TD" && docCompNodes[i].Name != "TH");
                        if ((dist < closest || (dist == closest && distAbs < closestAbs)) | isinside)
                        {
                            anchorNode = docCompNodes[i];
                            closest = dist;
                            closestAbs = distAbs;
                        }
                    }
                    var name1 = anchorNode.Name;
                    // A cell that does not contain the figure is replaced by its enclosing Table.
                    if (name1 == "TD" || name1 == "TH")
                    {
                        if (!isinside)
                        {
                            while (anchorNode != null && anchorNode.Name != "Table")
                                anchorNode = anchorNode.ParentNode;
                        }
                    }
                    // Containment makes the anchor itself the owner. Otherwise the anchor's parent
                    // is the owner, unless that parent is Document, in which case no ParentID is
                    // set.
                    if (isinside)
                    {
                        tx.SetXMLAttributeValue(enMetaTags.ParentID, anchorNode.GetXMLAttributeValue(enMetaTags.ID));
                    }
                    else if (anchorNode.ParentNode.Name != "Document")
                    {
                        tx.SetXMLAttributeValue(enMetaTags.ParentID, anchorNode.ParentNode.GetXMLAttributeValue(enMetaTags.ID));
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                throw;
            }
            return anchorNode;
        }
        private void UpdateDataElementOrderForTextBox(XmlNode tx, XmlNode afterNode)
        {
            if (tx == null || afterNode == null) return;
            var page = tx.GetXMLAttributeValue(enMetaTags.pageNo);
            var parentId = tx.GetXMLAttributeValue(enMetaTags.ID);
            while (afterNode.NextSibling != null
                && (afterNode.NextSibling.Name == "L"
                || (afterNode.NextSibling.Name == "Figure"
                    && (afterNode.NextSibling.Attributes["artifact"] == null || afterNode.NextSibling.Attributes["artifact"].Value == "no")
                    && afterNode.NextSibling.Attributes["pageNo"].Value == page && afterNode.NextSibling.Attributes["Placement"].Value == "Block"
                    && float.Parse(afterNode.NextSibling.Attributes["left"].Value) < float.Parse(tx.Attributes["left"].Value))))
                afterNode = afterNode.NextSibling;
            int values;
            if (int.TryParse(afterNode.GetXMLAttributeValue(enMetaTags.End), out values))
            {
                tx.SetXMLAttributeValue(enMetaTags.Start, values);
                tx.SetXMLAttributeValue(enMetaTags.End, values + 1);
            }
            tx.ParentNode.RemoveChild(tx);
            int order = int.Parse(afterNode.Name == "L" ? afterNode.LastChild.GetXMLAttributeValue(enMetaTags.ID) : afterNode.GetXMLAttributeValue(enMetaTags.ID));
            bool inTable = false;
            if (afterNode.Name == "TD" || afterNode.Name == "TH")
            {
                float fBbLeft = float.Parse(tx.Attributes["left"].Value);
                float fBbTop = float.Parse(tx.Attributes["top"].Value);
                float fBbRight = float.Parse(tx.Attributes["right"].Value);

                float fTdLeft = float.Parse(afterNode.Attributes["left"].Value);
                float fTdTop = float.Parse(afterNode.Attributes["top"].Value);
                float fTdRight = float.Parse(afterNode.Attributes["right"].Value);
                float fTdBottom = float.Parse(afterNode.Attributes["bottom"].Value);

                inTable = fTdLeft <= fBbLeft && fBbRight <= fTdRight && fTdTop <= fBbTop && fBbTop < fTdBottom + 3; // + 3 is for better check

                if (!inTable)
                {
                    while (afterNode != null && afterNode.Name != "Table")
                        afterNode = afterNode.ParentNode;
                }
            }
            if (inTable)
                afterNode.AppendChild(tx);
            else
                afterNode.ParentNode.InsertAfter(tx, afterNode);
            // Update the order of the text box contents to keep them after the preceding elements
            var list = _rootDataNode.SelectNodes("./*[@pageNo='" + page + "' and @ParentID ='" + parentId + "']");
            if (list.Count == 0)
                return;
            XmlNodeList afterList = null;
            while ((afterList == null || afterList.Count == 0) && order > 1)
            {
                afterList = _rootDataNode.SelectNodes("./*[@pageNo='" + page + "' and @ParentID ='" + order-- + "']");
                if (afterList.Count > 0)
                {
                    float maxOrder = float.Parse(afterList[0].GetXMLAttributeValue(enMetaTags.DataElementOrder));
                    for (int i = 1; i < afterList.Count; i++)
                    {
                        float fAfterOrder = float.Parse(afterList[i].GetXMLAttributeValue(enMetaTags.DataElementOrder));
                        if (maxOrder < fAfterOrder)
                            maxOrder = fAfterOrder;
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        var doubOrder = maxOrder + (i + 1) / 1000f;
                        list[i].SetXMLAttributeValue(enMetaTags.DataElementOrder, doubOrder);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Every element under a Reference inside a TOCI is removed with its subtree, and data it
        /// owned is repointed to the Reference.
        /// </summary>
        protected void FixTOCStructure()
        {
            XmlNodeList TOCReferenceNodes = _rootStructsNode.SelectNodes("//TOCI/Reference/*");
            foreach (XmlNode referenceNode in TOCReferenceNodes)
            {
                RemoveStructureNode(referenceNode);
            }
        }

        //=============================================

        private static XmlNode PrevElementSibling(XmlNode node)
        {
            // Skips text, whitespace and comment siblings. Null when the node is null or has no
            // earlier element sibling.
            XmlNode n = node != null ? node.PreviousSibling : null;
            while (n != null && n.NodeType != XmlNodeType.Element)
                n = n.PreviousSibling;
            return n;
        }

        /// <summary>
        /// Mirror of PrevElementSibling, moving forward.
        /// </summary>
        private static XmlNode NextElementSibling(XmlNode node)
        {
            XmlNode n = node != null ? node.NextSibling : null;
            while (n != null && n.NodeType != XmlNodeType.Element)
                n = n.NextSibling;
            return n;
        }

        /// <summary>
        /// Merges a table's leading caption with an identical Caption element directly before the
        /// table. Both must share integer top, left, right, bottom and page, and the same type. The
        /// caption inside the table takes the earlier caption's start and its data, and the earlier
        /// caption is removed.
        /// </summary>
        private void MergeDuplicateTableCaptions(XmlNode xTable)
        {
            if (xTable == null || xTable.ChildNodes.Count == 0) return;
            // The first child's name must contain "Caption"; the preceding element sibling must be
            // named Caption, ignoring case.
            if (!xTable.ChildNodes[0].Name.Contains("Caption")) return;
            XmlNode xTableCaption = xTable.ChildNodes[0];
            if (xTableCaption == null) return;

            XmlNode sibBefore = PrevElementSibling(xTable);
            if (sibBefore == null || !sibBefore.Name.Equals("Caption", StringComparison.OrdinalIgnoreCase))
                return;

            int topA, topB, leftA, leftB, rightA, rightB, bottomA, bottomB;
            // Any coordinate that is not an integer, such as "72.5", stops the merge.
            if (!(int.TryParse(sibBefore.GetXMLAttributeValue(enMetaTags.Top), out topA) &&
                  int.TryParse(xTableCaption.GetXMLAttributeValue(enMetaTags.Top), out topB) &&
                  int.TryParse(sibBefore.GetXMLAttributeValue(enMetaTags.Left), out leftA) &&
                  int.TryParse(xTableCaption.GetXMLAttributeValue(enMetaTags.Left), out leftB) &&
                  int.TryParse(sibBefore.GetXMLAttributeValue(enMetaTags.Right), out rightA) &&
                  int.TryParse(xTableCaption.GetXMLAttributeValue(enMetaTags.Right), out rightB) &&
                  int.TryParse(sibBefore.GetXMLAttributeValue(enMetaTags.Bottom), out bottomA) &&
                  int.TryParse(xTableCaption.GetXMLAttributeValue(enMetaTags.Bottom), out bottomB))) return;

            bool sameBBox = (topA == topB && leftA == leftB && rightA == rightB && bottomA == bottomB);

            int pageA, pageB;
            if (!(int.TryParse(sibBefore.GetXMLAttributeValue(enMetaTags.pageNo), out pageA) &&
                  int.TryParse(xTableCaption.GetXMLAttributeValue(enMetaTags.pageNo), out pageB))) return;
            bool samePage = (pageA == pageB);

            bool sameType = (sibBefore.GetXMLAttributeValue(enMetaTags.Type) ==
                              xTableCaption.GetXMLAttributeValue(enMetaTags.Type));

            if (sameBBox && samePage && sameType)
            {
                // Copy Start of earlier caption to the kept caption
                var textStart = sibBefore.GetXMLAttributeValue(enMetaTags.Start);
                // Only start changes on the kept caption, so it then spans from the earlier
                // caption's start to its own end.
                xTableCaption.SetXMLAttributeValue(enMetaTags.Start, textStart);

                var partnerID = sibBefore.GetXMLAttributeValue(enMetaTags.ID);
                var ourID = xTableCaption.GetXMLAttributeValue(enMetaTags.ID);

                // Move all children of the removed caption's ParentID to the kept caption's ParentID
                XmlNodeList dataChildren = _rootDataNode.SelectNodes(".//*[@ParentID='" + partnerID + "']");
                foreach (XmlNode child in dataChildren)
                {
                    child.SetXMLAttributeValue(enMetaTags.ParentID, ourID);
                }

                // Remove the earlier Caption
                sibBefore.ParentNode.RemoveChild(sibBefore);
            }
        }
        /// <summary>
        /// Two passes over tables whose type is not '0'. The first moves in, as first child, a
        /// Caption whose end equals the table's start and whose type matches the first row's, or
        /// else a preceding Caption sibling. The second pass looks at tables still not starting
        /// with a caption and appends a Caption whose start equals the table's end, or a following
        /// Caption sibling. Tables that already start with a caption get
        /// MergeDuplicateTableCaptions, with exceptions ignored.
        /// </summary>
        protected void AssociateCaptionsWithTables()
        {
            // Tables lacking a type attribute are not selected, because != against a missing
            // attribute is false.
            XmlNodeList tableElements = _rootStructsNode.SelectNodes("//Table[@type != '0']");

            foreach (XmlNode tableElement in tableElements)
            {
                if (tableElement.ChildNodes.Count == 0) { continue; }

                XmlNode firstRow = tableElement.ChildNodes[0];
                // The '=' test compares attribute text exactly, so "120" and "120.0" do not match.
                // The search covers the whole document.
                XmlNode matchingCaption = _rootStructsNode.SelectSingleNode("//Caption[@end='" +
                    tableElement.Attributes["start"].Value + "' and @type='" + firstRow.Attributes["type"].Value + "']");

                // Fall back to the immediate previous sibling when it is a Caption.
                if (matchingCaption == null && tableElement.PreviousSibling != null &&
                    tableElement.PreviousSibling.Name.Contains("Caption"))
                {
                    matchingCaption = tableElement.PreviousSibling;
                }

                if (matchingCaption != null)
                {
                    // A caption found elsewhere in the document is moved, not copied.
                    tableElement.InsertBefore(matchingCaption, firstRow);
                }
            }
            foreach (XmlNode tableElement in tableElements)
            {
                if (tableElement.ChildNodes.Count == 0) { continue; }

                // After the first pass this may be the caption just inserted.
                XmlNode firstRow = tableElement.ChildNodes[0];
                if (firstRow.Name.Contains("Caption"))
                {
                    // If the continued table's Caption is a duplicate of the previous table's Caption, then merge them into one.
                    try
                    {
                        // Errors from the merge are ignored; the table keeps its caption either
                        // way.
                        MergeDuplicateTableCaptions(tableElement);
                    }
                    catch
                    {
                    }
                    // Table starts with a caption; normal case.
                    continue;
                }

                // A caption starting where the table ends, with the same type as the first child.
                XmlNode matchingCaption = _rootStructsNode.SelectSingleNode("//Caption[@start='" +
                    tableElement.Attributes["end"].Value + "' and @type='" + firstRow.Attributes["type"].Value + "']");

                // Fall back to the immediate next sibling when it is a Caption.
                if (matchingCaption == null && tableElement.NextSibling != null &&
                    tableElement.NextSibling.Name.Contains("Caption"))
                {
                    matchingCaption = tableElement.NextSibling;
                }
                if (matchingCaption != null)
                {

                    // Appended after the last row.
                    tableElement.AppendChild(matchingCaption);
                }
            }
        }


        /// <summary>
        /// For each Note directly under Structure, sibling footnote-story elements lying inside its
        /// range are moved into it in start order. The move happens only when more than one element
        /// matches, and Note elements themselves are never moved.
        /// </summary>
        private void nestTagsinNotes()
        {
            // Nest the footnote story elements inside the Note that covers them.
            XmlNodeList importantNodes = _rootStructsNode.SelectNodes("Note");
            foreach (XmlNode top in importantNodes)
            {
                XmlNodeList childrenNodes = _rootStructsNode.SelectNodes("*[@start>=" + top.GetXMLAttributeValue(enMetaTags.Start) + " and @end<=" + top.GetXMLAttributeValue(enMetaTags.End) + " and @start!=@end and @type='wdFootnotesStory']");

                int count = childrenNodes.Count;
                if (count > 1)
                {
                    foreach (XmlNode child in childrenNodes)
                    {
                        // Only elements still directly under Structure move.
                        if (child.Name != "Note" && child.ParentNode == _rootStructsNode)
                        {
                            // Each element goes before the first Note child whose integer start is
                            // greater than its own, or at the end. Example: Note children starting
                            // at 10 and 40 receive an element starting at 25 between them.
                            if (top.ChildNodes != null)
                            {
                                int startChild = int.Parse(child.GetXMLAttributeValue(enMetaTags.Start));
                                int endChild = int.Parse(child.GetXMLAttributeValue(enMetaTags.End));

                                // find the first child of the note that starts after this one so that we are in order
                                XmlNode nodeToInsertBefore = null;
                                foreach (XmlNode topChild in top.ChildNodes)
                                {
                                    // Every Note child needs integer start and end.
                                    int startTopChild = int.Parse(topChild.GetXMLAttributeValue(enMetaTags.Start));
                                    int endTopChild = int.Parse(topChild.GetXMLAttributeValue(enMetaTags.End));

                                    if (startTopChild > startChild)
                                    {
                                        nodeToInsertBefore = topChild;
                                        break;
                                    }
                                }
                                if (nodeToInsertBefore != null)
                                    top.InsertBefore(child, nodeToInsertBefore);
                                else
                                    top.AppendChild(child);
                            }
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Fills _headerBottoms and _footerTops. Only headers with one exact xPath value are read,
        /// but every Footer is. Page numbers and coordinates must be integers, or int.Parse throws.
        /// </summary>
        protected void EstablishHeaderAndFooterBoundaries()
        {
            XPathNavigator nav = _tagsDoc.CreateNavigator();

            string xPath =
                   "/PAW/Data/Header[@xPath='0,0,999999,999999']";

            XPathExpression xPathExpression =
                     nav.Compile(xPath);

            XPathNodeIterator itHeaderNodes = nav.Select(xPathExpression);
            while (itHeaderNodes.MoveNext())
            {
                XmlNode header = (XmlNode)itHeaderNodes.Current.UnderlyingObject;
                // Headers without a page are skipped.
                if (header.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                {

                    int maxTopHeader = int.Parse(header.GetXMLAttributeValue(enMetaTags.Bottom));
                    _headerBottoms[int.Parse(header.GetXMLAttributeValue(enMetaTags.pageNo))] = maxTopHeader;
                }
            }

            xPath =
                 "/PAW/Data/Footer";

            xPathExpression =
                    nav.Compile(xPath);

            XPathNodeIterator itFooterNodes = nav.Select(xPathExpression);
            while (itFooterNodes.MoveNext())
            {
                XmlNode footer = (XmlNode)itFooterNodes.Current.UnderlyingObject;
                if (footer.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                {
                    // the minimum top of the footer shall be considers when establishing the lower boundry of the sorted area.
                    int minBottomFooter = int.Parse(footer.GetXMLAttributeValue(enMetaTags.Top));
                    _footerTops[int.Parse(footer.GetXMLAttributeValue(enMetaTags.pageNo))] = minBottomFooter;
                }
            }
        }
        protected bool IsInHeader(int pageNumber, BoundingBox bbox)
        {
            return false;
        }

        protected bool IsInFooter(int pageNumber, BoundingBox bbox)
        {
            return false;
        }
        /// <summary>
        /// Reorders the Data section. Main-text elements are re-appended in text order, with a
        /// page-background figure before each new page. Figures and text frames are then placed per
        /// story, and footnotes, headers and footers are positioned by page. Consecutive duplicates
        /// are removed, endnotes go to the end, and every element is numbered through Order.
        /// Background merges, order fixes, story sorting and caption linking follow.
        /// </summary>
        protected void ProcessDataNodes()
        {
            try
            {
                // Grab back the list of nodes to preserve
                XPathNavigator nav = _tagsDoc.CreateNavigator();

                string xPath =
                "/PAW/Data/*[@type='wdMainTextStory']";

                XPathExpression mainTextStoryElementXPath =
                         nav.Compile(xPath);

                // Numeric sort by start, then end.
                mainTextStoryElementXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                XPathNodeIterator mainTextStoryElements = nav.Select(mainTextStoryElementXPath);

                // Add page background figures so figures and text frames can be inserted into them later
                int previousPageNo = 0;
                XmlNode node;
                int pageNo;
                while (mainTextStoryElements.MoveNext())
                {
                    node = (XmlNode)mainTextStoryElements.Current.UnderlyingObject;

                    var pageString = node.GetXMLAttributeValue(enMetaTags.pageNo);
                    // Every main-text element needs an integer pageNo.
                    pageNo = int.Parse(pageString);

                    // Page changes are detected in text order, so a page is checked again each
                    // time a run of its elements begins.
                    if (pageNo != previousPageNo)
                    {
                        int pColor = int.MinValue;
                        float pWidth = 0;
                        float pHeight = 0;

                        previousPageNo = pageNo;

                        // Color stays int.MinValue when MetaData has no pageColor for the page,
                        // and then no background is added.
                        GetPageParamaters(pageString, ref pHeight, ref pWidth, ref pColor);

                        if (pColor != int.MinValue)
                        {
                            // the original node
                            var onode = node;

                            // Full-page artifact Figure spanning from 0,0 to the page width and
                            // height. It is appended before the current element is re-appended, so
                            // it precedes that page's content.
                            node = _tagsDoc.CreateNode(XmlNodeType.Element, "Figure", "");
                            node.SetXMLAttributeValue(enMetaTags.pageNo, pageString);
                            node.SetXMLAttributeValue(enMetaTags.Type, "wdMainTextStory");
                            node.SetXMLAttributeValue(enMetaTags.Display, "Block");
                            node.SetXMLAttributeValue(enMetaTags.ID, Taggable.UniqueId);
                            node.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                            node.SetXMLAttributeValue(enMetaTags.imagecolor, "Background");
                            node.SetXMLAttributeValue(enMetaTags.imageData, "");
                            node.SetXMLAttributeValue(enMetaTags.textAlignment, "figure");
                            node.SetXMLAttributeValue(enMetaTags.printOrder, "0");
                            node.SetXMLAttributeValue(enMetaTags.Top, "0");
                            node.SetXMLAttributeValue(enMetaTags.Bottom, pHeight.ToString());
                            node.SetXMLAttributeValue(enMetaTags.Left, "0");
                            node.SetXMLAttributeValue(enMetaTags.Right, pWidth.ToString());

                            node.SetXMLAttributeValue(enMetaTags.PageBackground, "yes");
                            node.SetXMLAttributeValue(enMetaTags.TextSelectionIgnore, "no");
                            _rootDataNode.AppendChild(node);
                            node = onode;
                        }
                    }

                    // Remove-and-append moves each main-text element to the end in sorted order,
                    // leaving all other Data elements in front.
                    _rootDataNode.RemoveChild(node);
                    _rootDataNode.AppendChild(node);
                }

                // Boundaries are recorded before the per-story sorting.
                EstablishHeaderAndFooterBoundaries();
                SortFiguresAndTextboxesInStory(nav, "wdMainTextStory");
                SortFiguresAndTextboxesInStory(nav, "wdPrimaryHeaderStory");
                SortFiguresAndTextboxesInStory(nav, "wdFirstPageHeaderStory");
                SortFiguresAndTextboxesInStory(nav, "wdEvenPagesHeaderStory");
                SortFiguresAndTextboxesInStory(nav, "wdPrimaryFooterStory");
                SortFiguresAndTextboxesInStory(nav, "wdFirstPageFooterStory");
                SortFiguresAndTextboxesInStory(nav, "wdEvenPagesFooterStory");
                SortFiguresAndTextboxesInStory(nav, "wdFootnotesStory");
                SortFiguresAndTextboxesInStory(nav, "wdEndnotesStory");

                xPath =
               "/PAW/Data/*[@type='wdMainTextStory' and @pageNo][last()]";

                // The largest page comes from the last main-text element with a pageNo in document
                // order, or 1 if there is none.
                XmlNode lastNode = _rootDataNode.SelectSingleNode(xPath);
                int maxPageNumber = 1;

                if (lastNode != null)
                {
                    maxPageNumber = int.Parse(lastNode.GetXMLAttributeValue(enMetaTags.pageNo));
                }

                mainTextStoryElementXPath =
                         nav.Compile("/PAW/Data/*[@type='wdFootnotesStory']");

                mainTextStoryElementXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);

                XPathNodeIterator footNodes = nav.Select(mainTextStoryElementXPath);
                var nodeList = new List<XmlNode>();
                XmlNode footNode;
                while (footNodes.MoveNext())
                {
                    footNode = (XmlNode)footNodes.Current.UnderlyingObject;

                    nodeList.Add(footNode);
                    // Footnotes are detached first and re-inserted below.
                    _rootDataNode.RemoveChild(footNode);
                }

                for (int i = 0; i < nodeList.Count; i++)
                {
                    XmlNode addNode = nodeList[i];

                    // A footnote without a page goes to the end.
                    if ((addNode.GetXMLAttributeValue(enMetaTags.pageNo) == null))
                    {
                        _rootDataNode.AppendChild(addNode);
                        continue;
                    }

                    int addPageNo = int.Parse(addNode.GetXMLAttributeValue(enMetaTags.pageNo));
                    XmlNode afterNode = null;

                    // afterNode ends as the last element in document order whose page is ≤ the
                    // footnote's page.
                    foreach (XmlNode n in _rootDataNode)
                    {
                        if ((n.GetXMLAttributeValue(enMetaTags.pageNo) == null))
                            continue;

                        int afterPageNo = int.Parse(n.GetXMLAttributeValue(enMetaTags.pageNo));

                        if (addPageNo >= afterPageNo)
                            afterNode = n;
                    }

                    if (afterNode != null)
                    {
                        int nextPageNo = addPageNo;
                        // Following footnotes whose page is not greater than the first one's are
                        // chained after it. Example: footnotes on pages 2, 2 and 3 with content on
                        // pages 1–3: both page-2 footnotes follow the last element of page ≤ 2,
                        // and the loop stops at the page-3 one.
                        while (nextPageNo <= addPageNo)
                        {
                            _rootDataNode.InsertAfter(addNode, afterNode);

                            afterNode = addNode;
                            nodeList.RemoveAt(i);

                            if (i < nodeList.Count)
                            {
                                addNode = nodeList[i];

                                if (addNode.GetXMLAttributeValue(enMetaTags.pageNo) == null)
                                    break;
                                nextPageNo = int.Parse(addNode.GetXMLAttributeValue(enMetaTags.pageNo));
                            }
                            else
                                break;
                        }

                        // Offsets the loop's i++, since the inserted items were removed from the
                        // list.
                        i--;
                    }
                    else
                        _rootDataNode.PrependChild(addNode);
                }
                xPath =
             "/PAW/Data/*[@type='wdPrimaryHeaderStory' or @type='wdFirstPageHeaderStory' or @type='wdEvenPagesHeaderStory']";

                mainTextStoryElementXPath =
                         nav.Compile(xPath);

                mainTextStoryElementXPath.AddSort("@pageNo", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);

                XPathNodeIterator headerNodes = nav.Select(mainTextStoryElementXPath);
                nodeList = new List<XmlNode>();

                XmlNode currNode;
                while (headerNodes.MoveNext())
                {
                    currNode = (XmlNode)headerNodes.Current.UnderlyingObject;
                    nodeList.Add(currNode);

                    // Header and footer pages can raise maxPageNumber past the last main-text
                    // page.
                    if (currNode.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                    {
                        int nodePageNo = int.Parse(currNode.GetXMLAttributeValue(enMetaTags.pageNo));
                        if (nodePageNo > maxPageNumber)
                            maxPageNumber = nodePageNo;
                    }
                    _rootDataNode.RemoveChild(currNode);
                }

                xPath =
             "/PAW/Data/*[@type='wdPrimaryFooterStory' or @type='wdFirstPageFooterStory' or @type='wdEvenPagesFooterStory']";

                mainTextStoryElementXPath =
                         nav.Compile(xPath);

                mainTextStoryElementXPath.AddSort("@pageNo", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                XPathNodeIterator footerNodes = nav.Select(mainTextStoryElementXPath);
                var footernodeList = new List<XmlNode>();
                XmlNode currFootNode;

                while (footerNodes.MoveNext())
                {
                    currFootNode = (XmlNode)footerNodes.Current.UnderlyingObject;
                    footernodeList.Add(currFootNode);

                    if (currFootNode.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                    {
                        int nodePageNo = int.Parse(currFootNode.GetXMLAttributeValue(enMetaTags.pageNo));
                        if (nodePageNo > maxPageNumber)
                            maxPageNumber = nodePageNo;
                    }

                    _rootDataNode.RemoveChild(currFootNode);
                }


                // For each page, headers are inserted before the first element of that page, or
                // failing that, of the next page that has one. Footers go after the last element
                // of that page or of the nearest earlier page. Example: with nothing on page 3,
                // the page-3 headers go before the first page-4 element.
                for (int page = 1; /* 1st page is 1 */ page <= maxPageNumber; page++)
                {
                    XmlNode afterNode = null;

                    int prevPageNo = page;
                    while (afterNode == null)
                    {
                        // Beyond the last page no anchor exists, so the search stops.
                        if (prevPageNo > maxPageNumber)
                            break;

                        foreach (XmlNode n in _rootDataNode)
                        {
                            if (n.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                            {
                                int nodePageNo = int.Parse(n.GetXMLAttributeValue(enMetaTags.pageNo));

                                if (nodePageNo == prevPageNo)
                                {
                                    afterNode = n;
                                    break;
                                }
                            }
                        }

                        if (afterNode == null)
                            prevPageNo++; // try the next one
                    }


                    if (afterNode != null)
                    {
                        // The lists are sorted by page, so the scan stops at the first item from a
                        // later page. Inserting each header before the same anchor keeps their
                        // order.
                        for (int i = 0; i < nodeList.Count; i++)
                        {
                            XmlNode addNode = nodeList[i];
                            int addPageNo = int.Parse(addNode.GetXMLAttributeValue(enMetaTags.pageNo));
                            if (addPageNo == page)
                            {
                                _rootDataNode.InsertBefore(addNode, afterNode);

                                nodeList.RemoveAt(i);
                                i--;
                            }

                            if (addPageNo > page)
                                break;
                        }
                    }
                    else
                    {
                        // No anchor on this or any later page: the headers are appended.
                        for (int i = 0; i < nodeList.Count; i++)
                        {
                            XmlNode addNode = nodeList[i];
                            int addPageNo = int.Parse(addNode.GetXMLAttributeValue(enMetaTags.pageNo));
                            if (addPageNo == page)
                            {
                                _rootDataNode.AppendChild(addNode);
                                nodeList.RemoveAt(i);
                                i--;
                            }

                            if (addPageNo > page)
                                break;
                        }
                    }

                    afterNode = null;
                    prevPageNo = page;
                    while (afterNode == null)
                    {
                        if (prevPageNo <= 0)
                            break;

                        // Keeps the last matching element, unlike the header search, which stops
                        // at the first.
                        foreach (XmlNode n in _rootDataNode)
                        {
                            if ((n.GetXMLAttributeValue(enMetaTags.pageNo) != null))
                            {
                                int nodePageNo =
                                    int.Parse(n.GetXMLAttributeValue(enMetaTags.pageNo));

                                if (nodePageNo == prevPageNo)
                                    afterNode = n;
                            }
                        }

                        if (afterNode == null)
                            prevPageNo--;
                    }
                    if (afterNode != null)
                    {
                        for (int i = 0; i < footernodeList.Count; i++)
                        {
                            XmlNode addNode = (XmlNode)footernodeList[i];
                            int addPageNo = int.Parse(addNode.GetXMLAttributeValue(enMetaTags.pageNo));
                            if (addPageNo == page)
                            {
                                // Each footer becomes the anchor for the next, keeping footers in
                                // order.
                                _rootDataNode.InsertAfter(addNode, afterNode);
                                afterNode = addNode;

                                footernodeList.RemoveAt(i);
                                i--;
                            }

                            if (addPageNo > page)
                                break;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < footernodeList.Count; i++)
                        {
                            XmlNode addNode = (XmlNode)footernodeList[i];
                            int addPageNo = int.Parse(addNode.GetXMLAttributeValue(enMetaTags.pageNo));
                            if (addPageNo == page)
                            {
                                _rootDataNode.AppendChild(addNode);
                                footernodeList.RemoveAt(i);

                                i--;
                            }

                            if (addPageNo > page)
                                break;
                        }
                    }

                }


                int prevX = int.MinValue;
                int prevY = int.MinValue;
                string prevHeight = "";
                string prevType = "";
                string prevTop = "";
                string prevBottom = "";
                int nodeCount = _rootDataNode.ChildNodes.Count;
                // Removes an element identical to the previous element that had a start. Identical
                // means the same name, type, start, end and box strings. Elements without a start
                // never count as duplicates and do not reset the comparison.
                for (int i = 0; i < nodeCount; i++)
                {
                    XmlNode currentNode = _rootDataNode.ChildNodes[i];
                    string xType = currentNode.Name;
                    // xHeight holds the type attribute, xWidth the start and xY the end.
                    string xHeight = currentNode.GetXMLAttributeValue(enMetaTags.Type);
                    int xWidth = -1;
                    if (currentNode.GetXMLAttributeValue(enMetaTags.Start) != null)
                        xWidth = int.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Start));
                    int xY = -1;
                    if (currentNode.GetXMLAttributeValue(enMetaTags.End) != null)
                        xY = int.Parse(currentNode.GetXMLAttributeValue(enMetaTags.End));

                    string xxPath = "";
                    if (currentNode.GetXMLAttributeValue(enMetaTags.xPath) != null)
                    {
                        xxPath = currentNode.GetXMLAttributeValue(enMetaTags.xPath);
                    }
                    else
                    {
                        // Without xPath, the box string is assembled from left and right; without
                        // yPath, from top and bottom.
                        if (currentNode.GetXMLAttributeValue(enMetaTags.Left) != null)
                        {
                            // create an xPath (left, right, right, left)
                            xxPath = currentNode.GetXMLAttributeValue(enMetaTags.Left) + "," +
                                     currentNode.GetXMLAttributeValue(enMetaTags.Right) + "," +
                                     currentNode.GetXMLAttributeValue(enMetaTags.Right) + "," +
                                     currentNode.GetXMLAttributeValue(enMetaTags.Left);
                        }
                    }

                    string yxPath = "";
                    if (currentNode.GetXMLAttributeValue(enMetaTags.yPath) != null)
                    {
                        yxPath = currentNode.GetXMLAttributeValue(enMetaTags.yPath);
                    }
                    else
                    {
                        if (currentNode.GetXMLAttributeValue(enMetaTags.Top) != null)
                        {
                            yxPath = currentNode.GetXMLAttributeValue(enMetaTags.Top) + "," +
                                     currentNode.GetXMLAttributeValue(enMetaTags.Top) + "," +
                                     currentNode.GetXMLAttributeValue(enMetaTags.Bottom) + "," +
                                     currentNode.GetXMLAttributeValue(enMetaTags.Bottom);
                        }
                    }

                    if (xWidth != -1 && xType.Equals(prevType)
                       && xHeight.Equals(prevHeight)
                       && xWidth == prevX
                       && xY == prevY
                       && xxPath.Equals(prevTop)
                        && yxPath.Equals(prevBottom))
                    {
                        // i and nodeCount are stepped back because ChildNodes is live and shifts
                        // after a removal.
                        _rootDataNode.RemoveChild(currentNode);
                        i--;
                        nodeCount--;
                    }
                    else
                    {
                        if (xWidth != -1)
                        {
                            prevType = xType;
                            prevHeight = xHeight;
                            prevX = xWidth;
                            prevY = xY;
                            prevBottom = yxPath;
                            prevTop = xxPath;

                        }
                    }
                }

                // Move the endnotes data elements to the end
                xPath =
              "/PAW/Data/*[@type='wdEndnotesStory']";

                mainTextStoryElementXPath =
                         nav.Compile(xPath);
                mainTextStoryElementXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                mainTextStoryElementXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);
                XPathNodeIterator endnoteElements = nav.Select(mainTextStoryElementXPath);
                var endnoteElementNodeList = new List<XmlNode>();
                XmlNode currentEndnote;
                while (endnoteElements.MoveNext())
                {
                    currentEndnote = (XmlNode)endnoteElements.Current.UnderlyingObject;
                    endnoteElementNodeList.Add(currentEndnote);
                    // Endnotes are re-appended at the very end, in start then end order.
                    _rootDataNode.RemoveChild(currentEndnote);
                }

                foreach (XmlNode endnote in endnoteElementNodeList)
                {
                    _rootDataNode.AppendChild(endnote);
                }

                // Assign the order of the data elements
                int pgNo = 2;
                // Numbering starts at 2 and skips one value on every page change and after every
                // run of Header elements. Example: a Header on page 1 gets 2, a following page-1
                // Span gets 4, and a page-2 Span gets 6. lastType starts as "1", so the first
                // page-1 element causes no skip.
                string lastType = "1";
                string endnoteID = "";
                foreach (XmlNode ndNode in _rootDataNode.ChildNodes)
                {
                    if (ndNode.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                    {
                        if (ndNode.GetXMLAttributeValue(enMetaTags.pageNo) != lastType)
                        {
                            pgNo++;
                            lastType = ndNode.GetXMLAttributeValue(enMetaTags.pageNo);
                        }
                    }
                    if (endnoteID == "Header")
                    {
                        if (ndNode.Name != "Header")
                        {
                            pgNo++;
                        }
                    }
                    endnoteID = ndNode.Name;
                    ndNode.SetXMLAttributeValue(enMetaTags.Order, (pgNo++).ToString());
                }

                // The merges run after Order is assigned, because they sort by it.
                MergeBackgroundArtifactsOnTheSameRowOrColumn();


                MergeBackgroundArtifactsForTheSameListItemOrTableCell();

                // This pass and MoveFootnoteToTop set some Orders to values left free by the skips
                // above, such as one below a page's first element.
                MovePageBackgroundArtifactToTop();

                MoveFootnoteToTop();

                // Reorder the stories
                SortAllStories();

                LinkCaptionsToFiguresInList();

            }
            catch (Exception EX)
            {
                throw EX;
            }
        }

        /// <summary>
        /// For every page, Captions directly under Document in the main text that are not artifacts
        /// move into the first LBody on the page whose range contains the caption's start. Captions
        /// with no such LBody stay where they are.
        /// </summary>
        private void LinkCaptionsToFiguresInList()
        {
            string xPath = "/PAW/Data/*[@type='wdMainTextStory' and @pageNo][last()]";

            XmlNode lastNode = _rootDataNode.SelectSingleNode(xPath);
            int maxPageNumber = 1;

            if (lastNode != null)
            {
                maxPageNumber = int.Parse(lastNode.GetXMLAttributeValue(enMetaTags.pageNo));
            }

            for (int page = 1; /* 1st page is 1 */ page <= maxPageNumber; page++)
            {
                // The page is inserted unquoted and compared as a number.
                XmlNodeList captions = _rootStructsNode.SelectNodes("//Structure/Document/Caption[ @pageNo = " + page.ToString() + " and  @type = 'wdMainTextStory' and (not (@artifact) or  @artifact !='yes')  ]");

                foreach (XmlNode caption in captions)
                {
                    int pc = int.Parse(caption.Attributes["start"].Value);
                    XmlNode parent = _rootStructsNode.SelectSingleNode("//Structure/Document/*//LBody[ @pageNo = " + page.ToString() + " and  @type = 'wdMainTextStory' and (not (@artifact) or  @artifact !='yes')  and @start <= " + pc.ToString() + " and @end >=" + pc.ToString() + "  ]");
                    if (parent != null)
                    {
                        caption.ParentNode.RemoveChild(caption);
                        parent.AppendChild(caption);
                    }
                }

            }

        }


        /// <summary>
        /// Perpendicular distance from (pX, pY) to the infinite line through (X1, Y1) and (X2, Y2).
        /// For a horizontal edge with Y1 = Y2 it equals |Y1 − pY|. Example: an edge at y 250 from x
        /// 10 to x 200 and the point (50, 300) give 50. Equal endpoints give 0/0, which is NaN.
        /// </summary>
        private static double DistanceFromPointToLine(double X1, double Y1, double X2, double Y2, double pX, double pY)
        {
            return Math.Abs((X2 - X1) * (Y1 - pY) - (X1 - pX) * (Y2 - Y1)) / Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2));
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0) to (3,4) is 5.
        /// </summary>
        private static double DistanceFromPointToPoint(double X1, double Y1, double X2, double Y2)
        {
            return Math.Sqrt(Math.Pow(X2 - X1, 2) + Math.Pow(Y2 - Y1, 2));
        }

        /// <summary>
        /// Works page by page. Each block figure of the main text moves right after the nearest
        /// text element above it. Each text-frame story's elements move after the nearest text
        /// element above the frame's first element. Figures use three candidate tiers: elements
        /// entirely above, then elements spanning the figure's top, then elements starting within
        /// its height.
        /// </summary>
        private void SortAllStories()
        {
            string xPath =
                   "/PAW/Data/*[@type='wdMainTextStory' and @pageNo][last()]";

            XmlNode lastNode = _rootDataNode.SelectSingleNode(xPath);
            int maxPageNumber = 1;

            if (lastNode != null)
            {
                maxPageNumber = int.Parse(lastNode.GetXMLAttributeValue(enMetaTags.pageNo));
            }

            for (int page = 1; /* 1st page is 1 */ page <= maxPageNumber; page++)
            {
                XmlNodeList blockFigures = _rootDataNode.SelectNodes("//Data/Figure[ @pageNo = " + page.ToString() + " and  @type = 'wdMainTextStory' and (not (@artifact) or  @artifact !='yes') and @Placement = 'Block' ]");
                // Other-story elements of the page, used only to collect the text-frame types
                // present.
                XmlNodeList otherTypes = _rootDataNode.SelectNodes("//Data/*[ @pageNo = " + page.ToString() + " and  @type != 'wdMainTextStory' ]");
                var storyNodes = new Dictionary<string, XmlNodeList>();
                foreach (XmlNode ndNode in otherTypes)
                {
                    var type = ndNode.Attributes["type"].Value;
                    if (!storyNodes.ContainsKey(type) && type.StartsWith("wdTextFrameStory"))
                    {
                        // All elements of one text-frame type on the page, in document order.
                        storyNodes[type] = _rootDataNode.SelectNodes("//Data/*[ @pageNo = " + page.ToString() +
                                                                     " and  @type = '" + type + "' ]");
                    }
                }

                foreach (XmlNode childNode in blockFigures)
                {
                    float pleft = float.Parse(childNode.Attributes["left"].Value);
                    float ptop = float.Parse(childNode.Attributes["top"].Value);
                    float pbottom = float.Parse(childNode.Attributes["bottom"].Value);
                    // pull to top of column
                    XmlNodeList columnPeersTopFootnotes = _rootDataNode.SelectNodes("//Data/*[ @pageNo = " + page.ToString() + " and name() != 'Figure' and  (@type = 'wdMainTextStory' or starts-with(@type,'wdTextFrameStory')  )  and @bottom <= " + ptop.ToString() + " ]");
                    if (columnPeersTopFootnotes.Count==0 )
                        columnPeersTopFootnotes = _rootDataNode.SelectNodes("//Data/*[ @pageNo = " + page.ToString() + " and name() != 'Figure' and  (@type = 'wdMainTextStory' or starts-with(@type,'wdTextFrameStory')  )  and @top <= " + ptop.ToString() + " and @bottom > " + ptop.ToString() + " ]");
                    if (columnPeersTopFootnotes.Count==0)
                    {
                         columnPeersTopFootnotes = _rootDataNode.SelectNodes("//Data/*[ @pageNo = " + page.ToString() + " and name() != 'Figure' and  (@type = 'wdMainTextStory' or starts-with(@type,'wdTextFrameStory')  )  and @top > " + ptop.ToString() + " and @top <= " + pbottom.ToString() + " ]");
                    }

                    if (columnPeersTopFootnotes.Count > 0)
                    {
                        double closest = double.MaxValue;
                        // The first candidate is the default. Later candidates replace it when
                        // their bottom-edge distance to the figure's top-left is smaller than the
                        // best so far.
                        XmlNode closestNode = columnPeersTopFootnotes[0];

                        for (int i = 1; i < columnPeersTopFootnotes.Count; i++)
                        {
                            XmlNode innerChild = columnPeersTopFootnotes[i];

                            float l = float.Parse(innerChild.Attributes["left"].Value);
                            float t = float.Parse(innerChild.Attributes["top"].Value);
                            float r = float.Parse(innerChild.Attributes["right"].Value);
                            float b = float.Parse(innerChild.Attributes["bottom"].Value);

                            var distance = DistanceFromPointToLine(l, b, r, b, pleft, ptop);
                            if (distance < closest)
                            {
                                closestNode = innerChild;
                                closest = distance;
                            }
                        }
                        childNode.ParentNode.RemoveChild(childNode);
                        // there might be several images that are supposed to be in one image file which are put in one block with different bounding boxes
                        // In case there are other figures after this one, we will pinpoint the last one of the same kind
                        // that starts left of the current node and insert the current node after it

                        while (closestNode.NextSibling != null
                            && closestNode.NextSibling.Name == "Figure"
                            && (closestNode.NextSibling.Attributes["artifact"] == null || closestNode.NextSibling.Attributes["artifact"].Value == "no")
                            && int.Parse(closestNode.NextSibling.Attributes["pageNo"].Value) == page && closestNode.NextSibling.Attributes["Placement"].Value == "Block"
                            && float.Parse(closestNode.NextSibling.Attributes["left"].Value) < float.Parse(childNode.Attributes["left"].Value))
                            closestNode = closestNode.NextSibling;

                        // Before inserting, the anchor advances over any following non-artifact
                        // block Figures on the page that lie further left, so figures side by side
                        // stay in left-to-right order. Example: an anchor followed by a figure at
                        // left 50 means a figure at left 200 is placed after that figure.
                        closestNode.ParentNode.InsertAfter(childNode, closestNode);
                    }
                }



                foreach (string key in storyNodes.Keys)
                {
                    // The frame's position is taken from the first element of its type.
                    float left = float.Parse(storyNodes[key][0].Attributes["left"].Value);
                    float top = float.Parse(storyNodes[key][0].Attributes["top"].Value);
                    // Candidates exclude figures and the frame's own type, and must end above the
                    // frame's top.
                    XmlNodeList textFrame = _rootDataNode.SelectNodes("//Data/*[ @pageNo = " + page.ToString() + " and name() != 'Figure' and  (@type = 'wdMainTextStory' or starts-with(@type,'wdTextFrameStory')  ) and @type != '" + key + "' and @bottom <= " + top.ToString() + " ]");


                    if (textFrame.Count > 0)
                    {
                        var closest = double.MaxValue;
                        var closestNode = textFrame[0];

                        for (int i = 1; i < textFrame.Count; i++)
                        {
                            var innerChild = textFrame[i];

                            float l = float.Parse(innerChild.Attributes["left"].Value);
                            float t = float.Parse(innerChild.Attributes["top"].Value);
                            float r = float.Parse(innerChild.Attributes["right"].Value);
                            float b = float.Parse(innerChild.Attributes["bottom"].Value);

                            var distance = DistanceFromPointToLine(l, b, r, b, left, top);
                            if (distance < closest)
                            {
                                closestNode = innerChild;
                                closest = distance;
                            }
                        }
                        // Inserted after the same anchor in reverse, so the frame's elements keep
                        // their order: a, b and c end up as anchor, a, b, c.
                        for (int i = storyNodes[key].Count - 1; i >= 0; i--)
                        {
                            XmlNode innerChild = storyNodes[key][i];
                            innerChild.ParentNode.RemoveChild(innerChild);
                            closestNode.ParentNode.InsertAfter(innerChild, closestNode);
                        }
                    }
                }
            }

        }



        /// <summary>
        /// Finds the top-level Structure element of the same type that encloses the node's range.
        /// It then returns the first Data element, in document order, of that type starting at or
        /// after that element's start. Null when the node lacks a start or end, or no enclosing
        /// element exists.
        /// </summary>
        private XmlNode GetFirstSibling(XmlNode xmlNode)
        {
            if (xmlNode == null) return null;
            var type = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
            if (xmlNode.GetXMLAttributeValue(enMetaTags.Start) == null)
                return null;
            var sourceStart = xmlNode.GetXMLAttributeValue(enMetaTags.Start);
            if (xmlNode.GetXMLAttributeValue(enMetaTags.End) == null)
                return null;
            var sourceEnd = xmlNode.GetXMLAttributeValue(enMetaTags.End);
            XmlNode parent= _rootStructsNode.SelectSingleNode("/PAW/Structure/*[@type='" + type + "' and @start<='" + sourceStart + "' and @end>='" + sourceEnd + "']");
            if (parent == null)
                return null;
            XmlNode child = _rootDataNode.SelectSingleNode("/PAW/Data/*[@type='" + type + "' and @start>='" + parent.GetXMLAttributeValue(enMetaTags.Start) + "']");
            return child;
        }

        /// <summary>
        /// Same enclosing element as GetFirstSibling. Returns the last Data element of the type
        /// whose start and end both lie inside it.
        /// </summary>
        private XmlNode GetLastSibling(XmlNode xmlNode)
        {
            if (xmlNode == null) return null;
            var type = xmlNode.GetXMLAttributeValue(enMetaTags.Type);
            if (xmlNode.GetXMLAttributeValue(enMetaTags.Start) == null)
                return null;
            var sourceStart = xmlNode.GetXMLAttributeValue(enMetaTags.Start);
            if (xmlNode.GetXMLAttributeValue(enMetaTags.End) == null)
                return null;
            var sourceEnd = xmlNode.GetXMLAttributeValue(enMetaTags.End);
            XmlNode parent = _rootStructsNode.SelectSingleNode("/PAW/Structure/*[@type='" + type + "' and @start<='" + sourceStart + "' and @end>='" + sourceEnd + "']");
            if (parent == null)
                return null;
            XmlNode child = _rootDataNode.SelectSingleNode("/PAW/Data/*[@type='" + type + "' and @start>='" + parent.GetXMLAttributeValue(enMetaTags.Start) + "' and @start<='" + parent.GetXMLAttributeValue(enMetaTags.End) + "' and @end<='" + parent.GetXMLAttributeValue(enMetaTags.End) + "'][last()]");
            return child;
        }
        /// <summary>
        /// Both nodes must be direct children of Data.
        /// </summary>
        private void MoveDataNode(XmlNode xmlNode, XmlNode refXmlNode, bool insertBefore)
        {
            _rootDataNode.RemoveChild(xmlNode);
            if (insertBefore)
                _rootDataNode.InsertBefore(xmlNode, refXmlNode);
            else
                _rootDataNode.InsertAfter(xmlNode, refXmlNode);
        }
        /// <summary>
        /// Puts the node after the last Data element whose page is below the given page; failing
        /// that, first; failing that, as the only child. The node is detached first, so it can
        /// never be its own anchor.
        /// </summary>
        private void MoveDataNode(XmlNode xmlNode, int beforePageNumber)
        {
            _rootDataNode.RemoveChild(xmlNode);
            // '<' converts both sides to numbers.
            XmlNode lastPageNode = _rootDataNode.SelectSingleNode("/PAW/Data/*[@pageNo<'" + beforePageNumber + "'][last()]");
            if (lastPageNode != null)
            {
                _rootDataNode.InsertAfter(xmlNode, lastPageNode);
            }
            else if (_rootDataNode.ChildNodes.Count > 0)
            {
                _rootDataNode.InsertBefore(xmlNode, _rootDataNode.ChildNodes[0]);
            }
            else
            {
                _rootDataNode.AppendChild(xmlNode);
            }
        }
        /// <summary>
        /// Picks where a box should go among searchList, and whether it goes before the chosen
        /// node. An intersecting node with a larger printOrder returns at once as a "before"
        /// anchor. An intersecting node with a smaller or equal printOrder becomes an "after"
        /// anchor, and distance checks stop from then on. Without any intersection, the nearest
        /// node by BoundingBox.GetDistance wins. With getParentParagraph, the anchor widens to the
        /// first or last Data element of the enclosing top-level structure element.
        /// </summary>
        private XmlNode GetAdjacentNode(BoundingBox bbox, int printOrder, XmlNodeList searchList, bool getParentParagraph, out bool isBeforeAdjacent)
        {

            isBeforeAdjacent = false;
            // An empty or null list gives null with isBeforeAdjacent false.
            if (searchList == null || searchList.Count == 0) return null;

            var isIntersecting = false;
            var closest = float.PositiveInfinity;
            XmlNode adjacentNode = null;
            foreach (XmlNode ndNode in searchList)
            {
                var txtBB = GetBoundingBox(ndNode);
                // Nodes without geometry are skipped.
                if (txtBB == null) continue;
                if (bbox.IntersectsWith(txtBB, 0.05)) //Consider that table cell has few line props and has small area
                {
                    int sourcePrintOrder = -1;
                    // A missing printOrder counts as -1.
                    if (ndNode.GetXMLAttributeValue(enMetaTags.printOrder) != null)
                        sourcePrintOrder = int.Parse(ndNode.GetXMLAttributeValue(enMetaTags.printOrder));

                    if (printOrder < sourcePrintOrder)
                    {
                        isBeforeAdjacent = true;
                        if (getParentParagraph)
                            adjacentNode = GetFirstSibling(ndNode);
                        if (adjacentNode == null)
                            adjacentNode = ndNode;
                        return adjacentNode;
                    }
                    else
                    {
                        isBeforeAdjacent = false;
                        if (getParentParagraph)
                            adjacentNode = GetLastSibling(ndNode);
                        if (adjacentNode == null)
                            adjacentNode = ndNode;
                        // Once set, this stops the distance branch for every later node, though a
                        // later intersecting node can still replace the anchor.
                        isIntersecting = true;
                    }
                }
                if (!isIntersecting)
                {
                    float offset = bbox.GetDistance(txtBB);
                    if (offset < closest)
                    {
                        closest = offset;
                        adjacentNode = null;
                        // The box goes before the node when its vertical centre is smaller.
                        // Example: a box at 180–220 has centre 200, and a node at 230–270 has
                        // centre 250, so the box goes before.
                        if (bbox.Top + (bbox.Bottom - bbox.Top) / 2 < txtBB.Top + (txtBB.Bottom - txtBB.Top) / 2)
                        {
                            isBeforeAdjacent = true;
                            if (getParentParagraph)
                                adjacentNode = GetFirstSibling(ndNode);
                            if (adjacentNode == null)
                                adjacentNode = ndNode;
                        }
                        else
                        {
                            isBeforeAdjacent = false;
                            if (getParentParagraph)
                                adjacentNode = GetLastSibling(ndNode);
                            if (adjacentNode == null)
                                adjacentNode = ndNode;
                        }

                    }
                }
            }
            return adjacentNode;
        }
        /// <summary>
        /// Works on one story. It fills explicit edges on elements that have only xPath and yPath,
        /// moves background figures next to the element their bgID names, and places each block or
        /// non-background artifact figure near its adjacent text. For the main story, it also
        /// positions every text-frame story on its page.
        /// </summary>
        private void SortFiguresAndTextboxesInStory(XPathNavigator nav, string story)
        {
            // Returns immediately when Data has no element children.
            XmlNode lastNode = _rootDataNode.SelectSingleNode("   //Data/*[not(../*/@pageNo > @pageNo)]");
            if (lastNode == null)
                return;
            int lastPageNo = int.Parse(lastNode.Attributes["pageNo"].Value);

            // Set top, bottom, left and right to all elements so all elements contain this info anyhow
            XmlNodeList allElements = _rootDataNode.SelectNodes("//Data/*[not (@top) ]");
            foreach (XmlNode el in allElements)
            {
                // Edges are the minimum and maximum of the comma-separated path values. Example:
                // yPath "100,100,112,112" gives top 100 and bottom 112.
                var top = el.Attributes["yPath"].Value.Split(',').ToList().Select(float.Parse).Min();
                var bottom = el.Attributes["yPath"].Value.Split(',').ToList().Select(float.Parse).Max();
                var left = el.Attributes["xPath"].Value.Split(',').ToList().Select(float.Parse).Min();
                var right = el.Attributes["xPath"].Value.Split(',').ToList().Select(float.Parse).Max();
                el.SetXMLAttributeValue(enMetaTags.Top, top.ToString());
                el.SetXMLAttributeValue(enMetaTags.Left, left.ToString());
                el.SetXMLAttributeValue(enMetaTags.Right, right.ToString());
                el.SetXMLAttributeValue(enMetaTags.Bottom, bottom.ToString());
            }
            try
            {
                // Move all figures with a marked artifact type to the top.  bgId is marked by the illustrator section of the formatter
                string xPath =
                    "/PAW/Data/*[@type='" + story + "' and name()='Figure' and @bgID]";

                XPathExpression backgroundXPath =
                    nav.Compile(xPath);

                XPathNodeIterator backgroundNodes = nav.Select(backgroundXPath);
                var nodeList = new List<XmlNode>();
                while (backgroundNodes.MoveNext())
                {
                    nodeList.Add((XmlNode)backgroundNodes.Current.UnderlyingObject);
                }

                foreach (XmlNode background in nodeList)
                {
                    string bgId = background.GetXMLAttributeValue(enMetaTags.bgID);
                    // Placed before the Data element whose ID equals bgID. Failing that, it goes
                    // before the first non-figure Data element inside the range of the structure
                    // element with that ID.
                    XmlNode refNode = _rootDataNode.SelectSingleNode("//Data/*[@ID='" + bgId + "']");

                    if (refNode != null)
                    {
                        // Move to the front
                        MoveDataNode(background, refNode, true);
                     }
                    else
                    {
                        XmlNode bNode = _rootStructsNode.SelectSingleNode("//*[@ID='" + bgId + "']");
                        if (bNode != null)
                        {
                            refNode = _rootDataNode.SelectSingleNode("//Data/*[name()!='Figure' and @start>='" + bNode.GetXMLAttributeValue(enMetaTags.Start) + "' and @end>=@start and @end<='" + bNode.GetXMLAttributeValue(enMetaTags.End) + "']");
                            if (refNode != null)
                            {
                                MoveDataNode(background, refNode, true);
                            }

                        }
                    }
                }




                // Move each figure's XML data node to the location which best fits it
                xPath =
                        "/PAW/Data/*[@type='" + story + "' and name()='Figure' and (@Placement='Block' or (@artifact='yes' and @Artifact_Type!='Background'))]";

                // The artifact test needs Artifact_Type present and not 'Background'; artifacts
                // without that attribute are not selected by it.
                XPathExpression imageXPath =
                        nav.Compile(xPath);

                XPathNodeIterator imageNodes = nav.Select(imageXPath);
                var imagenodeList = new List<XmlNode>();
                while (imageNodes.MoveNext())
                {
                    imagenodeList.Add((XmlNode)imageNodes.Current.UnderlyingObject);
                }

                var imageCount = imagenodeList.Count;


                for (int i = 0; i < imageCount; i++)
                {
                    XmlNode image = (XmlNode)imagenodeList[i];
                    if (image.GetXMLAttributeValue(enMetaTags.Start) == null)
                    {
                        // Figures without a start get -1 for both start and end.
                        image.SetXMLAttributeValue(enMetaTags.Start, "-1"); //special start number;
                        image.SetXMLAttributeValue(enMetaTags.End, "-1");
                    }

                    BoundingBox bbox = GetBoundingBox(image);
                    // Every figure here needs an integer printOrder.
                    int printOrder = int.Parse(image.GetXMLAttributeValue(enMetaTags.printOrder));
                    int pageNo = (int)Convert.ToDecimal(image.GetXMLAttributeValue(enMetaTags.pageNo));
                    // The search excludes this figure and every figure not yet placed, so only
                    // text and already placed figures serve as anchors.
                    xPath = "/PAW/Data/*[@type='" + story + "' and @pageNo='" + pageNo + "' and not (@bgID)";
                    for (int nextImageIndex = i; nextImageIndex < imageCount; nextImageIndex++)
                    {
                        XmlNode nextImage = (XmlNode)imagenodeList[nextImageIndex];
                        xPath += " and @ID != '" + nextImage.GetXMLAttributeValue(enMetaTags.ID) + "'";
                    }
                    xPath += "]";

                    XmlNodeList searchList = _rootDataNode.SelectNodes(xPath);
                    bool isPParentSibling;
                    // Get the closest node.  If borders and artifacts are included (they might be badly placed in the story) then get any closest node that is a text node
                    XmlNode closestNode = GetAdjacentNode(bbox, printOrder, searchList,
                        image.GetXMLAttributeValue(enMetaTags.Artifact) == null ||
                        !image.GetXMLAttributeValue(enMetaTags.Artifact).Equals("yes"), out isPParentSibling);
                    // The figure goes before or after the anchor. With no anchor, it goes after
                    // the last element of the earlier pages.
                    if (closestNode != null)
                    {
                        MoveDataNode(image, closestNode, isPParentSibling);
                    }
                    else
                    {
                       MoveDataNode(image, pageNo);
                    }
                }

                if (story.Equals("wdMainTextStory"))
                {
                    // Move all TextFrameStory...#X:Y:left:top:right:bottom to their close spot always in the main page.
                    // Ignore TextFrameStory if the txt box is completely covered by a background image
                    XmlNodeList textStories = _rootDataNode.SelectNodes("/PAW/Data/*[starts-with(@type,'wdTextFrameStory')]");
                    // Consecutive elements of the same text-frame type collapse into one entry, so
                    // each type is handled once when its elements are adjacent.
                    imageCount = textStories.Count;
                    var prevstory = "";
                    var pageNumbers = new List<string>();
                    foreach (XmlNode txNode in textStories)
                    {
                        var story1 = txNode.GetXMLAttributeValue(enMetaTags.Type);
                        if (!story1.Equals(prevstory))
                        {
                            pageNumbers.Add(story1);
                            prevstory = story1;
                        }
                    }
                    foreach (var storypage in pageNumbers)
                    {
                        // The type must split into six ':' tokens, or an exception aborts the
                        // sort. tokens[3], [2], [5] and [4] are passed as left, top, right and
                        // bottom, and tokens[1] gives the page.
                        var tokens = storypage.Split(':');
                        if (tokens.Length != 6)
                        {
                            throw new Exception("Invalid format for textbox identifiers");
                        }
                        var box = new BoundingBox(float.Parse(tokens[3]), float.Parse(tokens[2]), float.Parse(tokens[5]),
                            float.Parse(tokens[4]));
                        // A text frame with no element carrying printOrder is skipped.
                        XmlNode txd = _rootDataNode.SelectSingleNode("/PAW/Data/*[@type='" + storypage + "' and @printOrder]");
                        if (txd == null)
                            continue;
                        int printOrder = int.Parse(txd.GetXMLAttributeValue(enMetaTags.printOrder));
                        int pageNo = (int)Convert.ToDecimal(tokens[1]);

                        bool isInHeaderFooter = IsInHeader(pageNo, box) || IsInFooter(pageNo, box);

                        //Ignore TextFrameStory if the txt box is completely covered by a background image
                        bool textIsBgCovered = false;
                        // Figures on the page whose artifact attribute exists and is not "yes". If
                        // one contains both corners of the frame's box, every element of that
                        // frame is removed from Data.
                        XmlNodeList bgCovers = _rootDataNode.SelectNodes("Figure[@pageNo='" + pageNo + "' and @artifact!='yes']");
                        foreach (XmlNode bgdCover in bgCovers)
                        {
                            if (bgdCover.GetXMLAttributeValue(enMetaTags.Type).Equals(storypage) ||
                            (bgdCover.GetXMLAttributeValue(enMetaTags.Artifact) != null 
                            && bgdCover.GetXMLAttributeValue(enMetaTags.Artifact).Equals("yes") 
                            && bgdCover.GetXMLAttributeValue(enMetaTags.imagecolor) != null 
                            && bgdCover.GetXMLAttributeValue(enMetaTags.imagecolor).Equals("Background")))
                                continue;

                            var backgroundBox = new BoundingBox(
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Left)),
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Top)),
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Right)),
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Bottom)));
                            //if bg covers the whole area of textframestory than ignore textframestory and remove it from Data
                            if (backgroundBox.Contains(box.Left, box.Top) &&
                                backgroundBox.Contains(box.Right, box.Bottom))
                            {
                                textIsBgCovered = true;
                                break;
                            }
                        }
                        if (textIsBgCovered)
                        {//ignore covered textbox
                            XmlNodeList ignoredItems = _rootDataNode.SelectNodes("*[@type='" + storypage + "']");
                            // Copied to a list before removal.
                            foreach(XmlNode item in ignoredItems.Cast<XmlNode>().ToList())
                            {
                                _rootDataNode.RemoveChild(item);
                            }
                            continue;
                        }

                        XPathExpression txXPath =
                            nav.Compile("/PAW/Data/*[@type='" + storypage + "']");

                        txXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                            XmlDataType.Number);
                        txXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                            XmlDataType.Number);

                        XPathNodeIterator txNodes = nav.Select(txXPath);

                        // The adjacent main-text element on the page, ignoring backgrounds,
                        // without widening to paragraphs.
                        XmlNodeList searchList = _rootDataNode.SelectNodes("/PAW/Data/*[@type='wdMainTextStory' and @pageNo='" + pageNo + "' and (not(@Artifact_Type) or @Artifact_Type!='Background')]");
                        bool isPParentSibling;
                        XmlNode adjacentNode = GetAdjacentNode(box, printOrder, searchList, false, out isPParentSibling);

                        if (adjacentNode != null)
                        {
                            XmlNodeList sourceNodes = _rootDataNode.SelectNodes("Figure[@pageNo='" + pageNo + "' and @Placement='Background']");
                            XmlNode container = null;
                            //Firstly try to find a container figure node that intersects the text box
                            foreach (XmlNode sourceNode in sourceNodes)
                            {
                                // An existing Background-placement figure that intersects the
                                // frame becomes its container. Otherwise a new artifact Figure
                                // with the frame's box is created.
                                var txBB = new BoundingBox(
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Left)),
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Top)),
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Right)),
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Bottom)));
                                if (txBB.IntersectsWith(box, 0))
                                {
                                    container = sourceNode;
                                    break;
                                }
                            }
                            //If no found - create new one
                            if (container == null)
                            {
                                container = _tagsDoc.CreateNode(XmlNodeType.Element, "Figure", "");
                                container.SetXMLAttributeValue(enMetaTags.pageNo, pageNo.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Type, storypage);
                                container.SetXMLAttributeValue(enMetaTags.Display, "Block");
                                container.SetXMLAttributeValue(enMetaTags.ID, Taggable.UniqueId);
                                container.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                                container.SetXMLAttributeValue(enMetaTags.imagecolor, "Background");
                                container.SetXMLAttributeValue(enMetaTags.imageData, "");
                                container.SetXMLAttributeValue(enMetaTags.textAlignment, "figure");
                                container.SetXMLAttributeValue(enMetaTags.printOrder, printOrder.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Top, box.Top.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Bottom, box.Bottom.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Left, box.Left.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Right, box.Right.ToString());
                            }
                            int startDeferred = -1;
                            while (txNodes.MoveNext())
                            {
                                XmlNode txt = (XmlNode)txNodes.Current.UnderlyingObject;
                                if (startDeferred == -1)
                                {
                                    if (txt.GetXMLAttributeValue(enMetaTags.dataType) != null)
                                    {
                                        // The first element's dataType minus one is recorded on
                                        // the container.
                                        startDeferred = Convert.ToInt32(txt.GetXMLAttributeValue(enMetaTags.dataType)) -
                                                        1;
                                    }
                                    container.SetXMLAttributeValue(enMetaTags.dataType, startDeferred.ToString());
                                    // The container goes before the anchor, or goes after it and
                                    // becomes the anchor.
                                    if (isPParentSibling)
                                    {
                                        _rootDataNode.InsertBefore(container, adjacentNode);
                                    }
                                    else
                                    {
                                        _rootDataNode.InsertAfter(container, adjacentNode);
                                        adjacentNode = container;
                                    }
                                }
                                if (isInHeaderFooter)
                                {
                                    txt.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                                }
                                // Before: each element inserted before the same anchor keeps its
                                // order. After: each element becomes the next anchor, chaining
                                // them in order.
                                MoveDataNode(txt, adjacentNode, isPParentSibling);
                                if (!isPParentSibling)
                                    adjacentNode = txt;
                            }
                        }
                        else
                        {//0 or >1 vs >1
                            // No anchor: the first element goes after the earlier pages' content,
                            // and the rest are chained after it.
                            XmlNode prev = null;
                            while (txNodes.MoveNext())
                            {
                                var txtNode = (XmlNode)txNodes.Current.UnderlyingObject;
                                if (isInHeaderFooter)
                                    txtNode.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                                if (prev == null)
                                    MoveDataNode(txtNode, pageNo);
                                else
                                    MoveDataNode(txtNode, prev, false);
                                prev = txtNode;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
        }
        private void SortFiguresAndTextboxesInStoryXXX(XPathNavigator nav, string story)
        {
            try
            {
                int imageCount;
                // Move all figures with a marked artifact type to the top.  bgId is marked by the illustrator section of the formatter
                string xPath =
                        "/PAW/Data/*[@type='" + story + "' and name()='Figure' and @bgID]";

                XPathExpression backgroundXPath =
                        nav.Compile(xPath);

                XPathNodeIterator backgroundNodes = nav.Select(backgroundXPath);
                var nodeList = new List<XmlNode>();
                while (backgroundNodes.MoveNext())
                {
                    nodeList.Add((XmlNode)backgroundNodes.Current.UnderlyingObject);
                }

                foreach (XmlNode background in nodeList)
                {
                    string bgId = background.GetXMLAttributeValue(enMetaTags.bgID);
                    XmlNode refNode = _rootDataNode.SelectSingleNode("//Data/*[@ID='" + bgId + "']");

                    if (refNode != null)
                    {
                        // Move to the front
                        MoveDataNode(background, refNode, true);
                    }
                    else
                    {
                        XmlNode bNode = _rootStructsNode.SelectSingleNode("//*[@ID='" + bgId + "']");
                        if (bNode != null)
                        {
                            refNode = _rootDataNode.SelectSingleNode("//Data/*[name()!='Figure' and @start>='" + bNode.GetXMLAttributeValue(enMetaTags.Start) + "' and @end>=@start and @end<='" + bNode.GetXMLAttributeValue(enMetaTags.End) + "']");
                            if (refNode != null)
                            {
                                MoveDataNode(background, refNode, true);
                            }
                        }
                    }
                }

                // Move each figure's XML data node to the location which best fits it
                xPath =
                        "/PAW/Data/*[@type='" + story + "' and name()='Figure' and (@Placement='Block' or (@artifact='yes' and @Artifact_Type!='Background'))]";

                XPathExpression imageXPath =
                        nav.Compile(xPath);

                XPathNodeIterator imageNodes = nav.Select(imageXPath);
                var imagenodeList = new List<XmlNode>();
                while (imageNodes.MoveNext())
                {
                    imagenodeList.Add((XmlNode)imageNodes.Current.UnderlyingObject);
                }

                imageCount = imagenodeList.Count;
                for (int i = 0; i < imageCount; i++)
                {
                    XmlNode image = (XmlNode)imagenodeList[i];
                    if (image.GetXMLAttributeValue(enMetaTags.Start) == null)
                    {
                        image.SetXMLAttributeValue(enMetaTags.Start, "-1"); //special start number;
                        image.SetXMLAttributeValue(enMetaTags.End, "-1");
                    }

                    BoundingBox bbox = GetBoundingBox(image);
                    int printOrder = int.Parse(image.GetXMLAttributeValue(enMetaTags.printOrder));
                    int pageNo = (int)Convert.ToDecimal(image.GetXMLAttributeValue(enMetaTags.pageNo));
                    xPath = "/PAW/Data/*[@type='" + story + "' and @pageNo='" + pageNo + "' and not (@bgID)";
                    for (int nextImageIndex = i; nextImageIndex < imageCount; nextImageIndex++)
                    {
                        XmlNode nextImage = (XmlNode)imagenodeList[nextImageIndex];
                        xPath += " and @ID != '" + nextImage.GetXMLAttributeValue(enMetaTags.ID) +
                                                      "'";
                    }
                    xPath += "]";
                    XmlNodeList searchList = _rootDataNode.SelectNodes(xPath);
                    bool isPParentSibling;
                    // Get the closest node.  If borders and artifacts are included (they might be badly placed in the story) then get any closest node that is a text node
                    XmlNode closestNode = GetAdjacentNode(bbox, printOrder, searchList,
                        image.GetXMLAttributeValue(enMetaTags.Artifact) == null ||
                        !image.GetXMLAttributeValue(enMetaTags.Artifact).Equals("yes"), out isPParentSibling);
                    if (closestNode != null)
                    {
                        MoveDataNode(image, closestNode, isPParentSibling);
                    }
                    else
                    {
                        MoveDataNode(image, pageNo);
                    }
                }


                if (story.Equals("wdMainTextStory"))
                {
                    //move all text frame child elements to the nearest page body element
                    XmlNodeList textStories = _rootDataNode.SelectNodes("/PAW/Data/*[starts-with(@type,'wdTextFrameStory')]");
                    imageCount = textStories.Count;
                    var prevstory = "";
                    var pageNumbers = new List<string>();
                    foreach (XmlNode txNode in textStories)
                    {
                        var story1 = txNode.GetXMLAttributeValue(enMetaTags.Type);
                        if (!story1.Equals(prevstory))
                        {
                            pageNumbers.Add(story1);
                            prevstory = story1;
                        }
                    }
                    foreach (var storypage in pageNumbers)
                    {
                        var tokens = storypage.Split(':');
                        if (tokens.Length != 6)
                        {
                            throw new Exception("Invalid format for textbox identifiers");
                        }
                        var box = new BoundingBox(
                                        float.Parse(tokens[3]),
                                        float.Parse(tokens[2]),
                                        float.Parse(tokens[5]),
                                        float.Parse(tokens[4]));
                        XmlNode txd = _rootDataNode.SelectSingleNode("/PAW/Data/*[@type='" + storypage + "' and @printOrder]");
                        if (txd == null)
                            continue;
                        int printOrder = int.Parse(txd.GetXMLAttributeValue(enMetaTags.printOrder));
                        int pageNo = (int)Convert.ToDecimal(tokens[1]);

                        bool isInHeaderFooter = IsInHeader(pageNo, box) ||  IsInFooter(pageNo, box);

                        //Ignore TextFrameStory if the txt box is completely covered by a background image
                        bool textIsBgCovered = false;
                        XmlNodeList bgCovers = _rootDataNode.SelectNodes("Figure[@pageNo='" + pageNo + "' and @artifact!='yes']");
                        foreach (XmlNode bgdCover in bgCovers)
                        {
                            if (bgdCover.GetXMLAttributeValue(enMetaTags.Type).Equals(storypage) ||
                            (bgdCover.GetXMLAttributeValue(enMetaTags.Artifact) != null 
                            && bgdCover.GetXMLAttributeValue(enMetaTags.Artifact).Equals("yes") 
                            && bgdCover.GetXMLAttributeValue(enMetaTags.imagecolor) != null 
                            && bgdCover.GetXMLAttributeValue(enMetaTags.imagecolor).Equals("Background")))
                                continue;

                            var backgroundBox = new BoundingBox(
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Left)),
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Top)),
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Right)),
                                float.Parse(bgdCover.GetXMLAttributeValue(enMetaTags.Bottom)));
                            //if bg covers the whole area of textframestory than ignore textframestory and remove it from Data
                            if (backgroundBox.Contains(box.Left, box.Top) &&
                                backgroundBox.Contains(box.Right, box.Bottom))
                            {
                                textIsBgCovered = true;
                                break;
                            }
                        }
                        if (textIsBgCovered)
                        {//ignore covered textbox
                            XmlNodeList ignoredItems = _rootDataNode.SelectNodes("*[@type='" + storypage + "']");
                            foreach(XmlNode item in ignoredItems)
                            {
                                _rootDataNode.RemoveChild(item);
                            }
                            continue;
                        }

                        XPathExpression txXPath =
                            nav.Compile("/PAW/Data/*[@type='" + storypage + "']");

                        txXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                            XmlDataType.Number);
                        txXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                            XmlDataType.Number);

                        XPathNodeIterator txNodes = nav.Select(txXPath);

                        XmlNodeList searchList = _rootDataNode.SelectNodes("/PAW/Data/*[@type='wdMainTextStory' and @pageNo='" + pageNo + "' and (not(@Artifact_Type) or @Artifact_Type!='Background')]");
                        bool isPParentSibling;
                        XmlNode adjacentNode = GetAdjacentNode(box, printOrder, searchList, false, out isPParentSibling);

                        if (adjacentNode != null)
                        {
                            XmlNodeList sourceNodes = _rootDataNode.SelectNodes("Figure[@pageNo='" + pageNo + "' and @Placement='Background']");
                            XmlNode container = null;
                            //Firstly try to find a container figure node that intersects the text box
                            foreach (XmlNode sourceNode in sourceNodes)
                            {
                                var txBB = new BoundingBox(
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Left)),
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Top)),
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Right)),
                                    float.Parse(sourceNode.GetXMLAttributeValue(enMetaTags.Bottom)));
                                if (txBB.IntersectsWith(box, 0))
                                {
                                    container = sourceNode;
                                    break;
                                }
                            }
                            //If no found - create new one
                            if (container == null)
                            {
                                container = _tagsDoc.CreateNode(XmlNodeType.Element, "Figure", "");
                                container.SetXMLAttributeValue(enMetaTags.pageNo, pageNo.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Type, storypage);
                                container.SetXMLAttributeValue(enMetaTags.Display, "Block");
                                container.SetXMLAttributeValue(enMetaTags.ID, Taggable.UniqueId);
                                container.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                                container.SetXMLAttributeValue(enMetaTags.imagecolor, "Background");
                                container.SetXMLAttributeValue(enMetaTags.imageData, "");
                                container.SetXMLAttributeValue(enMetaTags.textAlignment, "figure");
                                container.SetXMLAttributeValue(enMetaTags.printOrder, printOrder.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Top, box.Top.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Bottom, box.Bottom.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Left, box.Left.ToString());
                                container.SetXMLAttributeValue(enMetaTags.Right, box.Right.ToString());
                            }
                            int startDeferred = -1;
                            while (txNodes.MoveNext())
                            {
                                XmlNode txt = (XmlNode)txNodes.Current.UnderlyingObject;
                                if (startDeferred == -1)
                                {
                                    if (txt.GetXMLAttributeValue(enMetaTags.dataType) != null)
                                    {
                                        startDeferred =
                                            Convert.ToInt32(txt.GetXMLAttributeValue(enMetaTags.dataType)) -
                                            1;
                                    }
                                    container.SetXMLAttributeValue(enMetaTags.dataType, startDeferred.ToString());
                                    if (isPParentSibling)
                                    {
                                        _rootDataNode.InsertBefore(container, adjacentNode);
                                    }
                                    else
                                    {
                                        _rootDataNode.InsertAfter(container, adjacentNode);
                                        adjacentNode = container;
                                    }
                                }
                                if (isInHeaderFooter)
                                {
                                    txt.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                                }
                                MoveDataNode(txt, adjacentNode, isPParentSibling);
                                if (!isPParentSibling)
                                    adjacentNode = txt;
                            }
                        }
                        else
                        {//0 or >1 vs >1
                            XmlNode prev = null;
                            while (txNodes.MoveNext())
                            {
                                var txtNode = (XmlNode)txNodes.Current.UnderlyingObject;
                                if (isInHeaderFooter)
                                    txtNode.SetXMLAttributeValue(enMetaTags.Artifact, "yes");
                                if (prev == null)
                                    MoveDataNode(txtNode, pageNo);
                                else
                                    MoveDataNode(txtNode, prev, false);
                                prev = txtNode;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { throw ex; }
        }



        /// <summary>
        /// For each Footer, in page order, walks that page's elements in Order. At the first
        /// element with an xPath whose top exceeds the footer's top, the footer gets an Order one
        /// after the last Header seen, or one below the first element when no header came first.
        /// Example: a Header with Order 10 sets 11, so a Span with Order 12 and top 700 under a
        /// footer top of 650 gives the footer 11.
        /// </summary>
        private void MoveFootnoteToTop()
        {
            XPathNavigator nav = _tagsDoc.CreateNavigator();
            string footerXpath = "/PAW/Data/Footer";

            XPathExpression xPathExpression =
                     nav.Compile(footerXpath);

            xPathExpression.AddSort("@pageNo", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                   XmlDataType.Number);
            XPathNodeIterator itFooterNodes = nav.Select(xPathExpression);

            while (itFooterNodes.MoveNext())
            {
                var currentOrder = int.MinValue;
                XmlNode footer = (XmlNode)itFooterNodes.Current.UnderlyingObject;
                string pageNo = footer.GetXMLAttributeValue(enMetaTags.pageNo);
                // The footer's top must parse.
                float top = float.Parse(footer.GetXMLAttributeValue(enMetaTags.Top));

                string allSiblingsXpath = "/PAW/Data/*[(@pageNo='" + pageNo + "')]";

                XPathExpression siblingexPathExpression =
                    nav.Compile(allSiblingsXpath);
                siblingexPathExpression.AddSort("@Order", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                  XmlDataType.Number);
                XPathNodeIterator itSiblingNodes = nav.Select(siblingexPathExpression);

                while (itSiblingNodes.MoveNext())
                {
                    XmlNode sibling = (XmlNode)itSiblingNodes.Current.UnderlyingObject;
                    if (sibling.Name == "Header")
                    {
                        var i = int.Parse(sibling.GetXMLAttributeValue(enMetaTags.Order));
                        i++;
                        currentOrder = i;
                    }
                    else
                    {
                        if (currentOrder == int.MinValue)
                        {
                            int k = int.Parse(sibling.GetXMLAttributeValue(enMetaTags.Order));
                            k--;
                            currentOrder = k;
                        }
                        if (sibling.GetXMLAttributeValue(enMetaTags.xPath) != null)
                        {
                            var cxBB = new BoundingBox(sibling.GetXMLAttributeValue(enMetaTags.xPath),
                                sibling.GetXMLAttributeValue(enMetaTags.yPath));
                            // A sibling without an xPath never triggers the assignment.
                            if (top < cxBB.Top)
                            {
                                footer.SetXMLAttributeValue(enMetaTags.Order, currentOrder.ToString());
                                break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gives each page-background figure an Order one below the lowest Order on its page,
        /// unless it already holds that lowest value. Example: a first element with Order 6 gives
        /// the background 5.
        /// </summary>
        private void MovePageBackgroundArtifactToTop()
        {
            XPathNavigator nav = _tagsDoc.CreateNavigator();
            string xPath = "/PAW/Data/*[name()='Figure' and (@artifact='yes' and @Artifact_Type='Background' and @PageBackground='yes')]";

            XPathExpression bgXPathExpression =
                     nav.Compile(xPath);

            bgXPathExpression.AddSort("@Order", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                   XmlDataType.Number);
            XPathNodeIterator itPageBackgroundNodes = nav.Select(bgXPathExpression);

            while (itPageBackgroundNodes.MoveNext())
            {
                XmlNode bGArtifact = (XmlNode)itPageBackgroundNodes.Current.UnderlyingObject;
                string pageNo = bGArtifact.GetXMLAttributeValue(enMetaTags.pageNo);
                string currentDeferred = bGArtifact.GetXMLAttributeValue(enMetaTags.Order);

                string allSiblingsXpath = "/PAW/Data/*[(@pageNo='" + pageNo + "')]";

                XPathExpression siblingxPathExpression =
                    nav.Compile(allSiblingsXpath);
                siblingxPathExpression.AddSort("@Order", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                  XmlDataType.Number);
                XPathNodeIterator itSiblingNodes = nav.Select(siblingxPathExpression);

                if (itSiblingNodes.MoveNext())
                {
                    XmlNode sibling = (XmlNode)itSiblingNodes.Current.UnderlyingObject;


                    // The Orders are compared as text.
                    if (sibling.GetXMLAttributeValue(enMetaTags.Order) != currentDeferred)
                    {
                        int siblingDeferred =
                            int.Parse(sibling.GetXMLAttributeValue(enMetaTags.Order));
                        siblingDeferred--;
                        bGArtifact.SetXMLAttributeValue(enMetaTags.Order, siblingDeferred.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Walks background artifact figures in Order. Each is merged into the current one when
        /// both share start and page: the current box grows to cover both, and the merged figure is
        /// removed at the end. A chain of such figures merges into the first of the run. Example:
        /// boxes 10,10–50,20 and 40,15–90,30 (left,top–right,bottom) give 10,10–90,30.
        /// </summary>
        private void MergeBackgroundArtifactsOnTheSameRowOrColumn()
        {
            XPathNavigator nav = _tagsDoc.CreateNavigator();
            string xPath = "/PAW/Data/*[name()='Figure' and (@artifact='yes' and @Artifact_Type='Background')]";

            XPathExpression bgXPathExpression =
                     nav.Compile(xPath);

            bgXPathExpression.AddSort("@Order", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                   XmlDataType.Number);
            XPathNodeIterator bgNodes = nav.Select(bgXPathExpression);
            var bg = new List<XmlNode>();

            // Collect the background figures in order
            while (bgNodes.MoveNext())
            {
                bg.Add((XmlNode)bgNodes.Current.UnderlyingObject);
            }
            var nodesToRemove = new List<XmlNode>();
            var bgnodecount = bg.Count;
            if (bgnodecount > 0)
            {
                XmlNode currentNode = bg[0];
                XmlNode parent = null;
                for (int i = 1; i < bgnodecount; i++)
                {
                    parent = bg[i];
                    if (currentNode.GetXMLAttributeValue(enMetaTags.Right) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.Top) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.Bottom) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.pageNo) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.Start) != null)
                    {
                        if (parent.GetXMLAttributeValue(enMetaTags.Left) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.Top) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.Bottom) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.pageNo) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.Start) != null)
                        {
                            float currentNodeRight = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Right));
                            float bgRight = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Right));
                            float currentNodeLeft = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Left));
                            float bgLeft = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Left));
                            float currentTop = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Top));
                            float bgTop = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Top));
                            float currentNodeBottom = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Bottom));
                            float bgBottom = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Bottom));
                            if (currentNode.GetXMLAttributeValue(enMetaTags.Start) == parent.GetXMLAttributeValue(enMetaTags.Start)
                                && currentNode.GetXMLAttributeValue(enMetaTags.pageNo) == parent.GetXMLAttributeValue(enMetaTags.pageNo))
                            {
                                if (bgRight > currentNodeRight) currentNode.SetXMLAttributeValue(enMetaTags.Right, parent.GetXMLAttributeValue(enMetaTags.Right));
                                if (currentNodeLeft > bgLeft) currentNode.SetXMLAttributeValue(enMetaTags.Left, parent.GetXMLAttributeValue(enMetaTags.Left));
                                if (currentTop > bgTop) currentNode.SetXMLAttributeValue(enMetaTags.Top, parent.GetXMLAttributeValue(enMetaTags.Top));
                                if (currentNodeBottom < bgBottom) currentNode.SetXMLAttributeValue(enMetaTags.Bottom, parent.GetXMLAttributeValue(enMetaTags.Bottom));
                                nodesToRemove.Add(parent);
                                // The current figure stays, so the next figure is compared with
                                // the grown box.
                                continue;
                            }
                        }
                    }
                    // A figure that does not merge becomes the new current one.
                    currentNode = parent;
                }
            }
            var nodesToRemoveCount = nodesToRemove.Count;
            for (int i = 0; i < nodesToRemoveCount; i++)
            {
                // Removal is deferred, so the list walk is unaffected.
                _rootDataNode.RemoveChild((XmlNode)nodesToRemove[i]);
            }
        }
        private void ConvertElementsOutsidePageToArtifacts()
        {
            XPathNavigator nav = _tagsDoc.CreateNavigator();
            string xPath = "/PAW/Data/*[@xPath='-999999,-999999,0,0']";

            XPathExpression xPathExpression =
                     nav.Compile(xPath);

            XPathNodeIterator arifactNodes = nav.Select(xPathExpression);
            var artifactNodeList = new List<XmlNode>();

            while (arifactNodes.MoveNext())
            {
                artifactNodeList.Add((XmlNode)arifactNodes.Current.UnderlyingObject);
            }
            var artifactNodeCount = artifactNodeList.Count;
            if (artifactNodeCount > 0)
            {
                XmlNode artifact = null;

                for (int i = 1; i < artifactNodeCount; i++)
                {
                    artifact = (XmlNode)artifactNodeList[i];
                }
            }
        }
        /// <summary>
        /// Same walk as MergeBackgroundArtifactsOnTheSameRowOrColumn, but over figures with a
        /// ParentID. It merges those on the same page with the same ParentID.
        /// </summary>
        private void MergeBackgroundArtifactsForTheSameListItemOrTableCell()
        {
            XPathNavigator nav = _tagsDoc.CreateNavigator();
            string xPath = "/PAW/Data/*[name()='Figure' and (@artifact='yes' and @Artifact_Type='Background') and @ParentID]";

            XPathExpression bgXPathExpression =
                     nav.Compile(xPath);

            bgXPathExpression.AddSort("@Order", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                   XmlDataType.Number);
            XPathNodeIterator bgNodes = nav.Select(bgXPathExpression);
            var bg = new List<XmlNode>();

            // Collect the background figures that belong to a parent in order
            while (bgNodes.MoveNext())
            {
                bg.Add((XmlNode)bgNodes.Current.UnderlyingObject);
            }
            var nodesToRemove = new List<XmlNode>();
            var bgnodecount = bg.Count;
            if (bgnodecount > 0)
            {
                XmlNode currentNode = bg[0];
                XmlNode parent = null;
                for (int i = 1; i < bgnodecount; i++)
                {
                    parent = bg[i];
                    if (currentNode.GetXMLAttributeValue(enMetaTags.Right) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.Top) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.Bottom) != null &&
                       currentNode.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                    {
                        if (parent.GetXMLAttributeValue(enMetaTags.Left) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.Top) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.Bottom) != null &&
                           parent.GetXMLAttributeValue(enMetaTags.pageNo) != null)
                        {
                            if (currentNode.GetXMLAttributeValue(enMetaTags.pageNo) == parent.GetXMLAttributeValue(enMetaTags.pageNo)
                                && currentNode.GetXMLAttributeValue(enMetaTags.ParentID) == parent.GetXMLAttributeValue(enMetaTags.ParentID))
                            {
                                float currentNodeLeft = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Left));
                                float bgLeft = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Left));
                                float currentNodeRight = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Right));
                                float bgRight = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Right));
                                float currentTop = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Top));
                                float bgTop = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Top));
                                float currentNodeBottom = float.Parse(currentNode.GetXMLAttributeValue(enMetaTags.Bottom));
                                float bgBottom = float.Parse(parent.GetXMLAttributeValue(enMetaTags.Bottom));

                                if (currentNodeLeft > bgLeft) currentNode.SetXMLAttributeValue(enMetaTags.Left, parent.GetXMLAttributeValue(enMetaTags.Left));
                                if (currentNodeRight < bgRight) currentNode.SetXMLAttributeValue(enMetaTags.Right, parent.GetXMLAttributeValue(enMetaTags.Right));
                                if (currentTop > bgTop) currentNode.SetXMLAttributeValue(enMetaTags.Top, parent.GetXMLAttributeValue(enMetaTags.Top));
                                if (currentNodeBottom < bgBottom) currentNode.SetXMLAttributeValue(enMetaTags.Bottom, parent.GetXMLAttributeValue(enMetaTags.Bottom));
                                nodesToRemove.Add(parent);
                                continue;
                            }
                        }
                    }
                    currentNode = parent;
                }
            }
            var nodesToRemoveCount = nodesToRemove.Count;
            for (int i = 0; i < nodesToRemoveCount; i++)
            {
                _rootDataNode.RemoveChild((XmlNode)nodesToRemove[i]);
            }
        }
        /// <summary>
        /// Prefers explicit left, top, right and bottom; otherwise builds the box from xPath and
        /// yPath. Returns null when there is no left and no non-blank xPath. Convert.ToDecimal of a
        /// missing attribute gives 0. A bottom that Convert rejects is retried with the invariant
        /// culture and stays 0 if that also fails.
        /// </summary>
        private BoundingBox GetBoundingBox(XmlNode xmlNode)
        {
            float left, right, top, bottom;
            BoundingBox bbox;
            if (xmlNode.GetXMLAttributeValue(enMetaTags.Left) != null)
            {
                left = (float)Convert.ToDecimal(xmlNode.GetXMLAttributeValue(enMetaTags.Left));
                top = (float)Convert.ToDecimal(xmlNode.GetXMLAttributeValue(enMetaTags.Top));
                right = (float)Convert.ToDecimal(xmlNode.GetXMLAttributeValue(enMetaTags.Right));
                try
                {
                    bottom = (float)Convert.ToDecimal(xmlNode.GetXMLAttributeValue(enMetaTags.Bottom));
                }
                catch
                {
                    float.TryParse(xmlNode.GetXMLAttributeValue(enMetaTags.Bottom),NumberStyles.Float, CultureInfo.InvariantCulture, out bottom);
                }
                bbox = new BoundingBox(left, top, right, bottom);
            }
            else
            {
                if (xmlNode.GetXMLAttributeValue(enMetaTags.xPath) != null)
                {
                    string xPath = xmlNode.GetXMLAttributeValue(enMetaTags.xPath);
                    if (xPath.Trim() != "") // In Structure element some nodes do not contain xPath and treated as null
                    {

                        string yPath = xmlNode.GetXMLAttributeValue(enMetaTags.yPath);

                        try
                        {
                            bbox = new BoundingBox(xPath, yPath);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                    else
                        bbox = null;
                }
                else
                {
                    bbox = null;
                }
            }
            return bbox;
        }

        private float GetDistance(XmlNode sourceNode, XmlNode targetNode, out bool isAfterTarget)
        {
            isAfterTarget = false;
            if (sourceNode == null || targetNode == null)
                return float.PositiveInfinity;

            var sourceID = sourceNode.GetXMLAttributeValue(enMetaTags.pageNo);
            var targetID = targetNode.GetXMLAttributeValue(enMetaTags.pageNo);
            if (sourceID.Equals(targetID))
                return float.PositiveInfinity;

            BoundingBox sbbox = GetBoundingBox(sourceNode);
            BoundingBox tbbox = GetBoundingBox(targetNode);
            float result = float.PositiveInfinity;
            float xgap = float.PositiveInfinity;
            float ygap = float.PositiveInfinity;
            if (sbbox.Left < tbbox.Left)
            {
                xgap = tbbox.Left - sbbox.Right;
                if (xgap < 0)
                    xgap = 0;
            }
            else
            {
                xgap = sbbox.Left - tbbox.Right;
                if (xgap < 0)
                    xgap = 0;
            }
            if (sbbox.Top < tbbox.Top)
            {
                ygap = tbbox.Top - sbbox.Bottom;
                if (ygap < 0)
                    ygap = 0;
            }
            else
            {
                ygap = sbbox.Top - tbbox.Bottom;
                if (ygap < 0)
                    ygap = 0;
            }
            result = (float)Math.Sqrt(Math.Pow(xgap, 2) + Math.Pow(ygap, 2));
            isAfterTarget = sbbox.Top + (sbbox.Bottom - sbbox.Top) / 2 > tbbox.Top + (tbbox.Bottom - tbbox.Top) / 2;
            return result;
        }

        /// <summary>
        /// Copies pageWidth, pageHeight and pageColor from every MetaData child whose pageNo text
        /// equals sPageNo. Absent attributes leave the caller's values, and a later matching child
        /// overwrites an earlier one.
        /// </summary>
        protected void GetPageParamaters(string sPageNo, ref float height, ref float width, ref int color)
        {
            foreach (XmlNode metaDataNode in _rootMetaNode.ChildNodes)
            {
                // get page dimensions.
                if (metaDataNode.GetXMLAttributeValue(enMetaTags.pageNo) == sPageNo)
                {
                    if (metaDataNode.GetXMLAttributeValue(enMetaTags.pageWidth) != null)
                    {
                        width = float.Parse(metaDataNode.GetXMLAttributeValue(enMetaTags.pageWidth));
                    }

                    if (metaDataNode.GetXMLAttributeValue(enMetaTags.pageHeight) != null)
                    {
                        height = float.Parse(metaDataNode.GetXMLAttributeValue(enMetaTags.pageHeight));
                    }

                    if (metaDataNode.GetXMLAttributeValue(enMetaTags.pageColor) != null)
                    {
                        color = int.Parse(metaDataNode.GetXMLAttributeValue(enMetaTags.pageColor));
                    }
                }
            }
        }

        /// <summary>
        /// Sets AfterPrintOrder on a text-frame structure element: the text position it should
        /// follow. The first element on its page that contains its box, sorted by left then top, is
        /// used. An empty element gives its start; otherwise its children are walked. If none
        /// contains the box, the first element whose top is at or above the box's top is used.
        /// </summary>
        protected void MoveTextBoxeToCorrectLocation(XmlNode tx)
        {          
            BoundingBox txBB = GetBoundingBox(tx);
            if (txBB == null)
                return;
            string txID = tx.GetXMLAttributeValue(enMetaTags.ID);
            string txPageNo = tx.GetXMLAttributeValue(enMetaTags.pageNo);
            if (txPageNo == null) return;

            // The bottom is formatted with up to six decimals; the other numbers use default
            // formatting.
            string xPath =
                string.Format(
                    "//Structure/Document//*[@ID != '{0}'  and @top <= {1} and @bottom >= {2:0.######} and @left <= {3} and @right >= {4} and @pageNo= {5}]",
                    txID, txBB.Top, txBB.Bottom, txBB.Left, txBB.Right, txPageNo);
            XPathNavigator nav = _tagsDoc.CreateNavigator();
            XPathExpression txXPathExpression =
                     nav.Compile(xPath);

            txXPathExpression.AddSort("@left", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);
            txXPathExpression.AddSort("@top", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);
            XPathNodeIterator itDocCompNodes = nav.Select(txXPathExpression);
            if (itDocCompNodes.MoveNext())
            {
                XmlNode txParent = (XmlNode)itDocCompNodes.Current.UnderlyingObject;
                
                if (txParent.ChildNodes.Count == 0)
                {
                    tx.SetXMLAttributeValue(enMetaTags.AfterPrintOrder, txParent.GetXMLAttributeValue(enMetaTags.Start));
                } else
                {                    
                    // Equal bottoms: the child's start when the box lies left of the child, else
                    // its end. A box bottom less than the child's gives the child's start.
                    // Otherwise the child's end is recorded and the walk continues. Example: child
                    // bottoms 100 and 200 with a box bottom of 150: the first records its end, and
                    // the second overwrites it with its start.
                    foreach (XmlNode child in txParent.ChildNodes)
                    {
                        BoundingBox childBB = GetBoundingBox(child);
                        if (txBB.Bottom == childBB.Bottom)
                        {
                            tx.SetXMLAttributeValue(enMetaTags.AfterPrintOrder, child.GetXMLAttributeValue(txBB.Left<childBB.Left?enMetaTags.Start:enMetaTags.End));                            
                            break;
                        } else 
                            if (txBB.Bottom < childBB.Bottom)
                            {
                                tx.SetXMLAttributeValue(enMetaTags.AfterPrintOrder, child.GetXMLAttributeValue(enMetaTags.Start));
                                break;
                            } 
                        tx.SetXMLAttributeValue(enMetaTags.AfterPrintOrder, child.GetXMLAttributeValue(enMetaTags.End));

                    }
                        
                }
                                
            } else
            {
                //search for any node upper the textbox
                xPath =
                string.Format(
                    "//Structure/Document//*[@ID != '{0}' and @top <= {1} and @pageNo= {2}]",
                    txID,txBB.Top, txPageNo);
                nav = _tagsDoc.CreateNavigator();
                txXPathExpression =
                         nav.Compile(xPath);

                txXPathExpression.AddSort("@left", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);
                txXPathExpression.AddSort("@top", XmlSortOrder.Ascending, XmlCaseOrder.None, "", XmlDataType.Number);
                itDocCompNodes = nav.Select(txXPathExpression);
                if (itDocCompNodes.MoveNext())
                {
                    XmlNode txParent = (XmlNode)itDocCompNodes.Current.UnderlyingObject;
                    BoundingBox parentBB = GetBoundingBox(txParent);
                    
                    // Same top as the element and left of it: its start; otherwise its end.
                    tx.SetXMLAttributeValue(enMetaTags.AfterPrintOrder, txParent.GetXMLAttributeValue(txBB.Top == parentBB.Top && txBB.Left < parentBB.Left ? enMetaTags.Start : enMetaTags.End));                    
                }
            }
        }


        /// <summary>
        /// Walks text-frame structure elements by page and start. Each is placed before or after
        /// main-text Data around its AfterPrintOrder anchor, and its Data children's
        /// DataElementOrder is renumbered. lastOrder keeps a running base per page.
        /// </summary>
        protected void MoveTextBoxeToCorrectLocationUseData()
        {


            try
            {
                XPathNavigator nav = _tagsDoc.CreateNavigator();
                string xPath =
                    "//Structure/Document//*[starts-with(@type,'wdTextFrameStory')]";

                XPathExpression tocnXPath =
                    nav.Compile(xPath);
                tocnXPath.AddSort("@pageNo", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);

                tocnXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
                       XmlDataType.Number);

                XPathNodeIterator tctNodes = nav.Select(tocnXPath);
                var lastOrder = new Dictionary<string, int>();
                while (tctNodes.MoveNext())
                {
                    XmlNode tx = (XmlNode)tctNodes.Current.UnderlyingObject;
                    int order = 0;
                    int.TryParse(tx.GetXMLAttributeValue(enMetaTags.Order), out order);
                    string key = tx.GetXMLAttributeValue(enMetaTags.pageNo);
                    // The base starts from the first frame's Order on the page, or 0.
                    if (!lastOrder.Keys.Contains(key))
                        lastOrder[key] = order > 0 ? order : 0;
                    // Every frame gets its page's current base as its Order.
                    tx.SetXMLAttributeValue(enMetaTags.Order, lastOrder[key]);

                    var afterPO = tx.GetXMLAttributeValue(enMetaTags.AfterPrintOrder);
                    if (string.IsNullOrWhiteSpace(afterPO))
                    {
                        // Computes the anchor when missing. If it is still missing, the frame's
                        // data is renumbered from the base and nothing moves.
                        MoveTextBoxeToCorrectLocation(tx);
                        afterPO = tx.GetXMLAttributeValue(enMetaTags.AfterPrintOrder);
                        if (string.IsNullOrWhiteSpace(afterPO))
                        {
                            UpdateDataElementOrder(tx, lastOrder[key]);
                            continue;
                        }
                    }
                    
                    // Insert-before is tried first; insert-after only when no main-text element
                    // ends at or before the anchor.
                    if (IsNodeInsertBefore(tx, afterPO, lastOrder))
                    {
                        continue;
                    }
                    if (IsNodeInsertAfter(tx, afterPO, lastOrder))
                    {
                        continue;
                    }
                    
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex);
                throw;
            }
        }
        /// <summary>
        /// Uses the first main-text Data element on the page that starts after the anchor and is
        /// not owned by the frame. Inside a list or table, the frame is appended to the chosen
        /// part. If the element lies left of the frame and not below its top, the frame goes after
        /// the owner, which may be split at the anchor. Otherwise the frame goes before the owner.
        /// </summary>
        private bool IsNodeInsertAfter(XmlNode tx, string anchor, Dictionary<string, int> lastOrder)
        {
            string txID = tx.GetXMLAttributeValue(enMetaTags.ID);
            string txPageNo = tx.GetXMLAttributeValue(enMetaTags.pageNo);

            XmlNode node = GetNodeAfter(txPageNo, txID, anchor);
            if (node != null)
            {
                float txleft;
                float.TryParse(tx.GetXMLAttributeValue(enMetaTags.Left), out txleft);
                float txtop;
                float.TryParse(tx.GetXMLAttributeValue(enMetaTags.Top), out txtop);
                float left, top;
                var mod = GetParentOfNode(node);
                if (mod != null)
                {
                    string tag = tx.GetXMLAttributeValue(enMetaTags.Display);
                    var isNodeInsertFirst = HandleNodeInsideTableOrList(anchor, tag, ref mod, ref node);
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.Left), out left);
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.Top), out top);
                    if (isNodeInsertFirst)
                    {
                        mod.AppendChild(tx);
                    }
                    else if (left < txleft && top <= txtop)
                    {
                        // AppendChild and the insert calls move tx from wherever it currently
                        // sits.
                        mod.ParentNode.InsertAfter(tx, mod);
                        HandleSibling(tx, mod, anchor);
                    }
                    else
                    {
                        mod.ParentNode.InsertBefore(tx, mod);
                    }
                }
                else
                {
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.Left), out left);
                    float.TryParse(node.GetXMLAttributeValue(enMetaTags.Top), out top);
                }
                // Frame top less than the element's top: renumber from the page base. Otherwise
                // the base becomes the element's order truncated, minus one when the element is
                // not left of the frame.
                if (txtop < top)
                {
                    UpdateDataElementOrder(tx, lastOrder[txPageNo]);
                }
                else
                {
                    float doubleOrder;
                    if (float.TryParse(node.GetXMLAttributeValue(enMetaTags.DataElementOrder), out doubleOrder))
                    {
                        // Example: element order 12.5 with left 50 and frame left 100 gives a base
                        // of 12, so the frame's data becomes 12.1, 12.2 and so on.
                        lastOrder[txPageNo] = (int)doubleOrder - (left < txleft ? 0 : 1);
                        UpdateDataElementOrder(tx, lastOrder[txPageNo]);
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses the last main-text Data element, by start, on the page that ends at or before the
        /// anchor and is not owned by the frame. For a frame without Display, a next sibling
        /// starting exactly at the anchor whose top is less than the frame's becomes the reference
        /// instead. The frame is detached and appended into a list or table part, or placed after
        /// the owner with a possible split. The page base becomes the reference's order truncated.
        /// </summary>
        private bool IsNodeInsertBefore(XmlNode tx, string anchor, Dictionary<string, int> lastOrder)
        {
            string txID = tx.GetXMLAttributeValue(enMetaTags.ID);
            string txPageNo = tx.GetXMLAttributeValue(enMetaTags.pageNo);
            
            var beforeNode = GetNodeBeofre(txPageNo, txID, anchor);
            if (beforeNode != null)
            {
                var mod = GetParentOfNode(beforeNode);
                if (mod != null)
                {
                    string tag = tx.GetXMLAttributeValue(enMetaTags.Display);
                    // Here anchor must be an integer, or int.Parse throws.
                    if (string.IsNullOrWhiteSpace(tag) && beforeNode.NextSibling != null)
                    {
                        int value;
                        if (int.TryParse(beforeNode.NextSibling.GetXMLAttributeValue(enMetaTags.Start), out value))
                            if (value == int.Parse(anchor))
                            {
                                float txTop;
                                if (!float.TryParse(tx.GetXMLAttributeValue(enMetaTags.Top), out txTop))
                                    txTop = 0;
                                float afterTop;
                                if (!float.TryParse(beforeNode.NextSibling.GetXMLAttributeValue(enMetaTags.Top), out afterTop))
                                    afterTop = 0;
                                if (txTop > afterTop)
                                    beforeNode = beforeNode.NextSibling;
                            }
                    }
                    var isNodeInsertFirst = HandleNodeInsideTableOrList(anchor, tag, ref mod, ref beforeNode);
                    tx.ParentNode.RemoveChild(tx);
                    if (isNodeInsertFirst)
                    {
                        mod.AppendChild(tx);
                    }
                    else
                    {
                        mod.ParentNode.InsertAfter(tx, mod);
                        HandleSibling(tx, mod, anchor);
                    }
                }
                float orderdBefore;
                if (float.TryParse(beforeNode.GetXMLAttributeValue(enMetaTags.DataElementOrder), out orderdBefore))
                {
                    lastOrder[txPageNo] = (int)orderdBefore;
                    UpdateDataElementOrder(tx, lastOrder[txPageNo]);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lbl or LBody owners go to list handling. Owners that are cells, or sit directly in a
        /// cell, go to table handling. True means the frame is appended inside the adjusted parent.
        /// </summary>
        private bool HandleNodeInsideTableOrList(string anchor, string placement, ref XmlNode parent, ref XmlNode beforeNode)
        {
            var isFirst = false;
            if (parent.Name == "Lbl" || parent.Name == "LBody")
            {
                isFirst = HandleNodeInsideList(anchor, placement, ref parent, ref beforeNode);//set parent node - lbl or lbody
            }
            else
            if (parent.Name == "TD" || parent.Name == "TH" || parent.ParentNode.Name == "TH" || parent.ParentNode.Name == "TD")
            {
                isFirst = HandleNodeInsideTable(anchor, ref parent, ref beforeNode);//get tr
            }
            return isFirst;
        }

        /// <summary>
        /// Splits parent at the anchor when some main-text Data it owns starts after the anchor.
        /// The parent's end becomes the anchor. A deep copy with a fresh ID and LayerID, starting
        /// at anchor + 1, is placed after node and takes over those Data elements. Example: parent
        /// 100–200 with anchor 150 becomes 100–150, and the copy covers 151–200.
        /// </summary>
        private void HandleSibling(XmlNode node, XmlNode parent, string anchor)
        {
            //Consider that 'parent' can be list

            string parentID = parent.GetXMLAttributeValue(enMetaTags.ID);
            XmlNodeList siblings = _rootDataNode.SelectNodes("*[@ParentID = '" + parentID + "'  and @start >" + anchor + " " +
         " and  @type = 'wdMainTextStory' ]");
            if (siblings.Count > 0)
            {
                // Clone copies the parent's structure children as well.
                XmlNode parentClone = parent.Clone();
                parent.SetXMLAttributeValue(enMetaTags.End, anchor);
                string newGuid = Taggable.UniqueId;
                parentClone.SetXMLAttributeValue(enMetaTags.LayerID, Guid.NewGuid().ToString());
                parentClone.SetXMLAttributeValue(enMetaTags.ID, newGuid);
                int anchorValue;
                parentClone.SetXMLAttributeValue(enMetaTags.Start,
                    int.TryParse(anchor, out anchorValue) ? (anchorValue + 1).ToString() : anchor + 1);
                foreach (XmlNode sibling in siblings)
                {
                    sibling.SetXMLAttributeValue(enMetaTags.ParentID, newGuid);
                }
                parent.ParentNode.InsertAfter(parentClone, node);
            }
        }

        /// <summary>
        /// Chooses where inside a table the frame goes; a child of a cell is first replaced by that
        /// cell. A cell ending after the anchor keeps the frame. Otherwise the next cell, or else
        /// the first cell of the next row, receives it, and the reference may become that cell's
        /// data. In a final cell, a reference within the cell's left, right and top keeps the frame
        /// there; otherwise parent climbs to the Table.
        /// </summary>
        private bool HandleNodeInsideTable(string anchor, ref XmlNode parent, ref XmlNode node)
        {
            var isFirst = false;
            if (parent.ParentNode.Name == "TH" || parent.ParentNode.Name == "TD")
                parent = parent.ParentNode;
            var tableEnd = int.Parse(parent.GetXMLAttributeValue(enMetaTags.End));
            // Example: cell end 300 with anchor 250 returns true, and the cell is unchanged.
            if (tableEnd > int.Parse(anchor))
            {
                isFirst = true;
            }
            else if (parent.NextSibling != null)
            {
                parent = parent.NextSibling;
                XmlNode parnet1 = null;
                XmlNode firstChild = parent.FirstChild;
                if (firstChild != null)
                    parnet1 = _rootDataNode.SelectSingleNode("*[@ParentID ='" + firstChild.GetXMLAttributeValue(enMetaTags.ID) + "' and @end <= " + anchor + "]");
                isFirst = true;
                if (parnet1 != null)
                    node = parnet1;
            }
            else if (parent.ParentNode.NextSibling != null)
            {
                parent = parent.ParentNode.NextSibling.FirstChild;
                XmlNode parnet1 = null;
                XmlNode firstChild = parent.FirstChild;
                if (firstChild != null)
                    parnet1 = _rootDataNode.SelectSingleNode("*[@ParentID ='" + firstChild.GetXMLAttributeValue(enMetaTags.ID) + "' and @end <= " + anchor + "]");
                isFirst = true;
                if (parnet1 != null)
                    node = parnet1;
            }
            else
            {
                var left = float.Parse(node.GetXMLAttributeValue(enMetaTags.Left) ?? "0");
                var top = float.Parse(node.GetXMLAttributeValue(enMetaTags.Top) ?? "0");
                var right = float.Parse(node.GetXMLAttributeValue(enMetaTags.Right) ?? "0");
                var cellLeft = float.Parse(parent.Attributes["left"].Value);
                var cellTop = float.Parse(parent.Attributes["top"].Value);
                var cellRight = float.Parse(parent.Attributes["right"].Value);

                if (cellLeft <= left && right <= cellRight && cellTop <= top)
                {
                    isFirst = true;
                    XmlNode parnet1 = _rootDataNode.SelectSingleNode("*[@ParentID ='" + parent.GetXMLAttributeValue(enMetaTags.ID) + "' and @end <= " + anchor + "]");
                    if (parnet1 != null)
                        node = parnet1;
                }
                else
                {
                    while (parent != null && parent.Name != "Table")
                        parent = parent.ParentNode;
                }
            }
            return isFirst;
        }

        /// <summary>
        /// An Lbl with a following sibling uses that sibling's ID. Otherwise the part keeps its own
        /// ID when it ends after the anchor; failing that, the next list item's last child is used.
        /// That child's previous sibling is taken when the child starts at the anchor and placement
        /// is Inline; the child itself when it starts before. With an ID, true is returned; without
        /// one, parent climbs to L.
        /// </summary>
        private bool HandleNodeInsideList(string anchor, string placement, ref XmlNode parent, ref XmlNode node)
        {
            //Handle list
            var isFirst = false;
            if (parent.Name == "Lbl" || parent.Name == "LBody")
            {
                string id = "";
                if (parent.Name == "Lbl" && parent.NextSibling != null)
                {
                    parent = parent.NextSibling;
                    id = parent.GetXMLAttributeValue(enMetaTags.ID);
                }
                else
                {
                    //if lparagraph ends before a
                    var end = int.Parse(parent.GetXMLAttributeValue(enMetaTags.End));
                    if (end > int.Parse(anchor))
                    {
                        id = parent.GetXMLAttributeValue(enMetaTags.ID);
                    }
                    else if (parent.ParentNode.NextSibling != null)
                    {
                        parent = parent.ParentNode.NextSibling.LastChild;
                        var index = int.Parse(parent.GetXMLAttributeValue(enMetaTags.Start));
                        if (index == int.Parse(anchor) && placement == "Inline")
                            id = parent.PreviousSibling.GetXMLAttributeValue(enMetaTags.ID);
                        else if (index < int.Parse(anchor))
                            id = parent.GetXMLAttributeValue(enMetaTags.ID);
                    }
                }
                if (!string.IsNullOrWhiteSpace(id))
                {
                    isFirst = true;
                    // The reference becomes that part's Data element ending at or before the
                    // anchor, when one exists.
                    XmlNode parnet1 = _rootDataNode.SelectSingleNode("*[@ParentID ='" + id + "' and @end <= " + anchor + "]");
                    if (parnet1 != null)
                        node = parnet1;
                }
                else
                {
                    while (parent != null && parent.Name != "L")
                        parent = parent.ParentNode;
                }
            }
            return isFirst;
        }

        /// <summary>
        /// The ParentID is inserted unquoted, so IDs are matched numerically within
        /// Structure/Document.
        /// </summary>
        private XmlNode GetParentOfNode(XmlNode node)
        {
            string parentID = node.GetXMLAttributeValue(enMetaTags.ParentID);
            return _tagsDoc.SelectSingleNode("//Structure/Document//*[@ID = " + parentID + "]");
        }

        /// <summary>
        /// Sorted by start; the loop keeps the last, which is the element with the greatest start
        /// among those ending at or before the anchor.
        /// </summary>
        private XmlNode GetNodeBeofre(string pageNo, string id, string anchor)
        {
            XmlNode beforeNode = null;
            string xPath = "*[@pageNo = " + pageNo + " and @ParentID != '" + id + "' and @end <=" + anchor + "  and " +
            "  @type = 'wdMainTextStory' ]";

            XPathNavigator nav = _rootDataNode.CreateNavigator();
            XPathExpression tocnXPath =
                     nav.Compile(xPath);
            tocnXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
       XmlDataType.Number);
            XPathNodeIterator itBeforeNodes = nav.Select(tocnXPath);
            while (itBeforeNodes.MoveNext())
            {
                beforeNode = (XmlNode)itBeforeNodes.Current.UnderlyingObject;
            }
            return beforeNode;
        }

        /// <summary>
        /// The first element by start among those starting after the anchor.
        /// </summary>
        private XmlNode GetNodeAfter(string pageNo, string id, string anchor)
        {
            XmlNode afterNode = null;
            string xPath = "*[@pageNo = " + pageNo + " and @ParentID != '" + id + "' and @start >" + anchor + "  and " +
            "  @type = 'wdMainTextStory' ]";

            XPathNavigator nav = _rootDataNode.CreateNavigator();
            XPathExpression tocnXPath =
                     nav.Compile(xPath);
            tocnXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
       XmlDataType.Number);
            XPathNodeIterator itAfterNodes = nav.Select(tocnXPath);
            if (itAfterNodes.MoveNext())
            {
                afterNode = (XmlNode)itAfterNodes.Current.UnderlyingObject;
            }
            return afterNode;
        }

        /// <summary>
        /// Renumbers the Data owned by tx, in start then end order, from dataElementOrder. The step
        /// is ten to the power of minus the base's fractional digit count, and 0.1 for a whole
        /// number. Each element gets base + step, but an existing smaller order pulls the base down
        /// to that value. Examples: base 12 gives 12.1, 12.2; base 7.25 gives 7.26, 7.27; an
        /// existing 3 on the second element gives 12.1, 3, 3.1.
        /// </summary>
        private void UpdateDataElementOrder(XmlNode tx, double dataElementOrder)
        {
            XPathNavigator nav = _rootDataNode.CreateNavigator();
            XPathExpression allNodesXPath =
                     nav.Compile("*[@ParentID ='" + tx.GetXMLAttributeValue(enMetaTags.ID) + "']");
            allNodesXPath.AddSort("@start", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
       XmlDataType.Number);

            allNodesXPath.AddSort("@end", XmlSortOrder.Ascending, XmlCaseOrder.None, "",
       XmlDataType.Number);

            XPathNodeIterator itText = nav.Select(allNodesXPath);
            string[] tokens = dataElementOrder.ToString().Split('.');
            int digitCount = 1;
            if (tokens.Length > 1)
                digitCount = tokens[1].Length;
            double doubOrder = Math.Pow(10, -digitCount);
            while (itText.MoveNext())
            {
                dataElementOrder += doubOrder;
                XmlNode node = (XmlNode)itText.Current.UnderlyingObject;
                float doubleOrder = float.MaxValue;
                if (float.TryParse(node.GetXMLAttributeValue(enMetaTags.DataElementOrder), out doubleOrder)
                    && doubleOrder < dataElementOrder)
                    dataElementOrder = doubleOrder;
                node.SetXMLAttributeValue(enMetaTags.DataElementOrder, dataElementOrder);
            }
        }

        /// <summary>
        /// log4net logger used by the passes that log before rethrowing.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(TGSorter));
    }
}

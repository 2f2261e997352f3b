/*
 * Reworks an extracted-tags XML document in place, after tagging and before output. A constructor
 * stores the document and its Structure, Data and MetaData roots in static fields, so every
 * instance shares them and the latest one built wins. PerformFinalProcessing then runs one long
 * ordered pass over the Structure tree. That pass moves or flattens lists, unwraps list bodies,
 * merges adjacent headings, drops paragraphs that hold only figures, and fills or pads table
 * cells. It also nests footnote tags into their Note and renumbers artifacts. Most lookups use
 * absolute XPath ("//..."), so they search the whole document, not just the root they are called
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>
    /// This class performs various pre-processing and post-processing tasks on the the Extracted Tags document.
    /// </summary>
    /// 

    internal class TGSorter
    {
        #region Data Members
        /// <summary>
        /// These roots are static and set by the constructor, so the methods read whichever
        /// document was passed to the most recently built TGSorter.
        /// </summary>
        protected static XmlDocManager _tagsDoc;
        protected static XmlNode _rootDataNode;
        protected static XmlNode _rootStructsNode;
        protected static XmlNode _rootMetaNode;

        #endregion

        #region Constructors

        /// <summary>
        /// This constructor takes the generated Extracted Tags document
        /// </summary>
        /// <param name="tagsDoc"></param>
        public TGSorter(XmlDocManager tagsDoc)
        {
            // The roots are looked up once here; if the document lacks /PAW/Structure, the field
            // is null and the later SelectNodes calls on it throw.
            _tagsDoc = tagsDoc;
            _rootStructsNode = ((XmlNode)_tagsDoc).SelectSingleNode("/PAW/Structure");
            _rootDataNode = ((XmlNode)_tagsDoc).SelectSingleNode("/PAW/Data");
            _rootMetaNode = ((XmlNode)_tagsDoc).SelectSingleNode("/PAW/MetaData");
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Performs final tagging tasks.
        /// </summary>
        public void PerformFinalProcessing()
        {
            // All work happens in one call; the steps rely on each other's results, such as the
            // list flattening happening before the LBody unwrap.
            ProcessStructureNodes();
        }

        /// <summary>
        /// Runs the ordered edit steps over the Structure tree; later steps see the tree as earlier
        /// steps left it, so reordering them changes the output.
        /// </summary>
        protected void ProcessStructureNodes()
        {
            try
            {
                // The leading "//" makes this search the whole document, so any Document/L is
                // found, not only one under Structure.
                foreach (XmlNode node in _rootStructsNode.SelectNodes(@"//Document/L"))
                {
                    // Finds every element inside any Table whose type equals this list's type; the
                    // list is then moved under the last such match in document order.
                    XmlNodeList tableAncestorNodeList = _rootStructsNode.SelectNodes("//Table//*[@type='" + node.Attributes["type"].Value + "']");
                    if (tableAncestorNodeList.Count > 0)
                    {
                        // The node is detached first, then appended, so it ends up only under the
                        // table element.
                        node.ParentNode.RemoveChild(node);
                        tableAncestorNodeList[tableAncestorNodeList.Count - 1].AppendChild(node);
                    }
                }

                //	Flatten Lists those L elements with Cleanup=yes
                //	Move the content of the LBody nodes to the same level as the parent of the List.
                XmlNodeList LBodyNodeList = _rootStructsNode.SelectNodes(@"//L[@cleanup='yes']//LBody/*");
                // The count is taken once before nodes start moving, so the loop covers exactly
                // the nodes that matched at the start.
                int nodeCount = LBodyNodeList.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    XmlNode node = LBodyNodeList[i];
                    // Three levels up from an LBody child is the LI's parent, the L itself; the
                    // content goes into the L's own parent ahead of it.
                    XmlNode listNode = node.ParentNode.ParentNode.ParentNode;
                    // Example: L > LI > LBody > P; the P is inserted into the L's parent just
                    // before the L, keeping document order.
                    listNode.ParentNode.InsertBefore(node, listNode);
                }
                //	Remove the parent LBody nodes
                XPathNavigator lxpn = ((XmlNode)_tagsDoc).CreateNavigator();
                // After their content has been pulled out, the cleanup lists themselves are
                // removed.
                XPathExpression expression = lxpn.Compile(@"/PAW/Structure//L[@cleanup='yes']");
                XPathNodeIterator nodeIterator = lxpn.Select(expression);
                // Matches are gathered first and removed afterwards, so the navigator is not
                // walked over nodes as they are being detached.
                List<XmlNode> removeNodeList = new List<XmlNode>();
                while (nodeIterator.MoveNext())
                {
                    XmlNode node = (XmlNode)nodeIterator.Current.UnderlyingObject;
                    removeNodeList.Add(node);
                }
                foreach (XmlNode node in removeNodeList)
                {
                    node.ParentNode.RemoveChild(node);
                }

                // Each remaining LBody is visited to unwrap its wrapper children, so their content
                // sits directly in the LBody.
                expression = lxpn.Compile(@"/PAW/Structure//LBody");
                nodeIterator = lxpn.Select(expression);
                while (nodeIterator.MoveNext())
                {
                    // The list is reused per LBody and cleared here, so it holds only this LBody's
                    // wrapper children.
                    removeNodeList.Clear();
                    XmlNode node = (XmlNode)nodeIterator.Current.UnderlyingObject;
                    foreach (XmlNode itemNode in node.ChildNodes)
                    {
                        //	Move any additional attributes found on the element to the list element.
                        if (!itemNode.Name.Equals("L") && !itemNode.Name.Equals("LBody") && !itemNode.Name.Equals("Lbl"))
                        {
                            foreach (XmlAttribute attr in itemNode.Attributes)
                            {
                                // An attribute the LBody already has is kept; only missing ones
                                // are copied, so the first wrapper that carries a name sets it.
                                if (node.Attributes[attr.Name] == null)
                                {
                                    // The attribute name is turned into an enMetaTags value
                                    // through MetaDataFactory.GetValueFromDescription before it is
                                    // written.
                                    node.SetXMLAttributeValue(MetaDataFactory.GetValueFromDescription<enMetaTags>(attr.Name), attr.Value);
                                }
                            }
                            removeNodeList.Add(itemNode);
                        }
                    }

                    foreach (XmlNode pullChildNode in removeNodeList)
                    {
                        // Each child of the wrapper goes in before the wrapper, one at a time,
                        // which keeps their order; then the empty wrapper is removed.
                        while (pullChildNode.ChildNodes.Count > 0)
                        {
                            node.InsertBefore(pullChildNode.FirstChild, pullChildNode);
                        }
                        pullChildNode.ParentNode.RemoveChild(pullChildNode);
                    }

                }

                // Now run thru the types and remove Duplicate elements of the given Type:
                foreach (XmlNode node in _rootStructsNode.SelectNodes(@"//L"))
                {
                    // Only the first TD of a tagged table (NoTag absent or 'no') whose type equals
                    // this list's type is checked.
                    XmlNode typeNode = _rootStructsNode.SelectSingleNode("//Table[(@NoTag='no' or not(@NoTag))]/TR/TD[@type='" + node.GetXMLAttributeValue(enMetaTags.etType) + "']");
                    if (typeNode != null)
                    {
                        List<XmlNode> removalList = new List<XmlNode>();
                        foreach (XmlNode childNode in typeNode.ChildNodes)
                        {
                            // Example: list ID 5 type X, cell children type X with IDs 5 and 7;
                            // the ID 7 child is removed and ID 5 stays.
                            if ((childNode.GetXMLAttributeValue(enMetaTags.etType) == node.GetXMLAttributeValue(enMetaTags.etType)) && (childNode.GetXMLAttributeValue(enMetaTags.etID) != node.GetXMLAttributeValue(enMetaTags.etID)))
                            {
                                removalList.Add(childNode);
                            }
                        }
                        // Remove the duplicates here
                        foreach (XmlNode rNode in removalList)
                        {
                            typeNode.RemoveChild(rNode);
                        }
                    }
                }

                // Set Block Attributes for Headers:
                XmlNodeList headerNodeList = _rootStructsNode.SelectNodes(@"//H1|//H2|//H3|//H4|//H5|//H6|//H7|//H8|//H9");
                // Headings of all nine levels are handled together, in document order, which the
                // merge below depends on.
                nodeCount = headerNodeList.Count;
                XmlNode currentNode = null;
                for (int i = 0; i < nodeCount; i++)
                {
                    XmlNode node = headerNodeList[i];
                    // Every heading is marked Block, whether or not it is later merged.
                    node.SetXMLAttributeValue(enMetaTags.etBlockInline, "Block");
                    if (node.GetXMLAttributeValue(enMetaTags.etStart) != null)
                    {
                        // Get any Text Spans and set coordinates to Block Tags
                        string path = @"//Span[@type='" + node.GetXMLAttributeValue(enMetaTags.etType) + "' and @start>='" + node.GetXMLAttributeValue(enMetaTags.etStart);
                        path += "' and  @end>@start and @end<='" + node.GetXMLAttributeValue(enMetaTags.etEnd) + "']";
                        XmlNodeList txtNodeList = _rootDataNode.SelectNodes(path);
                        // Coordinates are copied only when exactly one span fits the heading's
                        // range and it has a boundary; zero or several matches leave the heading
                        // without them.
                        if (txtNodeList.Count == 1 && txtNodeList[0].GetXMLAttributeValue(enMetaTags.etBoundary) != null)
                        {
                            BoundingBox bbox = new BoundingBox(txtNodeList[0].GetXMLAttributeValue(enMetaTags.etBoundary), txtNodeList[0].GetXMLAttributeValue(enMetaTags.etRotatedBoundary));
                            node.SetXMLAttributeValue(enMetaTags.etBoundaryT, bbox.Top.ToString());
                            node.SetXMLAttributeValue(enMetaTags.etBoundaryB, bbox.Bottom.ToString());
                            node.SetXMLAttributeValue(enMetaTags.etBoundaryL, bbox.Left.ToString());
                            node.SetXMLAttributeValue(enMetaTags.etBoundaryR, bbox.Right.ToString());
                        }
                    }
                    // Merge if type match same page and adjacent
                    if (currentNode != null && currentNode.Name == node.Name &&
                        (object)currentNode.ParentNode == (object)node.ParentNode &&
                        currentNode.GetXMLAttributeValue(enMetaTags.etPageNumber) == node.GetXMLAttributeValue(enMetaTags.etPageNumber) &&
                        currentNode.GetXMLAttributeValue(enMetaTags.etEnd) == node.GetXMLAttributeValue(enMetaTags.etStart))
                    {

                        // The survivor keeps its own start and top, takes the later heading's end
                        // and bottom, and widens left and right below.
                        currentNode.SetXMLAttributeValue(enMetaTags.etEnd, node.GetXMLAttributeValue(enMetaTags.etEnd));
                        currentNode.SetXMLAttributeValue(enMetaTags.etBoundaryB, node.GetXMLAttributeValue(enMetaTags.etBoundaryB));
                        {
                            Double a, b;
                            // A missing or non-numeric value parses as 0. Example: left 12 against
                            // 20 gives 12, so the box grows to the smallest left and the largest
                            // right.
                            Double.TryParse(node.GetXMLAttributeValue(enMetaTags.etBoundaryL), out a);
                            Double.TryParse(currentNode.GetXMLAttributeValue(enMetaTags.etBoundaryL), out b);
                            if (a < b)
                            {
                                currentNode.SetXMLAttributeValue(enMetaTags.etBoundaryL, node.GetXMLAttributeValue(enMetaTags.etBoundaryL));
                            }
                            Double.TryParse(node.GetXMLAttributeValue(enMetaTags.etBoundaryR), out a);
                            Double.TryParse(currentNode.GetXMLAttributeValue(enMetaTags.etBoundaryR), out b);
                            if (a > b)
                            {
                                currentNode.SetXMLAttributeValue(enMetaTags.etBoundaryR, node.GetXMLAttributeValue(enMetaTags.etBoundaryR));
                            }
                        }
                        // The merged heading's children are moved to the survivor; currentNode is
                        // not changed, so a run of three adjacent headings merges into the first.
                        while (node.ChildNodes.Count > 0)
                        {
                            currentNode.AppendChild(node.FirstChild);
                        }
                        node.ParentNode.RemoveChild(node);
                    }
                    else
                    {
                        // A heading that does not merge becomes the one the next heading is
                        // compared with.
                        currentNode = node;
                    }
                }

                // Now get the Paragraphs and remove the ones that hold nothing but figures.
                XmlNodeList nodeList = _rootStructsNode.SelectNodes("//P");
                nodeCount = nodeList.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    XmlNode node = nodeList[i];
                    // The Paragraphs under Tables need to stay intact
                    if (node.ParentNode.Name == "TD" || node.ParentNode.Name == "TH")
                    {
                        // This looks up the "Exclude" attribute on the cell.
                        if (node.ParentNode.Attributes["Exclude"] == null || node.ParentNode.Attributes["Exclude"].Value == "no")
                        {
                            continue;
                        }
                    }
                    if (node.GetXMLAttributeValue(enMetaTags.etStart) != null)
                    {
                        // int.Parse throws on a non-numeric value, and the catch below passes that
                        // exception on.
                        int start = int.Parse(node.GetXMLAttributeValue(enMetaTags.etStart));
                        if (node.GetXMLAttributeValue(enMetaTags.etEnd) != null)
                        {
                            int end = int.Parse(node.GetXMLAttributeValue(enMetaTags.etEnd));
                            if (node.GetXMLAttributeValue(enMetaTags.etPageNumber) != null)
                            {
                                int pageNo = int.Parse(node.GetXMLAttributeValue(enMetaTags.etPageNumber));
                                bool removeNode = true;
                                // The search covers only direct children of Data on the same page
                                // with a non-empty range inside the paragraph's range.
                                XmlNodeList childNodes = _rootDataNode.SelectNodes("*[@start>='" + start.ToString() + "' and @end<='" + end.ToString() + "' and @pageNo='" + pageNo.ToString() + "' and @end>@start]");
                                foreach (XmlNode childNode in childNodes)
                                {
                                    if (childNode.Name.Equals("Figure"))
                                    {
                                        // A single Figure match stops the scan and leaves
                                        // removeNode true, so the paragraph is dropped.
                                        if (childNodes.Count == 1)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // With several matches, figures met before any other
                                            // element are marked Inline; the scan stops at the
                                            // first non-figure.
                                            childNode.SetXMLAttributeValue(enMetaTags.etBlockInline, "Inline");
                                        }
                                    }
                                    else
                                    {
                                        removeNode = false;
                                        break;
                                    }
                                }
                                // The paragraph is also removed when nothing matched, because
                                // removeNode starts as true.
                                if (removeNode == true)
                                {
                                    node.ParentNode.RemoveChild(node);
                                }
                            }
                        }
                    }
                }

                // Generated paragraph IDs start at one million plus the number of the document's
                // top-level child nodes, and go up by one each.
                int id = (_tagsDoc as XmlNode).ChildNodes.Count + 1000000;

                // Add empty Paragraphs to empty table cells:
                string genPath = "//Table//*[ (local-name()='TD' or local-name()='TH') and  (@Exclude='no' or not(@Exclude)) and not(*) ]";
                foreach (XmlNode tdNode in _rootStructsNode.SelectNodes(genPath))
                {
                    // Unlike not(*) in the XPath, this count also includes text nodes, so a cell
                    // holding only text gets no paragraph.
                    if (tdNode.ChildNodes.Count == 0)
                    {
                        XmlNode pNode = _tagsDoc.CreateElement("P");
                        pNode.SetXMLAttributeValue(enMetaTags.etType, tdNode.GetXMLAttributeValue(enMetaTags.etType));
                        pNode.SetXMLAttributeValue(enMetaTags.etPageNumber, tdNode.GetXMLAttributeValue(enMetaTags.etPageNumber));
                        pNode.SetXMLAttributeValue(enMetaTags.etStart, tdNode.GetXMLAttributeValue(enMetaTags.etStart));
                        // End is set to the cell's start, not its end.
                        pNode.SetXMLAttributeValue(enMetaTags.etEnd, tdNode.GetXMLAttributeValue(enMetaTags.etStart));
                        pNode.SetXMLAttributeValue(enMetaTags.etDataType, "text");
                        pNode.SetXMLAttributeValue(enMetaTags.etLayer, "1");
                        pNode.SetXMLAttributeValue(enMetaTags.etID, id.ToString());
                        id++;
                        tdNode.AppendChild(pNode);
                    }
                }
                XmlNodeList trNodeList = _rootStructsNode.SelectNodes(@"//Table/TR[@GridBefore]");
                nodeCount = trNodeList.Count;
                int tableSnId = int.MaxValue;
                for (int i = 0; i < nodeCount; i++)
                {
                    XmlNode tnode = trNodeList[i];
                    int c = 0;
                    // Rows whose GridBefore does not parse as an integer are skipped.
                    if (Int32.TryParse(tnode.GetXMLAttributeValue(enMetaTags.etGridBefore), out c))
                    {
                        if (tnode.ChildNodes.Count > 0)
                        {
                            // The generated cell goes ahead of the row's first child and copies
                            // its TableCross value.
                            XmlNode insertBefore = tnode.ChildNodes[0];
                            if (insertBefore != null)
                            {
                                XmlNode tdnode = _tagsDoc.CreateElement("TD");
                                // IDs count down from int.MaxValue, two per row. Example: the
                                // first row's paragraph gets 2147483647, its cell 2147483646, and
                                // the next row's paragraph 2147483645.
                                string s2 = "<P ID=\"" + tableSnId.ToString();
                                s2 += "\" type=\"wdMainTextStory\" layer=\"0\" dataType=\"text\" textAlignment=\"wdAlignParagraphLeft\" />";
                                tdnode.InnerXml = s2;
                                tableSnId--;
                                tdnode.SetXMLAttributeValue(enMetaTags.etType, tnode.GetXMLAttributeValue(enMetaTags.etType));
                                tdnode.FirstChild.SetXMLAttributeValue(enMetaTags.etType, tnode.GetXMLAttributeValue(enMetaTags.etType));
                                tdnode.SetXMLAttributeValue(enMetaTags.etTableCross, insertBefore.GetXMLAttributeValue(enMetaTags.etTableCross));
                                tdnode.SetXMLAttributeValue(enMetaTags.etID, tableSnId.ToString());
                                tableSnId--;
                                tdnode.SetXMLAttributeValue(enMetaTags.etGenerated, "1");
                                // The generated cell records the GridBefore count and is marked
                                // horizontally merged and generated.
                                tdnode.SetXMLAttributeValue(enMetaTags.etGridBefore, c.ToString());
                                tdnode.SetXMLAttributeValue(enMetaTags.etHorzMerge, "1");
                                if (tnode.GetXMLAttributeValue(enMetaTags.etTableLayer) != null)
                                {
                                    tdnode.SetXMLAttributeValue(enMetaTags.etTableLayer, tnode.GetXMLAttributeValue(enMetaTags.etTableLayer));
                                }
                                tnode.InsertBefore(tdnode, insertBefore);
                            }
                        }
                    }
                }
                // The variable is reused here for the untagged tables, not for rows.
                trNodeList = _rootStructsNode.SelectNodes("//Table[@NoTag='yes']");
                nodeCount = trNodeList.Count;
                for (int i = 0; i < nodeCount; i++)
                {
                    // This XPath is relative, so it finds only the empty cell children within
                    // this table.
                    XmlNodeList emptynodes = trNodeList[i].SelectNodes(".//TR/*/*[@Empty='yes']");
                    int n = emptynodes.Count;
                    for (int j = 0; j < n; j++)
                    {
                        XmlNode node = emptynodes[j];
                        string nodeType = node.GetXMLAttributeValue(enMetaTags.etType);
                        // Called on the Data root, the absolute "//" still searches the whole
                        // document for non-empty elements of the same type inside the empty cell's
                        // range.
                        XmlNodeList glist = _rootDataNode.SelectNodes("//*[@start>=" + node.GetXMLAttributeValue(enMetaTags.etStart) + " and @end<=" + node.GetXMLAttributeValue(enMetaTags.etEnd) + " and @start!=@end and @type='" + nodeType + "']");
                        int c = glist.Count;
                        for (int k = 0; k < c; k++)
                        {
                            XmlNode childNode = glist[k];
                            // Form elements are kept; every other match is removed from its
                            // parent.
                            if (!childNode.Name.Equals("Form"))
                            {
                                childNode.ParentNode.RemoveChild(childNode);
                            }
                        }
                    }
                }

                // Footnote nesting runs after the table steps and before the row and caption
                // steps.
                nestTagsinNotes();

                // Mark the rows whose cells are all excluded
                foreach (XmlNode trNode in _rootStructsNode.SelectNodes(@"//Table[not(@NoTag)]/TR[*[@Exclude='yes']]"))
                {
                    XmlNodeList excludedNodeList = trNode.SelectNodes("*[@Exclude='yes']");
                    // ChildNodes.Count counts every child node, so a row qualifies only when all
                    // its children are excluded elements.
                    if (trNode.ChildNodes.Count == excludedNodeList.Count)
                    {
                        foreach (XmlNode excludedNode in excludedNodeList)
                        {
                            excludedNode.SetXMLAttributeValue(enMetaTags.etTableLayer, "yes");
                        }
                        trNode.SetXMLAttributeValue(enMetaTags.etTableLayer, "yes");
                    }
                }

                // Replace the table rows that hold a caption with the caption
                foreach (XmlNode captionNode in _rootStructsNode.SelectNodes(@"//Table/TR/Caption"))
                {
                    // The caption's grandparent is the table; the row holding it is the caption's
                    // parent.
                    XmlNode tableNode = captionNode.ParentNode.ParentNode;
                    // A copy goes in after the row because the original is removed with the row,
                    // along with any other cells in it.
                    XmlNode captionNodeClone = captionNode.Clone();
                    tableNode.InsertAfter(captionNodeClone, captionNode.ParentNode);
                    captionNode.ParentNode.ParentNode.RemoveChild(captionNode.ParentNode);
                }

                // Renumber the artifact ID's:
                XmlNodeList nodeList1 = _rootDataNode.SelectNodes("*[@artifact='yes']");
                // Artifacts are numbered -1, -2, -3 and so on in the order they appear as children
                // of Data.
                int X = 0;
                foreach (XmlNode node in nodeList1)
                {
                    node.SetXMLAttributeValue(enMetaTags.etArtifactID, (X = X - 1));
                }
            }
            catch (System.Exception E)
            {

                throw E;
            }
        }

        /// <summary>
        /// Moves footnote-story elements that sit directly under Structure into the Note whose
        /// range contains them, keeping the Note's children sorted by start.
        /// </summary>
        private void nestTagsinNotes()
        {
            XmlNodeList noteNodeList = _rootStructsNode.SelectNodes(@"//Note");
            int noteNodeCount = noteNodeList.Count;
            for (int i = 0; i < noteNodeCount; i++)
            {
                XmlNode noteNode = noteNodeList[i];
                // The absolute "//" searches the whole document for non-empty wdFootnotesStory
                // elements inside the Note's range.
                string path = @"//*[@start>=" + noteNode.GetXMLAttributeValue(enMetaTags.etStart) + " and @end<=" + noteNode.GetXMLAttributeValue(enMetaTags.etEnd) + " and @start!=@end and @type='wdFootnotesStory']";
                XmlNodeList tagNodeList = _rootStructsNode.SelectNodes(path);
                int tagNodeCount = tagNodeList.Count;
                // Nothing moves unless more than one element matches.
                if (tagNodeCount > 1)
                {
                    for (int j = 0; j < tagNodeCount; j++)
                    {
                        XmlNode tagNode = tagNodeList[j];
                        // Only elements that are direct children of Structure move; Note elements
                        // and already nested ones stay put.
                        if (tagNode.Name != "Note" &&
                            (object)tagNode.ParentNode == (object)_rootStructsNode)
                        {
                            if (noteNode.ChildNodes != null)
                            {
                                int start = Int32.Parse(tagNode.GetXMLAttributeValue(enMetaTags.etStart));
                                int end = Int32.Parse(tagNode.GetXMLAttributeValue(enMetaTags.etEnd));
                                int childNodeCount = noteNode.ChildNodes.Count;
                                int k = 0;
                                XmlNode insertBefore = null;
                                for (; k < childNodeCount; k++)
                                {
                                    XmlNode childNode = noteNode.ChildNodes[k];
                                    // Every Note child must carry a numeric start; int.Parse
                                    // throws otherwise.
                                    int start1 = Int32.Parse(childNode.GetXMLAttributeValue(enMetaTags.etStart));
                                    int end1 = Int32.Parse(childNode.GetXMLAttributeValue(enMetaTags.etEnd));
                                    // The tag goes in before the first child that starts after it.
                                    // Example: children start at 10 and 30, and a tag at 20 goes
                                    // before the 30.
                                    if (start1 > start)
                                    {
                                        insertBefore = childNode;
                                        break;
                                    }
                                }
                                if (insertBefore != null)
                                {
                                    noteNode.InsertBefore(tagNode, insertBefore);
                                }
                                else
                                {
                                    // If no child starts later, the tag is appended at the end of
                                    // the Note.
                                    noteNode.AppendChild(tagNode);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion Methods
    };
}

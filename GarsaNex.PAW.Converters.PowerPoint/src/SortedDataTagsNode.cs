/*
 * Buffers XML tag nodes under an integer order and later moves them into one data node in
 * ascending order, merging text runs that continue each other. AppendChild only files a node under
 * its order; nothing reaches the XML tree until AddChildren walks the buckets, appends or merges
 * each node, and then empties the buffers. GroupAdded and GetLastChild read the pending buffers as
 * well as the tree, so their answers change once AddChildren has run. Each appended node is
 * stamped with a running temp number, which starts at 2 on each AddChildren call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using System.Linq;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    internal class SortedDataTagsNode
    {
        /// <summary>
        /// True if the group id already appears as a type attribute anywhere in the owning
        /// document, since the leading // searches from the document root, or if a node still
        /// waiting in the buffers carries it as its GroupId.
        /// </summary>
        public bool GroupAdded(string groupID)
        {
            if (_dataNode.SelectSingleNode("//*[@type='" + groupID + "']") != null)
                return true;
            foreach (var orderedNodes in OrderedNodes.Values)
            {

                if (orderedNodes.Where(a => a.GetXMLAttributeValue(enMetaTags.GroupId) != null &&
                            a.GetXMLAttributeValue(enMetaTags.GroupId) == groupID).Count() > 0)
                    return true;

            }
            return false;
        }
        /// <summary>
        /// Pending nodes per order value, each list kept in the order AppendChild received them.
        /// </summary>
        Dictionary<int, List<XmlNode>> OrderedNodes = new Dictionary<int, List<XmlNode>>();
        /// <summary>
        /// Maps each order to itself; the SortedList is used only so that iterating Values yields
        /// the orders in ascending order.
        /// </summary>
        SortedList<int, int> keys = new SortedList<int, int>();
        public SortedDataTagsNode(XmlNode dataNode)
        {
            _dataNode = dataNode;
        }
        /// <summary>
        /// Files the node under its order without touching the XML tree and returns the same node.
        /// Example: orders 5, 2, 5 give buckets 2:[b] and 5:[a, c], which AddChildren later
        /// processes as b, a, c.
        /// </summary>
        public XmlNode AppendChild(XmlNode newChild, int order)
        {
            List<XmlNode> n = null;
            if (!OrderedNodes.TryGetValue(order, out n))
            {
                n = new List<XmlNode>();
                OrderedNodes[order] = n;
                keys[order] = order;
            }
            n.Add(newChild);
            return newChild;
        }

        readonly XmlNode _dataNode;
        /// <summary>
        /// Flushes every buffered node into the data node and then empties both buffers, so nodes
        /// that were neither appended nor merged are dropped here.
        /// </summary>
        public void AddChildren()
        {
            #region checker
            AddChildrenChecker();
            #endregion
            OrderedNodes.Clear();
            keys.Clear();
        }

        private void AddChildrenChecker()
        {
            // Temp numbering continues across buckets: with two nodes at order 1 and one at order
            // 3, they get 2, 3 and 4.
            int order = 2;
            foreach (int orderKey in keys.Values)
            {
                List<XmlNode> nodes = OrderedNodes[keys[orderKey]];
                // Reset for each bucket, so runs are merged only with a run of the same order.
                string previousID = string.Empty;
                for (int n = 0; n < nodes.Count; n++)
                {
                    #region original read from order book
                    XmlNode prevNodeGroup = null;
                    // A node that has start, end, pageNo, xPath and yPath may match an existing
                    // direct child of the data node that has the same values and end > start;
                    // XPath 1.0 compares @end and @start as numbers.
                    if (nodes[n].GetXMLAttributeValue(enMetaTags.start) != null &&
                        nodes[n].GetXMLAttributeValue(enMetaTags.end) != null &&
                        nodes[n].GetXMLAttributeValue(enMetaTags.pageNo) != null &&
                        nodes[n].GetXMLAttributeValue(enMetaTags.xPath) != null &&
                        nodes[n].GetXMLAttributeValue(enMetaTags.yPath) != null
                        )//only groups
                    {
                        prevNodeGroup = _dataNode.SelectSingleNode("*[@start='" + nodes[n].GetXMLAttributeValue(enMetaTags.start).ToString() +
                            "' and @end='" + nodes[n].GetXMLAttributeValue(enMetaTags.end).ToString() +
                            "' and @pageNo='" + nodes[n].GetXMLAttributeValue(enMetaTags.pageNo).ToString() +
                            "' and @xPath='" + nodes[n].GetXMLAttributeValue(enMetaTags.xPath) +
                            "' and @yPath='" + nodes[n].GetXMLAttributeValue(enMetaTags.yPath) +
                            "' and @end>@start]"
                            );
                    }
                    #endregion

                    #region additions/previous id/sequential order checker
                    // No matching group, or a matching Figure, means the node is handled as a text
                    // run.
                    if (prevNodeGroup == null || prevNodeGroup.Name == "Figure") //runs/text
                    {
                        // Merging is tried only after a node has been appended in this bucket and
                        // when every attribute used in the match below is present and non-empty.
                        if (!String.IsNullOrEmpty(previousID) &&
                            nodes[n] != null &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.RotationCenterY)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.RotationCenterX)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.Rotation)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.pageNo)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.GroupId)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.dataType)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.layer)) &&
                            !String.IsNullOrEmpty(nodes[n].GetXMLAttributeValue(enMetaTags.PP)))
                        {
                            //check if previous node has same attributes
                            XmlNode previousNode = _dataNode.SelectSingleNode("*[@ID='" +
                                    previousID +
                                    "' and @RotationCenterY='" + nodes[n].GetXMLAttributeValue(enMetaTags.RotationCenterY).ToString() +
                                "' and @RotationCenterX='" + nodes[n].GetXMLAttributeValue(enMetaTags.RotationCenterX).ToString() +
                                "' and @Rotation='" + nodes[n].GetXMLAttributeValue(enMetaTags.Rotation).ToString() +
                                "' and @pageNo='" + nodes[n].GetXMLAttributeValue(enMetaTags.pageNo).ToString() +
                                "' and @type='" + nodes[n].GetXMLAttributeValue(enMetaTags.GroupId).ToString() +
                                "' and @dataType='" + nodes[n].GetXMLAttributeValue(enMetaTags.dataType).ToString() +
                                "' and @layer='" + nodes[n].GetXMLAttributeValue(enMetaTags.layer).ToString() +
                                "' and @PP='" + nodes[n].GetXMLAttributeValue(enMetaTags.PP).ToString() +
                                "']");
                            int prevEnd;
                            int start;
                            int end;

                            // The new run must start no later than the previous run ends and the
                            // previous run must already have display text; any value that fails to
                            // parse as an int stops the merge.
                            if (previousNode != null &&
                                int.TryParse(previousNode.GetXMLAttributeValue(enMetaTags.end), out prevEnd) &&
                                int.TryParse(nodes[n].GetXMLAttributeValue(enMetaTags.start), out start) &&
                                start <= prevEnd &&
                                int.TryParse(nodes[n].GetXMLAttributeValue(enMetaTags.end), out end) &&
                                !String.IsNullOrEmpty(previousNode.GetXMLAttributeValue(enMetaTags.displayText)))
                            {
                                const double epsilon = 0.001;
                                var prevBounds = GetBounds(previousNode);
                                // prevTop, prevBottom, prevMin left, prevMax right
                                var (prevTop, prevBottom, prevMinLeft, prevMaxRight) = prevBounds;

                                var bounds = GetBounds(nodes[n]);
                                var (top, bottom, minLeft, maxRight) = bounds;

                                // The tops and the bottoms must each agree within 0.001, while the
                                // new left edge may not lie before the previous left edge. Example:
                                // previous right 120.0 and new left 120.0005 is not a gap, but
                                // 120.01 is.
                                bool isVerticalGap = Math.Abs(prevTop - top) > epsilon;
                                bool bottomGap = Math.Abs(prevBottom - bottom) > epsilon;
                                bool horGap = prevMaxRight + epsilon < minLeft;
                                bool leftNotBefore = minLeft + epsilon >= prevMinLeft;

                                if (!isVerticalGap &&                  // valid vertical gap (top to top)
                                    !bottomGap &&                       // same bottom
                                    !horGap && leftNotBefore)
                                {
                                    // Merging appends the new text to the previous node, extends
                                    // its end to the new end and widens its box horizontally,
                                    // keeping the previous top and bottom.
                                    string displayText = (previousNode.GetXMLAttributeValue(enMetaTags.displayText) ?? string.Empty) +
                                                        nodes[n].GetXMLAttributeValue(enMetaTags.displayText);
                                    previousNode.SetXMLAttributeValue(enMetaTags.displayText, displayText);
                                    previousNode.SetXMLAttributeValue(enMetaTags.end, end);

                                    var left = Math.Min(prevMinLeft, minLeft);
                                    var right = Math.Max(prevMaxRight, maxRight);
                                    var top2 = prevTop;
                                    var bottom2 = prevBottom;

                                    previousNode.SetXMLAttributeValue(enMetaTags.left, left);
                                    previousNode.SetXMLAttributeValue(enMetaTags.right, right);
                                    // The box is written back as four corners, top-left,
                                    // top-right, bottom-right, bottom-left. Example: left 10,
                                    // right 50, top 5, bottom 20 gives xPath "10,50,50,10" and
                                    // yPath "5,5,20,20", which GetBounds reads back as the same
                                    // four values.
                                    previousNode.SetXMLAttributeValue(enMetaTags.xPath, $"{left},{right},{right},{left}");
                                    previousNode.SetXMLAttributeValue(enMetaTags.yPath, $"{top2},{top2},{bottom2},{bottom2}");

                                    // Counts recomputed on the merged text. Example: "  ab " has 2
                                    // leading and 1 trailing spaces.
                                    previousNode.SetXMLAttributeValue(enMetaTags.leadingSpaces, displayText.TakeWhile(char.IsWhiteSpace).Count().ToString());
                                    previousNode.SetXMLAttributeValue(enMetaTags.trailingSpaces, displayText.Reverse().TakeWhile(char.IsWhiteSpace).Count().ToString());
                                    // The merged node is not appended, and previousID still names
                                    // the node it was merged into, so a chain of runs collapses
                                    // into one node.
                                    continue;
                                }
                            }
                        }
                        // A node that is not merged is appended and becomes the candidate for
                        // merging the next run.
                        previousID = AppendNodeAsChild(ref order, nodes, n);
                    }
                    else //groups
                    {
                        // A node matching a non-Figure group is appended only if that group is
                        // editable, visible and has dataType "any"; otherwise it is neither
                        // appended nor recorded as previous, and the clear in AddChildren drops
                        // it.
                        bool editable = prevNodeGroup.GetXMLAttributeValue(enMetaTags.editable) == "yes";
                        bool dataTypeIsNotAny = prevNodeGroup.GetXMLAttributeValue(enMetaTags.dataType) != "any";
                        bool visible = prevNodeGroup.GetXMLAttributeValue(enMetaTags.visible) == "yes";
                        if (editable == true &&
                            dataTypeIsNotAny == false &&
                            visible == true)
                        {
                            previousID = AppendNodeAsChild(ref order, nodes, n);
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// Stamps the node with the current temp number, advances the shared counter through ref,
        /// moves the node under the data node and returns its id for merge lookups. The node must
        /// belong to the data node's owner document, as XmlNode.AppendChild requires.
        /// </summary>
        private string AppendNodeAsChild(ref int order, List<XmlNode> nodes, int n)
        {
            var orderAttr = _dataNode.OwnerDocument.CreateAttribute(enMetaTags.temp);
            orderAttr.Value = (order++).ToString();
            nodes[n].Attributes.Append(orderAttr);
            _dataNode.AppendChild(nodes[n]);
            return nodes[n].GetXMLAttributeValue(enMetaTags.id);
        }

        /// <summary>
        /// Return (top, bottom, minLeft, maxRight)
        /// </summary>
        static (double, double, double, double) GetBounds(XmlNode span)
        {
            // "l1,l2,l3,l4"
            var xPath = span.GetXMLAttributeValue(enMetaTags.xPath);
            // "t1,t2,b3,b4"
            var yPath = span.GetXMLAttributeValue(enMetaTags.yPath);

            // Taking the minimum and maximum over all four values makes the corner order
            // irrelevant. Example: xPath "30,10,10,30" gives minLeft 10 and maxRight 30.
            double[] xs = ParseFour(xPath);
            double[] ys = ParseFour(yPath);

            double minLeft = Math.Min(Math.Min(xs[0], xs[1]), Math.Min(xs[2], xs[3]));
            double maxRight = Math.Max(Math.Max(xs[0], xs[1]), Math.Max(xs[2], xs[3]));

            double top = Math.Min(Math.Min(ys[0], ys[1]), Math.Min(ys[2], ys[3]));
            double bottom = Math.Max(Math.Max(ys[0], ys[1]), Math.Max(ys[2], ys[3]));

            return (top, bottom, minLeft, maxRight);
        }

        // parse "4 doubles" from comma-separated string (e.g. "12.0,12.0,579.2,579.2")
        static double[] ParseFour(string s)
        {
            var result = new double[4];
            // Null or blank input gives four zeros.
            if (string.IsNullOrWhiteSpace(s)) return result;
            var parts = s.Split(new[] { ',' });
            // Parts beyond the fourth are ignored, and missing or unparsable parts stay 0.
            // Example: "1,2" gives [1, 2, 0, 0].
            for (int i = 0; i < Math.Min(4, parts.Length); i++)
                double.TryParse(parts[i].Trim(), out result[i]);
            return result;
        }

        /// <summary>
        /// Gets last child node with specified order or null if no children found
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public XmlNode GetLastChild(int order)
        {
            XmlNode n = null;
            // Only buffered nodes are looked at, so after AddChildren has cleared the buffers this
            // returns null for every order.
            if (OrderedNodes.Keys.Contains(order))
                n = OrderedNodes[order].LastOrDefault();
            return n;
        }

    }
}

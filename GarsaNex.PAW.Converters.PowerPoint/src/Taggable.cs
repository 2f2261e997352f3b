/*
 * Base for every taggable element of the PowerPoint tagging tree. Most virtual members just
 * forward to the parent, so a node inherits slide, shape, page, bounds, language and text context
 * from the nearest ancestor that overrides them; reaching one of these on an object with no parent
 * and no override throws a NullReferenceException. The id counter and the root XML nodes are
 * static, so every instance in the process shares them. AddStructureNode uses those shared roots
 * to nest a structure node under the narrowest existing structure that contains its range.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    using Ppt = Microsoft.Office.Interop.PowerPoint;
    internal abstract class Taggable
    {
        static int _uniqueId = 0;
        protected static UnicodeEncoding _unicodeEncoding = new UnicodeEncoding();
        /// <summary>
        /// The getter walks up to the root and gives null there; the setter discards its value, so
        /// only a subclass that overrides it can hold a dialog.
        /// </summary>
        public virtual ProgressDialog ProgressDialog {
            get 
            {
                if (Parent != null) 
                    return Parent.ProgressDialog;
                return null;
            }
            set { }
        }
        public Taggable(Taggable parent) { this.parent = parent; }
        /// <summary>
        /// The getter increments before reading, so after ResetId the ids run "1", "2", and so on.
        /// Setting "10" makes the next get return "11"; a non-numeric value makes int.Parse throw.
        /// </summary>
        public static string UniqueId { 
            get { _uniqueId++; return _uniqueId.ToString(); }
            set { _uniqueId = int.Parse(value);}
        }
        public static void ResetId()
        {
            _uniqueId = 0;
        }
        Taggable parent;
        public virtual Taggable Parent { get { return parent; } set { parent = value; } }
        public virtual string DataBlocksCounter { get { return parent.DataBlocksCounter; } }
        public virtual int CurrentPageNo{get{ return parent.CurrentPageNo; } }
        public virtual BoundingBox BoundingBox { get { return parent.BoundingBox; } }
        public virtual int PageNumber { get { return parent.PageNumber; } }
        public virtual int PrintOrder { get { return parent.PrintOrder; } }
        /// <summary>
        /// The getter reads the stored parent while the setter goes through the virtual Parent
        /// property, so an override of Parent redirects writes only.
        /// </summary>
        public virtual int Cursor { get { return parent.Cursor; } set { Parent.Cursor = value; } }
        public virtual Ppt.Slide ParentSlide { get { return parent.ParentSlide; } }
        public virtual string ShapeID { get { return parent.ShapeID; } }
        public virtual Ppt.Shape GrandParentShape { get { return parent.GrandParentShape; } }

        public virtual int Order
        {
            get { return parent.Order; }
        }
        public virtual string PDFTag
        {
            get { return parent.PDFTag; }
        }
        public virtual float ShiftX
        {
            get { return parent.ShiftX; }
        }
        public virtual float ShiftY
        {
            get { return parent.ShiftY; }
        }
        public virtual float Rotation
        {
            get { return parent.Rotation; }
        }
        public virtual bool IsBookmark
        {
            get { return parent.IsBookmark; }
        }
        public virtual List<BoundingBox> TextSections
        {
            get { return parent.TextSections; }
        }
        public virtual float GetNearestLeftElemetEndPostionTo(float pos)
        {
            return parent.GetNearestLeftElemetEndPostionTo(pos);
        }
        public virtual string ObjectID
        {
            get { return parent.ObjectID; }
        }
        public virtual XmlNode TagXmlNode { get { return parent.TagXmlNode; } }

        /// <summary>
        /// These roots are shared by every instance; DataNode is the only one with a public setter.
        /// </summary>
        static private SortedDataTagsNode _rootDataNode = null;
        static protected XmlNode _rootStructsNode = null;
        static protected XmlNode _rootHyperlinksNode = null;
        static protected XmlNode _rootBookmarksNode = null;
        static protected XmlNode _metadataNode = null;
        static protected XmlDocManager _tagsDoc;
        static protected XmlNode _rootNode;
        static public SortedDataTagsNode DataNode { get { return _rootDataNode; } set { _rootDataNode = value; } }
        static public XmlNode StructuresNode { get { return _rootStructsNode; } }
        static public XmlNode hyperlinksNode { get { return _rootHyperlinksNode; } }
        static public XmlNode BookmarksNode { get { return _rootBookmarksNode; } }
        static public XmlNode MetadataNode { get { return _metadataNode; } }
        static public XmlDocManager TagsDocument { get { return _tagsDoc; } }
        
        public virtual int Start
        {
            get { return parent.Start; }
        }
        public virtual int End
        {
            get { return parent.End; }
        }
   

        public virtual bool IsHeaderStory
        {
        	get { return parent.IsHeaderStory; }
        }
        
        public virtual bool IsFooterStory {
        	get { return parent.IsFooterStory; }
        }

        public virtual int PageCount
        {
            get { return parent.PageCount; }
        }

        /// <summary>
        /// The PDF page of a slide: hidden slides are not exported, so it is the slide's place
        /// among the shown slides. Example: slide 4 after one hidden slide is page 3.
        /// </summary>
        public int PageOf(int slideIndex)
        {
            // Slides are 1-based, and each index is boxed to object for the interop indexer. If
            // the requested slide is itself hidden, the result is the page of the last shown slide
            // before it: slides 1 shown and 2 hidden give PageOf(2) = 1. An index of 0 or less
            // gives 0.
            int page = 0;
            for (int i = 1; i <= slideIndex; i++)
            {
                object i_obj = i;
                if (this.Presentation.Slides[i_obj].SlideShowTransition.Hidden != Microsoft.Office.Core.MsoTriState.msoTrue) page++;
            }
            return page;
        }

        public virtual void ReportProgress(string message, int min, int max, int pos)
        {
            parent.ReportProgress(message, min, max, pos);
        }
        public virtual void ReportProgress(int pos)
        {
            parent.ReportProgress(pos);
        }

        public virtual Ppt.Presentation Presentation{get{ return parent.Presentation; }}
        public virtual Ppt.Shape ParentShape {get{ return parent.ParentShape; }}
        public virtual string AltText
        {
            get { return parent.AltText; }
        }
        public virtual string ActualText
        {
            get { return parent.ActualText; }
        }
        public virtual bool Artifact
        {
            get { return parent.Artifact; }
        }
        public virtual string Language { get { return parent.Language;	} }
        public virtual string Lang { get { return parent.Lang; } }
        public virtual bool IsFormula { get { return parent.IsFormula; } }

        /// <summary>
        /// Does nothing and reports false unless a subclass overrides it.
        /// </summary>
        virtual public bool Tag()
        {
            return false;
        }

        /// <summary>
        /// Sums the bytes of each position within 4-byte groups separately and packs the four sums
        /// into one int; bytes past the last whole group are ignored, so arrays shorter than 4 give
        /// 0. Example: {1,2,3,4} gives 4 + (3 &lt;&lt; 8) + (2 &lt;&lt; 16) + (1 &lt;&lt; 24) =
        /// 16909060. A column sum above 255 spills into the next field, and the result wraps on
        /// overflow in the default unchecked context.
        /// </summary>
        protected int CalculateChecksum(Byte[] b)      
        {
            int blockSize = b.Length/4;
            int accumSum = 0;
            int sum3 = 0;
            int sum2 = 0;
            int sum1 = 0;
            int sum0 = 0;
            int j = 0;
            for (int i=0; i<blockSize; i++)
            {
                sum0 += b[j++] & 0xff;    // 1
                sum1 += b[j++] & 0xff;    // 2
                sum2 += b[j++] & 0xff;    // 3
                accumSum += b[j++] & 0xff;    // 4
            }

            return accumSum + (sum2 << 8) + (sum1 << 16) + (sum0 << 24);
        }

        /// <summary>
        /// Nodes with no start, end or type go straight to the structures root; the values that are
        /// present must convert to int, or Convert.ToInt32 throws.
        /// </summary>
        public void AddStructureNode(XmlNode xmlNode)
        {
            if (xmlNode == null)
                return;
            //добавляется нода структуры. Иерархия подразумевается по данным атрибутам.
            if (xmlNode.GetXMLAttributeValue(enMetaTags.start) == null) { _rootStructsNode.AppendChild(xmlNode); return; }
            int strStart = Convert.ToInt32(xmlNode.GetXMLAttributeValue(enMetaTags.start));
            if (xmlNode.GetXMLAttributeValue(enMetaTags.end) == null) { _rootStructsNode.AppendChild(xmlNode); return; }
            int strEnd = Convert.ToInt32(xmlNode.GetXMLAttributeValue(enMetaTags.end));
            if (xmlNode.GetXMLAttributeValue(enMetaTags.type) == null) { _rootStructsNode.AppendChild(xmlNode); return; }
            string strType = xmlNode.GetXMLAttributeValue(enMetaTags.type);
            // First search is by range: structures anywhere under a Structure element whose start
            // and end enclose the new range and that have the same type, with XPath comparing the
            // values as numbers.
            string xPath = "//Structure//*[@start<='" + strStart.ToString() + "' and @end>='" + strEnd.ToString() + "' and @type='" + strType + "']";
            XmlNodeList deeperParents = _rootStructsNode.SelectNodes(xPath);
            XmlNode deeperParent = null;
            int ChildLength = int.MaxValue;
            // Keeps the shortest enclosing range; because of <=, a later node of equal length
            // replaces an earlier one.
            foreach (XmlNode childNode in deeperParents)
            {
                if (childNode.GetXMLAttributeValue(enMetaTags.start) != null)
                {
                    int TempLength = int.Parse(childNode.GetXMLAttributeValue(enMetaTags.end)) - int.Parse( childNode.GetXMLAttributeValue(enMetaTags.start));
                    if (TempLength <= ChildLength)
                    {
                        ChildLength = TempLength;
                        deeperParent = childNode;
                    }
                }
            }
            // Only when no range match exists does a node with all four edges fall back to
            // position: the first structure that is not a Table, on this page, whose box contains
            // the node's box. An edge value of exactly -1 counts as missing.
            if (deeperParents.Count == 0)
            {
                float left = !string.IsNullOrEmpty(xmlNode.GetXMLAttributeValue(enMetaTags.left)) ? float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.left)) : -1;
                float right = !string.IsNullOrEmpty(xmlNode.GetXMLAttributeValue(enMetaTags.right)) ? float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.right)) : -1;
                float top = !string.IsNullOrEmpty(xmlNode.GetXMLAttributeValue(enMetaTags.top)) ? float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.top)) : -1;
                float bottom = !string.IsNullOrEmpty(xmlNode.GetXMLAttributeValue(enMetaTags.bottom)) ? float.Parse(xmlNode.GetXMLAttributeValue(enMetaTags.bottom)) : -1;
                if (left != -1 && right != -1 && top != -1 && bottom != -1)
                {
                    xPath = "//Structure//*[@left<='" + left.ToString() + "' and @right>='" + right.ToString() + "' and @top<='" + top.ToString() + "' and @bottom>='" + bottom.ToString() + "' and @pageNo =" + this.PageNumber.ToString() + "]";
                    deeperParents = _rootStructsNode.SelectNodes(xPath);
                    foreach (XmlNode parentNode in deeperParents)
                    {
                        if (parentNode.Name != "Table")
                        {
                            deeperParent = parentNode;
                            break;
                        }
                    }
                   
                }
            }
            // Descends from the chosen parent one level per pass into any child whose range
            // encloses the new one, stopping when a pass finds none. Example: new range 10–20 and
            // children 0–50 and 5–25 gives 5–25, shorter at 20 than 50; a later child that starts
            // at 10 would win even if longer.
            if (deeperParent != null)
            {
                bool nameChecker = false;
                while (!nameChecker)
                {
                    nameChecker = true;
                    ChildLength = int.MaxValue;
                    foreach (XmlNode parentNode in deeperParent.ChildNodes)
                    {
                        if (parentNode.GetXMLAttributeValue(enMetaTags.start) != null)
                        {
                            int tempStart = Convert.ToInt32(parentNode.GetXMLAttributeValue(enMetaTags.start));
                            if (parentNode.GetXMLAttributeValue(enMetaTags.end) != null)
                            {
                                int tempEnd = Convert.ToInt32(parentNode.GetXMLAttributeValue(enMetaTags.end));
                                if (tempStart <= strStart && tempEnd >= strEnd)
                                {
                                    int TempLength = tempEnd - tempStart;
                                    if (TempLength < ChildLength || tempStart == strStart)
                                    {
                                        ChildLength = TempLength;
                                        deeperParent = parentNode;
                                    }
                                    nameChecker = false;
                                }
                            }
                        }
                    }
                }
            }

            // A parent with the same element name and the same start and end is treated as a
            // duplicate, and the new node is not added anywhere.
            if (deeperParent != null)
            {
                if (!deeperParent.Name.Equals(xmlNode.Name) ||
                    !deeperParent.GetXMLAttributeValue(enMetaTags.start).Equals(strStart.ToString()) ||
                    !deeperParent.GetXMLAttributeValue(enMetaTags.end).Equals(strEnd.ToString())
                    )
                    deeperParent.AppendChild(xmlNode);
            }
            else
                _rootStructsNode.AppendChild(xmlNode);
        }
    }
}

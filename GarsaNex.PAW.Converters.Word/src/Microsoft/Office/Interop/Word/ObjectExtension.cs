/*
 * Keeps one XML metadata record per Word object and derives the keys that tie Word objects to
 * those records. GetID picks a per-type ID string, built from stable properties where they exist
 * and otherwise from range positions and story type; FindMetaObject looks that ID up under
 * WordConverter.MetaData. GetMetaData creates a missing record, and the Get/Set/IsMetaAtt helpers
 * read and write its attributes. The lookup can use a static ID-to-node dictionary that is rebuilt
 * lazily and marked dirty by the metadata document's node events; this static state assumes one
 * metadata document in use at a time. The rest are small Word helpers that turn COM failures into
 * fallback values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Converters.Word.CommonClasses;
using System.Xml;
using GarsaNex.PAW.Converters.Word;
using Microsoft.Office.Core;
using GarsaNex.PAW.Common;


namespace Microsoft.Office.Interop.Word
{
    public static class ObjectExtension
    {
        /// <summary>
        /// Objects of a type GetID does not handle yield an empty ID, so they never report existing
        /// metadata.
        /// </summary>
        public static bool IsMetaDataExist(this object o)
        {
            String id = o.GetID();
            if (id == "")
                return false;
            return FindMetaObject(WordConverter.MetaData, id) != null;
        }

        // Dirty-flag index for metadata Object-by-ID lookups. Maintained by subscribing to the
        // MetaData document's Node events; FindMetaObject consults it only when
        // UseMetaDataIndex is enabled (in 32-bit processes).
        static readonly bool UseMetaDataIndex = !System.Environment.Is64BitProcess;
        static XmlDocument _metaIdxDoc;
        static Dictionary<string, XmlNode> _metaIdx;
        // True until the index is rebuilt: either first use, or after an external MetaData edit.
        static bool _metaIdxDirty = true;
        // Suppresses the change hook around our own in-flight appends (the new-object marker append
        // and the new node's SetXMLAttributeValue ID tag), which are registered by hand in GetMetaData.
        static bool _metaIdxSuppress;

        /// <summary>
        /// An edit only matters if it can change which Object carries which ID. Once the index is
        /// dirty, further events need no checks, because the next lookup rebuilds the whole index
        /// anyway.
        /// </summary>
        static void OnMetaDocChanged(object sender, XmlNodeChangedEventArgs e)
        {
            if (_metaIdxSuppress || _metaIdxDirty)
                return;
            XmlNode n = e.Node;
            if (n == null) return;
            switch (n.NodeType)
            {
                case XmlNodeType.Attribute:
                    if (n.Name == "ID") _metaIdxDirty = true;                       // ID attribute set/changed/removed
                    break;
                case XmlNodeType.Text:
                    XmlNode p = e.NewParent ?? e.OldParent ?? n.ParentNode;         // ID = value: text lands after the attr is attached
                    if (p != null && p.NodeType == XmlNodeType.Attribute && p.Name == "ID")
                        _metaIdxDirty = true;
                    break;
                case XmlNodeType.Element:
                    // Inserting or removing a subtree that contains Object elements also
                    // invalidates the index, not just a bare Object element.
                    if (n.Name == "Object"                                          // an Object inserted/removed
                        || (n.HasChildNodes && ((XmlElement)n).GetElementsByTagName("Object").Count > 0))
                        _metaIdxDirty = true;
                    break;
            }
        }

        /// <summary>
        /// Walks the ParentNode chain up to the document. A node removed from the tree, or one
        /// inside a removed subtree, never reaches the document, so the walk returns false.
        /// </summary>
        static bool IsAttached(XmlNode n, XmlDocument doc)
        {
            for (XmlNode cur = n; cur != null; cur = cur.ParentNode)
                if (cur == doc) return true;
            return false;
        }

        /// <summary>
        /// The absolute path searches from the document root, not from metaData, so it matches the
        /// set of nodes the XPath lookup in FindMetaObject would search.
        /// </summary>
        static void RebuildMetaIndex(XmlNode metaData)
        {
            Dictionary<string, XmlNode> map = new Dictionary<string, XmlNode>();
            foreach (XmlNode n in metaData.SelectNodes("/descendant::Object"))
            {
                XmlElement el = n as XmlElement;
                if (el == null || !el.HasAttribute("ID")) continue;
                string id = el.GetAttribute("ID");
                if (!map.ContainsKey(id)) map[id] = n;   // first match wins, like SelectSingleNode
            }
            _metaIdx = map;
            _metaIdxDirty = false;
        }

        // XPath form: '/descendant::Object[@ID='<id>']'. Throws XPathException on
        // malformed XPath, so a broken lookup keeps throwing.
        static XmlNode FindMetaObject(XmlNode metaData, string id)
        {
            // For example, ID "Table-3,wdMainTextStory" gives
            // /descendant::Object[@ID='Table-3,wdMainTextStory'].
            string q = "/descendant::Object[@ID='" + id + "']";
            // A quote inside the ID would end the XPath string literal early, so such IDs go to
            // the XPath path and behave exactly as before.
            if (!UseMetaDataIndex || metaData == null || id == null || id.IndexOf('\'') >= 0)
                return metaData.SelectSingleNode(q);      // disabled / null / weird ID -> original XPath
            try
            {
                XmlDocument doc = metaData.OwnerDocument ?? metaData as XmlDocument;
                // When the metadata document changes, handlers move from the old document to the
                // new one. This stops the old document's edits from dirtying the index, and the
                // index is rebuilt for the new document.
                if (!ReferenceEquals(doc, _metaIdxDoc))
                {
                    if (_metaIdxDoc != null)
                    {
                        _metaIdxDoc.NodeInserted -= OnMetaDocChanged;
                        _metaIdxDoc.NodeRemoved -= OnMetaDocChanged;
                        _metaIdxDoc.NodeChanged -= OnMetaDocChanged;
                    }
                    _metaIdxDoc = doc;
                    _metaIdx = null;
                    _metaIdxDirty = true;
                    doc.NodeInserted += OnMetaDocChanged;
                    doc.NodeRemoved += OnMetaDocChanged;
                    doc.NodeChanged += OnMetaDocChanged;
                }
                if (_metaIdxDirty || _metaIdx == null)
                    RebuildMetaIndex(metaData);
                XmlNode hit;
                if (!_metaIdx.TryGetValue(id, out hit))
                    return null;
                // Self-healing bits: a node removed without a structural event, or an ID mutated
                // through a path we don't subscribe to, can leave a stale entry — verify it and
                // fall back to a rebuild + final check on mismatch.
                XmlElement el = hit as XmlElement;
                // A cached node is returned only if it is still in the document and still carries
                // the requested ID.
                if (el != null && IsAttached(hit, doc) && el.GetAttribute("ID") == id)
                    return hit;
                RebuildMetaIndex(metaData);
                return _metaIdx.TryGetValue(id, out hit) ? hit : null;
            }
            catch (System.Xml.XPath.XPathException)
            {
                throw;                                    // keep original XPath exception behaviour
            }
            catch
            {
                _metaIdxDirty = true;                     // anything weird -> original XPath
                return metaData.SelectSingleNode(q);
            }
        }

        /// <summary>
        /// Returns the end position of the range's text, leaving out a trailing paragraph mark
        /// (characters are 1-based). For "Hi\r" starting at 10, the third character is "\r", so the
        /// result is the end of the second character, 12. A range that is only "\r" returns its
        /// Start, so its text is empty.
        /// </summary>
        public static int TextEnd(this Range r)
        {
            int charactersCount = r.Characters.Count;
            if (charactersCount > 1 && r.Characters[charactersCount].Text == "\r")
                return r.Characters[charactersCount - 1].End;
            else if (charactersCount == 1 && r.Characters[1].Text == "\r")
                return r.Start;
            else
                return r.End;
        }

        public static string GetMetaAtt(this object o, enMetaTags key)
        {
            XmlNode metaData = o.GetMetaData();
            // Values are stored encoded, unless they are numbers, so they are decoded here before
            // being returned.
            return metaData == null ? null : metaData.GetXMLAttributeValue(key).Decode();
        }

        public static bool IsMetaAttOn(this object o, enMetaTags key)
        {
            XmlNode metaData = o.GetMetaData();
            // Only the exact stored value "yes" counts as on; a missing attribute or any other
            // value reads as off.
            return metaData == null ? false : metaData.GetXMLAttributeValue(key) == "yes";
        }

        public static void SetMetaAtt(this object o, enMetaTags key, string value)
        {
            // Integers and floats are stored as written, and every other string is stored encoded.
            // Float parsing uses the current culture, so strings such as "1.5" may be kept raw or
            // encoded depending on it.
            o.GetMetaData().SetXMLAttributeValue(key, IsFloatOrInt(value) ? (object)value :(object)value.Encode() );
        }

        public static void SetMetaAtt(this object o, enMetaTags tag, bool value)
        {
            if (value)
                o.SetMetaAttOn(tag);
            else
                o.SetMetaAttOff(tag);
        }

        public static void SetMetaAttOff(this object o, enMetaTags tag)
        {
            o.SetMetaAtt(tag, "no");
        }

        public static void SetMetaAttOn(this object o, enMetaTags tag)
        {
            o.SetMetaAtt(tag, "yes");
        }

        /// <summary>
        /// Falls back to wdSystem when Word throws while reading RectangleType.
        /// </summary>
        public static WdRectangleType GetRectangleType(this Rectangle rect)
        {
            try
            {
                return rect.RectangleType;
            }
            catch
            {
                return WdRectangleType.wdSystem;
            }

        }

        /// <summary>
        /// Always returns a record: on a miss it appends a new Object tagged with the ID. Because
        /// of this, reading an attribute of an unknown object also creates its record.
        /// </summary>
        public static XmlNode GetMetaData(this object o)
        {
            string id = o.GetID();
            XmlNode metaData = WordConverter.MetaData;
            XmlNode obj = FindMetaObject(metaData, id);
            if (obj == null)
            {
                // Create a new node for an as-yet-unknown object and add it to the metadata.
                // We register the append in the index by hand (below), and we silence the change hook
                // for the two mutations involved (the element append here, and the ID tag
                // SetXMLAttributeValue writes next) so they don't dirty the index.
                // useIdx: the index may be null or dirty here, so check that before touching it.
                bool useIdx = UseMetaDataIndex && _metaIdx != null && !_metaIdxDirty
                              && ReferenceEquals(metaData.OwnerDocument, _metaIdxDoc);
                _metaIdxSuppress = useIdx;
                try
                {
                    obj = metaData.CreateChild("Object");
                    obj.SetXMLAttributeValue(enMetaTags.ID, id);
                }
                finally
                {
                    _metaIdxSuppress = false;
                }
                // First registration sticks, matching SelectSingleNode's first-in-document-order pick.
                if (useIdx && id != null && !_metaIdx.ContainsKey(id)) _metaIdx[id] = obj;
            }

            return obj;
        }

        /// <summary>
        /// Dispatches to the typed GetID overloads. Order matters only for types that match more
        /// than one test; any other object gets "".
        /// </summary>
        public static string GetID(this object o)
        {
            if (o is Hyperlink)
                return (o as Hyperlink).GetID();
            else
            if (o is InlineShape)
                return (o as InlineShape).GetID();
            else
            if (o is Shape)
                return (o as Shape).GetID();
            else
            if (o is FormField)
                return (o as FormField).GetID();
            else
            if (o is ContentControl)
                return (o as ContentControl).GetID();
            else
            if (o is Field)
                return (o as Field).GetID();
            else
            if (o is Table)
                return (o as Table).GetID();
            else
            if (o is Paragraph)
                return (o as Paragraph).GetID();
            else
            if (o is Endnote)
                return (o as Endnote).GetID();
            else
            if (o is Footnote)
                return (o as Footnote).GetID();
            else
            if (o is Rectangle)
                return (o as Rectangle).GetID();
            else
                return "";
        }

        /// <summary>
        /// Position-based, so the ID changes when text before the rectangle is added or removed.
        /// The story type appears by its enum name.
        /// </summary>
        public static string GetID(this Rectangle r)
        {
            return "Rect-" + r.Range.Start + "," + r.Range.End + "," + r.Range.StoryType;
        }

        /// <summary>
        /// A hyperlink with a non-blank Name is keyed by name, so the ID stays the same when the
        /// hyperlink moves. If reading its properties throws, the catch falls back to the
        /// position-based form.
        /// </summary>
        public static string GetID(this Hyperlink h)
        {
            try
            {
                // A shape-backed hyperlink takes the ID of its Shape.
                if (h.Type == MsoHyperlinkType.msoHyperlinkShape)
                {
                    return h.Shape.GetID();
                }
                else if (!String.IsNullOrWhiteSpace(h.Name))
                {
                    return "Hyperlink-" + h.Name + "," + h.Range.StoryType;
                }
                else
                {
                    return "Hyperlink-" + h.Range.Start + "," + h.Range.End + "," + h.Range.StoryType;
                }
            }
            catch (global::System.Exception)
            {
                return "Hyperlink-" + h.Range.Start + "," + h.Range.End + "," + h.Range.StoryType;
            }

        }




        public static string GetID(this Table t)
        {
            // Word's table ID plus story type, so tables in different stories that share an ID get
            // different keys.
            return "Table-" + t.ID + "," + t.Range.StoryType;
        }


        /// <summary>
        /// Sorts by page number, then by where each entry's rectangle range starts on that page.
        /// </summary>
        public static IEnumerable<TableOfContentBase> Order(this IEnumerable<TableOfContentBase> tocs)
        {
            return tocs.OrderBy(t => t.PageNo).ThenBy(o => o.Rect.Range.Start);
        }




        /// <summary>
        /// Main-story paragraphs are keyed by position only. Other stories append the story name,
        /// character count and page with no separators. For example, start 10, end 25,
        /// wdFootnotesStory, 15 characters, page 3 gives "Paragraph-10,25,wdFootnotesStory153".
        /// </summary>
        public static string GetID(this Paragraph p)
        {
            if (p.Range.StoryType == WdStoryType.wdMainTextStory)
                return "Paragraph-" + p.Range.Start + "," + p.Range.End;
            else
                return "Paragraph-" + p.Range.Start + "," + p.Range.End + "," + p.Range.StoryType + p.Range.Characters.Count + String.Format("{0}", p.Range.Information[WdInformation.wdActiveEndPageNumber]);
        }

        public static string GetID(this Field fld)
        {
            // Keyed by the position of the field's Result range, not its code range.
            return "Field-" + fld.Result.Start + "," + fld.Result.End + "," + fld.Result.StoryType;
        }

        /// <summary>
        /// A named form field is keyed by its name plus the ID of the bookmark before its range. An
        /// unnamed one is keyed by its position.
        /// </summary>
        public static string GetID(this FormField fld)
        {
            if (!String.IsNullOrEmpty(fld.Name))
                return "FormField-" + fld.Name  +","+fld.Range.PreviousBookmarkID;
            else
                return "FormField-" + fld.Range.Start + "," + fld.Range.End + "," + fld.Range.StoryType;
        }
        public static string GetID(this ContentControl fld)
        {
            return "ContentControl-" + fld.Range.Start + "," + fld.Range.End + "," + fld.Range.StoryType;
        }

        /// <summary>
        /// The control's font size in points. Word reports wdUndefined (9999999) for a range that
        /// mixes sizes; the size of the first character is taken then.
        /// </summary>
        public static float FontSize(this ContentControl fld)
        {
            float fontSize = fld.Range.Font.Size;
            return fontSize == (float)WdConstants.wdUndefined ? fld.Range.Characters.First.Font.Size : fontSize;
        }

        /// <summary>
        /// AnchorID is joined directly to the EditID or the start position with no separator. A
        /// positive EditID makes the ID independent of position.
        /// </summary>
        public static string GetID(this InlineShape inlSh)
        {
            if (inlSh.EditID>0)
                return "InlineShape-" + inlSh.AnchorID + inlSh.EditID + "," + inlSh.Range.StoryType;
            else
                return "InlineShape-" + inlSh.AnchorID + inlSh.Range.Start + "," + inlSh.Range.End + "," + inlSh.Range.StoryType;
        }
        public static string GetID(this Shape shp)
        {
            // Shape ID plus the story type of the anchor range.
            return "Shape-" + shp.ID + "," + shp.Anchor.StoryType;
        }
        public static string GetID(this Endnote endnote)
        {
            try
            {

                // Position-based, like the other range IDs.
                return "Endnote-" + endnote.Range.Start + "," + endnote.Range.End + "," + endnote.Range.StoryType;
            }
            catch (Exception e)
            {
                throw e;
            }

        }
        public static string GetID(this Footnote endnote)
        {
            try
            {

                // Same form as the endnote ID, with the "Footnote-" prefix.
                return "Footnote-" + endnote.Range.Start + "," + endnote.Range.End + "," + endnote.Range.StoryType;
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Tries the paragraph's own FirstLineIndent, then the one on its Format; if both throw, it
        /// returns 0.
        /// </summary>
        public static float FirstLineIndentEx(this Paragraph p)
        {
            float indent = 0;
            try
            {
                indent = p.FirstLineIndent;
            }
            catch
            {
                try
                {
                    indent = p.Format.FirstLineIndent;
                }
                catch
                {

                }
            }

            return indent;

        }

        /// <summary>
        /// Returns 0 when Word cannot report a page for the range.
        /// </summary>
        public static int ActiveEndPageNumber(this Range r)
        {
            try
            {
                return (int)r.Information[WdInformation.wdActiveEndPageNumber];
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// A value counts as numeric if either integer or float parsing accepts it; this decides
        /// whether SetMetaAtt stores it without encoding.
        /// </summary>
        private static bool IsFloatOrInt(string value)
        {
            int numValue;
            float floatValue;
            return Int32.TryParse(value, out numValue) || Single.TryParse(value, out floatValue);
        }
    }
}

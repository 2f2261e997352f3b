/*
 * Turns one PowerPoint paragraph into XML tag nodes: a structure element for the paragraph, an
 * optional bullet node, and one Span or Link node per non-blank line, each with character offsets
 * and boxes. Tag first lets the BoundingBox property compute and cache the paragraph box, then
 * repositions that box against the coordinates stored on the parent structure node. It then walks
 * runs and lines, placing each line with CalculateShift relative to the line before it. Lines that
 * carry the same link are merged into one Link node, and slide-navigation links also get a
 * Reference node and a "_PageN" bookmark. Offsets start at the inherited Cursor, which grows by
 * the paragraph length only when Tag runs to its end.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using Office = Microsoft.Office.Core;
using GarsaNex.PAW.Common;
using BoundingBox = GarsaNex.PAW.Common.BoundingBox;
using static System.Xml.XMLExtensions;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;

    /// <summary>
    /// Tag generator for a single paragraph text range inside a shape; its coordinates and offsets
    /// are layered on values inherited from Taggable, such as ShiftX, ShiftY, Cursor, Order and
    /// ParentShape.
    /// </summary>
    class TGParagraph : Taggable, ITagGenerator
    {
        /// <summary>
        /// The paragraph's text range; every Runs, Lines, bound and format query in Tag goes
        /// through it.
        /// </summary>
        PowerPoint.TextRange paragraph;
        /// <summary>
        /// Backing cache for the BoundingBox property; it stays null until the property getter
        /// first runs.
        /// </summary>
        private BoundingBox BBox;

        /// <summary>
        /// Only stores the range. All COM reads of text, bounds and formatting happen later, in
        /// BoundingBox and Tag.
        /// </summary>
        public TGParagraph(Taggable parent, PowerPoint.TextRange par)
            : base(parent)
        {
            paragraph = par;
        }

        /// <summary>
        /// Computes the box lazily and then returns the cached object. Tag changes its Left, Top,
        /// Right and Bottom in place, so later reads see the moved box, not the one first computed.
        /// </summary>
        public override BoundingBox BoundingBox
        {
            get
            {
                // A non-null cache is returned as is, so the box is computed at most once per
                // instance.
                if (BBox == null)
                    try
                    {
                        // An empty paragraph has no text to measure. It gets a zero-size box whose
                        // corner is the parent's left and top shifted by the parent's width and
                        // height. For example, a parent at Left 10, Top 20, width 100 and height
                        // 30 gives Left and Right 110, Top and Bottom 50.
                        if (paragraph.Text == "")
                        {
                            BBox = new BoundingBox(Parent.BoundingBox);
                            BBox.Left += BBox.Width;
                            BBox.Top += BBox.Height;
                            BBox.Right = BBox.Left;
                            BBox.Bottom = BBox.Top;
                        }
                        else
                            BBox = PPUtility.GetUnrotatedBB(paragraph, ParentShape, ShiftX, ShiftY);
                    }
                    catch
                    {
                        // Any failure while measuring falls back to the parent's box, so the
                        // property never returns through an exception.
                        BBox = Parent.BoundingBox;
                    }
                return BBox;
            }
        }


        /// <summary>
        /// Emits the paragraph node and its children and returns true on every path that does not
        /// throw. Empty text, a lone "\r" and artifact paragraphs return before the final Cursor
        /// update, so they leave the offset unchanged.
        /// </summary>
        public override bool Tag()
        {
            try
            {
                // The box is registered with the parent before the empty-text check, so even empty
                // paragraphs add a text section. Reading BoundingBox here also fills the cache.
                Parent.TextSections.Add(BoundingBox);
                var paratext = paragraph.Text;
                // Empty and carriage-return-only paragraphs produce no node. Cursor is not
                // advanced for them.
                if (paratext == "" || paratext == "\r") return true;
                

                // "[Artifact]" is not a usable element name, so artifact paragraphs become an
                // "artifact" element. Every other PDFTag value is used as the element name
                // directly.
                var node = _tagsDoc.CreateNode(XmlNodeType.Element, PDFTag == "[Artifact]" ? "artifact" : PDFTag, "");
                if (IsBookmark)
                    node.SetXMLAttributeValue(enMetaTags.BookmarkTitle, StringUtility.GetReadableString(paratext));
                node.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
                node.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                node.SetXMLAttributeValue(enMetaTags.OID, ObjectID);
                node.SetXMLAttributeValue(enMetaTags.ElemStart, "1");
                node.SetXMLAttributeValue(enMetaTags.Any, "Text");
                if (PDFTag == "[Artifact]")
                    node.SetXMLAttributeValue(enMetaTags.Artifact, "yes");

                // Offsets are a half-open span in the running character count. With Cursor 120 and
                // text "Hello\r", Start is 120 and End is 126.
                node.SetXMLAttributeValue(enMetaTags.Start, Cursor.ToString());
                node.SetXMLAttributeValue(enMetaTags.End, (Cursor + paratext.Length).ToString());

                if (AltText != null && AltText != "")
                    node.SetXMLAttributeValue(enMetaTags.Alt, AltText);

                // Set to true only when the paragraph's left bound is non-negative in the
                // parent-relative branch below. It makes CalculateShift stack later lines against
                // the previous line's box.
                bool shiftX = false;
                // ParentNode is read right after this call, so the node must be attached to the
                // structure tree here before the repositioning below can find the parent's stored
                // coordinates.
                AddStructureNode(node);
                // Copies of the inherited shifts. The repositioning below may replace them, and
                // the line, bullet and link boxes later in Tag use the replaced values.
                float xShift = ShiftX;
                float yShift = ShiftY;
                if (BoundingBox != null)
                {
                    // The parent's Left, Right, Top and Bottom attributes are the reference frame
                    // for placing this paragraph. Attributes that fail to parse read as 0.
                    XmlNode parentNode = node.ParentNode;
                    try
                    {
                        // Neither repositioning branch runs on the last page, and both are wrapped
                        // so that any failure leaves the box as it was computed.
                        if (PageNumber != PageCount)
                            if (parentNode != null && parentNode.Name != "Document")
                            {
                                // Three horizontal cases. A non-negative BoundLeft pins the box at
                                // or right of the parent's left edge. A negative BoundLeft whose
                                // size rounds to the box width aligns it to the parent's right
                                // edge. Any other negative value offsets it from the parent's
                                // center. For example, parent 100–300, BoundLeft −40 and width 80
                                // give 200 − 40 = 160.
                                if (xShift > 0)
                                {
                                    float parL;
                                    float.TryParse(parentNode.GetXMLAttributeValue(enMetaTags.Left), out parL);
                                    float parR;
                                    float.TryParse(parentNode.GetXMLAttributeValue(enMetaTags.Right), out parR);
                                    float width = BoundingBox.Width;
                                    if (paragraph.BoundLeft >= 0)
                                    {
                                        shiftX = true;
                                        xShift = Math.Max(xShift, parL);
                                    }
                                    else if ( Math.Round(Math.Abs(paragraph.BoundLeft))  == Math.Round(width))
                                        xShift = parR - width;
                                    else
                                        xShift = (parR + parL) / 2 + paragraph.BoundLeft;
                                    // The width is read after Left has been assigned, so Right
                                    // depends on how BoundingBox derives Width.
                                    BoundingBox.Left = xShift;
                                    BoundingBox.Right = xShift + BoundingBox.Width;
                                }
                                // Same three cases vertically. The top-aligned case also adds the
                                // shape's top text margin. A negative BoundTop whose size rounds
                                // to the height aligns to the parent's bottom, and any other value
                                // offsets from the parent's vertical center.
                                if (yShift > 0)
                                {
                                    float parTop;
                                    float.TryParse(parentNode.GetXMLAttributeValue(enMetaTags.Top), out parTop);
                                    float parBottom;
                                    float.TryParse(parentNode.GetXMLAttributeValue(enMetaTags.Bottom), out parBottom);
                                    float height = BoundingBox.Height;
                                    if (paragraph.BoundTop >= 0)
                                        yShift = Math.Max(yShift, parTop) + Math.Abs(ParentShape.TextFrame.MarginTop);
                                    else if (Math.Round(Math.Abs(paragraph.BoundTop)) == Math.Round(height))
                                        yShift = parBottom - height;
                                    else
                                        yShift = (parBottom + parTop) / 2 + paragraph.BoundTop;
                                    BoundingBox.Top = yShift;
                                    BoundingBox.Bottom = yShift + BoundingBox.Height;
                                }
                            }
                            else if (ParentShape.Type == Office.MsoShapeType.msoAutoShape)
                            {
                                // When rotation is 0 or 180 the shape's height and width are read
                                // into swapped variables. Any other rotation takes them unswapped.
                                float width = ParentShape.Height;
                                float height = ParentShape.Width;
                                if (ParentShape.Rotation != 0 && ParentShape.Rotation != 180)
                                {
                                    height = ParentShape.Height;
                                    width = ParentShape.Width;
                                }
                                // Measures the bottom edge as the slide height minus the shape
                                // top. For example, slide height 540, shape top 100 and rotation 0
                                // with height 50 give Bottom 440 and Top 440 − 50 − 1 = 389. A
                                // zero extent is treated as 1.
                                BoundingBox.Bottom = Presentation.PageSetup.SlideHeight - ParentShape.Top;
                                BoundingBox.Top = BoundingBox.Bottom - (width == 0 ? 1 : width) - 1;
                                // A shape narrower than one point widens the box by one point on
                                // the right, so it never has a zero width.
                                BoundingBox.Right = BoundingBox.Right + (height < 1 ? 1 : 0);
                            }
                    }
                    catch { }
                    // The adjusted or untouched box is written even when the repositioning above
                    // threw and was ignored.
                    node.SetXMLAttributeValue(enMetaTags.Left, BoundingBox.Left.ToString());
                    node.SetXMLAttributeValue(enMetaTags.Top, BoundingBox.Top.ToString());
                    node.SetXMLAttributeValue(enMetaTags.Right, BoundingBox.Right.ToString());
                    node.SetXMLAttributeValue(enMetaTags.Bottom, BoundingBox.Bottom.ToString());
                }

                // Artifacting the whole paragraph
                if (PDFTag == "[Artifact]")
                {
                    // Artifact paragraphs stop here. No bullet, line or link nodes are produced,
                    // and Cursor is not advanced.
                    node.SetXMLAttributeValue(enMetaTags.ArtifactNode, "yes");
                    DataNode.AppendChild(node, Order);
                    return true;
                }

                // calculate x shift for case multi-columns text
                float maxIndentedParentX = GetNearestLeftElemetEndPostionTo(paragraph.Runs(1).Lines(1).BoundLeft);
                // Compares against the first line of the first run, so only the paragraph's
                // opening line decides the region.
                if (maxIndentedParentX < paragraph.Runs(1).Lines(1).BoundLeft)
                    maxIndentedParentX += xShift;
                else
                    maxIndentedParentX = ParentShape.Left;

                // indent
                if (ParentShape.Left < maxIndentedParentX && paragraph.IndentLevel > 1)
                    maxIndentedParentX -= paragraph.Font.Size + paragraph.ParagraphFormat.SpaceBefore;

                // Four-value form of the box, that is left, top, right and bottom. It spans from
                // the indent start to the first line's left edge at that line's height, which is
                // where a bullet sits.
                var liRegionBox = new BoundingBox(maxIndentedParentX, yShift + paragraph.Runs(1).Lines(1).BoundTop, xShift + paragraph.Runs(1).Lines(1).BoundLeft, yShift + paragraph.Runs(1).Lines(1).BoundTop + paragraph.Runs(1).Lines(1).BoundHeight);
                // Bullets
                if (paragraph.ParagraphFormat.Bullet.Visible == Office.MsoTriState.msoTrue)
                {
                    // Picture bullets are tagged as a Figure and character bullets as a Span. Both
                    // are zero-length, with Start and End equal to Cursor.
                    var n = _tagsDoc.CreateNode(XmlNodeType.Element, paragraph.ParagraphFormat.Bullet.Type == PowerPoint.PpBulletType.ppBulletPicture ? "Figure" : "Span", "");
                    n.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
                    n.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                    n.SetXMLAttributeValue(enMetaTags.OID, ObjectID);

                    n.SetXMLAttributeValue(enMetaTags.Start, Cursor.ToString());
                    n.SetXMLAttributeValue(enMetaTags.End, Cursor.ToString());
                    n.SetXMLAttributeValue(enMetaTags.ElemStart, "1");
                    n.SetXMLAttributeValue(enMetaTags.Any, "any");
                    if (paragraph.ParagraphFormat.Bullet.Type == PowerPoint.PpBulletType.ppBulletPicture)
                        n.SetXMLAttributeValue(enMetaTags.Text, "Bullet");

                    // Tags a language only when the paragraph differs from the presentation
                    // default, taking the code from a single character of the range.
                    if (paragraph.LanguageID != PowerPointConverter.PPDoc.DefaultLanguageID && paragraph.Text.Length > 0)
                        n.SetXMLAttributeValue(enMetaTags.Lang, PPUtility.GetISO693LanguageIdentifier(paragraph.Characters(-1, 1).LanguageID));

                    // Rotation and center come from the parent shape. If any of them cannot be
                    // read, rotation falls back to "0" and the center attributes may be missing.
                    try
                    {
                        n.SetXMLAttributeValue(enMetaTags.Rotation, Rotation.ToString());
                        n.SetXMLAttributeValue(enMetaTags.CenterX, (ParentShape.Left + ParentShape.Width / 2).ToString());
                        n.SetXMLAttributeValue(enMetaTags.CenterY, (ParentShape.Top + ParentShape.Height / 2).ToString());
                    }
                    catch
                    {
                        n.SetXMLAttributeValue(enMetaTags.Rotation, "0");
                    }

                    n.SetXMLAttributeValue(enMetaTags.BBox, liRegionBox.XPath());
                    n.SetXMLAttributeValue(enMetaTags.YBox, liRegionBox.YPath());

                    // Added under the same Order as other nodes from this paragraph, so the bullet
                    // precedes the line nodes appended after it.
                    DataNode.AppendChild(n, Order);
                }


                //calculate run(subpara) BBoxes
                BoundingBox prevRunBox = null, crrRunBox = null;
                // Becomes true once a link node has been extended by a following line, and resets
                // whenever a new link node starts.
                bool brokenHyperLink = false;
                // The Order under which the most recent Link data node was appended. GetLastChild
                // uses it to find that node again when the next line extends the same link. A
                // merge needs a non-null hLinkNode, and both values are set together, so this is
                // never read before it is assigned.
                int irefOrder = 0;
                // The current Link node in the hyperlinks list, kept across lines so that a
                // following line with the same target can widen it. hLinkTarget holds the key it
                // was created with.
                XmlNode hLinkNode = null;
                string hLinkTarget = null;
                // This loop has no end condition of its own. It stops when Runs(r) returns a run
                // whose Start equals the previous one, which is how the end of the runs shows up
                // here.
                for (int r = 1, st = 0; ; r++)
                {
                    var run = paragraph.Runs(r);
                    if (run.Start == st)
                        break;
                    st = run.Start;

                    for (int l = 1, stl = 0; ; l++)
                    {
                        // Lines are iterated inside each run with the same repeated-Start rule.
                        // Whitespace-only lines are skipped, but they still advance stl.
                        var line = run.Lines(l, -1);
                        if (line.Start == stl)  // it sometimes returns an empty line. both starts are the same
                            break;
                        stl = line.Start;

                        if (line.Length > 0)
                        {
                            if (line.Text.Trim().Length > 0)
                            {
                                // Single-character lines are moved back by one. For example, Start
                                // 10 and Length 1 give 9–10, while Start 10 and Length 5 give
                                // 10–15. Only link and reference nodes use this range, and Span
                                // nodes use the raw line offsets.
                                int start = line.Start - (line.Length == 1 ? 1 : 0);
                                int end = start + line.Length;
                                // Every line starts from the paragraph's shifts. The previous
                                // link-chain box, crrRunBox, still holds the prior line's box at
                                // this point and decides whether this line sits beside it or below
                                // it.
                                float everyShiftY = yShift, everyShiftX = xShift;
                                CalculateShift(shiftX, crrRunBox, line, ref everyShiftY, ref everyShiftX);


                                // Unrotated text uses the five-value form (left, top, width,
                                // height). Rotated text is measured through the shape's unrotated
                                // geometry instead.
                                if (Rotation == 0)
                                    crrRunBox = new BoundingBox(everyShiftX, everyShiftY, line.BoundWidth, line.BoundHeight, true);
                                else
                                    crrRunBox = PPUtility.GetUnrotatedBB(line, ParentShape, everyShiftX, everyShiftY);

                                bool isHyperlinkTagged = false;
                                // Only hyperlinks and first, last, next and previous slide actions
                                // are tagged as links. Other actions, or a null Hyperlink, leave
                                // the line to be tagged as a plain Span.
                                foreach (PowerPoint.ActionSetting ast in line.ActionSettings)
                                {
                                    if (ast.Action == PowerPoint.PpActionType.ppActionHyperlink ||
                                        ast.Action == PowerPoint.PpActionType.ppActionFirstSlide ||
                                        ast.Action == PowerPoint.PpActionType.ppActionLastSlide ||
                                        ast.Action == PowerPoint.PpActionType.ppActionNextSlide ||
                                        ast.Action == PowerPoint.PpActionType.ppActionPreviousSlide
                                        )
                                    {
                                        var hly = ast.Hyperlink;
                                        if (hly == null)
                                            continue;
                                        // Supplies the alternative text and language used on the
                                        // link nodes.
                                        var htinfo = new HyperLinkInfo(hly, ParentSlide, ParentShape, line, false);
                                        float hLinkBottom = 0, hLinkLeft = 0;
                                        // A link line continues the previous Link node only when
                                        // it is the same link (action, address and sub-address;
                                        // a slide jump has no address) and the new line sits at or
                                        // below and at or right of the stored box. Otherwise a new
                                        // Link node is created.
                                        string target = ast.Action + hly.Address + "#" + hly.SubAddress;
                                        if (hLinkNode != null && hLinkTarget == target &&
                                            float.TryParse(hLinkNode.GetXMLAttributeValue(enMetaTags.Bottom), out hLinkBottom) &&
                                            hLinkBottom <= crrRunBox.Bottom &&
                                            float.TryParse(hLinkNode.GetXMLAttributeValue(enMetaTags.Left), out hLinkLeft) &&
                                            hLinkLeft <= crrRunBox.Left
                                            )
                                        {
                                            // Extends the stored link to this line's end offset
                                            // and bottom edge. Alternative text that differs is
                                            // appended rather than replaced.
                                            hLinkNode.SetXMLAttributeValue(enMetaTags.End, end);
                                            hLinkNode.SetXMLAttributeValue(enMetaTags.Bottom, crrRunBox.Bottom);
                                            if (hLinkNode.GetXMLAttributeValue(enMetaTags.Text) != htinfo.AltText)
                                                hLinkNode.SetXMLAttributeValue(enMetaTags.Text, hLinkNode.GetXMLAttributeValue(enMetaTags.Text) + htinfo.AltText);

                                            // The Link data node appended for this link earlier,
                                            // found again through the Order saved when it was
                                            // created.
                                            var pnref = DataNode.GetLastChild(irefOrder);
                                            pnref.SetXMLAttributeValue(enMetaTags.End, end);

                                            float hLinkRight;
                                            if (hLinkBottom < crrRunBox.Bottom)
                                            {
                                                hLinkNode.SetXMLAttributeValue(enMetaTags.Bottom, crrRunBox.Bottom);
                                                var gg = pnref.GetXMLAttributeValue(enMetaTags.YBox).Split(',');
                                                var yBox = $"{gg[0]},{gg[1]},{crrRunBox.Bottom},{crrRunBox.Bottom}";
                                                pnref.SetXMLAttributeValue(enMetaTags.YBox, yBox);
                                            } 
                                            // When the new line reaches further right, the BBox
                                            // keeps its first and last fields and its middle two
                                            // become the new right edge.
                                            if (float.TryParse(hLinkNode.GetXMLAttributeValue(enMetaTags.Right), out hLinkRight) && hLinkRight < crrRunBox.Right)
                                            {
                                                hLinkNode.SetXMLAttributeValue(enMetaTags.Right, crrRunBox.Right);
                                                var gg = pnref.GetXMLAttributeValue(enMetaTags.BBox).Split(',');
                                                var xBox = string.Format("{0},{1},{2},{3}", gg[0], crrRunBox.Right, crrRunBox.Right, gg[3]);
                                                pnref.SetXMLAttributeValue(enMetaTags.BBox, xBox);
                                            }
                                            // The data node's text accumulates the line text, and
                                            // its Text and Alt follow the merged alternative text.
                                            pnref.SetXMLAttributeValue(enMetaTags.AT, pnref.GetXMLAttributeValue(enMetaTags.AT) + line.Text);
                                            pnref.SetXMLAttributeValue(enMetaTags.Text, hLinkNode.GetXMLAttributeValue(enMetaTags.Text));
                                            pnref.SetXMLAttributeValue(enMetaTags.Alt, hLinkNode.GetXMLAttributeValue(enMetaTags.Text));
                                            brokenHyperLink = true;

                                        }
                                        else
                                        {
                                            // The id combines slide index, shape id, line start
                                            // and shape position. Two links in one shape differ by
                                            // their line start.
                                            string id = ParentSlide.SlideIndex.ToString() + "-" + PPUtility.GetShapeID(ParentSlide, ParentShape, ParentShape) + line.Start.ToString() + "." + ParentShape.Left.ToString() + ParentShape.Top.ToString();
                                            hLinkNode = CreateHyperlinkNode(hly, crrRunBox, CurrentPageNo, id, htinfo.AltText);
                                            hLinkTarget = target;
                                            brokenHyperLink = false;
                                            string linkUID = null;
                                            // Internal targets, meaning slide actions or a
                                            // hyperlink without an address, go to a page bookmark.
                                            // External addresses skip this block and keep the
                                            // empty BookmarkName set by CreateHyperlinkNode.
                                            if (ast.Action != PowerPoint.PpActionType.ppActionHyperlink || string.IsNullOrEmpty(ast.Hyperlink.Address))
                                            {
                                                int page = 0;
                                                switch (ast.Action)
                                                {
                                                    case PowerPoint.PpActionType.ppActionFirstSlide: page = 1; break;
                                                    case PowerPoint.PpActionType.ppActionLastSlide: page = PageCount; break;
                                                    // Next and previous are clamped to the page range.
                                                    // For example, next from the last page stays on the
                                                    // last page, and previous from page 1 stays on 1.
                                                    case PowerPoint.PpActionType.ppActionNextSlide: page = CurrentPageNo < PageCount ? CurrentPageNo + 1 : PageCount; break;
                                                    case PowerPoint.PpActionType.ppActionPreviousSlide: page = CurrentPageNo > 1 ? CurrentPageNo - 1 : 1; break;
                                                    case PowerPoint.PpActionType.ppActionHyperlink:
                                                        try
                                                        {
                                                            // The target page is that of the slide index in the
                                                            // second comma-separated field of SubAddress. If there
                                                            // is no such field or it is not a number, page stays 0
                                                            // and the bookmark becomes "_Page0".
                                                            page = PageOf(int.Parse(ast.Hyperlink.SubAddress.Split(',')[1]));
                                                        }
                                                        catch { }
                                                        break;
                                                }
                                                // One bookmark per target page is shared by all
                                                // links to it. The XPath lookup prevents duplicates,
                                                // and brokenHyperLink was reset to false just above.
                                                var bkmkName = "_Page" + page.ToString();
                                                if (BookmarksNode.SelectSingleNode("//*[@name='" + bkmkName + "']") == null && !brokenHyperLink)
                                                {
                                                    // A placeholder destination with fixed coordinates.
                                                    // Only its name and page tie it to a link.
                                                    var bkmk = _tagsDoc.CreateNode(XmlNodeType.Element, "bookmark", "");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Name, bkmkName);
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Start, "1");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.End, "2");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.AT, "");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Page, page.ToString());
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Left, "50");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Top, "50");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Right, "100");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.Bottom, "200");
                                                    bkmk.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
                                                    BookmarksNode.AppendChild(bkmk);
                                                }
                                                // A Reference child of the paragraph node covers the
                                                // link's character range and box. Its id is kept in
                                                // linkUID so the Link data node can point to it.
                                                var refer = _tagsDoc.CreateNode(XmlNodeType.Element, "Reference", "");
                                                refer.SetXMLAttributeValue(enMetaTags.Start, start);
                                                refer.SetXMLAttributeValue(enMetaTags.End, end);
                                                refer.SetXMLAttributeValue(enMetaTags.AT, "");
                                                refer.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                                                refer.SetXMLAttributeValue(enMetaTags.Left, crrRunBox.Left);
                                                refer.SetXMLAttributeValue(enMetaTags.Top, crrRunBox.Top);
                                                refer.SetXMLAttributeValue(enMetaTags.Right, crrRunBox.Right);
                                                refer.SetXMLAttributeValue(enMetaTags.Bottom, crrRunBox.Bottom);
                                                linkUID = UniqueId;
                                                refer.SetXMLAttributeValue(enMetaTags.ID, linkUID);
                                                node.AppendChild(refer);
                                                // Overrides the empty BookmarkName written by
                                                // CreateHyperlinkNode with the target page's
                                                // bookmark.
                                                hLinkNode.SetXMLAttributeValue(enMetaTags.BookmarkName, "_Page" + page.ToString());
                                            }
                                            hLinkNode.SetXMLAttributeValue(enMetaTags.Start, start);
                                            hLinkNode.SetXMLAttributeValue(enMetaTags.End, end);
                                            hLinkNode.SetXMLAttributeValue(enMetaTags.ID, id);
                                            hLinkNode.SetXMLAttributeValue(enMetaTags.PPAction, ast.Action.ToString());

                                            // The hyperlink entry goes into the list shared
                                            // through Taggable, separate from the structure and
                                            // data trees.
                                            Taggable.hyperlinksNode.AppendChild(hLinkNode);

                                            // The data-side Link node for this line. Its
                                            // alternative text and language come from the
                                            // hyperlink info when present, and otherwise from the
                                            // line's language if it differs from the default.
                                            XmlNode n = _tagsDoc.CreateNode(XmlNodeType.Element, "Link", "");
                                            if (!string.IsNullOrWhiteSpace(linkUID))
                                                n.SetXMLAttributeValue(enMetaTags.LinkUUID, linkUID);
                                            n.SetXMLAttributeValue(enMetaTags.ID, id);
                                            n.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                                            n.SetXMLAttributeValue(enMetaTags.OID, ObjectID);
                                            n.SetXMLAttributeValue(enMetaTags.Start, start);
                                            n.SetXMLAttributeValue(enMetaTags.End, end);
                                            n.SetXMLAttributeValue(enMetaTags.ElemStart, "1");
                                            n.SetXMLAttributeValue(enMetaTags.Any, "text");
                                            n.SetXMLAttributeValue(enMetaTags.ArtifactNode, "yes");
                                            if (htinfo.AltText != "")
                                            {
                                                n.SetXMLAttributeValue(enMetaTags.Alt, htinfo.AltText);
                                                n.SetXMLAttributeValue(enMetaTags.Text, htinfo.AltText);
                                                n.SetXMLAttributeValue(enMetaTags.Lang, htinfo.Lang);
                                            }
                                            else if (line.LanguageID != PowerPointConverter.PPDoc.DefaultLanguageID)
                                                n.SetXMLAttributeValue(enMetaTags.Lang, PPUtility.GetISO693LanguageIdentifier(line.LanguageID));

                                            n.SetXMLAttributeValue(enMetaTags.AT, line.Text);

                                            n.SetXMLAttributeValue(enMetaTags.BBox, crrRunBox.XPath());
                                            n.SetXMLAttributeValue(enMetaTags.YBox, crrRunBox.YPath());
                                            // Rotation.ToString() is used directly unless it
                                            // yields an empty string, which the check turns into
                                            // "0".
                                            n.SetXMLAttributeValue(enMetaTags.Rotation, string.IsNullOrEmpty(Rotation.ToString()) ? "0" : Rotation.ToString());
                                            n.SetXMLAttributeValue(enMetaTags.CenterX, (ParentShape.Left + ParentShape.Width / 2).ToString());
                                            n.SetXMLAttributeValue(enMetaTags.CenterY, (ParentShape.Top + ParentShape.Height / 2).ToString());

                                            // Remembered so that a later line continuing this link
                                            // can find the node through GetLastChild.
                                            irefOrder = Order;
                                            DataNode.AppendChild(n, irefOrder);

                                        }
                                        // Set for merged and new links alike, so a link line never
                                        // also gets a plain Span.
                                        isHyperlinkTagged = true;
                                    }
                                }
                                if (!isHyperlinkTagged)
                                {
                                    #region tag run
                                    // A line without a link action becomes a plain text Span
                                    // covering its raw offsets.
                                    XmlNode span = _tagsDoc.CreateNode(XmlNodeType.Element, "Span", "");
                                    span.SetXMLAttributeValue(enMetaTags.ID, UniqueId);
                                    span.SetXMLAttributeValue(enMetaTags.Page, PageNumber.ToString());
                                    span.SetXMLAttributeValue(enMetaTags.OID, ObjectID);
                                    span.SetXMLAttributeValue(enMetaTags.Start, line.Start.ToString());
                                    span.SetXMLAttributeValue(enMetaTags.End, (line.Start + line.Length).ToString());
                                    span.SetXMLAttributeValue(enMetaTags.ElemStart, "1");
                                    span.SetXMLAttributeValue(enMetaTags.ArtifactNode, "yes");
                                    span.SetXMLAttributeValue(enMetaTags.Any, "text");
                                    // Counts whitespace at each end. For example, "  ab " gives
                                    // spatbeg 2 and spatend 1.
                                    int leadingSp = line.Text.TakeWhile(char.IsWhiteSpace).Count();
                                    span.SetXMLAttributeValue(enMetaTags.spatbeg, leadingSp.ToString());
                                    int trailingSp = line.Text.Reverse().TakeWhile(char.IsWhiteSpace).Count();
                                    span.SetXMLAttributeValue(enMetaTags.spatend, trailingSp.ToString());

                                    if (line.LanguageID != PowerPointConverter.PPDoc.DefaultLanguageID)
                                        span.SetXMLAttributeValue(enMetaTags.Lang, PPUtility.GetISO693LanguageIdentifier(line.LanguageID));
                                    span.SetXMLAttributeValue(enMetaTags.AT, line.Text);

                                    // Plain spans chain through prevRunBox, which is separate from
                                    // the link chain in crrRunBox. A span is placed beside or
                                    // below the previous plain span, not the previous link.
                                    everyShiftY = yShift; everyShiftX = xShift;
                                    CalculateShift(shiftX, prevRunBox, line, ref everyShiftY, ref everyShiftX);
                                    // Four-value form, so right and bottom are computed here from
                                    // the line's width and height.
                                    prevRunBox = new BoundingBox(everyShiftX, everyShiftY, everyShiftX + line.BoundWidth, everyShiftY + line.BoundHeight);
                                    span.SetXMLAttributeValue(enMetaTags.BBox, prevRunBox.XPath());
                                    span.SetXMLAttributeValue(enMetaTags.YBox, prevRunBox.YPath());
                                    span.SetXMLAttributeValue(enMetaTags.Rotation, string.IsNullOrEmpty(Rotation.ToString()) ? "0" : Rotation.ToString());
                                    span.SetXMLAttributeValue(enMetaTags.CenterX, (ParentShape.Left + ParentShape.Width / 2).ToString());
                                    span.SetXMLAttributeValue(enMetaTags.CenterY, (ParentShape.Top + ParentShape.Height / 2).ToString());
                                    DataNode.AppendChild(span, Order);
                                    #endregion
                                }
                            }
                        }
                        
                    }
                }
                // Advances the shared offset by the full paragraph length, including characters on
                // skipped whitespace lines.
                Cursor = Cursor + paragraph.Length;
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Turns a line's bounds, relative to the text frame, into page coordinates by adding them
        /// to the incoming shifts. When isShift is false the line's BoundLeft and BoundTop are
        /// simply added.
        /// </summary>
        private static void CalculateShift(bool isShift, BoundingBox preBox, PowerPoint.TextRange run, ref float _shiftY, ref float _shiftX)
        {
            if (!isShift)
            {
                _shiftX = _shiftX + run.BoundLeft;
                _shiftY = _shiftY + run.BoundTop;
            }
            else
                if (preBox == null)
                {
                    _shiftX = _shiftX + run.BoundLeft;
                    if (run.BoundTop < 0)
                    {
                        float nrmSpcShiftY = Math.Abs(run.BoundTop) < run.BoundHeight ? run.BoundHeight + run.BoundTop : Math.Abs(run.BoundTop) / run.BoundHeight;
                        _shiftY = _shiftY + nrmSpcShiftY;
                    }
                    else
                        _shiftY = _shiftY + run.BoundTop;
                }
                else if (Math.Truncate(_shiftX + run.BoundLeft) >= Math.Truncate(preBox.Right))
                {
                    _shiftX = _shiftX + run.BoundLeft;
                    _shiftY = preBox.Top;
                }
                else
                {
                    _shiftX = _shiftX + run.BoundLeft;
                    _shiftY = preBox.Bottom;
                }
        }

        /// <summary>
        /// Builds a hyperlinks-list Link element with page, box and alternative text. Tag then
        /// fills in the offsets, id, action and, for internal targets, the bookmark name.
        /// </summary>
        private XmlNode CreateHyperlinkNode(PowerPoint.Hyperlink hyperlink, BoundingBox box, int pageNo, string id, string altText)
        {
            var hl = Taggable._tagsDoc.CreateElement("Link", "");
            hl.SetXMLAttributeValue(enMetaTags.Page, pageNo.ToString());
            hl.SetXMLAttributeValue(enMetaTags.Left, box.Left.ToString());
            hl.SetXMLAttributeValue(enMetaTags.Top, box.Top.ToString());
            hl.SetXMLAttributeValue(enMetaTags.Right, box.Right.ToString());
            hl.SetXMLAttributeValue(enMetaTags.Bottom, box.Bottom.ToString());
            hl.SetXMLAttributeValue(enMetaTags.Text, altText);
            // Reading SubAddress here only probes the COM object. An AccessViolationException is
            // logged and any other failure is ignored, while the attributes set before the failing
            // read remain.
            try
            {
                hl.SetXMLAttributeValue(enMetaTags.OID, id);
                string bkMk = "";
                hl.SetXMLAttributeValue(enMetaTags.BookmarkName, bkMk);
                _ = hyperlink.SubAddress;
            }
            catch (Exception ee)
            {
                if (ee is System.AccessViolationException)
                {
                    ErrorLogger.LogException(ee);
                }
            }
            try
            {
                var adr = hyperlink.Address;
                // The sub-address is appended only when both parts are non-blank. For example,
                // address "a" and sub-address "b" give "a#b", and an empty address leaves the
                // value empty.
                if (!string.IsNullOrWhiteSpace(adr) && !string.IsNullOrWhiteSpace(hyperlink.SubAddress))
                    adr = adr + "#" + hyperlink.SubAddress;
                hl.SetXMLAttributeValue(enMetaTags.TargetURL, XMLUtilities.Encode(adr));
            }
            catch (Exception e)
            {
                if (e is System.AccessViolationException)
                {
                    ErrorLogger.LogException(e);
                }
                // If reading the address fails, the display text becomes the target instead,
                // encoded the same way.
                hl.SetXMLAttributeValue(enMetaTags.TargetURL, XMLUtilities.Encode(hyperlink.TextToDisplay));
            }
            return hl;
        }

    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser.EmfObjects;
using GarsaNex.PAW.EmfParser.EmfRecords;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// The tagged PDF document the converters draw into. It opens the optimizing writer, reads the
	/// .tag markup (PAW/Structure/Document) into the structure tree and one TaggingInfo per
	/// element when it opens, and finds for each drawn item the tag whose region on the current page holds it.
	/// Tag coordinates are page points with the origin at the top left.
	/// </summary>
	public class AccessiblePDFDoc : Document
	{
		/// <summary>
		/// One entry of the outline stack: the outline item and the tag (role) that made it.
		/// </summary>
		public class BookMarkInfo
		{
			public PdfOutline Bookmark;
			public string Tag;
			public BookMarkInfo(PdfOutline bookmark, string tag)
			{
				Bookmark = bookmark;
				Tag = tag;
			}
		}

		public PdfOptimizedWriter writer;
		public PdfOptimizedWriter OW { get { return writer; } }
		public GraphicStateObject GSObject { get; set; }
		public int CurrentPageNumber { get; private set; }
		public float CurrentPageWidth { get; private set; }
		public float CurrentPageHeight { get; private set; }
		public BoundingBox RectangleBB { get; set; }
		public ProgressDialog ProgressDialog { get; set; }

		public List<EmfPlusBitmap> AllBitmaps = new List<EmfPlusBitmap>();
		public List<EmfPlusPath> AllPaths = new List<EmfPlusPath>();
		public List<EmfPlusMetafile> AllEmfPlusMetafiles = new List<EmfPlusMetafile>();
		public List<WmfPlaceable> AllWmfPlaceables = new List<WmfPlaceable>();
		public IList<TaggingInfo> AllTags = new List<TaggingInfo>();
		public Hashtable Content2Tags = new Hashtable();
		public Hashtable CellsToCreateWorkaroundFor = new Hashtable();
		public Stack<BookMarkInfo> BookmarkStack = new Stack<BookMarkInfo>();
		public TaggingInfo CurrentTag { get; set; }

		private readonly XmlDocument m_TagDoc = new XmlDocument();
		private readonly bool m_SubEmf;
		private int m_Order;
		private readonly Hashtable m_RadioGroups = new Hashtable();
		private readonly Dictionary<string, iTextSharp.text.Image> m_Images = new Dictionary<string, iTextSharp.text.Image>();
		private readonly Stack<enMSODOCEXSTRUCTTYPE> m_EmfStructNodes = new Stack<enMSODOCEXSTRUCTTYPE>();
		private readonly List<TaggingInfo> m_Links = new List<TaggingInfo>();
		private readonly List<TaggingInfo> m_Detached = new List<TaggingInfo>();
		private readonly List<PdfStructureElement> m_HungByReference = new List<PdfStructureElement>();

		public AccessiblePDFDoc(Stream os, string tagXmlFile, bool subEmfProcessing)
		{
			m_SubEmf = subEmfProcessing;
			writer = PdfOptimizedWriter.GetInstance(this, os);
			writer.SetTagged();
			m_TagDoc.Load(tagXmlFile);
		}

		/// <summary>
		/// One structure element per element (role: pdftag, else the element name); elements
		/// marked artifact="yes" become artifact tags without one, and so do their children.
		/// The Data section's figures (their ParentID names the element) go in among its children,
		/// before the first one that starts at or after their end. Figures without a parent go in
		/// among the document's children in the Data section's reading order: before the one that
		/// holds the next data (same type, its range within).
		/// </summary>
		private void BuildTags(XmlNode xParent, TaggingInfo parent, PdfStructureElement parentElem)
		{
			List<XmlNode> kids = xParent.ChildNodes.Cast<XmlNode>().ToList();
			string pid = xParent.GetXMLAttributeValue(enMetaTags.ID);
			if (pid != null)
				foreach (XmlNode d in m_TagDoc.SelectNodes("/PAW/Data/Figure[@ParentID='" + pid + "']"))
				{
					int end;
					int.TryParse(d.GetXMLAttributeValue(enMetaTags.End), out end);
					int at = kids.FindIndex(k => k.ParentNode == xParent && int.TryParse(k.GetXMLAttributeValue(enMetaTags.Start), out int s) && s >= end);
					kids.Insert(at < 0 ? kids.Count : at, d);
				}
			if (xParent.ParentNode.Name == "Structure")
				foreach (XmlNode d in m_TagDoc.SelectNodes("/PAW/Data/Figure[not(@ParentID)]"))
				{
					if (d.GetXMLAttributeValue(enMetaTags.Artifact) == "yes")
						continue;
					XmlNode next = null;
					foreach (XmlNode n in d.SelectNodes("following-sibling::*[@type and @start and @end]"))
						if ((next = xParent.SelectSingleNode(".//*[@type='" + n.GetXMLAttributeValue(enMetaTags.Type) + "' and @start<=" +
							n.GetXMLAttributeValue(enMetaTags.Start) + " and @end>=" + n.GetXMLAttributeValue(enMetaTags.End) + "]")) != null)
							break;
					while (next != null && next.ParentNode != xParent)
						next = next.ParentNode;
					int at = next == null ? -1 : kids.IndexOf(next);
					kids.Insert(at < 0 ? kids.Count : at, d);
				}
			foreach (XmlNode x in kids)
			{
				if (x.NodeType != XmlNodeType.Element)
					continue;
				int order;
				if (!int.TryParse(x.GetXMLAttributeValue(enMetaTags.Order), out order))
					order = ++m_Order;
				bool artifact = parentElem == null || x.GetXMLAttributeValue(enMetaTags.Artifact) == "yes";
				PdfStructureElement elem = null;
				if (!artifact)
				{
					elem = new PdfStructureElement(parentElem, new PdfName(x.GetXMLAttributeValue(enMetaTags.PDFTag) ?? x.Name));
					string alt = x.GetXMLAttributeValue(enMetaTags.XPalinAltText);
					if (!string.IsNullOrEmpty(alt))
						elem.Put(PdfName.Alt, new PdfString(XMLUtilities.Decode(alt), PdfObject.TEXT_UNICODE));
				}
				TaggingInfo info = new TaggingInfo(parent, artifact ? TaggingInfo.enTagType.ARTIFACT : TaggingInfo.enTagType.PDS,
					this, elem, artifact ? "Pagination" : null, null, order, x);
				string id = x.GetXMLAttributeValue(enMetaTags.ID);
				if (id != null)
					Content2Tags[id] = info;
				BuildTags(x, info, elem);
			}
		}

		#region Pages
		public void StartPage()
		{
			CurrentPageNumber++;
			CurrentTag = null;
			m_EmfStructNodes.Clear();
		}

		/// <summary>
		/// Page size from the EMF header (points); opens the document on the first page.
		/// </summary>
		public void SetPageSize(float width, float height)
		{
			CurrentPageWidth = width;
			CurrentPageHeight = height;
			SetPageSize(new iTextSharp.text.Rectangle(width, height));
			if (!IsOpen())
				OpenAfter();
			NewPage();
		}

		public override bool SetPageSize(iTextSharp.text.Rectangle pageSize)
		{
			CurrentPageWidth = pageSize.Width;
			CurrentPageHeight = pageSize.Height;
			return base.SetPageSize(pageSize);
		}

		/// <summary>
		/// Opens the document once the first page size is known, with the structure tree of the
		/// markup, its language and the outline root.
		/// </summary>
		public void OpenAfter()
		{
			if (IsOpen())
				return;
			Open();
			// The structure tree root exists once the writer is open.
			XmlNode root = m_TagDoc.SelectSingleNode("//Structure/Document");
			if (root != null)
			{
				PdfStructureElement docElem = new PdfStructureElement(writer.StructureTreeRoot, new PdfName("Document"));
				TaggingInfo docInfo = new TaggingInfo(null, TaggingInfo.enTagType.PDS, this, docElem, null, null, 0, root);
				BuildTags(root, docInfo, docElem);
				AddLinks();
			}
			XmlNode meta = m_TagDoc.SelectSingleNode("//MetaData");
			if (meta != null)
				writer.setDocumentLanguage(meta.GetXMLAttributeValue(enMetaTags.Language));
			BookmarkStack.Clear();
			BookmarkStack.Push(new BookMarkInfo(writer.RootOutline, "Root"));
		}

		/// <summary>
		/// Ends the open marked content, writes the page's form fields and the buffered drawing.
		/// The page itself is finished by the next page's NewPage or by Close.
		/// </summary>
		public void EndPage()
		{
			if (!IsOpen())
				return;
			if (CurrentTag != null)
				CurrentTag.EndTag(true);
			if (CellsToCreateWorkaroundFor.Count > 0)
				CreateCellsWorkaround();
			foreach (TaggingInfo t in AllTags.Where(t => t.PageNo == CurrentPageNumber && t.Tag != null && t.Tag.Name == "Form").ToList())
				t.CreateFormField();
			writer.flushGraphicsBuffer();
			foreach (TaggingInfo tag in m_Links.Where(t => t.PageNo == CurrentPageNumber).Concat(m_Detached))
				Hang(tag);
			m_Detached.Clear();
			foreach (TaggingInfo t in AllTags)
				if (t.PageNo == CurrentPageNumber)
					t.ReleaseGdiResources();
		}

		public override void Close()
		{
			if (IsOpen())
			{
				foreach (PdfFormField group in m_RadioGroups.Values)
					writer.AddAnnotation(group);
				foreach (PdfStructureElement elem in m_HungByReference)
					WriteElement(elem);
			}
			base.Close();
		}

		/// <summary>
		/// iText's tree walk stops at kids led by marked content, so an element hung among them is
		/// written here, with the elements under it, once all its kids are known.
		/// </summary>
		private void WriteElement(PdfStructureElement elem)
		{
			PdfArray kids = elem.GetAsArray(PdfName.K);
			for (int i = 0; kids != null && i < kids.Size; i++)
				if (kids[i] is PdfStructureElement kid)
				{
					kids[i] = kid.Reference;
					WriteElement(kid);
				}
			writer.AddToBody(elem, elem.Reference);
		}
		#endregion

		#region Links and nested elements
		/// <summary>
		/// Called before the tag's own marked content begins: the elements under it leave its kids,
		/// as iText gives an element either marked content or elements, and are hung among its
		/// marked content once the page is written (Hang). They and the tags under them take its
		/// order, so the page's content is sorted with its own, as drawn.
		/// </summary>
		public void DetachKids(TaggingInfo tag)
		{
			PdfArray kids = tag.StructElement.GetAsArray(PdfName.K);
			if (!HoldsElements(kids))
				return;
			List<TaggingInfo> detached = tag.Children.Where(c => c.StructElement != null && kids.Contains(c.StructElement)).ToList();
			void takeOrder(TaggingInfo t) { t.Order = tag.Order; t.Children.ForEach(takeOrder); }
			detached.ForEach(takeOrder);
			m_Detached.AddRange(detached);
			tag.StructElement.Remove(PdfName.K);
		}

		/// <summary>
		/// One Link element per link of the markup's HyperLinks (page and box), under the innermost
		/// element whose region holds that box, with the box as its region, a layer above the
		/// parent's and the parent's order. iText gives an element either marked content or
		/// elements, so the link stays out of its parent's kids until its page is written (Hang).
		/// </summary>
		private void AddLinks()
		{
			List<TaggingInfo> tags = AllTags.Where(t => t.StructElement != null).ToList();
			foreach (XmlNode x in m_TagDoc.SelectNodes("/PAW/HyperLinks/Link"))
			{
				if (x.GetXMLAttributeValue(enMetaTags.Left) == null)
					continue;
				RectangleF box = RectangleF.FromLTRB(float.Parse(x.GetXMLAttributeValue(enMetaTags.Left)), float.Parse(x.GetXMLAttributeValue(enMetaTags.Top)),
					float.Parse(x.GetXMLAttributeValue(enMetaTags.Right)), float.Parse(x.GetXMLAttributeValue(enMetaTags.Bottom)));
				TaggingInfo parent = tags.Where(t => (t.PageNo == 0 || t.PageNo.ToString() == x.GetXMLAttributeValue(enMetaTags.PAGE_NUMBER)) && t.IsRectangleInTag(box))
					.OrderBy(t => t.Area).ThenByDescending(t => t.Layer).FirstOrDefault();
				if (parent == null)
					continue;
				PdfStructureElement elem = new PdfStructureElement(parent.StructElement, new PdfName("Link"));
				PdfArray kids = parent.StructElement.GetAsArray(PdfName.K);
				kids.Remove(kids.Size - 1);
				if (kids.Size == 0)
					parent.StructElement.Remove(PdfName.K);
				x.SetXMLAttributeValue(enMetaTags.Layer, (parent.Layer + 1).ToString());
				m_Links.Add(new TaggingInfo(parent, TaggingInfo.enTagType.PDS, this, elem, null, null, parent.Order, x));
			}
		}

		/// <summary>
		/// Once the page of a link or detached element is written: a link's annotation over its box
		/// (a URI action for TargetURL, else a GoTo to the bookmark BookmarkName names), tied to it
		/// by an OBJR, and the element among its parent's kids before the first marked content of
		/// this page that comes after its own first one. iText writes a kids array that starts with a
		/// marked-content id as it is, so the element goes in by reference and is written on Close;
		/// where it would come first, an empty marked content of the parent is put before it.
		/// </summary>
		private void Hang(TaggingInfo tag)
		{
			PdfAction action = null;
			string url = tag.Tag.GetXMLAttributeValue(enMetaTags.TargetURL);
			XmlNode mark = m_TagDoc.SelectSingleNode("/PAW/Bookmarks/bookmark[@name='" + tag.Tag.GetXMLAttributeValue(enMetaTags.BookmarkName) + "']");
			if (!string.IsNullOrEmpty(url))
				action = new PdfAction(XMLUtilities.Decode(url));
			else if (mark != null)
				action = PdfAction.GotoLocalPage(int.Parse(mark.GetXMLAttributeValue(enMetaTags.PAGE_NUMBER)),
					new PdfDestination(PdfDestination.FITH, CurrentPageHeight - float.Parse(mark.GetXMLAttributeValue(enMetaTags.Top))), writer);
			PdfStructureElement elem = tag.StructElement, parent = (PdfStructureElement)elem.Parent;
			if (action != null)
			{
				RectangleF box = tag.GetBounds();
				PdfAnnotation annot = new PdfAnnotation(writer, box.Left, CurrentPageHeight - box.Bottom, box.Right, CurrentPageHeight - box.Top, action);
				writer.AddAnnotation(annot);
				elem.addAnnotationRef(annot);
			}
			PdfObject k = parent.Get(PdfName.K);
			if (k == null || HoldsElements(k))
			{
				// The parent holds elements only: the element joins them as iText adds one.
				if (k == null)
					parent.Put(PdfName.K, new PdfArray(elem));
				else
					((PdfArray)k).Add(elem);
				return;
			}
			// The first marked-content id of an object, an element's taken from its first kid.
			int mcid(PdfObject o) => o is PdfNumber ? ((PdfNumber)o).IntValue : o is PdfArray ? mcid(((PdfArray)o)[0])
				: o is PdfStructureElement ? mcid(((PdfStructureElement)o).Get(PdfName.K) ?? PdfNull.Pdfnull) : (o as PdfDictionary)?.GetAsNumber(PdfName.Mcid)?.IntValue ?? -1;
			int first = mcid(elem);
			PdfArray kids = k as PdfArray ?? new PdfArray(k);
			int at = 0;
			while (at < kids.Size && !(mcid(kids[at]) > first && first >= 0 &&
				writer.GetPageReference(CurrentPageNumber).Number == ((PdfIndirectReference)((kids[at] as PdfDictionary) ?? parent).Get(PdfName.Pg)).Number))
				at++;
			if (at == 0)
			{
				writer.DirectContent.BeginMarkedContentSequence(parent);
				writer.DirectContent.EndMarkedContentSequence();
				// iText adds the new id last; the parent's content here all comes after the element, so it leads.
				kids = parent.GetAsArray(PdfName.K);
				PdfObject empty = kids[kids.Size - 1];
				kids.Remove(kids.Size - 1);
				kids.Add(0, new PdfNumber(mcid(empty)));
				at = 1;
			}
			kids.Add(at, elem.Reference);
			parent.Put(PdfName.K, kids);
			m_HungByReference.Add(elem);
		}

		/// <summary>True for a kids array led by an element: iText's sign that it holds elements only.</summary>
		private static bool HoldsElements(PdfObject k)
		{
			return k is PdfArray && !((PdfArray)k)[0].IsNumber();
		}
		#endregion

		#region Tag lookup
		private IEnumerable<TaggingInfo> PageTags
		{
			get { return AllTags.Where(t => t.PageNo == CurrentPageNumber || t.PageNo == 0); }
		}

		/// <summary>
		/// The tag whose region holds most of the rectangle (more than half of it), the innermost
		/// (highest layer, then smallest) first; else the one whose region holds its centre.
		/// </summary>
		public TaggingInfo GetTagAtLocation(float x1, float y1, float x2, float y2, bool isText, bool isPath)
		{
			RectangleF rect = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
			List<TaggingInfo> inside = PageTags.Where(t => t.Area > 0 && t.IsRectangleInTag(rect)).ToList();
			if (inside.Count == 0)
			{
				float cx = rect.X + rect.Width / 2, cy = rect.Y + rect.Height / 2;
				inside = PageTags.Where(t => t.IsPointInRegion(cx, cy)).ToList();
			}
			if (isText && inside.Count > 1)
			{
				// A text run goes to a tag that still has text to cover, when one does.
				List<TaggingInfo> open = inside.Where(t => t.TextLegnth == int.MinValue || t.UsedLength < t.TextLegnth).ToList();
				if (open.Count > 0)
					inside = open;
			}
			TaggingInfo tag = inside.OrderByDescending(t => t.Layer).ThenBy(t => t.Area).FirstOrDefault();
			if (tag != null)
				tag.SetBounds(rect.Left, rect.Top, rect.Right, rect.Bottom);
			return tag;
		}

		/// <summary>
		/// Sub-EMF mode: among the tags at the location, the one whose text holds the run. The
		/// location comes in PDF coordinates (origin at the bottom left).
		/// </summary>
		public TaggingInfo GetTag(float x1, float y1, float x2, float y2, string text)
		{
			y1 = CurrentPageHeight - y1;
			y2 = CurrentPageHeight - y2;
			RectangleF rect = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
			string run = text.Trim();
			List<TaggingInfo> hits = PageTags.Where(t => t.Area > 0 && t.GetIntersectArea(rect) > 0).ToList();
			TaggingInfo tag = hits.Where(t => run.Length > 0 && t.Tag != null &&
					(t.Tag.GetXMLAttributeValue(enMetaTags.UNICODE) ?? "").Contains(run))
				.OrderByDescending(t => t.GetIntersectArea(rect)).FirstOrDefault();
			return tag ?? GetTagAtLocation(x1, y1, x2, y2, true, false);
		}

		public bool StartTagAt(float x1, float y1, float x2, float y2, bool force, bool isPath)
		{
			TaggingInfo tag = GetTagAtLocation(x1, y1, x2, y2, false, isPath);
			if (tag == null)
				return false;
			tag.ForceCreate = force;
			tag.BeginTag();
			return true;
		}

		public bool StartTagAt(float x, float y, bool force)
		{
			TaggingInfo tag = PageTags.Where(t => t.IsPointInRegion(x, y)).OrderByDescending(t => t.Layer).ThenBy(t => t.Area).FirstOrDefault();
			if (tag == null)
				return false;
			tag.ForceCreate = force;
			tag.BeginTag();
			return true;
		}

		public void EndTag()
		{
			if (CurrentTag != null)
				CurrentTag.EndTag(true);
		}

		/// <summary>
		/// True when the rectangle lies in a form field on this page (its widget is drawn instead).
		/// </summary>
		public bool IsInsideFormTag(float x1, float y1, float x2, float y2)
		{
			RectangleF rect = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
			return PageTags.Any(t => t.Tag != null && t.Tag.Name == "Form" && t.Area > 0 && t.IsRectangleInTag(rect));
		}

		/// <summary>
		/// True while the records belong to a picture, chart or diagram that the EMF marks with
		/// structure comments; its vector parts are then tagged and clipped like an image.
		/// </summary>
		public bool IsWithinEMFImage()
		{
			return m_EmfStructNodes.Any(t => t == enMSODOCEXSTRUCTTYPE.msodocexStructTypeFigure ||
				t == enMSODOCEXSTRUCTTYPE.msodocexStructTypeInlineShape ||
				t == enMSODOCEXSTRUCTTYPE.msodocexStructTypeChart ||
				t == enMSODOCEXSTRUCTTYPE.msodocexStructTypeDiagram);
		}

		public void BeginEMFStructurNode(int idParent, enMSODOCEXSTRUCTTYPE type, int idNode, int sortOrder)
		{
			m_EmfStructNodes.Push(type);
		}

		public void EndEMFStructurNode()
		{
			if (m_EmfStructNodes.Count > 0)
				m_EmfStructNodes.Pop();
		}

		/// <summary>
		/// Writes the empty marked content of the queued table cells.
		/// </summary>
		public void CreateCellsWorkaround()
		{
			foreach (string id in CellsToCreateWorkaroundFor.Keys.Cast<string>().ToList())
			{
				CellsToCreateWorkaroundFor.Remove(id);
				TaggingInfo cell = Content2Tags[id] as TaggingInfo;
				if (cell != null)
					cell.CreateTableWorkAround();
			}
		}
		#endregion

		#region Forms and images
		/// <summary>
		/// The radio group field of a group name; it is added to the document when it closes.
		/// </summary>
		public PdfFormField GetRadioGroup(string group, TaggingInfo tag)
		{
			PdfFormField field = m_RadioGroups[group ?? ""] as PdfFormField;
			if (field == null)
			{
				field = PdfFormField.CreateRadioButton(writer, true);
				field.FieldName = group;
				m_RadioGroups[group ?? ""] = field;
			}
			return field;
		}

		/// <summary>
		/// One image object per distinct encoded image, so repeated pictures share an XObject.
		/// </summary>
		public iTextSharp.text.Image GetImage(byte[] data)
		{
			string key;
			using (var sha = System.Security.Cryptography.SHA1.Create())
				key = Convert.ToBase64String(sha.ComputeHash(data));
			iTextSharp.text.Image img;
			if (!m_Images.TryGetValue(key, out img))
			{
				img = iTextSharp.text.Image.GetInstance(data);
				m_Images[key] = img;
			}
			return img;
		}
		#endregion
	}
}

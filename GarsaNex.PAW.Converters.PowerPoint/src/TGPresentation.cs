/*
 * Builds the complete tagging XML document for a PowerPoint presentation. The constructor resets
 * the shared id counter and style map and installs a new static tags document, so it must run
 * before any Taggable writes. Tag creates the PAW skeleton (Structure/Document, HyperLinks,
 * Bookmarks, Data, MetaData) and indexes the presentation's lists by text frame. It then tags each
 * visible slide through TGSlide, with the slide master where needed, and sorts and saves the
 * result. Text frames call AddLists while Tag is running, and each list is written into the
 * structure tree as nested L, LI, Lbl and LBody nodes.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MetaTags = System.Xml.enMetaTags;
using System.Xml.XPath;

namespace GarsaNex.PAW.Converters.PowerPoint
{
	class TGPresentation : Taggable, ITagGenerator
	{
		/// <summary>
		/// Starts at 1 and is read and advanced through the Cursor property.
		/// </summary>
		private int _cursor = 1;
		private Presentation Prs;
		/// <summary>
		/// Incremented once per visible slide in Tag, so PageNumber is the page of the slide being
		/// tagged.
		/// </summary>
		private int pageNo;
		/// <summary>The presentation's lists by the object id of their text frame.</summary>
		private ILookup<string, PPUtility.PPList> lists;

		public override int PageNumber { get { return pageNo; } }
		public override Presentation Presentation { get { return Prs; } }
		public override int Cursor { get { return _cursor; } set { _cursor = value; } }
		/// <summary>Counted once, as each paragraph reads it; int.MinValue means not counted.</summary>
		private int pageCount = int.MinValue;
		public override int PageCount
		{
			get
			{
				if (pageCount == int.MinValue)
					pageCount = PageOf(Prs.Slides.Count);
				return pageCount;
			}
		}

		/// <summary>
		/// Prepares the generation of all the tagging information of a presentation
		/// </summary>
		/// <param name="prs">The PowerPoint Presentation</param>
		/// <param name="taggingXmlDoc">The Path of the Tagging Info</param>
		public TGPresentation(Presentation prs, string taggingXmlDoc) : base(null)
		{
			this.Prs = prs;
			// Every Taggable created afterwards writes into this newly created static document.
			Taggable.ResetId();
			Styles2PDFMapper.Reload();
			Taggable._tagsDoc = new XmlDocManager(taggingXmlDoc);
		}

		public override bool Tag()
		{
			Presentation.Save();

			// Visits each slide in the first document window before any shape is read, which
			// requires an open window because Windows[1] is indexed directly.
			for (int i = 1; i <= Prs.Slides.Count; i++)
			{
				Prs.Windows[1].View.GotoSlide(i);
			}

			XmlDeclaration xmldecl;

			xmldecl = _tagsDoc.CreateXmlDeclaration("1.0", "utf-8", null);
			_rootNode = _tagsDoc.CreateElement("PAW");
			_tagsDoc.InsertBefore(xmldecl, _tagsDoc.DocumentElement);
			_tagsDoc.AppendChild(_rootNode);
			XmlNode structure = _tagsDoc.CreateNode(XmlNodeType.Element, "Structure", "");
			_rootNode.AppendChild(structure);
			_rootStructsNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Document", "");
			_rootStructsNode.SetXMLAttributeValue(MetaTags.ID, UniqueId);
			structure.AppendChild(_rootStructsNode);
			_rootHyperlinksNode = _tagsDoc.CreateNode(XmlNodeType.Element, "HyperLinks", "");
			_rootNode.AppendChild(_rootHyperlinksNode);
			_rootBookmarksNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Bookmarks", "");
			_rootNode.AppendChild(_rootBookmarksNode);
			//<Data> element contains all the XML information to be 
			//displayed in the structure tree
			XmlNode element_Data = _tagsDoc.CreateNode(XmlNodeType.Element, "Data", "");
			element_Data.SetXMLAttributeValue(MetaTags.Unordenable, "yes");
			_rootNode.AppendChild(element_Data);
			// Data children are added elsewhere through DataNode together with an Order value.
			DataNode = new SortedDataTagsNode(element_Data);


			// Metadata must be added after the root node exists, since it appends to it. Lists are
			// added by their text frames (AddLists), before the frame's paragraphs.
			AddDocumentProperties();
			// A frame id with no lists maps to an empty group, and several lists of one frame
			// share the same group.
			lists = PPUtility.ListManager.Lists.ToLookup(l => l.ObjectID);
			bool doneMasterRead = false;
			HashSet<string> textMasterTaggedLayout = new HashSet<string>();

			for (int i = 1; i <= Prs.Slides.Count; i++)
			{
				Slide slide = Prs.Slides[i];
				if (slide.SlideShowTransition.Hidden != MsoTriState.msoTrue)
				{
					// One PDF page per visible slide.
					pageNo++;
					TGSlide tgSlide = new TGSlide(this, slide);
					// The first visible slide whose master has shapes gets its master tagged.
					// After that, a master is tagged only for a visible slide with no shapes of
					// its own, and only once per layout name. For example, with slide 1 having
					// shapes and slides 2 and 3 both empty on layout "Title", the master is tagged
					// for slides 1 and 2.
					if (!doneMasterRead)
					{
						if (slide.Master != null && slide.Master.Shapes.Count > 0)
						{
							doneMasterRead = true;
							tgSlide.TagMaster();
						}
					}
					else if (slide.Shapes.Count == 0 && slide.Master != null && slide.Master.Shapes.Count > 0 && !textMasterTaggedLayout.Contains(slide.CustomLayout.Name))
					{
						tgSlide.TagMaster();
						textMasterTaggedLayout.Add(slide.CustomLayout.Name);
					}

					// A failing slide ends Tag at once, with no sorting and no save.
					if (!tgSlide.Tag())
					{
						return false;
					}
				}
			}

			TGSorter sorter = new TGSorter(_tagsDoc);
			sorter.PerformFinalProcessing();

			if (_tagsDoc.Save() == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>Adds the lists of the text frame with this object id.</summary>
		internal void AddLists(string objectId)
		{
			// This relies on the lookup that Tag builds, and a frame without lists adds nothing.
			foreach (PPUtility.PPList list in lists[objectId])
				AddList(list, null);
		}

		private void AddList(PPUtility.PPList list, XmlNode parentNode)
		{
			if (PPUtility.listInfos == null)
				PPUtility.listInfos = new List<ListInfo>();

			XmlNode nodeList = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
			nodeList.SetXMLAttributeValue(MetaTags.ID, UniqueId);
			nodeList.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
			String nLabel = String.Empty;

			if (PPUtility.listInfos != null)
			{
				// The first time a list is seen it is registered and its List attribute stays
				// empty; after that it takes the stored ListNumbering.
				ListInfo info = PPUtility.listInfos_Get(list);
				if (info != null)
				{
					nLabel = info.ListNumbering;
				}
				else
				{
					PPUtility.listInfos_Add(list);
				}
			}

			nodeList.SetXMLAttributeValue(MetaTags.List, nLabel);
			nodeList.SetXMLAttributeValue(MetaTags.ObjectID, list.ObjectID);
			nodeList.SetXMLAttributeValue(MetaTags.Level, "1");
			nodeList.SetXMLAttributeValue(MetaTags.LevelName, "text");
			nodeList.SetXMLAttributeValue(MetaTags.Start, list.Start.ToString());
			nodeList.SetXMLAttributeValue(MetaTags.End, (list.Start + list.Length).ToString());


			// Each item becomes an LI that holds a zero-length Lbl at the item start and an LBody
			// spanning the whole item.
			int nItens = list.Items.Count;
			for (int i = 0; i < nItens; i++)
			{
				PPUtility.PPListItem item = list.Items[i];
				XmlNode nodeItem = _tagsDoc.CreateNode(XmlNodeType.Element, "LI", "");
				nodeItem.SetXMLAttributeValue(MetaTags.ID, UniqueId);
				nodeItem.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
				nodeItem.SetXMLAttributeValue(MetaTags.ObjectID, item.ObjectID);
				nodeItem.SetXMLAttributeValue(MetaTags.Level, "1");
				nodeItem.SetXMLAttributeValue(MetaTags.LevelName, "text");
				nodeItem.SetXMLAttributeValue(MetaTags.Start, item.Start.ToString());
				nodeItem.SetXMLAttributeValue(MetaTags.End, (item.Start + item.Length).ToString());

				XmlNode bullet = _tagsDoc.CreateNode(XmlNodeType.Element, "Lbl", "");
				bullet.SetXMLAttributeValue(MetaTags.ID, UniqueId);
				bullet.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
				bullet.SetXMLAttributeValue(MetaTags.ObjectID, item.ObjectID);
				bullet.SetXMLAttributeValue(MetaTags.Level, "1");
				bullet.SetXMLAttributeValue(MetaTags.LevelName, "text");
				bullet.SetXMLAttributeValue(MetaTags.Start, item.Start.ToString());
				bullet.SetXMLAttributeValue(MetaTags.End, item.Start.ToString());

				XmlNode body = _tagsDoc.CreateNode(XmlNodeType.Element, "LBody", "");
				body.SetXMLAttributeValue(MetaTags.ID, UniqueId);
				body.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
				body.SetXMLAttributeValue(MetaTags.ObjectID, item.ObjectID);
				body.SetXMLAttributeValue(MetaTags.Level, "1");
				body.SetXMLAttributeValue(MetaTags.LevelName, "text");
				body.SetXMLAttributeValue(MetaTags.Start, item.Start.ToString());
				body.SetXMLAttributeValue(MetaTags.End, (item.Start + item.Length).ToString());

				nodeItem.AppendChild(bullet);
				nodeItem.AppendChild(body);
				// The item is attached before nested lists are processed, so a nested call can
				// reach this list as its body's grandparent.
				nodeList.AppendChild(nodeItem);

				int nObjects = item.Objects.Count;
				for (int j = 0; j < nObjects; j++)
				{
					// Nested lists recurse under this item's body. For any other object, the item
					// and the list take that object's left edge, and the last object wins.
					if (item.Objects[j] is PPUtility.PPList)
						AddList(item.Objects[j] as PPUtility.PPList, body);
					else
					{
						nodeItem.SetXMLAttributeValue(MetaTags.Left, item.Objects[j].BBOX.Left.ToString());
						nodeList.SetXMLAttributeValue(MetaTags.Left, item.Objects[j].BBOX.Left.ToString());
					}
				}
			}

			if (parentNode != null)
			{
				parentNode.AppendChild(nodeList);

				// This is the enclosing L, since the body's parent is the LI and the LI's parent
				// is the outer list.
				XmlNode nodeShape = parentNode.ParentNode.ParentNode;
				if (nodeShape != null)
				{
					// Nested lists whose left attribute equals the outer list's are flattened. If
					// the outer left is 36 and the nested left is also 36, the nested list's items
					// become siblings of the outer items.
					var items = nodeList.SelectNodes("descendant-or-self::*[name()='L' and @left =" + nodeShape.GetXMLAttributeValue(MetaTags.Left) + "]");

					foreach (XmlNode item in items)
					{
						item.ParentNode.RemoveChild(item);
						// The children are copied to a list first because moving them changes the
						// live ChildNodes collection during the loop.
						foreach (XmlNode node in item.ChildNodes.Cast<XmlNode>().ToList())
						{
							nodeShape.AppendChild(node);
						}
					}
				}
			}
			else
			{
				// A top-level list goes directly into the structure tree.
				AddStructureNode(nodeList);
			}
		}

		private void AddDocumentProperties()
		{
			_metadataNode = _tagsDoc.CreateNode(XmlNodeType.Element, "MetaData", "");
			// NrPages counts every slide, including hidden ones that get no page.
			_metadataNode.SetXMLAttributeValue(MetaTags.NrPages, Presentation.Slides.Count.ToString());
			_metadataNode.SetXMLAttributeValue(MetaTags.Author, PPUtility.GetDocumentProperty("Author"));
			_metadataNode.SetXMLAttributeValue(MetaTags.Subject, PPUtility.GetDocumentProperty("Subject"));
			_metadataNode.SetXMLAttributeValue(MetaTags.Title, PPUtility.GetDocumentProperty("Title"));
			_metadataNode.SetXMLAttributeValue(MetaTags.Keywords, PPUtility.GetDocumentProperty("Keywords"));
			// The language is always written as "en", whatever the presentation contains.
			_metadataNode.SetXMLAttributeValue(MetaTags.Language, "en");
			_rootNode.AppendChild(_metadataNode);
		}
	}
}

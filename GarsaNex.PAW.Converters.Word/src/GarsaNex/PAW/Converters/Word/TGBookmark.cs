using Microsoft.Office.Interop.Word;
using System.Xml;
namespace GarsaNex.PAW.Converters.Word
{
	/// <summary>
	/// A tag corresponding to a Word bookmark.
	/// </summary>
	class TGBookmark : Taggable, ITagGenerator
	{
		private Range _range;
		private string _name;

		/// <summary>
		/// Initializes a new instance of the <see cref="TGBookmark"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="wordBookmark">The word bookmark.</param>
		public TGBookmark(Taggable parent, Bookmark wordBookmark)
			: base(parent)
		{
			// The Word Range is live, so later edits to the document shift the Start and End
			// values read in Tag.
			_range = wordBookmark.Range;
			_name = wordBookmark.Name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TGBookmark"/> class.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="range">The range.</param>
		/// <param name="name">The name.</param>
		public TGBookmark(Taggable parent, Range range, string name)
			: base(parent)
		{
			_range = range;
			_name = name;
		}

		/// <summary>
		/// Tags this instance.
		/// </summary>
		public bool Tag()
		{
			int start = _range.Start;
			int end = _range.End;
			WdStoryType storyType = _range.StoryType;
			string text = _range.Text;

            XmlNode bkarkNode = _tagsDoc.CreateNode(XmlNodeType.Element, "bookmark", "");
			bkarkNode.SetXMLAttributeValue(enMetaTags.Name, _name);
			bkarkNode.SetXMLAttributeValue(enMetaTags.enStart, start.ToString());
			bkarkNode.SetXMLAttributeValue(enMetaTags.enEnd, end.ToString());
			float x1;
			float y1;
			float x2;
			float y2;
			int num;
			Utility.GetCharacterCoordinates(_range, 1, out x1, out y1, out x2, out y2, out num);
			// Endnotes are placed at the end of the document, so the page number found from the
			// coordinates is replaced with the page count of the window's first pane. This treats
			// the last page as the endnote page.
			if (storyType == WdStoryType.wdEndnotesStory)
			{
				num = WordConverter.WWin.Panes[1].Pages.Count;
			}
			bkarkNode.SetXMLAttributeValue(enMetaTags.enText, text);
			bkarkNode.SetXMLAttributeValue(enMetaTags.enPageNum, num.ToString());
			// The float and int values are formatted with the current culture, so the decimal
			// separator depends on the machine's settings.
			bkarkNode.SetXMLAttributeValue(enMetaTags.enX1, x1.ToString());
			bkarkNode.SetXMLAttributeValue(enMetaTags.enX2, x2.ToString());
			bkarkNode.SetXMLAttributeValue(enMetaTags.enY1, y1.ToString());
			bkarkNode.SetXMLAttributeValue(enMetaTags.enY2, y2.ToString());
			bkarkNode.SetXMLAttributeValue(enMetaTags.enGUID, UniqueId);
			// The node is appended only after every attribute is set, so the bookmarks node never
			// holds a partly filled entry.
			BookmarksNode.AppendChild(bkarkNode);
			return true;
		}
	}
}

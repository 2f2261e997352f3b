/*
 * Writes the tagging XML for one paragraph of a text frame. Its BoundingBox is computed once and
 * reused by every node it writes. Tag first adds a structure node for the paragraph and stops
 * there for artifacts, figures and formulas. Otherwise it adds data nodes: a zero-length Figure
 * for a visible bullet, then either one text Span for the whole paragraph or, when some of its
 * text is drawn as an image, one Span per run. Offsets are counted from Cursor, which Tag advances
 * by the paragraph length on its full path.
 */
using Microsoft.Office.Core;
using GarsaNex.PAW.Common;
using System.Xml;
using MetaTags = System.Xml.enMetaTags;

namespace GarsaNex.PAW.Converters.PowerPoint
{
	class TGParagraph2 : Taggable, ITagGenerator
	{
		private Microsoft.Office.Core.TextRange2 paragraph;
		/// <summary>
		/// Cached box, null until BoundingBox is first read and then kept for the life of this
		/// object.
		/// </summary>
		private BoundingBox bBox;

		public TGParagraph2(Taggable parent, Microsoft.Office.Core.TextRange2 par) : base(parent)
		{
			this.paragraph = par;
		}

		public override BoundingBox BoundingBox
		{
			get
			{
				// Casting to object makes this a reference test, so any == overload on BoundingBox
				// is bypassed.
				if ((object)bBox == null)
				{
					try
					{
						// An empty paragraph is not measured and gets a zero-size box at the
						// bottom-right corner of the parent. With a parent of Left 10, Top 20,
						// Width 100 and Height 50, the result is Left = Right = 110 and Top =
						// Bottom = 70.
						if (paragraph.Text == "")
						{
							bBox = new BoundingBox(Parent.BoundingBox);
							bBox.Left += bBox.Width;
							bBox.Top += bBox.Height;
							bBox.Right = bBox.Left;
							bBox.Bottom = bBox.Top;
						}
						else
						{
							bBox = PPUtility.GetUnrotatedBB(paragraph, ParentShape, ShiftX, ShiftY);
						}
					}
					catch
					{
						// If measuring throws, the parent's own box object is cached and returned
						// instead.
						bBox = Parent.BoundingBox;
					}
				}

				return bBox;
			}
		}

		public override bool Tag()
		{
			string sText = paragraph.Text;

			// The element name is the PDF tag itself, except that "[Artifact]" becomes an element
			// named artifact, which is also flagged with the Artifact attribute below.
			XmlNode nodo = _tagsDoc.CreateNode(XmlNodeType.Element, ((PDFTag == "[Artifact]") ? "artifact" : PDFTag), "");
			if (IsBookmark)
				nodo.SetXMLAttributeValue(MetaTags.Bookmark, StringUtility.GetReadableString(sText));
			nodo.SetXMLAttributeValue(MetaTags.ID, UniqueId);
			nodo.SetXMLAttributeValue(MetaTags.BBx, BoundingBox.XPath());
			nodo.SetXMLAttributeValue(MetaTags.BBy, BoundingBox.YPath());
			nodo.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
			nodo.SetXMLAttributeValue(MetaTags.ObjectID, ObjectID);
			nodo.SetXMLAttributeValue(MetaTags.Angle, ParentShape.Rotation.ToString());
			nodo.SetXMLAttributeValue(MetaTags.Level, "1");
			nodo.SetXMLAttributeValue(MetaTags.LevelName, "text");
			if (PDFTag == "[Artifact]")
				nodo.SetXMLAttributeValue(MetaTags.Artifact, "yes");
			nodo.SetXMLAttributeValue(MetaTags.Start, Cursor.ToString());
			// The paragraph covers Cursor up to Cursor plus its text length, so Cursor 40 with the
			// text "Hello" gives Start 40 and End 45.
			nodo.SetXMLAttributeValue(MetaTags.End, (Cursor + sText.Length).ToString());
			if (!string.IsNullOrEmpty(AltText))
			{
				nodo.SetXMLAttributeValue(MetaTags.AltText, AltText);
			}

			// ParentText carries the paragraph text only when the frame has text and part of that
			// text is drawn as an image.
			if (ParentShape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue
				&& PPUtility.HasTextAsImage(ParentShape, paragraph))
				nodo.SetXMLAttributeValue(MetaTags.ParentText, sText);

			// After the structure node is added, the three tags below return early, which also
			// leaves Cursor unchanged.
			AddStructureNode(nodo);
			if (PDFTag == "[Artifact]" || PDFTag == "Figure" || PDFTag == "Formula") // Leave if otherwise otherwise will duplicate content of a label
				return true;

			if (paragraph.ParagraphFormat.Bullet.Visible == Microsoft.Office.Core.MsoTriState.msoTrue)
			{
				XmlNode bullet = _tagsDoc.CreateNode(XmlNodeType.Element, "Figure", "");
				bullet.SetXMLAttributeValue(MetaTags.ID, UniqueId);
				// The bullet box is built from the shape's left edge and the paragraph box's top,
				// left and bottom, covering the area before the text.
				BoundingBox bbx1 = new BoundingBox(ParentShape.Left, BoundingBox.Top, BoundingBox.Left, BoundingBox.Bottom);
				bullet.SetXMLAttributeValue(MetaTags.BBx, bbx1.XPath());
				bullet.SetXMLAttributeValue(MetaTags.BBy, bbx1.YPath());
				bullet.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
				bullet.SetXMLAttributeValue(MetaTags.ObjectID, ObjectID);
				bullet.SetXMLAttributeValue(MetaTags.Angle, ParentShape.Rotation.ToString());
				bullet.SetXMLAttributeValue(MetaTags.Start, Cursor.ToString());
				// Start equals End, so the bullet claims no characters of the text range.
				bullet.SetXMLAttributeValue(MetaTags.End, Cursor.ToString());
				bullet.SetXMLAttributeValue(MetaTags.Level, "1");
				bullet.SetXMLAttributeValue(MetaTags.LevelName, "any");

				DataNode.AppendChild(bullet, Order);
			}

			// Without image text, the whole paragraph becomes one Span with the paragraph's box.
			// Otherwise each run gets its own Span and its own box.
			if (!PPUtility.HasTextAsImage(ParentShape, paragraph))
			{
				XmlNode campo = _tagsDoc.CreateNode(XmlNodeType.Element, "Span", "");
				campo.SetXMLAttributeValue(MetaTags.ID, UniqueId);
				campo.SetXMLAttributeValue(MetaTags.BBx, BoundingBox.XPath());
				campo.SetXMLAttributeValue(MetaTags.BBy, BoundingBox.YPath());
				campo.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
				campo.SetXMLAttributeValue(MetaTags.ObjectID, ObjectID);
				campo.SetXMLAttributeValue(MetaTags.Angle, ParentShape.Rotation.ToString());
				campo.SetXMLAttributeValue(MetaTags.Start, Cursor.ToString());
				campo.SetXMLAttributeValue(MetaTags.End, (Cursor + sText.Length).ToString());
				campo.SetXMLAttributeValue(MetaTags.Level, "1");
				campo.SetXMLAttributeValue(MetaTags.LevelName, "text");
				campo.SetXMLAttributeValue(MetaTags.TextOnly, "yes");

				DataNode.AppendChild(campo, Order);
			}
			else
			{
				int i = 1;
				Microsoft.Office.Core.TextRange2 runText;
				do
				{
					// Runs are 1-based and fetched one at a time, and the do-while always handles
					// the first run. The loop stops once a run's end reaches the paragraph's end:
					// a paragraph at Start 100 with Length 20 ends at 120, so a run at 106 with
					// length 14 is the last one.
					runText = paragraph.get_Runs(i++, 1);
					// The run's offset inside the paragraph is added to Cursor. With Cursor 40,
					// paragraph Start 100 and run Start 106, runStart is 46.
					int runStart = Cursor + runText.Start - paragraph.Start;

					// Run boxes are measured without the ShiftX and ShiftY used for the paragraph
					// box.
					BoundingBox bbx = PPUtility.GetUnrotatedBB(runText, ParentShape, 0, 0);
					if (!PPUtility.IsTextAsImage(ParentShape, runText))
					{
						XmlNode campo = _tagsDoc.CreateNode(XmlNodeType.Element, "Span", "");
						campo.SetXMLAttributeValue(MetaTags.ID, UniqueId);
						campo.SetXMLAttributeValue(MetaTags.BBx, bbx.XPath());
						campo.SetXMLAttributeValue(MetaTags.BBy, bbx.YPath());
						campo.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
						campo.SetXMLAttributeValue(MetaTags.ObjectID, ObjectID);
						campo.SetXMLAttributeValue(MetaTags.Angle, ParentShape.Rotation.ToString());
						campo.SetXMLAttributeValue(MetaTags.Start, runStart.ToString());
						campo.SetXMLAttributeValue(MetaTags.End, (runStart + runText.Text.Length).ToString());
						campo.SetXMLAttributeValue(MetaTags.Level, "1");
						campo.SetXMLAttributeValue(MetaTags.LevelName, "text");
						campo.SetXMLAttributeValue(MetaTags.TextOnly, "yes");
						DataNode.AppendChild(campo, Order);
					}
					else
					{
						//first check if the shape is options area that contains the whole page text  
						try
						{
							// When the run is the frame's entire text, the whole shape's box
							// replaces the run box. If reading the frame fails, the error is
							// ignored and the run box is kept.
							if (ParentShape.TextFrame.TextRange.Text.Length == runText.Text.Length)
							{
								bbx = new BoundingBox(ParentShape.Left, ParentShape.Top, ParentShape.Width, ParentShape.Height, true);
							}
						}
						catch
						{

						}

						#region Run as TextAndImage logic 

						XmlNode campo = _tagsDoc.CreateNode(XmlNodeType.Element, "Span", "");
						campo.SetXMLAttributeValue(MetaTags.ID, UniqueId);
						campo.SetXMLAttributeValue(MetaTags.Page, PageNumber.ToString());
						campo.SetXMLAttributeValue(MetaTags.ObjectID, ObjectID);
						campo.SetXMLAttributeValue(MetaTags.Start, runStart.ToString());
						campo.SetXMLAttributeValue(MetaTags.End, (runStart + runText.Text.Length).ToString());
						campo.SetXMLAttributeValue(MetaTags.Level, "1");
						campo.SetXMLAttributeValue(MetaTags.LevelName, "any");
						campo.SetXMLAttributeValue(MetaTags.TextOnly, "yes");
						campo.SetXMLAttributeValue(MetaTags.BBx, bbx.XPath());
						campo.SetXMLAttributeValue(MetaTags.BBy, bbx.YPath());
						// BBx and BBy describe the run, while Left, Top, Right and Bottom carry
						// the paragraph's box.
						campo.SetXMLAttributeValue(MetaTags.Left, BoundingBox.Left.ToString());
						campo.SetXMLAttributeValue(MetaTags.Top, BoundingBox.Top.ToString());
						campo.SetXMLAttributeValue(MetaTags.Right, BoundingBox.Right.ToString());
						campo.SetXMLAttributeValue(MetaTags.Bottom, BoundingBox.Bottom.ToString());
						campo.SetXMLAttributeValue(MetaTags.MarkefType, "Inline");
						campo.SetXMLAttributeValue(MetaTags.ParentText, runText.Text);
						try
						{
							campo.SetXMLAttributeValue(MetaTags.Angle, ParentShape.Rotation.ToString());
							// The rotation centre is the middle of the shape, so Left 100 with
							// Width 200 gives cx 200.
							campo.SetXMLAttributeValue(MetaTags.Rotation_cx, (ParentShape.Left + ParentShape.Width / 2.0f).ToString());
							campo.SetXMLAttributeValue(MetaTags.Rotation_cy, (ParentShape.Top + ParentShape.Height / 2.0f).ToString());
						}
						catch
						{
							// If reading the rotation fails, Angle is overwritten with 0, and any
							// centre attribute not yet written stays absent.
							campo.SetXMLAttributeValue(MetaTags.Angle, "0");
						}

						string field = PPUtility.GetSubStringID(ParentSlide, ParentShape, GrandParentShape, runText);
						// Per-run settings come from the SubText entry keyed by the run's
						// substring id. A missing Artifact value defaults to 0, and only the value
						// 1 marks the run as an artifact, in which case no alt text is written.
						bool artifact = int.Parse(PPUtility.xPAW.GetChildAttribute("SubText", field, MetaTags.Artifact, "0")) == 1;
						string alt = PPUtility.xPAW.GetChildAttribute("SubText", field, MetaTags.AltText, "");
						if (artifact)
						{
							campo.SetXMLAttributeValue(MetaTags.Artifact, "yes");
						}
						else
						{
							campo.SetXMLAttributeValue(MetaTags.AltText, alt);
						}


						DataNode.AppendChild(campo, Order);
						#endregion
					}

				} while (runText.Start + runText.Length < paragraph.Start + paragraph.Length);
			}

			Cursor += paragraph.Length; // Se aumenta el cursor para temas de posteriores descripciones de texto alternativo o gráficos
			return true;
		}
	}
}

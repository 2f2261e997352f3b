namespace GarsaNex.PAW.EmfParser
{
	using System;
	using System.Drawing;
	using iTextSharp.text;
	using iTextSharp.text.pdf;

	/// <summary>
	/// PDF command which represents the start of a marked content sequence in
	/// PDF. It has been documented very well in the ISO documentation, so there
	/// is no need to explain it here further.
	/// </summary>
	internal class PDFBeginMarkedContentCommand : PDFTextCommand
	{
		RectangleF m_rect = new RectangleF(0,0,0,0);
		PdfStructureElement m_struct;

		PdfName m_tagName;

		PdfDictionary m_property;

		bool m_bInline;

		int m_iOrder;

		bool m_bStateModified;

		string m_sType;

		BuffGState m_Buff;

		bool m_bLeaveEmpty;

		/// <summary>
		/// True only when the property dictionary has Footer as its subtype.
		/// </summary>
		public bool isFooter()
		{
			if (this.m_property == null)
			{
				return false;
			}

			PdfName  name = this.m_property.Get(PdfName.Subtype) as PdfName;

			if  (name == null)
			{
				return false;
			}

			if ((name.ToString() != null) && (name.ToString () == "/Footer"))
			{
				return true;
			}

			return false;

		}

		public bool isLeaveEmpty()
		{
			return m_bLeaveEmpty;
		}

		/// <summary>
		/// The tag must not be null; its name with the leading slash removed becomes the type.
		/// </summary>
		public PDFBeginMarkedContentCommand(RectangleF rect,PdfName tag, PdfDictionary property, bool inline, int order,bool bLeaveEmpty)
		{
			m_tagName = tag;
			m_sType = m_tagName.ToString ();
			if (m_sType.StartsWith("/"))
			{
				m_sType = m_sType.Substring(1);
			}

			m_property = property;
			m_bInline = inline;
			m_iOrder = order;
			m_bLeaveEmpty = bLeaveEmpty;
			m_rect = rect;
		}

		/// <summary>
		/// Alternative constructor
		/// </summary>
		public PDFBeginMarkedContentCommand(RectangleF rect, PdfStructureElement struc, int order,bool bLeaveEmpty)
		{
			m_struct = struc;
			m_sType = ((PdfName)((PdfDictionary)m_struct).Get(new PdfName("S"))).ToString();
			if (m_sType.StartsWith("/"))
			{
				m_sType = m_sType.Substring(1);
			}

			m_iOrder = order;
			m_bLeaveEmpty = bLeaveEmpty;
			m_rect = rect;
		}


		/// <summary>
		/// Alternative constructor
		/// </summary>
		public PDFBeginMarkedContentCommand(RectangleF rect, PdfName tag, int order) : this(rect,tag,null,false,order,false)
		{
		}

		/// <summary>
		/// Returns the logical order for the XML-files
		/// </summary>
		public int getOrder()
		{
			return m_iOrder;
		}

		public void setOrder(int order)
		{
			m_iOrder = order;
		}

		/// <summary>
		/// Converts something like /H1 to a string like H1
		/// </summary>
		public string getType()
		{
			return m_sType;
		}

		public RectangleF getBoundingRectangle()
		{
			return m_rect;
		}

		/// <summary>
		/// A structure element, when set, takes precedence over the tag and property form.
		/// </summary>
		public override void Execute()
		{
			if (this.m_struct != null)
			{
				writer.GraphicsContent.BeginMarkedContentSequence(m_struct);
			}
			else
			{
				// iText counts a BMC without properties as no open sequence, so its EMC would
				// throw; an empty inline property list keeps the pair balanced.
				writer.GraphicsContent.BeginMarkedContentSequence(this.m_tagName, this.m_property ?? new PdfDictionary(), this.m_property == null || this.m_bInline);
			}
		}


		public void setStateModified(bool flag)
		{
			m_bStateModified = flag;
		}

		public bool isStateModified()
		{
			return m_bStateModified;
		}

		public PdfStructureElement getStructureElement()
		{
			return m_struct;
		}



		/// <summary>
		/// Stores a copy of the state, so later changes to the source do not affect it; a null
		/// argument keeps the previous value.
		/// </summary>
		public void setGraphicsStateBefore(BuffGState state)
		{
			if (state != null)
			{
				m_Buff = new BuffGState(state);
			}
		}

		public BuffGState getGraphicsStateBefore()
		{
			return m_Buff;
		}
	}
}

/*
 * Wraps an iTextSharp structure element together with its tag and its parent wrapper, so that a
 * tagged-PDF structure tree can be built and walked upward.
 */
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	public class PdfStructureElementP
	{
		public PdfStructureElement m_elem;
		public PdfStructureElementP m_ParentP;
		public string m_Tag;
		public PdfStructureElementP(object parent, string tag)
		{
			m_Tag = tag;
			// A tree-root parent creates a top-level element with no parent wrapper. Any other
			// parent is cast to PdfStructureElementP, and the new element is nested under that
			// parent's element.
			if (parent is PdfStructureTreeRoot)
			{
				this.m_elem = new PdfStructureElement(parent as PdfStructureTreeRoot, new PdfName(tag));
				m_ParentP = null;
			}
			else
			{
				PdfStructureElementP temp = parent as PdfStructureElementP;
				this.m_elem = new PdfStructureElement(temp.m_elem, new PdfName(tag));
				m_ParentP = temp;
			}
		}
	}
}

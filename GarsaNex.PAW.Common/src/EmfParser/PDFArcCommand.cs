/*
 * Keeps two corner points, a start angle and an extent, and appends the matching arc to the
 * current path when executed; getOptimizedClipping does not merge it, so clip lists holding it
 * stay unchanged.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFArcCommand: PDFLinePaintingCommand, PDFClippingOperation
	{
		private float m_fX1;
		private float m_fY1;
		private float m_fX2;
		private float m_fY2;
		private float m_fStartAng;
		private float m_fExtent;

		public PDFArcCommand(float x1, float y1, float x2, float y2, float startAng, float extent)
		{
			m_fX1 = x1;
			m_fX2 = x2;
			m_fY1 = y1;
			m_fY2 = y2;
			m_fStartAng = startAng;
			m_fExtent = extent;
		}

		public override void Execute ()
		{
			writer.GraphicsContent.Arc(this.m_fX1,this.m_fY1,this.m_fX2,this.m_fY2,this.m_fStartAng,this.m_fExtent);
		}
	}
}

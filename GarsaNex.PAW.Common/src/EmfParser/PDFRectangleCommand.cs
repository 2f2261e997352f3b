/*
 * Replays a rectangle given by its origin, width and height. Execute only appends it to the
 * current path, so a later fill, stroke or clip command must paint or use it. The class is also
 * marked as a clipping operation.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFRectangleCommand : PDFLinePaintingCommand, PDFClippingOperation
	{
		private float m_fX;
		private float m_fY;
		private float m_fW;
		private float m_fH;

		public float X
		{
			get
			{
				return m_fX;
			}
		}

		public float Y
		{
			get
			{
				return m_fY;
			}
		}

		public float W
		{
			get
			{
				return m_fW;
			}
		}

		public float H
		{
			get
			{
				return m_fH;
			}
		}
		public PDFRectangleCommand(float x, float y, float w, float h)
		{
			this.m_fX = x;
			this.m_fY = y;
			this.m_fW = w;
			this.m_fH = h;
		}

		public override void Execute()
		{
			writer.GraphicsContent.Rectangle(m_fX, m_fY, m_fW, m_fH);
		}

		/// <summary>
		/// Adds the four stored values to the base description for diagnostics, for example "...
		/// Rectangle: x = 10 y = 20 w = 30 h = 40".
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + " Rectangle: x = " + m_fX.ToString() + " y = " + m_fY.ToString() + " w = " + m_fW.ToString() + " h = " + m_fH.ToString();
		}
	}
}

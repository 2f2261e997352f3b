/*
 * Holds the top, left, width and height of a clip region for other code to read; Execute writes
 * nothing, and getOptimizedClipping accepts it but leaves it out of the merged list.
 */
namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// This is  a dummy command which only marks the clip region
	/// </summary>
	internal class PDFClipRegionMarker : PDFCommand, PDFClippingOperation
	{
		private float m_fTop;
		private float m_fLeft;
		private float m_fWidth;
		private float m_fHeight;

		public float Top
		{
			get {return m_fTop;}
			set {m_fTop = value;}
		}

		public float Left
		{
			get{return m_fLeft;}
			set{m_fLeft = value;}
		}
		public float  Width
		{
			get{return m_fWidth;}
			set{m_fWidth = value;}
		}
		public float Height
		{
			get{return m_fHeight;}
			set{m_fHeight = value;}
		}


		/// <summary>
		/// The parameters come in the order top, left, width, height, with top before left.
		/// </summary>
		public PDFClipRegionMarker(float top, float left, float width, float height)
		{
			m_fTop = top;
			m_fLeft = left;
			m_fWidth = width;
			m_fHeight = height;
		}

		public override void Execute(){}
	}
}

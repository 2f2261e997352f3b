/*
 * Text command that replays horizontal text scaling as a percentage, where 100 means unscaled.
 * Unlike its siblings, the Scale setter lets the value change after construction and before
 * Execute applies it.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetHorizontalScalingCommand : PDFTextCommand
	{
		private float m_scale;

		public float Scale
		{
			set
			{
				m_scale = value;
			}
			get
			{
				return m_scale;
			}
		}

		public PDFSetHorizontalScalingCommand(float scale)
		{
			this.m_scale = scale;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetHorizontalScaling(m_scale);
		}
	}
}

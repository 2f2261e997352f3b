/*
 * Replays one of four dash-pattern forms. Each constructor fills only its own fields and leaves
 * the others NaN, and Execute reads those NaN markers to choose the matching SetLineDash overload.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetLineDashCommand : PDFCommand
	{
		private float[] m_fArray;
		private float m_fPhase;
		/// <summary>
		/// NaN means "not given". The (unitsOn, phase) form and the (array, phase) form differ only
		/// in whether this field stays NaN.
		/// </summary>
		private float m_fUnitsOn = float.NaN;
		private float m_fUnitsOff = float.NaN;
		private float m_fValue = float.NaN;

		public PDFSetLineDashCommand(float[] array, float phase)
		{
			this.m_fArray = array;
			this.m_fPhase = phase;
		}

		public PDFSetLineDashCommand(float unitsOn, float phase)
		{
			this.m_fUnitsOn = unitsOn;
			this.m_fPhase = phase;
		}

		public PDFSetLineDashCommand(float unitsOn, float unitsOff, float phase)
		{
			this.m_fUnitsOn = unitsOn;
			this.m_fUnitsOff = unitsOff;
			this.m_fPhase = phase;
		}

		public PDFSetLineDashCommand(float value)
		{
			m_fValue = value;
		}

		public override void Execute()
		{
			// A single value, when set, takes priority over every other form.
			if (!float.IsNaN(m_fValue))
			{
				writer.GraphicsContent.SetLineDash(m_fValue);
			}
			else
			{
				// For example, new PDFSetLineDashCommand(3f, 1f) sets unitsOn but leaves unitsOff
				// as NaN, so the (unitsOn, phase) overload runs; the array constructor leaves both
				// as NaN.
				if (float.IsNaN(m_fUnitsOff))
				{
					if (float.IsNaN(m_fUnitsOn))
					{
						writer.GraphicsContent.SetLineDash(m_fArray, m_fPhase);
					}
					else
					{
						writer.GraphicsContent.SetLineDash(m_fUnitsOn, m_fPhase);
					}
				}
				else
				{
					writer.GraphicsContent.SetLineDash(m_fUnitsOn, m_fUnitsOff, m_fPhase);
				}
			}
		}
	}
}

/*
 * Text command that replays word spacing, the extra space PDF adds after each space character, by
 * passing it to SetWordSpacing.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetWordSpacingCommand : PDFTextCommand
	{
		private float m_fValue;

		public PDFSetWordSpacingCommand(float value)
		{
			this.m_fValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetWordSpacing(m_fValue);
		}
	}
}

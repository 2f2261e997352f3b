/*
 * Text command that replays a character-spacing value by passing it unchanged to
 * SetCharacterSpacing when executed.
 */
namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetCharacterSpacingCommand : PDFTextCommand
	{
		private float m_fValue;

		public PDFSetCharacterSpacingCommand(float value)
		{
			this.m_fValue = value;
		}

		public override void Execute()
		{
			writer.GraphicsContent.SetCharacterSpacing(m_fValue);
		}
	}
}

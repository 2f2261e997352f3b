/*
 * Replays a prepared PdfGState, an extended graphics-state dictionary, by applying it to the
 * graphics content when Execute runs.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	internal class PDFSetGState : PDFCommand
	{
		private PdfGState state;
		/// <summary>
		/// Set to the current tick count each time a command is constructed.
		/// </summary>
		private long id = DateTime.Now.Ticks;

		public PDFSetGState(PdfGState value)
		{
			state = value;
		}

		~PDFSetGState()
		{

		}

		public override void Execute()
		{
			writer.GraphicsContent.SetGState(state);
		}
	}
}

using System;
using iTextSharp.text.pdf;

namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// Die Exe-Methode wird vom Stack-Object aufgerufren: Die jeweilige PDF-Operation wird ausgeführt.
	/// </summary>
	public abstract class PDFCommand
	{
		/// <summary>
		/// One writer is shared by every command; it must be set before any Execute.
		/// </summary>
		public static PdfOptimizedWriter writer;

		public virtual void Execute() {}
	}
}

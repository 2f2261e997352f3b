namespace GarsaNex.PAW.EmfParser
{
	/// <summary>
	/// PDF command which indicates that a new path/clipping operation needs to be created
	/// </summary>
	internal class PDFBeginClipCommand : PDFCommand, PDFClippingOperation
	{
		public PDFBeginClipCommand()
		{
		}


		/// <summary>
		/// Writes nothing; serves only as a marker in the clip list.
		/// </summary>
		public override void Execute ()
		{

		}
	}
}

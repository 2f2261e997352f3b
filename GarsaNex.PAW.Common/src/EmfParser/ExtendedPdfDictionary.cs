/*
 * Writes the dictionary as << key value ... >>, calling ToPdf on each stored value so that nested
 * dictionaries are written inline inside the outer one.
 */
namespace GarsaNex.PAW.EmfParser
{
	using System.IO;
	using iTextSharp.text.pdf;

	/// <summary>
	/// ExtendedPdfDictionary - Dictionary which permits the usage of nested dictionaries
	/// </summary>
	public class ExtendedPdfDictionary: PdfDictionary 
	{


		public override void ToPdf(PdfWriter writer, Stream os) 
		{
			os.WriteByte((byte)'<');
			os.WriteByte((byte)'<');
			foreach (PdfName key in HashMap.Keys) 
			{
				PdfObject value = (PdfObject)HashMap[key];
				key.ToPdf(writer, os);
				os.WriteByte((byte)' ');
				value.ToPdf(writer, os);
			
			}
			os.WriteByte((byte)'>');
			os.WriteByte((byte)'>');


		}
	}
}

using System.IO;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.EmfParser;
using Microsoft.Office.Core;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>
    /// The external exporter GeneratePDF hands to PowerPoint's ExportAsFixedFormat: PowerPoint passes it each slide
    /// as an enhanced metafile, and it writes them, tagged from Globals.TempDocName + ".tag", into the PDF.
    /// </summary>
    public class PowerPointDocExporter : IMsoDocExporter
    {
        private readonly ProgressDialog _pd;
        private EMF2PDFConvertor _emf2Pdf;
        private int _page;

        public PowerPointDocExporter(ProgressDialog pd)
        {
            _pd = pd;
        }

        public void HrCreateDoc(string pwchFileName)
        {
            _emf2Pdf = new EMF2PDFConvertor(PowerPointConverter.PPDoc.FullName, Globals.TempDocName + ".tag", pwchFileName, false, _pd, false);
            _page = 0;
        }

        /// <summary>One slide; a cancel in the progress dialog stops the export.</summary>
        public void HrAddPageFromEmf(byte[] emf)
        {
            if (_pd != null && _pd.IsAborting)
                throw new AbortingException();
            string file = Globals.TempDocName + "." + (++_page) + ".emf";
            File.WriteAllBytes(file, emf);
            try
            {
                _emf2Pdf.ProcessEMF(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        public void HrFinalize()
        {
            _emf2Pdf.FinilizePDF();
        }
    }
}

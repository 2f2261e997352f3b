/*
 * Reads the polygon fill mode as an enum attribute; when written, the value read back from
 * LayoutModeID is cast and stored in the shared graphics state's PolyFillMode.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SETPOLYFILLMODE : EmRecord
    {
        public EMR_SETPOLYFILLMODE(EMFXmlWriter parent) : base(parent)
        {
            AddEnumAttribute("LayoutMode",(enPolygonFillMode) GetInt32());
        }
        protected override bool WritePDF()
        {
            GSObject.PolyFillMode = (enPolygonFillMode)GetUINT32Attribute("LayoutModeID");
            return true;
        }
    }
}

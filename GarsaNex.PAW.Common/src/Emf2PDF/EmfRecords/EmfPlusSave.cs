/*
 * Reads a stack index and saves the graphics state under it in WritePDF; EmfPlusRestore and
 * EmfPlusEndContainer restore by the same index.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSave : EmRecord
    {
        public EmfPlusSave(EMFXmlWriter parent)
            : base(parent)
        {
            this["StackIndex"] = GetInt32();
        }

        protected override bool WritePDF()
        {
            GSObject.SaveState(GetInt32Attribute("StackIndex"),null);
            
            return true;
        }
    }
}

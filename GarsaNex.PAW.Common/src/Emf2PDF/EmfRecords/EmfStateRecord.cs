/*
 * Base for state records: reads the data as 32-bit integers joined with commas into "dParm".
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    abstract class EmfStateRecord : EmRecord
    {
        protected EmfStateRecord(EMFXmlWriter parent)
            : base(parent)
        {
            string str = "";
            for (int i = 0; i < DataSize; i +=4 )
            {
                str += GetInt32().ToString();
                // No comma follows the last value, so a DataSize of 12 gives "a,b,c".
                str += i < (DataSize - 4) ? "," : "";
            }
            this["dParm"] = str;
        }
    }
}

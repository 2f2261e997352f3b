/*
 * Base class for state records; the constructor reads one integer per 4 bytes of DataSize and
 * joins them with commas under dParm.
 */
namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  abstract class EmfStateRecord : EmRecord
  {
    protected EmfStateRecord (EMFXmlWriter parent) : base (parent)
    {
      string args = "";
      for (int i = 0; i < DataSize; i += 4)
      {
        args += GetInt32 ().ToString ();
        args += i < (DataSize - 4) ? "," : "";
      }
      this ["dParm"] = args;
    }
  }
}

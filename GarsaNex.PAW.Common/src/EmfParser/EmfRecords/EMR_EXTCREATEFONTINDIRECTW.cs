/*
 * Reads a font index and a font definition, then registers the font with GSObject under that
 * index.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
  class EMR_EXTCREATEFONTINDIRECTW : EmRecord
  {
    public EMR_EXTCREATEFONTINDIRECTW(EMFXmlWriter parent) : base(parent)
    {
      int fontID = GetInt32();
      this["FontID"] = fontID;
      // Data of up to 320 bytes after the index is read as a LogFont, and anything larger as a
      // LogFontExDv.
      if ((DataSize - 4) <= 320)
      {
        EmBaseObject fc = new LogFont(this, "LogFont");
        fc.ObjectID = fontID;
        this["LogFont"] = fc;
      }
      else
      {
        EmBaseObject fc = new LogFontExDv(this, "LogFontExDv");
        fc.ObjectID = fontID;
        this["LogFontExDv"] = fc;
      }
    }

    protected override bool WritePDF()
    {
      // The constructor sets only one of the two keys, so the fallback picks whichever one exists.
      EmBaseObject fo = (this["LogFont"] != null ? this["LogFont"] : this["LogFontExDv"]) as EmBaseObject;
      GSObject.AddMetaObject((uint)fo.ObjectID, fo, false);
      return true;
    }
  }
}

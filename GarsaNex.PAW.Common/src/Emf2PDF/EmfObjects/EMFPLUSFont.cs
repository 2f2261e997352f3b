/*
 * Parses an EMF+ font: a version header, the em size, the size unit, style flags, one skipped
 * 32-bit field, then a length and a Unicode family name read with that length. The style flags are
 * stored both as the raw number and as space-separated text. A second constructor records only a
 * stock ID and reads nothing from the stream.
 */
using GarsaNex.PAW.Emf2PDF.EmfRecords;
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 189
    /// </summary>
    public class EmfPlusFont : EmBaseObject
    {
        private uint m_StockID;
        private bool m_bStockobject;
        public EmfPlusFont(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            this["EmSize"] = GetFloat();
            this.AddEnumAttribute("SizeUnit", (enUnitType)GetInt32());

            uint fontFlags = (uint)GetUINT32();
            // Each set flag adds its word, for example Bold with Underline gives "Bold Underline".
            string strFlags = "";
            if (this.IsContains(fontFlags, enFontStyleFlags.FontStyleBold))
            {
                strFlags += "Bold ";
            }
            if (this.IsContains(fontFlags, enFontStyleFlags.FontStyleItalic))
            {
                strFlags += "Italic ";
            }
            if (this.IsContains(fontFlags, enFontStyleFlags.FontStyleStrikeout))
            {
                strFlags += "Strikeout ";
            }
            if (this.IsContains(fontFlags, enFontStyleFlags.FontStyleUnderline))
            {
                strFlags += "Underline";
            }
            this["FontStyleFlagsID"] = fontFlags;
            this["FontStyleFlags"] = strFlags;

            // This 32-bit value is read only to advance past it and is not stored.
            GetInt32();
            // The length must be read right before the name, because GetUnicodeString uses it to
            // know how much to consume.
            int fln = GetInt32() ;            
            this["Length"] = fln;
            this["FamilyName"] = GetUnicodeString(fln);            
        }

        /// <summary>
        /// Stock Object Ctor
        /// </summary>
        public EmfPlusFont(EMFXmlWriter parent, uint stockID)
            : base(parent)
        {
            m_StockID = stockID;
            m_bStockobject = true;
        }


    }
}

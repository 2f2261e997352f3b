/*
 * Reads a string format record field by field in stream order: the version, a flags word, the
 * language, the alignments, digit substitution, tab offset, hotkey prefix, margins, tracking,
 * trimming, and then two counts. The tab stop and range counts are stored before the trailing
 * EmfPlusStringFormatData is constructed, because that object reads them from its parent to know
 * how many entries follow. Each set flag's enum name is also joined into a comma-terminated list
 * for readability. For example, NoWrap plus NoClip gives "StringFormatNoWrap,StringFormatNoClip,".
 */
using System;
using System.Windows.Forms;
using GarsaNex.PAW.EmfParser.EmfRecords;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusStringFormat : EmBaseObject
    {
        public EmfPlusStringFormat(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");

            uint flagsvalue = GetUINT32();

            string s = "";
            // Concatenating an enum with a string uses its name, so each set flag contributes its
            // enum name followed by a comma.
            if (IsContains(flagsvalue, enStringFormat.StringFormatNoWrap)) { s += enStringFormat.StringFormatNoWrap + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatBypassGDI)) { s += enStringFormat.StringFormatBypassGDI + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatDirectionRightToLeft)) { s += enStringFormat.StringFormatDirectionRightToLeft + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatDirectionVertical)) { s += enStringFormat.StringFormatDirectionVertical + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatDisplayFormatControl)) { s += enStringFormat.StringFormatDisplayFormatControl + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatLineLimit)) { s += enStringFormat.StringFormatLineLimit + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatMeasureTrailingSpaces)) { s += enStringFormat.StringFormatMeasureTrailingSpaces + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatNoClip)) { s += enStringFormat.StringFormatNoClip + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatNoFitBlackBox)) { s += enStringFormat.StringFormatNoFitBlackBox + ","; }
            if (IsContains(flagsvalue, enStringFormat.StringFormatNoFontFallback)) { s += enStringFormat.StringFormatNoFontFallback + ","; }
            
            // The raw value is kept alongside the name list so the exact bits are preserved.
            this["StringFormatFlags"] = flagsvalue;
            this["StringFormatFlagsValues"] = s;

            this["Language"] = new EmfPlusLanguageIdentifier(this, "Language");

            AddEnumAttribute("StringAlignment", (enStringAlignment)GetUINT32());
            AddEnumAttribute("LineAlign", (enStringAlignment)GetUINT32());
            AddEnumAttribute("DigitSubstitution", (enStringDigitSubstitution)GetUINT32());
            this["DigitLanguage"] = new EmfPlusLanguageIdentifier(this, "DigitLanguage");

            this["FirstTabOffset"] = GetFloat();
            AddEnumAttribute("HotkeyPrefix", (enHotkeyPrefix)GetUINT32());
            this["LeadingMargin"] = GetFloat();
            this["TrailingMargin"] = GetFloat();
            this["Tracking"] = GetFloat();
            this["Trimming"] = (enStringTrimming) GetUINT32();
            // These two counts must be stored before StringFormatData is built below, because its
            // constructor reads them through the parent.
            this["TabStopCount"] = GetInt32();
            this["RangeCount"] = GetInt32();

            this["StringFormatData"] = new EmfPlusStringFormatData(this, "StringFormatData");
            
        }
    }
}

/*
 * Parses the EMF+ header into a mode string, a graphics version, a one-bit flag and the logical
 * DPI values; WritePDF does nothing and returns true.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusHeader : EmRecord
    {
        public int V { get; set; }

        public EmfPlusHeader(EMFXmlWriter parent)
            : base(parent)
        {
            this["EmfMode"] = EMFXmlWriter.GetBits3(Flags, 0, 1) == 1 ? "dual-mode" : "EMF+";
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            // Only the lowest bit of the 32-bit flags field is kept, in V and in "EmfPlusFlags-V".
            V = EMFXmlWriter.GetBits3(GetInt32(), 0, 1);
            this["EmfPlusFlags-V"] = V;
            this["LogicalDpiX"] = GetInt32();
            this["LogicalDpiY"] = GetInt32();
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            return true;
        }
    }
}

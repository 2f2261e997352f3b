/*
 * Reads a combine mode and a float clip rectangle. In WritePDF the rectangle is applied as a clip
 * only for the intersect mode; every other mode returns without changing the clip.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusSetClipRect : EmRecord
    {
        public EmfPlusSetClipRect(EMFXmlWriter parent)
            : base(parent)
        {
            enCombineMode CM = (enCombineMode)EMFXmlWriter.GetBits3(Flags, 8, 4);
            this.AddEnumAttribute("CM", CM);
            this["ClipRect"] = new EmfPlusRectF(this, "ClipRect");
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            // The mode is read from the "CMID" attribute, not from "CM".
            enCombineMode Mode = (enCombineMode)GetUINT32Attribute("CMID");

            if (Mode == enCombineMode.CombineModeReplace || Mode == enCombineMode.CombineModeUnion || Mode == enCombineMode.CombineModeXOR
                || Mode == enCombineMode.CombineModeExclude || Mode == enCombineMode.CombineModeComplement)
            {
                // no clip
                return true;
            }
            else if (Mode == enCombineMode.CombineModeIntersect)
            {
                RectBase rect = this["ClipRect"] as RectBase;
                rect.CreatePath();
                // NewPath after Clip ends the rectangle path without painting it, so it does not
                // get drawn by a later paint operation.
                GSObject.Clip();
                GSObject.NewPath();
                return true;
            }
            return true;
        }
    }
}

/*
 * Reads a pen ID and a list of rectangles, then strokes each rectangle with that pen in WritePDF.
 * The compressed flag decides whether the rectangles are read as EmfPlusRect or as EmfPlusRectF.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusDrawRects : EmRecord
    {
        public EmfPlusDrawRects(EMFXmlWriter parent)
            : base(parent)
        {
            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1;

            this["C"] = compressed;
            // The ID comes from the low 8 bits of Flags and is stored under "ObjectID"; WritePDF
            // selects the pen through that key.
            int PenId = (int)EMFXmlWriter.GetBits3(Flags, 0, 8);
            this["ObjectID"] = PenId;


            uint uCount = GetUINT32();
            // A count above DataSize is rejected before any rectangle is read.
            if (uCount > DataSize)
            {
                throw new Exception("Rect count exceeds record size.");
            }
            this["Count"] = uCount;

            for (int i = 0; i < (int)(uCount); i++)
            {
                string key = "RectData" + i.ToString();
                if (compressed)
                {
                    this[key] = new EmfPlusRect(this, key);
                }
                else
                {
                    this[key] = new EmfPlusRectF(this, key);
                }
            }
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);

            int pointCount = GetInt32Attribute("Count");
            // "Count" is stored as a uint but read back here as an int. Each rectangle is built
            // and stroked on its own, so every rectangle is painted separately.
            for (int i = 0; i < pointCount; i++)
            {
                string key = "RectData" + i.ToString();
                RectBase pt = this[key] as RectBase;
                pt.CreatePath();
                GSObject.Strock();
            }

            return true;
        }
    }
}

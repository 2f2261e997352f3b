/*
 * Fills a list of rectangles with one brush, which is an inline ARGB color or a meta-object ID
 * chosen by bit 15. Each rectangle is read as integer or float depending on bit 14 and stored as
 * RectData0, RectData1 and so on.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusFillRects : EmRecord
    {
        public EmfPlusFillRects(EMFXmlWriter parent)
            : base(parent)
        {
            bool Format15bit = EMFXmlWriter.GetBits3(Flags, 15, 1) == 1;
            this["S"] = Format15bit;

            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1;
            this["C"] = compressed;

            if (Format15bit)
            {
                this["BrushId"] = new EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }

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

        protected override bool WritePDF()
        {


            if (GetBoolAttribute("S")) //Brush是ARGB结构
            {
                EmfPlusARGB argb = this["BrushId"] as EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);


            }
            else //Brush是存储在Objecttable中，在端口记录中定义的。
            {
                uint Index = GetUINT32Attribute("BrushId");
                GSObject.SelectMetaObject(Index, true);
            }

            // All rectangles are added to the current path first and filled by a single Fill,
            // unlike EmfPlusDrawRects, which strokes each rectangle on its own.
            int pointCount = GetInt32Attribute("Count");
            for (int i = 0; i < pointCount; i++)
            {
                string key = "RectData" + i.ToString();
                RectBase pt = this[key] as RectBase;
                pt.CreatePath();
            }
            GSObject.Fill();
            return true;
        }
    }
}

/*
 * Parses an ellipse-drawing record and strokes the ellipse inscribed in its bounding rectangle,
 * built from four cubic Bezier curves. The constructor reads the flags and the rectangle, as
 * EmfPlusRect or EmfPlusRectF according to flag bit 14. WritePDF selects the referenced object and
 * traces the closed outline.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;
using System;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EmfPlusDrawEllipse : EmRecord
    {
        public EmfPlusDrawEllipse(EMFXmlWriter parent)
            :
            base(parent)
        {
            Boolean C = GetBits3(Flags, 14, 1) == 1;
            this["C"] = C;
            this["ObjectID"] = GetBits3(Flags, 0, 8);

            if (C)
            {
                this["RectData"] = new EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfPlusRectF(this, "RectData");
            }
        }

        protected override Boolean WritePDF()
        {
            GSObject.SelectMetaObject(GetUINT32Attribute("ObjectID"), true);
            RectBase rect = (RectBase)this["RectData"];
            // The path starts at the middle of the left edge and runs through the midpoints of the
            // top, right and bottom edges back to the start. Each curve's control points sit
            // 0.2236 of the width or height in from a corner, so for a rectangle 100 wide at X1 =
            // 0 the first top control point is at x = 22.36.
            float x1 = rect.X1;
            float y1 = rect.Y1 + rect.Height / 2;
            float x2 = rect.X1;
            float y2 = rect.Y1 + rect.Height * 0.2236f;
            float x3 = rect.X1 + rect.Width * 0.2236f;
            float y3 = rect.Y1;
            float x4 = rect.X1 + rect.Width / 2;
            float y4 = rect.Y1;

            GSObject.MoveTo(x1, y1);
            GSObject.CurveTo(x2, y2, x3, y3, x4, y4);

            x2 = rect.X2 - rect.Width * 0.2236f;
            y2 = rect.Y1;
            x3 = rect.X2;
            y3 = rect.Y1 + rect.Height * 0.2236f;
            x4 = rect.X2;
            y4 = rect.Y1 + rect.Height / 2;

            GSObject.CurveTo(x2, y2, x3, y3, x4, y4);

            x2 = rect.X2;
            y2 = rect.Y2 - rect.Height * 0.2236f;
            x3 = rect.X2 - rect.Width * 0.2236f;
            y3 = rect.Y2;
            x4 = rect.X1 + rect.Width / 2;
            y4 = rect.Y2;

            GSObject.CurveTo(x2, y2, x3, y3, x4, y4);
            x2 = rect.X1 + rect.Width * 0.2236f;
            y2 = rect.Y2;
            x3 = rect.X1;
            y3 = rect.Y2 - rect.Height * 0.2236f;
            x4 = rect.X1;
            y4 = rect.Y1 + rect.Height / 2;

            GSObject.CurveTo(x2, y2, x3, y3, x4, y4);
            GSObject.ClosePath();
            GSObject.Strock();

            return true;
        }
    }
}

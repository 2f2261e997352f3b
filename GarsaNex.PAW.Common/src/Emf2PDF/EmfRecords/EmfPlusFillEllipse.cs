/*
 * Fills an ellipse inscribed in a rectangle. The brush is either an inline ARGB color or a
 * meta-object ID, and the rectangle is read as EmfPlusRect or EmfPlusRectF depending on the
 * compressed flag. WritePDF sets the fill, then builds the outline from four Bézier curves that
 * run through the midpoints of the rectangle's four edges. It closes the path and fills it.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusFillEllipse : EmRecord
    {
        private bool s; //brush is an ARGB color

        public EmfPlusFillEllipse(EMFXmlWriter parent) : base(parent)
        {
            // The same bit is kept both in the field s and in the "S" attribute; WritePDF branches
            // on the field.
            s = EMFXmlWriter.GetBits3(Flags, 15, 1) == 1;
            this["S"] = s;

            bool compressed = EMFXmlWriter.GetBits3(Flags, 14, 1) == 1;
            this["C"] = compressed;

            // Brush first, then rectangle: the read order follows the record layout.
            if (s)
            {
                this["BrushId"] = new EmfPlusARGB(this, "BrushId");
            }
            else
            {
                this["BrushId"] = GetUINT32();
            }

            if (compressed)
            {
                this["RectData"] = new EmfPlusRect(this, "RectData");
            }
            else
            {
                this["RectData"] = new EmfPlusRectF(this, "RectData");
            }
        }

        /// <summary>
        /// Specifies whether to write PDF.
        /// </summary>
        /// <returns>True if to make PDF, else false.</returns>
        protected override bool WritePDF()
        {
            if (s)//brush是颜色
            {
                EmfPlusARGB argb = this["BrushId"] as EmfPlusARGB;
                GSObject.SetRGBColorFill(argb.Red, argb.Green, argb.Blue);
            }
            else //brush是ObjectId
            {
                // The brush ID names a meta-object that must already be registered by an object
                // record.
                GSObject.SelectMetaObject(GetUINT32Attribute("BrushId"), true);
            }

            RectBase recBase = this["RectData"] as RectBase;

            // Each control point sits zhi of the width or height in from a corner. For X1=0, Y1=0,
            // Width=100, Height=40, the first curve starts at (0,20), has controls (0,8.944) and
            // (22.36,0), and ends at (50,0).
            var zhi = 0.2236f;
            float fx, fy, fx2, fy2, fx3, fy3, fx4, fy4;
            //leftright
            fx = recBase.X1;
            fy = recBase.Y1 + (recBase.Height / 2);
            fx2 = recBase.X1;
            fy2 = recBase.Y1 + (recBase.Height * zhi);
            fx3 = recBase.X1 + (recBase.Width * zhi);
            fy3 = recBase.Y1;
            fx4 = recBase.X1 + (recBase.Width / 2);
            fy4 = recBase.Y1;
            GSObject.MoveTo(fx, fy);
            GSObject.CurveTo(fx2, fy2, fx3, fy3, fx4, fy4);

            // Top                    
            fx2 = recBase.X2 - (recBase.Width * zhi);
            fy2 = recBase.Y1;
            fx3 = recBase.X2;
            fy3 = recBase.Y1 + (recBase.Height * zhi);
            fx4 = recBase.X2;
            fy4 = recBase.Y1 + (recBase.Height / 2);
            GSObject.CurveTo(fx2, fy2, fx3, fy3, fx4, fy4);

            // Right
            fx2 = recBase.X2;
            fy2 = recBase.Y2 - (recBase.Height * zhi);
            fx3 = recBase.X2 - (recBase.Width * zhi);
            fy3 = recBase.Y2;
            fx4 = (recBase.X1 + (recBase.Width) / 2);
            fy4 = recBase.Y2;
            GSObject.CurveTo(fx2, fy2, fx3, fy3, fx4, fy4);

            // Bottom
            fx2 = recBase.X1 + (recBase.Width * zhi);
            fy2 = recBase.Y2;
            fx3 = recBase.X1;
            fy3 = recBase.Y2 - (recBase.Height * zhi);
            fx4 = recBase.X1;
            fy4 = (recBase.Y1 + recBase.Height / 2);
            GSObject.CurveTo(fx2, fy2, fx3, fy3, fx4, fy4);
            GSObject.ClosePath();
            GSObject.Fill();

            return true;
            
        }
    }
}

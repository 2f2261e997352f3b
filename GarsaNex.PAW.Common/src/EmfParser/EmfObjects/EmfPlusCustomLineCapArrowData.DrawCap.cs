using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal partial class EmfPlusCustomLineCapArrowData
    {
        /// <summary>
        /// Draws an arrow head at each start or end of the path's figures: tip on the end point,
        /// base Height back along the last segment, Width wide, its middle pulled in by
        /// MiddleInset. Sizes are in pen widths (times WidthScale). Filled when FillState is set.
        /// </summary>
        public void DrawCap(enCapPosition position, EmfPlusPath path)
        {
            var PENObject = GetGrandParent("EmfPlusPen") as EmfPlusPen;
            float unit = (PENObject["PenData"] as EmfPlusPenData).GetFloatAttribute("PenWidth") * GetFloatAttribute("WidthScale");
            float halfW = GetFloatAttribute("Width") * unit / 2, h = GetFloatAttribute("Height") * unit;
            float inset = GetFloatAttribute("MiddleInset") * unit;

            var pts = path.GetPointsInfo();
            for (int i = 0; i < pts.Length; i++)
            {
                int from;
                if (position == enCapPosition.StartCap && i + 1 < pts.Length &&
                    (i == 0 || IsContains((uint)pts[i - 1].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath)))
                    from = i + 1;
                else if (position == enCapPosition.EndCap && i > 0 &&
                    (i + 1 == pts.Length || IsContains((uint)pts[i].TypeFlags, enPathPointTypeFlags.PathPointTypeCloseSubpath)))
                    from = i - 1;
                else
                    continue;

                float dx = pts[i].X - pts[from].X, dy = pts[i].Y - pts[from].Y;
                float len = (float)Math.Sqrt(dx * dx + dy * dy);
                if (len == 0)
                    continue;
                dx /= len; dy /= len;
                float bx = pts[i].X - dx * h, by = pts[i].Y - dy * h;
                GSObject.MoveTo(pts[i].X, pts[i].Y);
                GSObject.LineTo(bx - dy * halfW, by + dx * halfW);
                GSObject.LineTo(pts[i].X - dx * (h - inset), pts[i].Y - dy * (h - inset));
                GSObject.LineTo(bx + dy * halfW, by - dx * halfW);
                GSObject.ClosePath();
                if (GetInt32Attribute("FillState") != 0)
                    GSObject.Fill();
                else
                    GSObject.Strock();
            }
        }
    }
}

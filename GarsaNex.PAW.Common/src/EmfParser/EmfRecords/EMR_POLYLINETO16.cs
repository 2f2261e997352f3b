/*
 * Parses a bounding rectangle, a point count and that many 16-bit points. When writing, it draws a
 * line from the current position through each point and strokes once.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_POLYLINETO16 : EmRecord
    {
        public EMR_POLYLINETO16(EMFXmlWriter parent)
            : base(parent)
        {

            this["Bounds"] = new GarsaNex.PAW.EmfParser.EmfObjects.RectL(this, "Bounds");
            uint c = GetUINT32();
            this["Count"] = c;
            for (int i = 0; i < c; i++)
            {
                // Points are keyed aPoints0, aPoints1 and so on; WritePDF rebuilds the same names,
                // so both loops must agree.
                string sPname = "aPoints" + i.ToString();
                this[sPname] = new PointS(this, sPname);
            }

        }
        protected override bool WritePDF()
        {
            uint c = GetUINT32Attribute("Count");
            for (int i = 0; i < c; i++)
            {
                string sPname = "aPoints" + i.ToString();
                PointS P = this[sPname] as PointS;

                GSObject.LineTo(P.X, P.Y);
            }
            // The stroke runs even when Count is zero and no segment was added.
            GSObject.Strock();
            return true;
        }
    }

}

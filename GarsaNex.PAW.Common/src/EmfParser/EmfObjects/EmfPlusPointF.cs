/*
 * Reads a point as two floats and stores them as X and Y. Point and PointTrans each build their
 * value on first access and then cache it. PointTrans passes the coordinates through
 * GSObject.VTransform, so it keeps whatever transform was current on that first call, even if the
 * transform changes afterwards.
 */
using System.Drawing;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPointF : PointBase
    {
        bool bPointCreated = false;
        PointF m_Point;
         
        bool bPointCreatedTrans = false;
        PointF m_PointTrans;
        public PointF Point
        {
            get
            {
                if (!bPointCreated)
                {
                    m_Point = new PointF(GetFloatAttribute("X"), GetFloatAttribute("Y"));
                    bPointCreated = true;
                }
                return m_Point;
            }
        }
        public PointF PointTrans
        {
            get
            {
                if (!bPointCreatedTrans)
                {
                    float x = GetFloatAttribute("X");
                    float y = GetFloatAttribute("Y");
                    GSObject.VTransform(ref x, ref y);
                    m_PointTrans = new PointF(x, y);
                    bPointCreatedTrans = true;
                }
                return m_PointTrans;
            }
        }
        public EmfPlusPointF(EMFXmlWriter parent, string name) : base(parent, name)
        {
            m_x = GetFloat();
            m_y = GetFloat();
            this["X"] = m_x;
            this["Y"] = m_y;
        }
    }
}

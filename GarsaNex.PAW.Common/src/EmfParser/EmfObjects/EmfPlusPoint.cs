/*
 * Reads a point stored as two 16-bit integers and records them as X and Y. On first use, Point
 * builds a System.Drawing.Point from them and caches it.
 */
using System.Drawing;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    class EmfPlusPoint : PointBase
    {
        bool bPointCreated = false;
        Point m_Point;
        public Point Point
        {
            get
            {
                if (!bPointCreated)
                {
                    // Built once and reused, so later changes to m_x or m_y are not reflected in
                    // the cached Point.
                    m_Point = new Point((int)m_x, (int)m_y);
                    bPointCreated = true;
                }
                return m_Point;
            }
        }

        public EmfPlusPoint(EMFXmlWriter parent, string name) : base(parent, name)
        {
            m_x = GetInt16();
            m_y = GetInt16();
            this["X"] = m_x;
            this["Y"] = m_y;
        }
    }
}

/*
 * Reads a point stored as two floats and records X and Y as attributes. Point builds a PointF from
 * those stored attributes on first access and returns the cached value after that.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPointF : PointBase
    {
        private bool bPointCreated = false;
        private System.Drawing.PointF m_Point;

        public System.Drawing.PointF Point
        {
            get
            {
                if (bPointCreated == false)
                {
                    // The point is built from the X and Y attributes rather than from m_x and m_y.
                    // It is computed once and cached.
                    m_Point = new System.Drawing.PointF(GetFloatAttribute("X"), GetFloatAttribute("Y"));  
                    bPointCreated = true;
                }
                return m_Point;
            }
        }

        public EmfPlusPointF(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            m_x = GetFloat();
            m_y = GetFloat();
            this["X"] = m_x;
            this["Y"] = m_y;
        }
    }
}

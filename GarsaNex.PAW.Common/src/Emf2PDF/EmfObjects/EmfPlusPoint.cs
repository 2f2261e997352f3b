/*
 * Reads a point stored as two 16-bit integers and records X and Y as attributes. Point builds a
 * System.Drawing.Point from the fields on first access and returns that cached copy afterwards.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class EmfPlusPoint : PointBase
    {
        private bool bPointCreated = false;
        private System.Drawing.Point m_Point;

        public System.Drawing.Point Point
        {
            get
            {
                if (bPointCreated == false)
                {
                    // The point is built once from m_x and m_y. Later changes to those fields do
                    // not update the cached value.
                    m_Point = new System.Drawing.Point((int)m_x, (int)m_y);
                    bPointCreated = true;
                }
                return m_Point;
            }
        }

        public EmfPlusPoint(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            m_x = GetInt16();
            m_y = GetInt16();
            this["X"] = m_x;
            this["Y"] = m_y;
        }
    }
}

/*
 * Reads a 2×3 affine matrix as six floats, in the order m11, m12, m21, m22, dx, dy. It keeps the
 * matrix for use in calculations and also records each element as a named attribute.
 */
using System.Drawing.Imaging;
using GarsaNex.PAW.EmfParser;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public class EmfPlusTransformMatrix : EmBaseObject
    {
        
        private Matrix m_Matrix;

        public System.Drawing.Drawing2D.Matrix GDIMatrix;

        public Matrix Matrix
        {
            get
            {
                return m_Matrix;
            }
        }

        /// <summary>
        /// Index 0 to 5 follows the same element order as the attributes. Setting an element
        /// changes only m_Matrix, not the stored attributes.
        /// </summary>
        public float this[int order]
        {
            get
            {
                return m_Matrix[order];
            }
            set
            {
                m_Matrix[order] = value;
            }
        }
        
        public EmfPlusTransformMatrix(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The floats are read from the parent's stream. C# evaluates arguments left to right,
            // so the six reads land in the stated element order.
            m_Matrix = new Matrix(parent.GetSingle(),
                parent.GetSingle(),
                parent.GetSingle(),
                parent.GetSingle(),
                parent.GetSingle(),
                parent.GetSingle());
            
            this["m11"] = m_Matrix[0];
            this["m12"] = m_Matrix[1];
            this["m21"] = m_Matrix[2];
            this["m22"] = m_Matrix[3];
            this["dx"] = m_Matrix[4];
            this["dy"] = m_Matrix[5];
        }
    }
}

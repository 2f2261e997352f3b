/*
 * Reads an EMF+ blend-colors block: a count, that many float positions, then that many colors,
 * each parsed as a child EmfPlusARGB. The two properties rebuild arrays from the stored attributes
 * on first use and cache them.
 */
using System.Drawing;
using System.Globalization;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class EmfPlusBlendColors : EmBaseObject
    {
        private Color[] m_BlendColors = null;
        private float[] m_BlendPositions = null;

        /// <summary>
        /// Colors come from the attributes BlendColors0 through BlendColors(n-1) set by the
        /// constructor; the array is built only once, so later attribute changes are not seen.
        /// </summary>
        public Color[] BlendColors
        {
            get
            {
                if (m_BlendColors == null)
                {
                    int Count = GetInt32Attribute("PositionCount");
                    m_BlendColors = new Color[Count];
                    for (int i = 0; i < Count; i++)
                    {
                        m_BlendColors[i] = (this["BlendColors" + i.ToString()] as EmfPlusARGB).ARBGColor;
                    }
                }
                return m_BlendColors;
            }
        }

        public float[] BlendPositions
        {
            get
            {
                // Positions are recovered by splitting the stored value's string form at commas
                // and parsing the first PositionCount pieces with invariant culture; fewer pieces
                // than the count make the loop throw.
                if (m_BlendPositions == null)
                {
                    int Count = GetInt32Attribute("PositionCount");
                    m_BlendPositions = new float[Count];
                    char[] separator = { ',' };
                    string[] floatstrings = this["BlendPositions"].ToString().Split(separator);
                    for (int i = 0; i < Count; i++)
                    {
                        m_BlendPositions[i] = float.Parse(floatstrings[i], CultureInfo.InvariantCulture);
                    }
                }
                return m_BlendPositions;
            }
        }

        public EmfPlusBlendColors(EMFXmlWriter parent, string name) : base(parent, name)
        {
            uint Count = GetUINT32();

            this["PositionCount"] = Count;
            this["BlendPositions"] = GetFloatArray((int)Count);
            for (long i = 0; i < Count; i++)
            {
                this["BlendColors" + i.ToString()] = new EmfPlusARGB(this, "BlendColors" + i.ToString());
            }
        }
    }
}

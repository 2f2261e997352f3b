/*
 * Reads an EMF+ blend-factors block: a 32-bit count, then that many float positions and that many
 * float factors. BelndFactors parses the stored factors back from their comma-separated string
 * form on first access and caches the array.
 */
using System;
using System.Globalization;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal class EmfPlusBlendFactors : EmBaseObject
    {
        private float[] m_belndFactors = null;
        public float[] BelndFactors
        {
            get
            {
                if (m_belndFactors == null)
                {
                    int Count = GetInt32Attribute("PositionCount");
                    m_belndFactors = new float[Count];
                    char[] separator = { ',' };
                    string[] floatstrings = this["BlendFactors"].ToString().Split(separator);
                    for (int i = 0; i < Count; i++)
                    {
                        m_belndFactors[i] = float.Parse(floatstrings[i], CultureInfo.InvariantCulture);
                    }
                }
                return m_belndFactors;
            }
        }

        public EmfPlusBlendFactors(EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 Count = GetInt32();

            this["PositionCount"] = Count;
            // Positions are read before factors because they come first in the data.
            this["BlendPositions"] = GetFloatArray(Count);
            this["BlendFactors"] = GetFloatArray(Count);
        }
    }
}

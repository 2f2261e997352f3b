/*
 * Reads a blend-factors block: a count, then that many positions and that many factors as float
 * arrays, in that order. BelndFactors parses the stored factors from their comma-separated string
 * form once and caches them.
 */
using System;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusBlendFactors : EmBaseObject
    {
        private float[] m_belndFactors;
        public float[] BelndFactors
        {
            get
            {
                if (m_belndFactors == null)
                {
                    Int32 NumElements = this.GetInt32Attribute("PositionCount");

                    this.m_belndFactors = new float[NumElements];
                    char[] splitter = { ',' };
                    string[] list = this["BlendFactors"].ToString().Split(splitter);
                    for (int n = 0; n < NumElements; n++)
                    {
                        this.m_belndFactors[n] = float.Parse(list[n], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                return this.m_belndFactors;
            }
        }
        public EmfPlusBlendFactors(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            Int32 PositionCount = this.GetInt32();
            this["PositionCount"] = PositionCount;

            // Positions must be read before factors to keep the stream aligned, though only the
            // factors have a typed property here.
            this["BlendPositions"] = this.GetFloatArray(PositionCount);

            this["BlendFactors"] = this.GetFloatArray(PositionCount);

        }
    }
}

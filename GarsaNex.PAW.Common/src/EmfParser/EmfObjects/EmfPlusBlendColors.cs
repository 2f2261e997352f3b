/*
 * Reads an EMF+ blend-colours block: a position count, that many float positions, then that many
 * ARGB colours, each stored as its own attribute. The two properties rebuild typed arrays from
 * those attributes on first use and cache them.
 */
using System;
using System.Drawing;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusBlendColors : EmBaseObject
    {
        private Color[] m_BlendColors;
        private float[] m_BlendPositions;

        public Color[] BlendColors
        {
            get
            {
                if (m_BlendColors == null)
                {
                    // Each colour is looked up by its indexed name; e.g. a count of 3 reads
                    // BlendColors0 to BlendColors2.
                    Int32 NumElements = this.GetInt32Attribute("PositionCount");

                    this.m_BlendColors = new Color[NumElements];
                    for (int n = 0; n < NumElements; n++)
                    {
                        this.m_BlendColors[n] = (this["BlendColors" + n.ToString()] as EmfPlusARGB).ARBGColor;
                    }
                }
                return this.m_BlendColors;
            }
        }

        public float[] BlendPositions
        {
            get
            {
                if (this.m_BlendPositions == null)
                {
                    Int32 NumElements = this.GetInt32Attribute("PositionCount");

                    this.m_BlendPositions = new float[NumElements];
                    char[] splitter = { ',' };
                    // Expects the stored positions to print as a comma-separated invariant-culture
                    // list; the array is cached, so later attribute changes are not seen.
                    string[] list = this["BlendPositions"].ToString().Split(splitter);
                    for (int n = 0; n < NumElements; n++)
                    {
                        this.m_BlendPositions[n] = float.Parse(list[n], System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                return this.m_BlendPositions;
            }
        }
        public EmfPlusBlendColors(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            UInt32 PositionCount = this.GetUINT32();
            this["PositionCount"] = PositionCount;

            this["BlendPositions"] = this.GetFloatArray((int)PositionCount);

            for (int n = 0; n < PositionCount; n++)
            {
                this["BlendColors" + n.ToString()] = new EmfPlusARGB(this, "BlendColors" + n.ToString());
            }

        }

    }
}

/*
 * Reads a colour as four bytes, red, green, blue and a reserved byte, into named attributes. It
 * exposes the three channels as ints and as a System.Drawing.Color whose alpha is always 255.
 */
using System.Drawing;


namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class ColorRef : EmBaseObject
    {
        public Color ARBGColor
        {
            get
            {
                return Color.FromArgb(255, GetInt32Attribute("Red"), GetInt32Attribute("Green"), GetInt32Attribute("Blue"));
            }
        }

        /// <summary>
        /// Fixed at 255 because none of the four bytes read is an alpha channel.
        /// </summary>
        public int A
        {
            get
            {
                return 255;
            }
        }

        public int R
        {
            get
            {
                return GetInt32Attribute("Red");
            }
        }

        public int G
        {
            get
            {
                return GetInt32Attribute("Green");
            }
        }

        public int B
        {
            get
            {
                return GetInt32Attribute("Blue");
            }
        }

        public ColorRef(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Red"] = this.GetByte();
            this["Green"] = this.GetByte();
            this["Blue"] = this.GetByte();
            // The reserved byte is still consumed, so reading ends after all four bytes of the
            // colour.
            this["Reserved"] = this.GetByte();
        }
    }
}

/*
 * Reads a four-byte colour stored blue, green, red, alpha. It exposes each channel and a
 * System.Drawing.Color built with the stored alpha, unlike ColorRef, which fixes alpha at 255.
 */
using System.Drawing;


/*
typedef struct tagRGBQUAD {
  BYTE rgbBlue;
  BYTE rgbGreen;
  BYTE rgbRed;
  BYTE rgbReserved;
} RGBQUAD;
typedef RGBQUAD     *LPRGBQUAD;
*/

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal class EmfPlusARGB : EmBaseObject
    {
        public Color ARBGColor
        {
            get
            {
                // Color.FromArgb takes alpha first, so the attributes are passed in A, R, G, B
                // order whatever order they were read in.
                return Color.FromArgb(GetInt32Attribute("Alpha"), GetInt32Attribute("Red"), GetInt32Attribute("Green"), GetInt32Attribute("Blue"));
            }
        }

        public int Alpha
        {
            get
            {
                return GetInt32Attribute("Alpha");
            }
        }

        public int Red
        {
            get
            {
                return GetInt32Attribute("Red");
            }
        }

        public int Green
        {
            get
            {
                return GetInt32Attribute("Green");
            }
        }

        public int Blue
        {
            get
            {
                return GetInt32Attribute("Blue");
            }
        }

        public EmfPlusARGB(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The read order follows the byte layout in the struct above, blue first; reordering
            // these lines would swap channels.
            this["Blue"] = this.GetByte();
            this["Green"] = this.GetByte();
            this["Red"] = this.GetByte();
            this["Alpha"] = this.GetByte();
        }
    }
}

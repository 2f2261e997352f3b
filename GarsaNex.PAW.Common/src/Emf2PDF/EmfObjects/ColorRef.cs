/*
 * Reads a four-byte GDI color value from the record stream in red, green, blue, reserved order and
 * exposes it as opaque RGB channels and a System.Drawing color.
 */
using System.Drawing;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    class ColorRef:EmBaseObject
    {
        public Color ARBGColor
        {
            // Alpha is fixed at 255 because the stored value carries no alpha.
            get { return Color.FromArgb(255, GetInt32Attribute("Red"), GetInt32Attribute("Green"), GetInt32Attribute("Blue")); }
        }
        public int A
        {
            get { return 255; }
        }
        public int R
        {
            get { return GetInt32Attribute("Red"); }
        }
        public int G
        {
            get { return GetInt32Attribute("Green"); }
        }
        public int B
        {
            get { return GetInt32Attribute("Blue"); }
        }
        public ColorRef(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Red"] = GetByte();
            this["Green"] = GetByte();
            this["Blue"] = GetByte();
            // The reserved byte is still read so that the stream moves past all four bytes of the
            // color.
            this["Reserved"] = GetByte();
        }
    }
}

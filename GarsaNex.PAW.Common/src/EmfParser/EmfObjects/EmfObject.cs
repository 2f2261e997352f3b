/*
 * ToString keeps only the text after the last dot of the base string, so "A.B.Pen" gives "Pen";
 * with no dot nothing is cut.
 */
using System;


namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public class EmfObject : EmBaseObject
    {
        protected EmfObject(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
        }

        public override string ToString()
        {
            string s = base.ToString();
            return s.Substring(s.LastIndexOf('.') + 1);
        }
    }
}

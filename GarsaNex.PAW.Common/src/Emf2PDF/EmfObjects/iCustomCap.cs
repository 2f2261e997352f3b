/*
 * Implementers draw a start or end cap onto a given path.
 */
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal interface iCustomCap
    {
        void DrawCap(enCapPosition position, EmfPlusPath path);
    }
}

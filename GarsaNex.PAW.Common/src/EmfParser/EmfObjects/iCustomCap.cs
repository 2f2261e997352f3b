/*
 * Contract for custom line caps: DrawCap draws the cap for the given cap position using the
 * supplied path.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    internal interface iCustomCap
    {
        void DrawCap(enCapPosition position, EmfPlusPath path);
    }
}

/*
 * World transform modification modes 1 to 4; the value 0 has no name.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enModifyWorldTransformMode
    {
        MWT_IDENTITY = 1,
        MWT_LEFTMULTIPLY = 2,
        MWT_RIGHTMULTIPLY = 3,
        MWT_SET = 4
    }
}

/*
 * Which end of a line a cap belongs to: start is 0, end is 1.
 */
namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public enum enCapPosition
    {
        StartCap = 0, 
        EndCap = 1
    }
}

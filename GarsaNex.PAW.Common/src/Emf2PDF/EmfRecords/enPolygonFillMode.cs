/*
 * Polygon fill modes 1 and 2; the default value 0 has no name.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enPolygonFillMode
    {
        ALTERNATE = 1, 
        WINDING = 2
    }
}

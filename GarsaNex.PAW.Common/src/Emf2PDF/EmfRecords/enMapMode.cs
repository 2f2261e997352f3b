/*
 * Mapping modes 1 to 8, all with explicit values; the default value 0 matches none of them.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    public enum enMapMode
    {
        MM_TEXT = 1,
        MM_LOMETRIC = 2,
        MM_HIMETRIC = 3,
        MM_LOENGLISH = 4,
        MM_HIENGLISH = 5,
        MM_TWIPS = 6,
        MM_ISOTROPIC = 7,
        MM_ANISOTROPIC = 8
    }
}

/*
 * Font output precision codes with implicit values 0 to 10 in declaration order, so reordering
 * members changes their numbers.
 */
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    internal enum enOutPrecision
    {
        OUT_DEFAULT_PRECIS,
        OUT_STRING_PRECIS,
        OUT_CHARACTER_PRECIS,
        OUT_STROKE_PRECIS,
        OUT_TT_PRECIS,
        OUT_DEVICE_PRECIS,
        OUT_RASTER_PRECIS,
        OUT_TT_ONLY_PRECIS,
        OUT_OUTLINE_PRECIS,
        OUT_SCREEN_OUTLINE_PRECIS,
        OUT_PS_ONLY_PRECIS
    }
}

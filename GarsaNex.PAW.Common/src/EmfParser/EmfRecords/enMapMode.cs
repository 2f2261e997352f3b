namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Simple enumerated values are specified as logical unit/device pixel
    /// mapping modes.  The name of each value specifies an origin and a direction along each
    /// of the x- and y-axes.   
    /// </summary>
    public enum enMapMode
    {
        /// <summary>
        /// MM_TEXT is the only mode where y grows downward. MM_LOMETRIC through MM_TWIPS have y
        /// growing upward.
        /// </summary>
        MM_TEXT    = 1,      //  Each logical unit is mapped to one device pixel       
        MM_LOMETRIC= 2,      //  Each logical unit is mapped to 0.1 millimeter
        MM_HIMETRIC= 3,      //  Each logical unit is mapped to 0.01millimeter
        MM_LOENGLISH=4,      //  Each logical unit is mapped to 0.01 inch
        MM_HIENGLISH=5,      //  Each logical unit is mapped to 0.001 inch
        MM_TWIPS   = 6,      //  Each logical unit is mapped to 1/20 of a point
        /// <summary>
        /// Only modes 7 and 8 take their scaling from the window and viewport extents.
        /// </summary>
        MM_ISOTROPIC=7,      //  Logical units are mapped to arbitrary units with equally
                             //   scaled axes
        MM_ANISOTROPIC=8     //  Logical units are mapped to arbitrary units with
                             //  arbitrarily scaled axes
    }
}

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    /// <summary>
    /// Simple enumerated values are used to specify how polygons
    /// are to fill their interiors.  The values are
    /// </summary>
    public enum enPolygonFillMode
    {
        //  Area between odd and even numbered polygon sides is filled
        ALTERNATE = 0x01,

        //  Area that has a non zero winding number is filled
        WINDING   = 0x02,
    }
}

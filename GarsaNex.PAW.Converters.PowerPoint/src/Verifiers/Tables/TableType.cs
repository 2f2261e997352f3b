namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables
{
    /// <summary>The table checkpoint's type list, item for item; the values are the PPTable.TableType codes.</summary>
    public enum TableType
    {
        Presentation = PPUtility.DataTableType.TEXT_MATRIX,
        ColumnHeaders = PPUtility.DataTableType.TABULAR_MATRIX,
        ColumnAndRowHeaders = PPUtility.DataTableType.TABULAR_WO_SUMMARY,
        OtherTable = PPUtility.DataTableType.DATA_TABLE
    }
}

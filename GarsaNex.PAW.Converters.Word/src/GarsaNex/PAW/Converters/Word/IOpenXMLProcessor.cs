using System;
using System.Collections.Generic;
using GarsaNex.PAW.Common.CommonFunctions;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>Tables and table-cell colours read from the saved document package.</summary>
    public interface IOpenXMLProcessor : IDisposable
    {
        IEnumerable<DocumentFormat.OpenXml.Wordprocessing.Table> LoadTables();
        ShapeColorScheme GetCellShapeColor(int tableIndex, int rowIndex, int cellIndex);
    }
}

using System;
using GarsaNex.PAW.Common.CommonFunctions;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>Colours of shapes and table cells read from the saved presentation package.</summary>
    public interface IOpenXMLProcessor : IDisposable
    {
        ShapeColorScheme GetShapeBackColor(int slideNum, int shapeIndex, Microsoft.Office.Interop.PowerPoint.Shape shape);
        ShapeColorScheme GetCellShapeShcemeColor(int slideNum, int tableIndex, int rowIndex, int cellIndex);
    }

    /// <summary>Theme colour names of the colour scheme (a:clrScheme).</summary>
    public enum EnumColorsScheme { dk1, lt1, dk2, lt2 }

    /// <summary>Scheme colour names a shape uses that map onto the theme colours (p:clrMap).</summary>
    public enum EnumColorsSchemeMapping { bg1, tx1, bg2, tx2 }
}

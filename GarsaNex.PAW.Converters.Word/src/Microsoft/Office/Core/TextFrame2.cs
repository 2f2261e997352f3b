using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

/// <summary>
/// Only HasText and TextRange are declared; read HasText before TextRange to avoid asking an empty
/// frame for text.
/// </summary>
[ComImport]
[TypeIdentifier]
[Guid("000C0398-0000-0000-C000-000000000046")]
public interface TextFrame2 : _IMsoDispObj
{
    /// <summary>Specifies whether the text frame contains text. Read-only.</summary>
    [DispId(113)]
    MsoTriState HasText
    {
        // Returns MsoTriState, so compare with msoTrue (-1), not with a boolean.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(113)]
        get;
    }

    /// <summary>If the text frame contains text, the shape TextRange object. Read-only.</summary>
    /// <returns>A TextRange object that represents the text range.</returns>
    [DispId(114)]
    TextRange2 TextRange
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(114)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }
}

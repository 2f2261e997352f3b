using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

/// <summary>
/// The indexer (Item) is the default member; Text holds the range's string.
/// </summary>
[ComImport]
[TypeIdentifier]
[Guid("000C0397-0000-0000-C000-000000000046")]
public interface TextRange2 : _IMsoDispObj, IEnumerable
{
    /// <summary>If a text range is contained in a shape, gets and sets the text in the shape. Read/write.</summary>
    /// <returns>A String value that represents the text in the shape.</returns>
    [DispId(0)]
    string Text
    {
        // Text comes back as a BSTR string; empty text gives an empty string.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [param: In]
        [param: MarshalAs(UnmanagedType.BStr)]
        set;
    }

    /// <summary>The distance from the left edge of the shape to the left edge of the bounding box that encloses the text, in points. Read-only.</summary>
    /// <returns>A read-only Single variable that represents the distance from the left edge of the shape to the left edge of the bounding box that encloses the text, in points.</returns>
    [DispId(14)]
    float BoundLeft
    {
        // Measured in points from the shape's left edge, not the page's, so the shape's position
        // must be added before comparing with page coordinates.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        get;
    }

    /// <summary>The distance from the top edge of the shape to the top edge of the bounding box that encloses the text, in points. Read-only.</summary>
    /// <returns>A read-only Single variable that represents the distance from the top edge of the shape to the top edge of the bounding box that encloses the text, in points.</returns>
    [DispId(15)]
    float BoundTop
    {
        // Also relative to the shape, in points; float precision is lower than the double bounds
        // held on XMLWordObject.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        get;
    }

    int Start { get; }
    int Length { get; }
    float BoundWidth { get; }
    float BoundHeight { get; }
    Font2 Font { get; }
    ParagraphFormat2 ParagraphFormat { get; }
    TextRange2 this[int Index] { get; }
    TextRange2 get_Runs(int Start = -1, int Length = -1);
    void Select();
}

/*
 * Enumerable COM collection of Break objects with a read-only Count and an integer indexer;
 * IndexerName makes that indexer appear to COM and other languages as Item.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word;

[ComImport]
[TypeIdentifier]
[Guid("16BE9309-D708-4322-BB1A-B056F58D17EA")]
public interface Breaks : IEnumerable
{
    [DispId(2)]
    int Count
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        get;
    }

    [DispId(0)]
    [IndexerName("Item")]
    Break this[[In] int Index]
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }
}

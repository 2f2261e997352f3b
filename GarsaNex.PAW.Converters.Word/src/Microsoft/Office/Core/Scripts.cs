/*
 * Enumerable COM collection of Script objects, with a read-only Count and an Item method that is
 * the default member.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[ComImport]
[TypeIdentifier]
[Guid("000C0340-0000-0000-C000-000000000046")]
[DefaultMember("Item")]
public interface Scripts : _IMsoDispObj, IEnumerable
{
    [DispId(1610809345)]
    int Count
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809345)]
        get;
    }

    /// <summary>
    /// Index is passed as a VARIANT, so the caller hands over a boxed object rather than a typed
    /// index.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(0)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Script Item([In][MarshalAs(UnmanagedType.Struct)] object Index);
}

using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word;

/// <summary>
/// TypeIdentifier lets the runtime treat this interface as equivalent to the same COM type declared
/// in other assemblies; Guid must not change or the cast to the Word object fails.
/// </summary>
[ComImport]
[TypeIdentifier]
[Guid("00020968-0000-0000-C000-000000000046")]
[DefaultMember("Name")]
public interface Bookmark
{
    /// <summary>The name of the bookmark.</summary>
    /// <returns>A read-only String variable that represents the name of the bookmark.</returns>
    [DispId(0)]
    string Name
    {
        // InternalCall with DispId means the runtime dispatches to the COM object; the DispId must
        // match Word's, since member order alone is not used.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
    }

    /// <summary>Returns a Range object that represents the bookmarked text.</summary>
    [DispId(1)]
    Range Range
    {
        // The returned Range is a live COM object tied to the document.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }
}

/*
 * COM interface for one Word break, exposing only its Range as a read-only property at DISPID 2.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word;

[Guid("79635BF1-BD1D-4B3F-A520-C1106F1AAAD8")]
[ComImport]
[TypeIdentifier]
public interface Break
{
    [DispId(2)]
    Range Range
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }
}

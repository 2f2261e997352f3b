/*
 * COM interface for one Office document property; its Value is the default member at DISPID 0 and
 * is read and written as a VARIANT.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[ComImport]
[Guid("2DF8D04E-5BFA-101B-BDE5-00AA0044DE52")]
[DefaultMember("Value")]
[TypeIdentifier]
public interface DocumentProperty
{
    [DispId(0)]
    object Value
    {
        // LCIDConversion(0) makes the runtime pass the current culture's locale ID as the first
        // unmanaged argument.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [LCIDConversion(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get;
        [MethodImpl(MethodImplOptions.InternalCall)]
        [LCIDConversion(0)]
        [param: In]
        [param: MarshalAs(UnmanagedType.Struct)]
        set;
    }
}

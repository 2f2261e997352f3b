/*
 * COM interface for one Office script, extending _IMsoDispObj; ScriptText is the default member at
 * DISPID 0 and is marshalled as a BSTR string both ways.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[ComImport]
[TypeIdentifier]
[Guid("000C0341-0000-0000-C000-000000000046")]
[DefaultMember("ScriptText")]
public interface Script : _IMsoDispObj
{
    [DispId(0)]
    string ScriptText
    {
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
}

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// Matched to the Shell32 IShellDispatch COM interface by its GUID. Member order, DispIds and
    /// marshalling must mirror that interface.
    /// </summary>
    [Guid("D8F015C0-C278-11CE-A49E-444553540000")]
    [ComImport]
    [TypeIdentifier]
    public interface Shell
    {
        // Application and Parent sit before NameSpace.
        void _VtblGap1_2();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder NameSpace([In] [MarshalAs(UnmanagedType.Struct)] object vDir);
    }
}

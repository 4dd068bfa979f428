/*
 * Declares a COM interop view of the shell Folder interface that exposes only Title and ParseName.
 * The vtable gap method reserves the four slots before ParseName so that ParseName maps to its own
 * COM slot. Removing the gap method would shift every later call.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    [ComImport]
    [DefaultMember("Title")]
    [TypeIdentifier]
    public interface Folder
    {
        [DispId(0)]
        string Title
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        // Application, Parent, ParentFolder and Items sit between Title and ParseName.
        void _VtblGap1_4();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743813)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItem ParseName([In] [MarshalAs(UnmanagedType.BStr)] string bName);
    }
}

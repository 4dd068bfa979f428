using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// Matched to the Shell32 FolderItem COM interface by its GUID. Member order, DispIds and
    /// marshalling must mirror that interface.
    /// </summary>
    [Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    [ComImport]
    [TypeIdentifier]
    public interface FolderItem
    {
        // Application, Parent, Name get and put, Path, GetLink and GetFolder sit before IsLink.
        void _VtblGap1_7();

        [DispId(1610743815)]
        bool IsLink
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743815)]
            get;
        }
    }
}

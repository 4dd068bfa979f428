/*
 * True only on NT-family Windows reporting version 6.1 or later; CompareTo gives zero or more for
 * 6.1 itself and for any newer version, such as 10.0.
 */
using System;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities
{
    internal static class PlatformHelper
    {
        internal static bool IsMinWin7
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    var win7 = new Version(6, 1);
                    if (Environment.OSVersion.Version.CompareTo(win7) >= 0)
                        return true;
                }
                return false;
            }
        }
    }
}

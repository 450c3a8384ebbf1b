// Stand-in for the Windows Script Host Object Model interop (IWshRuntimeLibrary), which no
// package registry serves. It declares only what ShortcutTypeLookup calls, as COM interop against
// the real WScript.Shell object, so a .lnk file is read for real on Windows.
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    /// <summary>
    /// The shell object; `new WshShell()` creates WScript.Shell through the coclass below.
    /// </summary>
    [ComImport]
    [Guid("F935DC21-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [CoClass(typeof(WshShellClass))]
    public interface WshShell
    {
        /// <summary>
        /// Opens the shortcut file at the path; the result is an IWshShortcut for a .lnk file.
        /// </summary>
        [DispId(1002)]
        object CreateShortcut(string PathLink);
    }

    [ComImport]
    [Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
    public class WshShellClass
    {
    }

    [ComImport]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        [DispId(1005)]
        string TargetPath { get; set; }
    }
}

/*
 * Win32 and COM interop used by the windows. It holds P/Invoke declarations for window procedures,
 * hot keys and process lookups, plus a DPI-aware window resize. It also reaches the native handle
 * behind a WinUI Window through the IWindowNative COM interface.
 */
using Microsoft.UI.Xaml;

using PInvoke;

using System;
using System.Runtime.InteropServices;
using System.Text;

using WinRT;

namespace Microsoft.WIC.Common
{
    public static class WindowNative
    {
        /// <summary>
        /// COM interface implemented by a WinUI window; its single member returns the window's
        /// HWND.
        /// </summary>
        [ComImport, Guid("EECDBF0E-BAE9-4CB6-A68E-9598E1CB57BB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IWindowNative
        {
            IntPtr WindowHandle { get; }
        }

        [DllImport("oleacc.dll", EntryPoint = "GetProcessHandleFromHwnd", SetLastError = true)]
        public static extern IntPtr GetProcessHandleFromHwnd(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        public static extern IntPtr GetWindowLongPtr(IntPtr ptr, int index);

        [DllImport("psapi.dll", EntryPoint = "GetModuleFileNameExW", CharSet = CharSet.Unicode)]
        public static extern int GetModuleFileNameExW(
            IntPtr hProcess,
            IntPtr hModule,
            StringBuilder sFileName,
            int nSize);

        [DllImport("user32.dll", EntryPoint = "CallWindowProc", CharSet = CharSet.Unicode)]
        public static extern IntPtr CallWindowProc(
            IntPtr lpPrevWndFunc,
            IntPtr hWnd,
            uint Msg,
            IntPtr WParam,
            IntPtr LParam);

        [DllImport("user32.dll", EntryPoint = "RegisterHotKey")]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", EntryPoint = "UnregisterHotKey")]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        public static void SetWindowSize(IntPtr hwnd, int width, int height)
        {
            // Win32 interop
            // Get DPI.
            float dpi = User32.GetDpiForWindow(hwnd);
            // 96 DPI is the 100% baseline; at 144 DPI the factor is 1.5, so 830 x 899 becomes 1245
            // x 1348 because the casts truncate.
            float scalingFactor = dpi / 96;
            width = (int)(width * scalingFactor);
            height = (int)(height * scalingFactor);
            // SWP_NOMOVE makes the zero x and y ignored, so only the size changes, while HWND_TOP
            // also raises the window in the z-order.
            User32.SetWindowPos(
                hwnd,
                User32.SpecialWindowHandles.HWND_TOP,
                0,
                0,
                width,
                height,
                User32.SetWindowPosFlags.SWP_NOMOVE);
        }

        public static IntPtr GetWindowsHandle(Window myWindow)
        {
            // As queries the underlying WinRT object for IWindowNative; the BaseWindow constructor
            // calls this before any content exists.
            return myWindow.As<IWindowNative>().WindowHandle;
        }
    }
}

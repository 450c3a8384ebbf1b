/*
 * Base window that replaces its own native window procedure so that hot-key, close and the private
 * menu message become .NET events. It also wraps show, hide and hot-key registration on its
 * handle. The constructor gets the handle and installs the procedure, so both are ready before a
 * derived constructor runs.
 */
using Microsoft.UI.Xaml;

using PInvoke;

using System;
using System.Runtime.InteropServices;

using Windows.Foundation;

using static PInvoke.User32;

namespace Microsoft.WIC.Common
{
    public partial class BaseWindow :
        Window,
        Microsoft.WIC.DeskMan.Common.Interfaces.IBaseWindow
    {
        /// <summary>
        /// The private message by which the notification app reports a menu choice; wParam holds
        /// the item id.
        /// </summary>
        public const int WM_DESKMAN_MENU = (int)WindowMessage.WM_APP + 1;

        /// <summary>
        /// Previous window procedure; every message that WndProc does not handle is forwarded to
        /// it.
        /// </summary>
        private IntPtr m_originalWndProc;
        private IntPtr m_windowHandle;

        /// <summary>
        /// Kept in a field so the delegate whose function pointer Windows holds stays reachable and
        /// is not garbage collected.
        /// </summary>
        private WindowProc m_wndProc;

        public BaseWindow()
        {
            m_windowHandle = WindowNative.GetWindowsHandle(this);
            SetWindowProc();
        }

        public void SetWindowProc()
        {
            m_wndProc = new(WndProc);
            m_originalWndProc = SetWindowLongPtr(
                                    m_windowHandle,
                                    WindowLongIndexFlags.GWLP_WNDPROC,
                                    Marshal.GetFunctionPointerForDelegate(m_wndProc));
        }

        /// <summary>
        /// Raises Hotkey, Closing and Menu for their messages; a close only raises Closing, so the
        /// window stays. Every other message goes to the original procedure.
        /// </summary>
        private IntPtr WndProc(IntPtr hWnd, WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case WindowMessage.WM_HOTKEY:
                    // wParam carries the id given to RegisterHotKey; returning zero marks the
                    // message as handled.
                    Hotkey?.Invoke(this, (int)wParam);
                    return IntPtr.Zero;
                case WindowMessage.WM_CLOSE:
                    Closing?.Invoke(this, null);
                    return IntPtr.Zero;
                case (WindowMessage)WM_DESKMAN_MENU:
                    Menu?.Invoke(this, (int)wParam);
                    return IntPtr.Zero;
                default:
                    return WindowNative.CallWindowProc(m_originalWndProc, hWnd, (uint)msg, wParam, lParam);
            }
        }

        public void HideWindow()
        {
            User32.ShowWindow(m_windowHandle, WindowShowStyle.SW_HIDE);
        }

        public void ShowWindow()
        {
            // SW_SHOWNORMAL activates the window and restores it from a minimized or maximized
            // state.
            User32.ShowWindow(m_windowHandle, WindowShowStyle.SW_SHOWNORMAL);
        }

        public bool RegisterHotKey(int hotKeyId, uint fsModifiers, uint vk)
        {
            // The hot key is bound to this handle, so its WM_HOTKEY reaches WndProc and raises
            // Hotkey; the same id is needed to unregister it.
            return WindowNative.RegisterHotKey(Hwnd, hotKeyId, fsModifiers, vk);
        }

        public bool UnregisterHotKey(int hotKeyId)
        {
            return WindowNative.UnregisterHotKey(Hwnd, hotKeyId);
        }

        public IntPtr Hwnd { get => m_windowHandle; }

        public event TypedEventHandler<object, object> Closing;

        /// <summary>
        /// The int argument is the hot-key id; for Menu it is the menu item id, where MainWindow
        /// treats 4 as exit and 0 to 2 as pages.
        /// </summary>
        public event TypedEventHandler<object, int> Hotkey;

        public event TypedEventHandler<object, int> Menu;
    }
}

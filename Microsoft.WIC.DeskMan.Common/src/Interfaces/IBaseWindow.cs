using System;
using Windows.Foundation;

namespace Microsoft.WIC.DeskMan.Common.Interfaces
{
    /// <summary>
    /// The main window as the libraries see it: its handle, its hotkeys and the event that reports
    /// a pressed hotkey by id.
    /// </summary>
    public interface IBaseWindow
    {
        IntPtr Hwnd { get; }

        event TypedEventHandler<object, int> Hotkey;

        bool RegisterHotKey(int hotKeyId, uint fsModifiers, uint vk);

        bool UnregisterHotKey(int hotKeyId);
    }
}

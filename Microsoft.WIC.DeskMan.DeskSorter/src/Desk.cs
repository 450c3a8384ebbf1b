using Microsoft.WIC.DeskMan.Common;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.DeskSorter.Extensions;
using Microsoft.WIC.DeskMan.DeskSorter.Schema;
using Microsoft.WIC.DeskMan.FolderService.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

[assembly: System.Runtime.Versioning.SupportedOSPlatform("windows6.1")]

namespace Microsoft.WIC.DeskMan.DeskSorter
{
    using Monitor = Microsoft.WIC.DeskMan.DeskSorter.Schema.Monitor;
    using Win32 = Microsoft.WIC.DeskMan.Common.Win32;

    // Not a singleton, in order to enable re-instantiate in other processes
    /// <summary>
    /// Get information about desktop status (icon position, desktop size)
    /// </summary>
    public partial class Desk
    {
        private static RegistryHelper _desktopKey = new RegistryHelper(RegistryHive.CurrentUser, @"Control Panel\Desktop", true);

        private static RegistryHelper _desktopMetricsKey = new RegistryHelper(RegistryHive.CurrentUser, @"Control Panel\Desktop\WindowsMetrics", true);

        private static RegistryHelper _shellBagsKey = new RegistryHelper(RegistryHive.CurrentUser, @"SOFTWARE\Microsoft\Windows\Shell\Bags\1\Desktop", true);

        private nint _desktopWnd = IntPtr.Zero;

        private nint _defviewWnd = IntPtr.Zero;

        private int _desktopProcessId;

        private const int DefaultIconSize = 32;

        private const int LVM_GETITEMCOUNT = 0x1004;

        private const int LVM_GETITEMRECT = 0x100E;

        private const int LVM_SETITEMPOSITION = 0x100F;

        private const int LVM_GETITEMPOSITION = 0x1010;

        private const int LVM_GETITEMSPACING = 0x1033;

        private const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;

        private const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;

        private const int LVM_GETITEMTEXTW = 0x1073;

        private const int LVM_MAPINDEXTOID = 0x10B4;

        private const int LVS_AUTOARRANGE = 0x0100;

        private const int LVS_EX_SNAPTOGRID = 0x00080000;

        private const int LVIR_ICON = 1;

        /// <summary>
        /// An item's text is read into the remote buffer behind its LVITEMW, up to the buffer's end.
        /// </summary>
        private const int ItemTextOffset = 256;

        private const int ItemTextMax = (4096 - ItemTextOffset) / sizeof(char) - 1;

        private readonly IItemClassifier _classifier;

        /// <summary>
        /// Create an instance of desktop sorter
        /// </summary>
        /// <param name="classifier">The classifier used to get file properties by file name</param>
        public Desk(IItemClassifier classifier)
        {
            this._classifier = classifier;

            this.ReloadDesktop();
        }

        /// <summary>
        /// Gets the  desktop window handle.
        /// </summary>
        /// <value>
        /// The desktop window handle.
        /// </value>
        /// <remarks>DesktopWnd is not guaranteed to be valid</remarks>
        public nint DesktopWnd
        {
            get
            {
                // Does not retry, so the handle returned can still be invalid.
                this.EnsureDeskIsValid(false);
                return this._desktopWnd;
            }
        }

        /// <summary>
        /// Gets the desktop window handle.
        /// </summary>
        /// <value>
        /// The desktop window handle.
        /// </value>
        public nint DesktopWndEnsured
        {
            get
            {
                this.EnsureDeskIsValid(true);
                return this._desktopWnd;
            }
        }

        /// <summary>
        /// Gets the desktop process id (explorer).
        /// </summary>
        /// <value>
        /// The desktop process id (explorer).
        /// </value>
        public int DesktopProcessId
        {
            get
            {
                this.EnsureDeskIsValid(false);
                return this._desktopProcessId;
            }
        }

        /// <summary>
        /// Check validity of the desktop window handle
        /// </summary>
        /// <param name="retry">Retry to find the desktop in case of lost</param>
        /// <returns>True if desktop window is valid</returns>
        public bool EnsureDeskIsValid(bool retry = true)
        {
            // A handle that is still valid skips the reload. Otherwise the loop keeps reloading,
            // sleeping 200 ms between tries, and with retry true it never gives up.
            if (PInvoke.User32.IsWindow(this._desktopWnd))
            {
                return true;
            }
            while (!this.ReloadDesktop())
            {
                if (!retry)
                {
                    return false;
                }
                Thread.Sleep(200);
            }
            return true;
        }

        /// <summary>
        /// Get handle of the desktop icon host window
        /// </summary>
        /// <returns>Tuple containing desktop icon host window, DefView window, SysListView32 (desktop icon list)</returns>
        public (nint desktop, nint defView, nint sysListView) GetDesktopHwnd()
        {
            var defViewParent = PInvoke.User32.GetShellWindow();
            var defView = PInvoke.User32.FindWindowEx(defViewParent, IntPtr.Zero, "SHELLDLL_DefView", null);
            var sysListView = PInvoke.User32.FindWindowEx(defView, IntPtr.Zero, "SysListView32", "FolderView");
            // When the shell window has no DefView child, every top-level window is searched. The
            // last window that has one wins, with its DefView.
            if (defView == IntPtr.Zero)
            {
                PInvoke.User32.EnumWindows(
                    (hWnd, lParam) =>
                    {
                        var p = PInvoke.User32.FindWindowEx(hWnd, IntPtr.Zero, "SHELLDLL_DefView", null);
                        if (p != IntPtr.Zero)
                        {
                            // This search matches any SysListView32 child, while the direct lookup
                            // above also requires the caption "FolderView".
                            sysListView = PInvoke.User32.FindWindowEx(p, IntPtr.Zero, "SysListView32", null);
                            defView = p;
                            defViewParent = hWnd;
                        }
                        return true;
                    },
                    IntPtr.Zero
                );
            }
            return (defViewParent, defView, sysListView);
        }

        /// <summary>
        /// Find the desktop list view again, with its DefView and the process that hosts it
        /// </summary>
        /// <returns>True if the desktop list view is a window</returns>
        public bool ReloadDesktop()
        {
            (_, this._defviewWnd, this._desktopWnd) = this.GetDesktopHwnd();
            this._desktopProcessId = this.GetDesktopProcessId();
            return PInvoke.User32.IsWindow(this._desktopWnd);
        }

        /// <summary>
        /// Get the process id of the desktop host window
        /// </summary>
        /// <returns>desktop icon host window process ID</returns>
        public int GetDesktopProcessId()
        {
            var pid = 0;
            _ = PInvoke.User32.GetWindowThreadProcessId(this._desktopWnd, out pid);
            return pid;
        }

        /// <summary>
        /// Toggle desktop icons visibility.
        /// </summary>
        /// <returns>A bool value indicate whether hides the icons</returns>
        public bool ToggleDesktopIcons()
        {
            // Makes sure _defviewWnd has been loaded before the command is sent.
            _ = this.EnsureDeskIsValid();  // Requires
            // Toggle Icons ()
            var wParam = (IntPtr)0x7402;

            // Returns true when SendMessage returns zero.
            return PInvoke.User32.SendMessage(this._defviewWnd, PInvoke.User32.WindowMessage.WM_COMMAND, wParam, IntPtr.Zero) == IntPtr.Zero;
        }

        /// <summary>
        /// Get the work area (virtual work area) as a rectangle.
        /// </summary>
        /// <returns>Rectangle of work area.</returns>
        /// <remarks>Virtual work area if multi-screen</remarks>
        public unsafe Microsoft.WIC.DeskMan.Common.Schema.Rectangle<int> GetPrimaryWorkArea()
        {
            var workArea = new Win32.RECT();
            _ = PInvoke.User32.SystemParametersInfo(
                PInvoke.User32.SystemParametersInfoAction.SPI_GETWORKAREA,
                0,
                &workArea,
                PInvoke.User32.SystemParametersInfoFlags.None
            );
            return new Microsoft.WIC.DeskMan.Common.Schema.Rectangle<int>(workArea.left, workArea.top, workArea.right, workArea.bottom);
        }

        /// <summary>
        /// Get the primary screen size as a Rectangle
        /// </summary>
        /// <returns>The primary screen size</returns>
        public Microsoft.WIC.DeskMan.Common.Schema.Rectangle<int> GetPrimaryScreenSize()
        {
            var w = PInvoke.User32.GetSystemMetrics(PInvoke.User32.SystemMetric.SM_CXSCREEN);
            var h = PInvoke.User32.GetSystemMetrics(PInvoke.User32.SystemMetric.SM_CYSCREEN);
            return new Microsoft.WIC.DeskMan.Common.Schema.Rectangle<int>(0, 0, w, h);
        }

        /// <summary>
        /// Get the primary (mostleft and mosttop) display coordinate 
        /// </summary>
        /// <returns>The Position of primary display</returns>
        /// <remarks>Use GetMonitors</remarks>
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetPrimaryScreenOffset()
        {
            var monitors = this.GetMonitors();

            return GetPrimaryScreenOffset(monitors);
        }

        /// <summary>
        /// Get the primary (mostleft and mosttop) display coordinate 
        /// </summary>
        /// <param name="monitors">existing Monitors</param>
        /// <returns>The Position of primary display</returns>
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetPrimaryScreenOffset(List<Monitor> monitors)
        {
            // Takes the smallest left and top across all monitors and negates them. For monitors
            // at x -1920 and 0, the offset X is 1920. An empty list makes Min throw.
            var x = monitors.Min(m => m.Display.TopLeft.X);
            var y = monitors.Min(m => m.Display.TopLeft.Y);
            return new Microsoft.WIC.DeskMan.Common.Schema.Position<int>(-x, -y);
        }

        /// <summary>
        /// [Obsolete] Get the primary (mostleft and mosttop) display coordinate with physical padding 
        /// </summary>
        /// <param name="isVirtualDisplaySize">Whether to return the same result as DisplayOffset</param>
        /// <returns>The Position of primary display</returns>
        [Obsolete("Not required after SetProcessDPIAware", true)]
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetPrimaryScreenPhysicalOffset(bool isVirtualDisplaySize = false)
        {
            var monitors = this.GetMonitors();

            return GetPrimaryScreenPhysicalOffset(monitors, isVirtualDisplaySize);
        }

        /// <summary>
        /// [Obsolete] Get the primary (mostleft and mosttop) display coordinate with physical padding 
        /// </summary>
        /// <param name="monitors">existing monitors</param>
        /// <param name="isVirtualDisplaySize">Whether to return the same result as DisplayOffset</param>
        /// <returns>The Position of primary display</returns>
        [Obsolete("Not required after SetProcessDPIAware", true)]
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetPrimaryScreenPhysicalOffset(List<Monitor> monitors, bool isVirtualDisplaySize)
        {
            if (!isVirtualDisplaySize)
            {
                return GetPrimaryScreenOffset(monitors);
            }
            return monitors.GetPrimaryScreenPhysicalOffset(isVirtualDisplaySize);
        }


        /// <summary>
        /// Get desktop icons size
        /// </summary>
        /// <returns>A Int value represents pixels of icon width (and height)</returns>
        public int GetDeskIconSize()
        {
            // A missing or non-numeric registry value falls back to 32 pixels.
            if (!int.TryParse(_desktopMetricsKey?.Get<string>("Shell Icon Size"), out var size))
            {
                return DefaultIconSize;
            }
            return size;
        }

        /// <summary>
        /// Get icon spacing (grid size)
        /// </summary>
        /// <param name="isSmallIcon">whether to return the small icon Grid</param>
        /// <returns>(Large Icon Grid or Small Icon Grid)</returns>
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetIconSpacing(bool isSmallIcon = false)
        {
            // wParam 1 asks for the small-icon spacing and 0 for the large-icon spacing. The
            // result packs width and height into one value.
            return Desk.MakePosition((int)PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_GETITEMSPACING, isSmallIcon ? (IntPtr)1 : IntPtr.Zero, IntPtr.Zero));
        }

        /// <summary>
        /// Get the desk items.
        /// </summary>
        /// <param name="flags">flags indicate which member of DeskItem is needed to fetch</param>
        /// <returns>List of desktop DekItem</returns>
        public List<DeskItem> GetDeskItems(GetDeskItemsFlags flags = GetDeskItemsFlags.Name)
        {
            return this.GetDeskItems(flags, (x) => x.ToList());
        }

        /// <summary>
        /// Find a desk item by name from shell icon list
        /// </summary>
        /// <param name="name">target item's name</param>
        /// <param name="flags">flags indicate which member of DeskItem is needed to fetch</param>
        /// <returns>The desk item</returns>
        public DeskItem FindItemByName(string name, GetDeskItemsFlags flags = GetDeskItemsFlags.Name)
        {
            // Name is forced on because the match below compares names. Without it every item
            // would carry an empty name.
            flags |= GetDeskItemsFlags.Name;
            // Returns the first match in descending index order, or null when nothing matches.
            return this.GetDeskItems(flags, x => x.FirstOrDefault(a => a.Name == name));
        }

        /// <summary>
        /// Find a desk item by name
        /// </summary>
        /// <param name="items">DeskItems object</param>
        /// <param name="name">name</param>
        /// <returns>returns a DeskItem object</returns>
        public DeskItem FindItemByName(List<DeskItem> items, string name)
        {
            return items.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Get the desk items.
        /// </summary>
        /// <param name="flags">flags indicate which member of DeskItem is needed to fetch</param>
        /// <param name="callback">To apply LINQ-like function on returned IEnumerable</param>
        /// <returns>Result of LINQ-like function</returns>
        public T GetDeskItems<T>(GetDeskItemsFlags flags, Func<IEnumerable<DeskItem>, T> callback)
        {
            var count = this.GetDeskItemCount();
            if (count == 0)
            {
                // With no icons, the callback still runs on an empty sequence, and no remote
                // memory is allocated.
                return callback.Invoke(Enumerable.Empty<DeskItem>());
            }
            (var process, var remoteBuffer) = AllocInProcess(this.DesktopProcessId, 4096);

            try
            {
                // Retrieve reversed list for User32.LVM_SETITEMPOSITION
                var enumerable = Enumerable.Range(0, count).Reverse().Select(x => this.GetDeskItemByIndex(process, remoteBuffer, x, flags));
                // The callback must finish enumerating before this returns, because the finally
                // block frees the remote buffer and closes the process handle. A deferred query
                // returned from the callback would read through a freed buffer.
                return callback.Invoke(enumerable);
            }
            finally
            {
                _ = Win32.VirtualFreeEx(process, remoteBuffer, 0, Win32.FreeType.Release);
                _ = Win32.CloseHandle(process);
            }
        }

        /// <summary>
        /// Read icon entry at index that contains shell namespace name and position
        /// </summary>
        /// <param name="process">Explorer process</param>
        /// <param name="remoteBuffer">a buffer allocate in explorer process</param>
        /// <param name="index">zero-based index of item</param>
        /// <param name="flags">flags indicate which member of DeskItem is needed to fetch</param>
        /// <returns>Struct containing name and position</returns>
        /// <remarks>Icons are counted from 0 to (count-1), the read order is from 0 to (count-1), 
        /// while masking deskicon by LVM_SETITEMPOSITION must be executed from (count-1) to 0 (not sure)</remarks>
        private DeskItem GetDeskItemByIndex(nint process, nint remoteBuffer, int index, GetDeskItemsFlags flags)
        {
            // Fields whose flag is not set keep placeholders: an empty name, a default position
            // and rect, and id -1. Callers must not treat these as real values.
            var name = flags.HasFlag(GetDeskItemsFlags.Name) ? this.GetItemNameByIndex(process, remoteBuffer, index) : string.Empty;
            var position = flags.HasFlag(GetDeskItemsFlags.Position) ? this.GetPositionByIndex(process, remoteBuffer, index) : default(Position<int>);
            var id = flags.HasFlag(GetDeskItemsFlags.Id) ? this.GetItemIdByIndex(index) : -1;
            var rect = flags.HasFlag(GetDeskItemsFlags.Rect) ? this.GetIconRectByIndex(process, remoteBuffer, index) : default(Rectangle<int>);
            // The classifier is always called, even when Name was not requested, and in that case
            // it receives an empty string.
            var properties = this._classifier.GetProperties(name);
            return new DeskItem(name, id, index, in position, in rect, properties);
        }

        /// <summary>
        /// Read icon entry at index that contains shell namespace name
        /// </summary>
        /// <param name="process">Explorer process</param>
        /// <param name="remoteBuffer">a buffer allocate in explorer process</param>
        /// <param name="index">zero-based index of item</param>
        /// <returns>Struct containing name</returns>
        private string GetItemNameByIndex(nint process, nint remoteBuffer, int index)
        {
            // Branches on the OS bitness, not on this process's bitness, because the remote item
            // layout has to match the Explorer process.
            return Environment.Is64BitOperatingSystem
                ? GetItemNameByIndex64(process, remoteBuffer, index)
                : GetItemNameByIndex32(process, remoteBuffer, index);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LVITEMW64
        {
            public uint mask;
            public int iItem;
            public int iSubItem;
            public uint state;
            public uint stateMask;
            public long pszText;
            public int cchTextMax;
            public int iImage;
            public long lParam;
            public int iIndent;
            public int iGroupId;
            public uint cColumns;
            public long puColumns;
            public long piColFmt;
            public int iGroup;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LVITEMW32
        {
            public uint mask;
            public int iItem;
            public int iSubItem;
            public uint state;
            public uint stateMask;
            public int pszText;
            public int cchTextMax;
            public int iImage;
            public int lParam;
            public int iIndent;
            public int iGroupId;
            public uint cColumns;
            public int puColumns;
            public int piColFmt;
            public int iGroup;
        }

        private unsafe string GetItemNameByIndex64(nint process, nint remoteBuffer, int index)
        {
            var item = new LVITEMW64 { pszText = remoteBuffer + ItemTextOffset, cchTextMax = ItemTextMax };
            return this.GetItemText(process, remoteBuffer, index, &item, sizeof(LVITEMW64));
        }

        private unsafe string GetItemNameByIndex32(nint process, nint remoteBuffer, int index)
        {
            var item = new LVITEMW32 { pszText = (int)(remoteBuffer + ItemTextOffset), cchTextMax = ItemTextMax };
            return this.GetItemText(process, remoteBuffer, index, &item, sizeof(LVITEMW32));
        }

        /// <summary>
        /// Writes the LVITEMW to the start of the remote buffer; LVM_GETITEMTEXTW then writes the
        /// text where its pszText points, further into the same buffer, and the text is read back.
        /// </summary>
        private unsafe string GetItemText(nint process, nint remoteBuffer, int index, void* item, int itemSize)
        {
            nuint n = 0;
            _ = Win32.WriteProcessMemory(process, remoteBuffer, new IntPtr(item), itemSize, ref n);
            _ = PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_GETITEMTEXTW, (IntPtr)index, remoteBuffer);

            // One more character than the list view may write, so the text is always terminated.
            var text = stackalloc byte[(ItemTextMax + 1) * sizeof(char)];
            _ = Win32.ReadProcessMemory(process, remoteBuffer + ItemTextOffset, new IntPtr(text), ItemTextMax * sizeof(char), ref n);
            text[ItemTextMax * sizeof(char)] = 0;
            text[ItemTextMax * sizeof(char) + 1] = 0;
            return Encoding.Unicode.GetString(text, WStringEndIndex(text));
        }

        /// <summary>
        /// Map the index of an icon to its unique id
        /// </summary>
        /// <param name="index">zero-based index of item</param>
        /// <returns>The id of the item</returns>
        public int GetItemIdByIndex(int index)
        {
            return (int)PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_MAPINDEXTOID, (IntPtr)index, IntPtr.Zero);
        }

        /// <summary>
        /// Get the desk icon's position
        /// </summary>
        /// <param name="index">the index of icon</param>
        /// <returns>icon x,y coordinate</returns>
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetPositionByIndex(int index)
        {
            (var process, var remoteBuffer) = this.AllocInProcess(this.DesktopProcessId, 4096);
            var position = this.GetPositionByIndex(process, remoteBuffer, index);
            _ = Win32.VirtualFreeEx(process, remoteBuffer, 0, Win32.FreeType.Release);
            _ = Win32.CloseHandle(process);
            return position;
        }

        /// <summary>
        /// Read icon entry at index that contains position
        /// </summary>
        /// <param name="process">Explorer process</param>
        /// <param name="remoteBuffer">a buffer allocate in explorer process</param>
        /// <param name="index">zero-based index of item</param>
        /// <returns>Struct containing position</returns>
        public unsafe Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetPositionByIndex(nint process, nint remoteBuffer, int index)
        {
            var pPoint = new Win32.POINT();
            this.GetPositionByIndex(process, remoteBuffer, index, &pPoint);
            return new Microsoft.WIC.DeskMan.Common.Schema.Position<int>(pPoint.x, pPoint.y);
        }

        /// <summary>
        /// Read icon entry at index that contains position
        /// </summary>
        /// <param name="process">Explorer process</param>
        /// <param name="remoteBuffer">a buffer allocate in explorer process</param>
        /// <param name="index">zero-based index of item</param>
        /// <param name="vPoint">Point Pointer to write data to</param>
        private unsafe void GetPositionByIndex(nint process, nint remoteBuffer, int index, Win32.POINT* vPoint)
        {
            nuint n = 0;
            // LVM_GETITEMPOSITION writes into the buffer inside Explorer, because the list view
            // can only write to its own address space. The POINT is then copied back with
            // ReadProcessMemory.
            _ = PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_GETITEMPOSITION, (IntPtr)index, remoteBuffer);
            _ = Win32.ReadProcessMemory(process, remoteBuffer, new IntPtr(vPoint), Marshal.SizeOf(typeof(Win32.POINT)), ref n);
        }

        /// <summary>
        /// Move the desk icon
        /// </summary>
        /// <param name="position">the new x,y coordinate</param>
        /// <param name="index">the index of icon</param>
        /// <returns>whether the list view moved it</returns>
        public bool SetPositionByIndex(Microsoft.WIC.DeskMan.Common.Schema.Position<int> position, int index)
        {
            return PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_SETITEMPOSITION, (IntPtr)index, MakeLParam(position.X, position.Y)) != IntPtr.Zero;
        }

        /// <summary>
        /// Read icon entry at index that contains its bounds
        /// </summary>
        /// <param name="process">Explorer process</param>
        /// <param name="remoteBuffer">a buffer allocate in explorer process</param>
        /// <param name="index">zero-based index of item</param>
        /// <returns>Struct containing bounds</returns>
        public unsafe Microsoft.WIC.DeskMan.Common.Schema.Rectangle<int> GetIconRectByIndex(nint process, nint remoteBuffer, int index)
        {
            var pRect = new Win32.RECT();
            this.GetIconRectByIndex(process, remoteBuffer, index, &pRect);
            return new Microsoft.WIC.DeskMan.Common.Schema.Rectangle<int>(pRect.left, pRect.top, pRect.right, pRect.bottom);
        }

        /// <summary>
        /// Read icon entry at index that contains its bounds
        /// </summary>
        /// <param name="process">Explorer process</param>
        /// <param name="remoteBuffer">a buffer allocate in explorer process</param>
        /// <param name="index">zero-based index of item</param>
        /// <param name="vRect">Rect Pointer to write data to</param>
        private unsafe void GetIconRectByIndex(nint process, nint remoteBuffer, int index, Win32.RECT* vRect)
        {
            nuint n = 0;
            // LVM_GETITEMRECT reads which rectangle to return from the left member.
            vRect->left = LVIR_ICON;
            _ = Win32.WriteProcessMemory(process, remoteBuffer, new IntPtr(vRect), sizeof(Win32.RECT), ref n);
            _ = PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_GETITEMRECT, (IntPtr)index, remoteBuffer);
            _ = Win32.ReadProcessMemory(process, remoteBuffer, new IntPtr(vRect), sizeof(Win32.RECT), ref n);
        }

        /// <summary>
        /// Find the end of string in bytes, end with null terminated flag 
        /// </summary>
        /// <param name="bytes">byte array containing null-terminated wide string</param>
        /// <returns>the end index of string</returns>
        private static unsafe int WStringEndIndex(byte* bytes)
        {
            var i = 0;
            // Scans two bytes at a time for a UTF-16 null terminator. It never stops on a bounds
            // check, so the buffer must hold a terminated string or the read runs past its end.
            // The result is a byte count, not a character count: "ab" gives 4.
            while (!(bytes[i] == 0 && bytes[i + 1] == 0))
            {
                i += sizeof(ushort);
            }
            return i;
        }

        private static IntPtr MakeLParam(int wLow, int wHigh)
        {
            // Keeps only the low 16 bits of wLow, and puts wHigh, cast to short, into bits 16 to
            // 31. For example, wLow 100 and wHigh 50 give 0x00320064.
            return (IntPtr)((short)wHigh << 16 | wLow & 0xFFFF);
        }

        private static Microsoft.WIC.DeskMan.Common.Schema.Position<int> MakePosition(int lowhigh)
        {
            // The low word is the width and the arithmetic high word is the height. For example,
            // 0x004B0050 gives (80, 75).
            return new Microsoft.WIC.DeskMan.Common.Schema.Position<int>(lowhigh & 0xFFFF, lowhigh >> 16);
        }

        /// <summary>
        /// Get the item count of the desktop items
        /// </summary>
        /// <returns>the item count of the desktop items</returns>
        public int GetDeskItemCount()
        {
            return (int)PInvoke.User32.SendMessage(this.DesktopWnd, (PInvoke.User32.WindowMessage)LVM_GETITEMCOUNT, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Set desktop wallpaper and wallpaper settings
        /// </summary>
        /// <param name="path">path of wallpaper image</param>
        /// <returns>whether the wallpaper is set successfully</returns>
        /// <remarks>BSTR and Unicode are required by SystemParametersInfo (SPI_SETDESKWALLPAPER), though MSDN won't mention that</remarks>
        public bool SetWallpaper(string path, WallpaperStyle style)
        {
            // An empty path is allowed and clears the wallpaper. A path that does not exist
            // returns false before any setting is changed.
            if (!string.IsNullOrEmpty(path) && !File.Exists(path))
            {
                return false;
            }

            var wallpaperPath = string.IsNullOrEmpty(path) ? string.Empty : path;
            // The style is written to the registry before SPI_SETDESKWALLPAPER, so the broadcast
            // change uses the new style.
            this.SetWallpaperSettings(style);
            var sb = Marshal.StringToBSTR(wallpaperPath);
            var result = PInvoke.User32.SystemParametersInfo(
               PInvoke.User32.SystemParametersInfoAction.SPI_SETDESKWALLPAPER,
               0,
               sb,
               PInvoke.User32.SystemParametersInfoFlags.SPIF_UPDATEINIFILE | PInvoke.User32.SystemParametersInfoFlags.SPIF_SENDCHANGE
               );
            // Frees the BSTR after the call.
            Marshal.FreeBSTR(sb);
            // Returns what SystemParametersInfo reports.
            return result;
        }

        /// <summary>
        /// Query the current wallpaper style setting
        /// </summary>
        /// <returns>WallpaperStyle enum </returns>
        public WallpaperStyle GetWallpaperSettings()
        {
            var style = _desktopKey?.Get<string>("WallpaperStyle");
            var tile = _desktopKey?.Get<string>("TileWallpaper");
            // Only these registry pairs are recognised: 1/1 is Tile, 0/0 is Center and 0/2 is
            // Stretch. Any other combination yields 0.
            if (tile == "1" && style == "1")
            {
                return WallpaperStyle.Tile;
            }

            if (tile == "0")
            {
                if (style == "0")
                {
                    return WallpaperStyle.Center;
                }
                else if (style == "2")
                {
                    return WallpaperStyle.Stretch;
                }
            }
            return 0;
        }

        /// <summary>
        /// Set desktop wallpaper style
        /// </summary>
        /// <param name="wallpaperStyle">WallpaperStyle</param>
        public void SetWallpaperSettings(WallpaperStyle wallpaperStyle)
        {
            if (_desktopKey is null)
            {
                return;
            }

            // Center and any unlisted style both write "0"/"0".
            var style = "0";
            var tile = "0";
            switch (wallpaperStyle)
            {
                case WallpaperStyle.Center:
                    break;
                case WallpaperStyle.Tile:
                    tile = "1";
                    style = "1";
                    break;
                case WallpaperStyle.Stretch:
                    tile = "0";
                    style = "2";
                    break;
            }

            _desktopKey.Set("TileWallpaper", tile);
            _desktopKey.Set("WallpaperStyle", style);
        }

        /// <summary>
        /// Set auto-arrange parameter.
        /// </summary>
        /// <param name="setToOn">true to set on, false to set off</param>
        /// <returns>the previous setting</returns>
        public bool SetAutoArrange(bool setToOn)
        {
            var wndLong = PInvoke.User32.GetWindowLong(this._desktopWnd, PInvoke.User32.WindowLongIndexFlags.GWL_STYLE);
            var isCurrentSetOn = (wndLong & LVS_AUTOARRANGE) != 0;
            // Writes the style only when the requested state differs from the current one. The
            // previous state is returned either way.
            if (isCurrentSetOn ^ setToOn)
            {
                var newWndLong = setToOn
                    ? wndLong | LVS_AUTOARRANGE
                    : wndLong & ~LVS_AUTOARRANGE;

                _ = PInvoke.User32.SetWindowLong(this._desktopWnd, PInvoke.User32.WindowLongIndexFlags.GWL_STYLE, (PInvoke.User32.SetWindowLongFlags)newWndLong);
            }
            return isCurrentSetOn;
        }

        /// <summary>
        /// Set snap-to-grid parameter.
        /// </summary>
        /// <param name="setToOn">true to set on, false to set off</param>
        /// <returns>the previous setting</returns>
        public bool SetSnapToGrid(bool setToOn)
        {
            var exStyle = (int)PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_GETEXTENDEDLISTVIEWSTYLE, IntPtr.Zero, IntPtr.Zero);
            var isCurrentSetOn = (exStyle & LVS_EX_SNAPTOGRID) != 0;
            if (isCurrentSetOn ^ setToOn)
            {
                // wParam masks the extended styles to change and lParam gives their new values.
                _ = PInvoke.User32.SendMessage(this._desktopWnd, (PInvoke.User32.WindowMessage)LVM_SETEXTENDEDLISTVIEWSTYLE, (IntPtr)LVS_EX_SNAPTOGRID, setToOn ? (IntPtr)LVS_EX_SNAPTOGRID : IntPtr.Zero);
            }
            return isCurrentSetOn;
        }

        /// <summary>
        /// Get all display monitors
        /// </summary>
        /// <returns>list of Monitor</returns>
        public unsafe List<Monitor> GetMonitors()
        {
            var monitors = new List<Monitor>();

            if (
                !PInvoke.User32.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (hMonitor, hdcMonitor, lprcMonitor, dwData) =>
                {
                    // cbSize must be set before GetMonitorInfo so that it fills the extended
                    // structure.
                    var info = new PInvoke.User32.MONITORINFOEX { cbSize = sizeof(PInvoke.User32.MONITORINFOEX) };
                    if (!PInvoke.User32.GetMonitorInfo(hMonitor, &info))
                    {
                        // Returning false stops enumeration. EnumDisplayMonitors then fails, and
                        // the method returns null instead of a partial list.
                        return false;
                    }

                    uint scale = 0;
                    // If the scale query fails, scale stays 0.
                    Win32.GetScaleFactorForMonitor(hMonitor, ref scale);

                    monitors.Add(new Monitor(
                        new Rectangle<int>(info.Monitor.left, info.Monitor.top, info.Monitor.right, info.Monitor.bottom),
                        new Rectangle<int>(info.WorkArea.left, info.WorkArea.top, info.WorkArea.right, info.WorkArea.bottom),
                        ((int)info.Flags & 1) != 0,
                        scale
                    ));

                    return true;
                },
                IntPtr.Zero))
            {
                // Callers must handle null. It reaches GetPrimaryScreenOffset, whose Min would
                // throw on it.
                return null;
            }
            return monitors;
        }

        /// <summary>
        /// Get the user screen size, including all the display monitors
        /// </summary>
        /// <returns>virtual screen size</returns>
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetVirtualScreenSize()
        {
            return new Microsoft.WIC.DeskMan.Common.Schema.Position<int>(
                PInvoke.User32.GetSystemMetrics(PInvoke.User32.SystemMetric.SM_CXVIRTUALSCREEN),
                PInvoke.User32.GetSystemMetrics(PInvoke.User32.SystemMetric.SM_CYVIRTUALSCREEN)
            );
        }

        /// <summary>
        /// Get the left-top corner of user screen, including all the display monitors
        /// </summary>
        /// <returns>portential negative screen left-top</returns>
        public Microsoft.WIC.DeskMan.Common.Schema.Position<int> GetVirtualScreenTopLeft()
        {
            return new Microsoft.WIC.DeskMan.Common.Schema.Position<int>(
                PInvoke.User32.GetSystemMetrics(PInvoke.User32.SystemMetric.SM_XVIRTUALSCREEN),
                PInvoke.User32.GetSystemMetrics(PInvoke.User32.SystemMetric.SM_YVIRTUALSCREEN)
            );
        }

        /// <summary>
        /// A Helper method to open and allocate desktop icon host process
        /// </summary>
        /// <param name="processId">the desktop icon host/explorer process id</param>
        /// <param name="allocSize">bytes to allocate in host process explorer process</param>
        /// <returns>tuple of allocated process, allocated address</returns>
        private (nint process, nint address) AllocInProcess(int processId, uint allocSize)
        {
            // Opens the process with this.DesktopProcessId, not the processId argument.
            var process = Win32.OpenProcess(
                                Win32.ProcessAccess.PROCESS_VM_OPERATION | Win32.ProcessAccess.PROCESS_VM_WRITE | Win32.ProcessAccess.PROCESS_VM_READ,
                                false,
                                this.DesktopProcessId
                            );
            var allocType = Win32.AllocationType.Commit | Win32.AllocationType.Reserve;
            // Callers must release the buffer with VirtualFreeEx (size 0 with Release) and then
            // close the handle. GetPositionByIndex does this without a try/finally, so an
            // exception would leak both.
            var remoteBuffer = Win32.VirtualAllocEx(process, IntPtr.Zero, allocSize, allocType, Win32.MemoryProtection.READWRITE);
            return (process, remoteBuffer);
        }

        public void SetDeskFFlags(bool enableAutoArrange, bool enableSnapToGrid)
        {
            var fFlags = _shellBagsKey.Get("FFlags", 0);
            if (enableAutoArrange)
            {
                // Bit 0 of FFlags is auto-arrange.
                fFlags |= 1;
            }
            else
            {
                fFlags &= ~1;
            }

            if (enableSnapToGrid)
            {
                // Bit 2, 0b100, is snap-to-grid.
                fFlags |= 0b100;
            }
            else
            {
                fFlags &= ~0b100;
            }

            _shellBagsKey.Set("FFlags", fFlags);
        }
    }
}

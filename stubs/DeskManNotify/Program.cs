// Stand-in for DeskMan's notification (tray) app, a separate program that is not in this
// repository. Where the tray menu would report a choice, this posts it once from the command line:
// it finds the DeskMan window by its title and sends it the menu message with the given item id.
using System;
using PInvoke;

namespace DeskManNotify
{
    public static class Program
    {
        /// <summary>
        /// BaseWindow.WM_DESKMAN_MENU: WM_APP + 1, with the menu item id in wParam.
        /// </summary>
        private const int WM_DESKMAN_MENU = (int)User32.WindowMessage.WM_APP + 1;

        private const string WindowTitle = "桌面管理-设置中心";

        public static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out var id))
            {
                Console.Error.WriteLine("usage: DeskManNotify <id>   0 shortcuts, 1 desktops, 2 desk sorting, 4 exit, others show the window");
                return 2;
            }

            var window = User32.FindWindow(null, WindowTitle);
            if (window == IntPtr.Zero)
            {
                Console.Error.WriteLine("DeskMan is not running");
                return 1;
            }

            return User32.PostMessage(window, (User32.WindowMessage)WM_DESKMAN_MENU, (IntPtr)id, IntPtr.Zero) ? 0 : 1;
        }
    }
}

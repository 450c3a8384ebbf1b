using Microsoft.UI.Xaml;

using PInvoke;

using System;
using System.Diagnostics;

namespace Microsoft.WIC.Common
{
    /// <summary>
    /// Runs the check in its constructor, before the constructor body of any derived application.
    /// </summary>
    public class SingleInstanceApplication : Application
    {
        /// <summary>
        /// Set when another instance runs: Exit does not stop the derived start-up, which checks this.
        /// </summary>
        protected bool IsExiting { get; private set; }

        public SingleInstanceApplication()
        {
            if (!CheckUniqueOrUnhide())
            {
                IsExiting = true;
                this.Exit();
            }
        }

        /// <summary>
        /// Compares this executable's full path case-insensitively with the main module path of
        /// each top-level window's process.
        /// </summary>
        protected bool CheckUniqueOrUnhide()
        {
            // Get a handle to the current process so that we can compare it when we get to it.
            Process current = Process.GetCurrentProcess();
            string fullPath = current.MainModule.FileName;

            var unique = true;
            User32.EnumWindows(
                   (IntPtr hWnd, IntPtr lParam) =>
                   {
                       IntPtr processHandle = IntPtr.Zero;
                       string sFileName = string.Empty;
                       int windowPid;

                       // Get the target window's process id
                       User32.GetWindowThreadProcessId(hWnd, out windowPid);

                       // MainModule throws for processes this one cannot open; the catch keeps one
                       // such window from ending the enumeration.
                       try
                       {
                           // Try to access the process from the pid
                           processHandle = WindowNative.GetProcessHandleFromHwnd(hWnd);
                           Process windowProcess = Process.GetProcessById(windowPid);

                           // Get the full path of the window's process
                           sFileName = windowProcess.MainModule.FileName;

                           // Compare process and continue enumeration if different
                           if (string.Compare(fullPath, sFileName, true) != 0)
                           {
                               return true;
                           }

                           // A window of another instance: ask it to show itself (menu id 3 only
                           // shows the window), and this instance exits.
                           if (windowPid != current.Id)
                           {
                               User32.PostMessage(hWnd, (User32.WindowMessage)BaseWindow.WM_DESKMAN_MENU, (IntPtr)3, IntPtr.Zero);
                               unique = false;
                           }
                       }
                       catch (Exception e)
                       {
                           // something went wrong but it shouldn't matter heres
                           Debug.WriteLine(String.Concat("EnumWindow Error: ", e.Message));
                       }
                       finally
                       {
                           if (processHandle != IntPtr.Zero)
                           {
                               _ = Microsoft.WIC.DeskMan.Common.Win32.CloseHandle(processHandle);
                           }
                       }

                       return true;
                   },
               IntPtr.Zero);
            return unique;
        }
    }
}

/*
 * Main window with a fixed-size frame and a custom title bar. Closing only hides it, and menu ids
 * posted to it either exit the app or show the window and navigate the root page. RootFrameContent
 * exposes the frame's content, so App can install either the navigation page or an exit page.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

using DeskMan.Navigation;
using DeskMan.Views;

using DeskMan.Views.Pages;
using Windows.Foundation;

using static PInvoke.User32;

using Microsoft.WIC.Common;
using Microsoft.WIC.DeskMan.Common.Extensions;
using PInvoke;
using Microsoft.WIC.DeskMan.Common;
using Microsoft.Extensions.Logging;

namespace DeskMan
{
    public sealed partial class MainWindow :
        BaseWindow
    {
        public MainWindow()
        {
            // turn off the fucking window resize function
            SetWindowSizeFixed();

            // get UI elements
            InitializeComponent();

            // set title bar
            SetCustomTitleBar();

            Closing += OnClosing;
            Menu += OnMenu;
        }

        public object RootFrameContent
        {
            get => rootFrame.Content;
            set => rootFrame.Content = value;
        }

        #region Exported Methods

        private void SetWindowSizeFixed()
        {
            var style = User32.GetWindowLong(
                            Hwnd,
                            WindowLongIndexFlags.GWL_STYLE);

            // Clearing WS_THICKFRAME removes the sizing border, so the window cannot be resized by
            // dragging its edges.
            style &= (~(int)WindowStyles.WS_THICKFRAME);

            User32.SetWindowLong(
                                Hwnd,
                                WindowLongIndexFlags.GWL_STYLE,
                                (SetWindowLongFlags)style);
        }

        void OnMenu(object sender, int args)
        {
            // Id 4 exits without showing the window; every other id, including 3 from a second
            // instance, shows it first.
            if (args == 4)
            {
                Application.Current.Exit();
                return;
            }

            ShowWindow();

            // When the content is not a NavigationRootPage, for example the ExitDialog after
            // failed initialization, the window is only shown.
            if (RootFrameContent == null || RootFrameContent as NavigationRootPage == null)
            {
                return;
            }

            var navi = RootFrameContent as NavigationRootPage;
            switch (args)
            {
                case 0:
                    navi.Navigate(typeof(CustomizeShortcutsPage));
                    break;
                case 1:
                    // With virtual desktops disabled, the window is shown on its current page.
                    if (CommonExtensions.IsVirtualDesktopEnabled())
                    {
                        navi.Navigate(typeof(MultiDesktopsPage));
                    }
                    break;
                case 2:
                    navi.Navigate(typeof(CustomizeWallpaperNavigation));
                    break;
                default:
                    break;
            }
        }

        private void OnClosing(object sender, object args)
        {
            // Hiding keeps the window and its state alive, so a later menu message can show it
            // again.
            HideWindow();
        }

        public void SetCustomTitleBar()
        {
            // Lets content draw into the title area, with customTitleBar taking over the drag
            // region.
            ExtendsContentIntoTitleBar = true;
            SetTitleBar(customTitleBar);
        }
        #endregion
    }
}

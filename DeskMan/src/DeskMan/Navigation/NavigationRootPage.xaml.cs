/*
 * Hosts a side menu beside a content frame and moves the frame between the app's pages. The
 * constructor builds the menu list, shows the wallpaper page first, and resolves the virtual
 * desktop view model only when virtual desktops are enabled. Menu clicks and the public Navigate
 * both navigate the frame with an entrance transition.
 */
using System;
using System.Linq;
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.VirtualDesktop.ViewModels;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using CommunityToolkit.Mvvm.DependencyInjection;
using DeskMan.Views.Pages;
using System.Collections.ObjectModel;

namespace DeskMan.Navigation
{
    internal class MenuItem
    {
        public string Name;
        public Type TargetPage;
    }

    public sealed partial class NavigationRootPage : Page
    {
        #region Filed
        private ObservableCollection<MenuItem> MenuItems;
        private readonly VirtualDesktopViewModel VirtualDesktopViewModel;
        #endregion

        #region Constrctor
        public NavigationRootPage()
        {
            // The generated markup code creates pageMenu and rootFrame, so it must run before the
            // menu setup and the first navigation.
            InitializeComponent();

            InitializePageMenu();

            NavigateToDefaultPage();

            if (CommonExtensions.IsVirtualDesktopEnabled())
            {
                // Stays null when virtual desktops are disabled.
                VirtualDesktopViewModel = Ioc.Default.GetRequiredService<VirtualDesktopViewModel>();
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The matching menu entry is highlighted, but navigation happens even when no entry
        /// matches, leaving the previous selection in place.
        /// </summary>
        public bool Navigate(Type pageType)
        {
            var item = MenuItems.FirstOrDefault(x => x.TargetPage == pageType);
            if (item != null)
            {
                pageMenu.SelectedItem = item;
            }

            return rootFrame.Navigate(pageType, null, new EntranceNavigationTransitionInfo());
        }
        #endregion

        #region Methods
        private void InitializePageMenu()
        {
            MenuItems = new ObservableCollection<MenuItem>();
            MenuItems.Add(new MenuItem { Name = "桌面整理", TargetPage = typeof(CustomizeWallpaperNavigation) });

            // The multi-desktop entry is added under the same check that sets the view model.
            if (CommonExtensions.IsVirtualDesktopEnabled())
            {
                MenuItems.Add(new MenuItem { Name = "多桌面切换", TargetPage = typeof(MultiDesktopsPage)});
            }

            MenuItems.Add(new MenuItem { Name = "自定义快捷键", TargetPage = typeof(CustomizeShortcutsPage) });

            pageMenu.ItemsSource = MenuItems;
        }

        private void PageMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            var item = (MenuItem)e.ClickedItem;
            // Matching is by label text, so renaming that entry stops the desktop refresh.
            if (item.Name == "多桌面切换")
            {
                VirtualDesktopViewModel.RefreshDesktops();
            }

            rootFrame.Navigate(item.TargetPage, null, new EntranceNavigationTransitionInfo());
        }

        private void NavigateToDefaultPage()
        {
            rootFrame.Navigate(typeof(CustomizeWallpaperNavigation));
        }

        private void OnRootFrameNavigated(object sender, NavigationEventArgs e)
        {
        }
        #endregion
    }
}

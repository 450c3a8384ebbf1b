using System;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.WIC.DeskMan.ViewModels.Interfaces;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using Microsoft.WIC.DeskMan.ViewModels.Services;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.CustomizeShortcuts;
using Microsoft.WIC.DeskMan.VirtualDesktop.Models;
using Microsoft.WIC.DeskMan.VirtualDesktop.Services;
using Microsoft.WIC.DeskMan.VirtualDesktop.ViewModels;

namespace DeskMan.Views.Pages
{
    /// <summary>
    /// Lists the virtual desktops; adds, removes and switches to them. Reached only where virtual
    /// desktops are enabled.
    /// </summary>
    public sealed partial class MultiDesktopsPage : Page, ISessionPage
    {
        private readonly VirtualDesktopService _service = Ioc.Default.GetRequiredService<VirtualDesktopService>();

        private readonly HotkeyManager _hotkeyManager = Ioc.Default.GetRequiredService<CustomizeShortcutsViewModel>().GetHotkeyManager();

        public MultiDesktopsPage()
        {
            InitializeComponent();
            Ioc.Default.GetRequiredService<TelemetryService>().RegisterPage(this);
        }

        public VirtualDesktopViewModel ViewModel { get; } = Ioc.Default.GetRequiredService<VirtualDesktopViewModel>();

        public string PageName { get; set; } = nameof(MultiDesktopsPage);

        public Guid Session { get; set; } = Guid.NewGuid();

        private void AddDesktop_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.TryAdd(_service.CreateDesktop());
        }

        private void RemoveDesktop_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RemoveDesktop((VirtualDesktopModel)((FrameworkElement)sender).DataContext);
        }

        /// <summary>
        /// Switches to the clicked desktop and marks it; the desktop left behind becomes the
        /// HotkeyManager's target, so hotkey 3 goes back to it.
        /// </summary>
        private void Desktops_ItemClick(object sender, ItemClickEventArgs e)
        {
            var previous = ViewModel.GetCurrentDesktop();
            var switched = _service.SwitchDesktop((VirtualDesktopModel)e.ClickedItem);
            ViewModel.TryAdd(switched);
            foreach (var desktop in ViewModel.Desktops)
            {
                desktop.IsTargeted = desktop.Id == switched.Id;
            }

            _hotkeyManager.SetTargetDesktop(previous);
            _hotkeyManager.SetCurrentDesktop(ViewModel.GetCurrentDesktop());
        }
    }
}

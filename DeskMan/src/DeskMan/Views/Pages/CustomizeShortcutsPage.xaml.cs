using System;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using Microsoft.WIC.DeskMan.ViewModels.Interfaces;
using Microsoft.WIC.DeskMan.ViewModels.Services;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.CustomizeShortcuts;

namespace DeskMan.Views.Pages
{
    /// <summary>
    /// Edits the hotkeys; a shortcut is stored and re-registered when its box loses focus.
    /// </summary>
    public sealed partial class CustomizeShortcutsPage : Page, ISessionPage
    {
        public CustomizeShortcutsPage()
        {
            InitializeComponent();
            Ioc.Default.GetRequiredService<TelemetryService>().RegisterPage(this);
        }

        public CustomizeShortcutsViewModel ViewModel { get; } = Ioc.Default.GetRequiredService<CustomizeShortcutsViewModel>();

        public string PageName { get; set; } = nameof(CustomizeShortcutsPage);

        public Guid Session { get; set; } = Guid.NewGuid();
    }
}

/*
 * Wraps each shortcut of the shared CustomizeShortcutsModel in a ShortcutViewModel that writes
 * edits back to that model. The list is built once in the constructor, so a later change to the
 * virtual desktop setting neither adds nor removes rows.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.CustomizeShortcuts
{
    public class CustomizeShortcutsViewModel
    {
        private readonly CustomizeShortcutsModel _model;

        private readonly List<ShortcutViewModel> _shortcutsList;

        public CustomizeShortcutsViewModel()
        {
            _model = Ioc.Default.GetService<Model>().CustomizeShortcutsModel;

            var query = _model.ShortcutsList.AsEnumerable();
            if(!CommonExtensions.IsVirtualDesktopEnabled())
            {
                // Shortcuts with these two exact titles are left out while virtual desktops are
                // disabled; the matching is by exact title text.
                query = query.Where(x => x.Title != "新建桌面" && x.Title != "切换桌面");
            }
            _shortcutsList = query.Select(item =>
                new ShortcutViewModel(item, _model)).ToList();
        }

        public List<ShortcutViewModel> ShortcutsList => _shortcutsList;

        public HotkeyManager GetHotkeyManager() => _model.GetHotkeyManager();
    }
}

/*
 * Exposes one ShortcutKey for editing and writes each change straight into that key, which is the
 * same object the parent CustomizeShortcutsModel holds in its list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.WIC.DeskMan.Common.Services;
using Microsoft.WIC.DeskMan.ViewModels.Models;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.CustomizeShortcuts
{
    public class ShortcutViewModel : ObservableObject
    {
        public ShortcutKey _model;
        public CustomizeShortcutsModel _parentModel;

        public ShortcutViewModel(ShortcutKey model, CustomizeShortcutsModel parentModel)
        {
            _model = model;
            _parentModel = parentModel;
        }

        public string Id => _model.Id;

        public string Shortcut
        {
            get => _model.Shortcut;
            // SetProperty compares the new value with the untrimmed stored one. Only when they
            // differ does it run the callback, which stores the trimmed text and calls OnUpdate on
            // the parent; for example, " Ctrl+K " is stored as "Ctrl+K".
            set => SetProperty(_model.Shortcut, value, _model, (m, v) => 
            {
                m.Shortcut = v.Trim();
                _parentModel.OnUpdate();
            });
        }

        public string Title => _model.Title;
    }
}

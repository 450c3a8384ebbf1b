/*
 * Keeps hotkey registrations in step with the shortcut preferences. The constructor registers ids
 * 2 and 3 straight from preferences and copies every preference entry into ShortcutsList. It then
 * calls OnUpdate(true), which registers every entry again. Later OnUpdate calls find entries whose
 * shortcut differs from preferences, write them back, re-register them, stamp the modified time
 * and raise Updated.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.WIC.DeskMan.Common.Services;

namespace Microsoft.WIC.DeskMan.ViewModels.Models
{
    /// <summary>
    /// Handles Customize Shortcuts settings.
    /// </summary>
    public class CustomizeShortcutsModel
    {
        private readonly CustomizeShortcutsPreferences _preferences;

        private readonly HotkeyManager _manager;

        public CustomizeShortcutsModel(CustomizeShortcutsPreferences preferences, HotkeyManager manager)
        {
            _preferences = preferences;
            _manager = manager;
            this.InitializeHotkeyManager();
            // The preference items are copied rather than shared, so OnUpdate can detect edits by
            // comparing the two lists.
            this.ShortcutsList = preferences.ShortcutsList.Select(item => new ShortcutKey
            {
                Id = item.Id,
                Shortcut = item.Shortcut,
                Title = item.Title,
            }).ToList();
            this.OnUpdate(true);
        }

        public List<ShortcutKey> ShortcutsList
        {
            get;
            init;
        }

        public void OnUpdate(bool load = false)
        {
            // Check if anything has changed since last load.
            foreach (var item in _preferences.ShortcutsList)
            {
                // An Id with no match in ShortcutsList falls back to a new ShortcutKey, whose
                // Shortcut is then copied into the preference entry.
                var newItem = this.ShortcutsList.FirstOrDefault(x => x.Id == item.Id) ?? new ShortcutKey();
                if (load || newItem.Shortcut != item.Shortcut)
                {
                    item.Shortcut = newItem.Shortcut;
                    // Ids must be numeric strings, because int.Parse throws otherwise.
                    // Unregistering before registering replaces any earlier binding for that id
                    // with the newly split combination.
                    var id = int.Parse(item.Id);
                    var (fsModifiers, vk) = _manager.GetCombinedHotkeys(item.Shortcut.Split('+').ToList());
                    _manager.UnregisterHotKey(id);
                    _manager.RegisterHotKey(id, fsModifiers, vk);
                }
            }

            // Only calls that are not loads stamp LastMofiedTime with whole seconds since the Unix
            // epoch and raise Updated, which Model handles by saving preferences.
            if (!load)
            {
                // Update last modified time.
                _preferences.LastMofiedTime = ((int)DateTime.UtcNow.Subtract(DateTime.UnixEpoch).TotalSeconds).ToString();

                // Update UI
                this.Updated?.Invoke(this, new EventArgs());
            }
        }

        public event EventHandler Updated;

        public HotkeyManager GetHotkeyManager()
        {
            return _manager;
        }

        /// <summary>
        /// Registers ids "2" and "3" directly from preferences before OnUpdate(true) registers all
        /// entries again; a missing entry falls back to a new ShortcutKey.
        /// </summary>
        private void InitializeHotkeyManager()
        {
            var newDesktopKey = _preferences.ShortcutsList.FirstOrDefault(x => x.Id == "2") ?? new ShortcutKey();
            var (newDesktopFsModifiers, newDesktopVk) = _manager.GetCombinedHotkeys(newDesktopKey.Shortcut.Split("+").ToList());
            _manager.RegisterHotKey(int.Parse(newDesktopKey.Id), newDesktopFsModifiers, newDesktopVk);

            var lastDesktopKey = _preferences.ShortcutsList.FirstOrDefault(x => x.Id == "3") ?? new ShortcutKey();
            var (lastDesktopFsModifiers, lastDesktopVk) = _manager.GetCombinedHotkeys(lastDesktopKey.Shortcut.Split("+").ToList());
            _manager.RegisterHotKey(int.Parse(lastDesktopKey.Id), lastDesktopFsModifiers, lastDesktopVk);
        }
    }
}

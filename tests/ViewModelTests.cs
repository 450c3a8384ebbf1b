/*
 * Tests code that runs over the shared Ioc.Default container, and the hotkey handling in the
 * shortcut view models. The fixture's TestWindow records every register and unregister call, so
 * tests clear the shared records before acting.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Services;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.CustomizeShortcuts;
using Windows.System;
using Xunit;

namespace DeskMan.Tests
{
    [Collection("Ioc")]
    public class ViewModelTests
    {
        private readonly TestWindow _window;

        public ViewModelTests(IocFixture fixture)
        {
            _window = fixture.Window;
        }

        [Fact]
        public void IocRunAllInitializesInOrderAndReportsAFailureAfterRunningTheRest()
        {
            RecordingInitializable.Order.Clear();

            // All three initializers run in registration order, and the run goes on after
            // FailingInitializable returns false, so the overall result is false. Run over
            // LastInitializable alone, the result is true.
            Assert.False(CommonExtensions.IocRunAll<IInitializable>(x => x.Initialize()));
            Assert.Equal(new[] { "FirstInitializable", "FailingInitializable", "LastInitializable" }, RecordingInitializable.Order);
            Assert.True(CommonExtensions.IocRunAll<LastInitializable>(x => x.Initialize()));
        }

        [Fact]
        public void HotkeysParseModifiersThenTheKey()
        {
            var manager = new HotkeyManager();

            // Ctrl and Shift combine as flags, 2 | 4 = 6, and the last part names the key. A key
            // on its own gives (0, 0).
            Assert.Equal((6u, (uint)VirtualKey.S), manager.GetCombinedHotkeys("Ctrl+Shift+S".Split('+').ToList()));
            Assert.Equal((0u, 0u), manager.GetCombinedHotkeys(new List<string> { "S" }));
            // A key written first is not read as the key.
            Assert.Equal((2u, 0u), manager.GetCombinedHotkeys(new List<string> { "S", "Ctrl" }));
        }

        [Fact]
        public void EditingAShortcutReRegistersItAndReportsTheUpdate()
        {
            var prefs = new CustomizeShortcutsPreferences
            {
                ShortcutsList = new List<ShortcutKey>
                {
                    new ShortcutKey { Id = "1", Shortcut = "Ctrl+Alt+S", Title = "sort" },
                    new ShortcutKey { Id = "2", Shortcut = "Ctrl+Alt+N", Title = "新建桌面" },
                    new ShortcutKey { Id = "3", Shortcut = "Ctrl+Alt+B", Title = "切换桌面" },
                    new ShortcutKey { Id = "4", Shortcut = "Ctrl+Alt+H", Title = "icons" },
                }
            };
            _window.Calls.Clear();

            var model = new CustomizeShortcutsModel(prefs, new HotkeyManager());

            // Construction registers every shortcut, with its Id used as the hotkey id; Ctrl+Alt
            // gives 2 | 1 = 3.
            Assert.Contains(("register", 1, 3u, (uint)VirtualKey.S), _window.Calls);
            Assert.Equal(("register", 4, 3u, (uint)VirtualKey.H), _window.Calls.Last());
            // Registering at construction is not an edit, so no time is stamped.
            Assert.Null(prefs.LastMofiedTime);

            var updated = false;
            model.Updated += (s, e) => updated = true;
            _window.Calls.Clear();
            // Setting Shortcut first unregisters the old hotkey and then registers the new one. It
            // then stores the trimmed text, stamps the time and raises Updated.
            new ShortcutViewModel(model.ShortcutsList.Single(x => x.Id == "4"), model).Shortcut = "Ctrl+Shift+D ";

            Assert.Equal(new[] { ("unregister", 4, 0u, 0u), ("register", 4, 6u, (uint)VirtualKey.D) }, _window.Calls);
            Assert.Equal("Ctrl+Shift+D", prefs.ShortcutsList.Single(x => x.Id == "4").Shortcut);
            Assert.NotNull(prefs.LastMofiedTime);
            Assert.True(updated);
        }
    }
}

/*
 * Registers global hotkeys through the shared window and, when virtual desktops are enabled,
 * reacts to ids 2 and 3 by creating desktops or flipping between them. It tracks a current desktop
 * and a target desktop. Each switch moves the previous current desktop into target, so the next id
 * 3 press returns there. GetCombinedHotkeys turns '+'-split shortcut tokens into the modifier mask
 * and virtual-key code that RegisterHotKey takes.
 */
using System;
using System.Collections.Generic;

using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.VirtualDesktop.Services;
using Microsoft.WIC.DeskMan.VirtualDesktop.Models;
using Microsoft.WIC.DeskMan.VirtualDesktop.ViewModels;

using Microsoft.UI.Xaml;
using Windows.Foundation.Metadata;
using Windows.System;

namespace Microsoft.WIC.DeskMan.ViewModels.Models
{
    public class HotkeyManager
    {
        private readonly VirtualDesktopService _service;

        private readonly VirtualDesktopViewModel _viewModel;

        private readonly IBaseWindow _window;

        /// <summary>
        /// _current is read from the view model only when virtual desktops are enabled. _target
        /// stays null until a hotkey switch or SetTargetDesktop assigns it.
        /// </summary>
        private VirtualDesktopModel _current;

        private VirtualDesktopModel _target;

        public HotkeyManager()
        {
            _window = Ioc.Default.GetRequiredService<IBaseWindow>();
            // Without virtual desktop support, the service and view model fields stay null and
            // OnHotKey is not subscribed. Registration still works, but ids 2 and 3 do nothing
            // here.
            if (CommonExtensions.IsVirtualDesktopEnabled())
            {
                _service = Ioc.Default.GetRequiredService<VirtualDesktopService>();
                _viewModel = Ioc.Default.GetRequiredService<VirtualDesktopViewModel>();
                _current = _viewModel.GetCurrentDesktop();
                _window.Hotkey += this.OnHotKey;
            }
        }

        public bool RegisterHotKey(int hotKeyId, uint fsModifiers, uint vk)
        {
            return _window.RegisterHotKey(hotKeyId, fsModifiers, vk);
        }

        public bool UnregisterHotKey(int hotKeyId)
        {
            return _window.UnregisterHotKey(hotKeyId);
        }

        /// <summary>
        /// These setters overwrite the tracked desktops that the id 3 toggle relies on.
        /// </summary>
        public void SetCurrentDesktop(VirtualDesktopModel desktop)
        {
            _current = desktop;
        }

        public void SetTargetDesktop(VirtualDesktopModel desktop)
        {
            _target = desktop;
        }

        public VirtualDesktopModel GetCurrentDesktop()
        {
            return _current;
        }

        public VirtualDesktopModel GetTargetDesktop()
        {
            return _target;
        }

        /// <summary>
        /// Expects the modifier tokens first and the key last. The first token sets fsModifiers by
        /// assignment, and later modifier tokens are ORed in. The first later token that parses as
        /// a VirtualKey ends the scan. Example: ["Ctrl","Shift","N"] gives 2, then 2|4=6, then
        /// vk=78, returning (6, 78). Null or fewer than two tokens gives (0, 0), and a first token
        /// that is not a modifier is ignored.
        /// </summary>
        public (uint FsModifiers, uint Vk) GetCombinedHotkeys(List<string> shortcuts)
        {
            uint fsModifiers = 0;
            uint vk = 0;
            if (shortcuts?.Count >= 2)
            {
                bool firstFlag = false;
                foreach (var s in shortcuts)
                {
                    if (!firstFlag)
                    {
                        // MOD_ALT          0x0001
                        // MOD_CONTROL      0x0002
                        // MOD_SHIFT        0x0004
                        // MOD_WIN          0x0008
                        // MOD_NOREPEAT     0x4000
                        if (s == "Alt")
                        {
                            fsModifiers = 1; // MOD_ALT
                        }

                        if (s == "Ctrl")
                        {
                            fsModifiers = 2; // MOD_CONTROL
                        }

                        if (s == "Shift")
                        {
                            fsModifiers = 4; // MOD_SHIFT
                        }

                        firstFlag =  true;
                    }
                    else
                    {
                        if (s == "Alt")
                        {
                            fsModifiers |= 1; // MOD_ALT
                        }
                        else if (s == "Ctrl")
                        {
                            fsModifiers |= 2; // MOD_CONTROL
                        }
                        else if (s == "Shift")
                        {
                            fsModifiers |= 4; // MOD_SHIFT
                        }
                        else
                        {
                            // Tokens that are neither modifiers nor VirtualKey names are skipped,
                            // which leaves vk at 0 if none parses.
                            if (Enum.TryParse(typeof(VirtualKey), s, out var itemVk))
                            {
                                vk = (uint)(VirtualKey)itemVk;
                                break;
                            }
                        }
                    }
                }
            }

            return (fsModifiers, vk);
        }

        protected void OnHotKey(object sender, int id)
        {
            switch (id)
            {
                // New desktop and switch to it
                case 2:
                    // Creates a desktop, switches to it and records it as current; the desktop
                    // just left becomes the target.
                    _viewModel.TryAdd(_service.SwitchDesktop(_service.CreateDesktop()));
                    _target = _current;
                    _current = _viewModel.GetCurrentDesktop();
                    break;

                // Alt-Tab to last desktop
                case 3:
                    // Switches back to the recorded target and swaps the pair, so repeated presses
                    // flip between two desktops: at A with target B, a press moves to B and leaves
                    // target A.
                    _viewModel.TryAdd(_service.SwitchDesktop(_target));
                    _target = _current;
                    _current = _viewModel.GetCurrentDesktop();
                    break;

                default:
                    break;
            }
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.WIC.DeskMan.VirtualDesktop.Models;
using Microsoft.WIC.DeskMan.VirtualDesktop.Services;

namespace Microsoft.WIC.DeskMan.VirtualDesktop.ViewModels
{
    /// <summary>
    /// Represents a view model of virtual desktop list
    /// </summary>
    public class VirtualDesktopViewModel : ObservableRecipient
    {
        /// <summary>
        /// Virtual desktop service
        /// </summary>
        private readonly VirtualDesktopService _service;

        /// <summary>
        /// A collection of virtual desktop models
        /// </summary>
        private ObservableCollection<VirtualDesktopModel> _desktops;

        /// <summary>
        /// Regex for auto generate name
        /// </summary>
        private static readonly Regex _regex = new Regex("桌面 [0-9]+");

        /// <summary>
        /// Constructor of VirtualDesktopViewModel
        /// </summary>
        public VirtualDesktopViewModel()
        {
            // The service is resolved from the default container, so AddVirtualDesktopServices
            // must have registered it and Ioc.Default must be configured before this view model is
            // built.
            _service = Ioc.Default.GetRequiredService<VirtualDesktopService>();

            Desktops = new ObservableCollection<VirtualDesktopModel>(
                _service.GetDesktops()
                .Select(x => new VirtualDesktopModel()
                {
                    Id = x.Id,
                    Name = x.Name,
                    Index = x.Index
                }));

            // Only the desktop that is current at start-up is marked as targeted; if none matches,
            // nothing is targeted until RefreshDesktops runs.
            foreach (var item in Desktops)
            {
                // GetCurrentDesktopId is called once per item, so each comparison makes a fresh
                // shell call.
                if (item.Id == _service.GetCurrentDesktopId())
                {
                    item.IsTargeted = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the virtual desktop list
        /// </summary>
        public ObservableCollection<VirtualDesktopModel> Desktops
        {
            get => _desktops;
            set => SetProperty(ref _desktops, value);
        }

        /// <summary>
        /// Tries to add desktop into the list
        /// </summary>
        /// <param name="desktop">Desktop model</param>
        public void TryAdd(VirtualDesktopModel desktop)
        {
            // Desktops are matched by Id, so adding a model whose Id is already listed does
            // nothing and triggers no refresh.
            if (!Desktops.Any(x => x.Id == desktop.Id))
            {
                Desktops.Add(desktop);
                RefreshDesktops();
            }
        }

        /// <summary>
        /// Returns current desktop
        /// </summary>
        public VirtualDesktopModel GetCurrentDesktop()
        {
            var id = _service.GetCurrentDesktopId();
            // Returns null when the shell's current desktop is not in the list yet, for example
            // before a refresh.
            return Desktops.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Removes a desktop from the list
        /// </summary>
        /// <param name="desktop">Virtual desktop model</param>
        public void RemoveDesktop(VirtualDesktopModel desktop)
        {
            // At least one desktop must remain, and the desktop must be in the list; otherwise the
            // call does nothing.
            if (Desktops.Count > 1 && Desktops.Any(x => x.Id == desktop.Id))
            {
                // Must be read before anything is removed, since removing the current desktop
                // changes what the shell reports as current. A current desktop not yet listed is
                // taken by its id.
                var current = GetCurrentDesktop() ?? new VirtualDesktopModel() { Id = _service.GetCurrentDesktopId() };

                // When current and removing desktops are the same
                if (desktop.Id == current.Id)
                {
                    // When it is targeted or none is targeted
                    if (desktop.IsTargeted || Desktops.All(x => !x.IsTargeted))
                    {
                        // Use another desktop as a fallback
                        _service.RemoveDesktop(desktop, Desktops.First(x => x.Id != desktop.Id));
                    }
                    else
                    {
                        // Gets a targeted virtual desktop as a fallback
                        var fallback = Desktops.FirstOrDefault(x => x.IsTargeted);
                        _service.RemoveDesktop(desktop, fallback);
                    }
                }
                else
                {
                    // Normal case
                    _service.RemoveDesktop(desktop, current);
                }
                // Rebuilding the list picks up the shell's new order and renumbers the default
                // names.
                RefreshDesktops();
            }
        }

        /// <summary>
        /// Refreshes virtual desktop list
        /// </summary>
        public void RefreshDesktops()
        {
            // Keep current target
            var target = Desktops.FirstOrDefault(x => x.IsTargeted);

            // Update all desktops and store desktops to list
            var desktops = _service.GetDesktops();
            // Keyed by desktop Id, so names held in the list can be carried onto the freshly read
            // desktops.
            var desktopsById = desktops.ToDictionary(x => x.Id, x => x);

            // Load specify name from virtual desktop model
            foreach (var item in Desktops)
            {
                // A name is copied from the list only when the registry holds no user-set name; a
                // user-set name read from the registry takes precedence.
                if (desktopsById.TryGetValue(item.Id, out var desktop) && !_service.HasModifiedName(desktop.Id))
                {
                    desktop.Name = item.Name;
                }
            }

            // Merge desktop with model
            for (int i = 0; i < desktops.Count; i++)
            {
                // Only default names of the form "桌面 N" are renumbered; user-set names are kept as
                // they are.
                if (_regex.IsMatch(desktops[i].Name))
                {
                    // Takes the number after the last space, e.g. "桌面 3" gives "3".
                    var name = desktops[i].Name.Split(' ').ToList().Last();
                    if (int.TryParse(name, out var result))
                    {
                        // Format to correctly desktop name
                        if (i + 1 != result)
                        {
                            // Renumbers by position: a desktop at position 2 named "桌面 5" becomes
                            // "桌面 2", so it stays a default name.
                            desktops[i].Name = $"桌面 {i + 1}";
                        }
                    }
                }
            }

            // Replacing the whole collection raises a change for Desktops, and every model,
            // including its IsTargeted flag, is rebuilt.
            Desktops = new ObservableCollection<VirtualDesktopModel>(
                desktops.Select(x =>
                    new VirtualDesktopModel()
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Index = x.Index
                    }));

            // The target is matched by Id because the old model objects were discarded above.
            if (target != null && Desktops.Any(x => x.Id == target.Id))
            {
                // Retain the previous targeted desktop
                Desktops.First(x => x.Id == target.Id).IsTargeted = true;
            }
            else
            {
                // Switch because of the current target desktop is removed by system
                Desktops.First().IsTargeted = true;
            }
        }
    }
}

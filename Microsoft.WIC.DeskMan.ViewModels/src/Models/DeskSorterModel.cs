/*
 * Bridges the desk-sorter preferences and the IDeskSorter service. The constructor copies
 * preference values into properties and loads each default profile and the customized profile from
 * their files. It then applies whichever profile is active and subscribes to window hotkeys. The
 * auto-sort flags are stored on the sorter itself, not in this object. OnUpdate writes the current
 * state back into preferences, stamps the modified time and raises Updated so that Model can save.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.Common.Services;

using Microsoft.UI.Xaml;
using Windows.System;
using Windows.Foundation;

namespace Microsoft.WIC.DeskMan.ViewModels.Models
{
    public sealed class DeskSorterModel
    {
        private DeskSorterPreferences _preferences;

        private readonly IBaseWindow _window;
        private readonly IDeskSorter _deskSorter;

        public DeskSorterModel(DeskSorterPreferences preferences)
        {
            // Both services come from the global Ioc.Default container, so the container must be
            // configured before this model is built.
            _window = Ioc.Default.GetRequiredService<IBaseWindow>();
            _deskSorter = Ioc.Default.GetRequiredService<IDeskSorter>();
            _preferences = preferences;
            // These setters write straight to the sorter, so these lines push the stored flags
            // into IDeskSorter.
            this.AutoSortOption = preferences.AutoSortOption;
            this.AutoSortNewItemOption = preferences.AutoSortNewItemOption;
            this.CustomizeBackgroundImage = preferences.CustomizeBackgroundImage;
            this.SelectedProfileId = preferences.SelectedProfileId;
            this.UseCustomizeProfile = preferences.UseCustomizeProfile;

            // Every default profile file is read here; any exception from LoadFromFile is not
            // caught and leaves the constructor.
            this.DefaultProfilesList = preferences.DefaultProfilesList.Select(item => new DefaultSettingModel()
            {
                Id = item.Id,
                Image = item.Image,
                Name = item.Name,
                Profile = Profile.LoadFromFile(item.Profile),
            }).ToList();

            // If loading the customized profile fails for any reason, the constructor falls back
            // to the default whose Id matches SelectedProfileId, or else to the first default. An
            // empty default list makes index 0 throw.
            try
            {
                this.CustomizeProfile = Profile.LoadFromFile(preferences.CustomizeProfile);
            }
            catch
            {
                var sampleSelectedProfile = preferences.DefaultProfilesList.Where(item => item.Id == this.SelectedProfileId).FirstOrDefault() ?? preferences.DefaultProfilesList[0];
                this.CustomizeProfile = Profile.LoadFromFile(sampleSelectedProfile.Profile);
            }

            // The customized profile wins when UseCustomizeProfile is set. Otherwise a selected id
            // with no matching default applies nothing.
            if (this.UseCustomizeProfile)
            {
                _deskSorter.ApplyProfile(this.CustomizeProfile);
            }
            else if (this.SelectedProfileId != null)
            {
                var profileToApply = this.DefaultProfilesList.Where(item => item.Id == this.SelectedProfileId).FirstOrDefault()?.Profile;
                if (profileToApply != null)
                {
                    _deskSorter.ApplyProfile(profileToApply);
                }
            }

            _window.Hotkey += OnHotKey;
        }

        public bool AutoSortOption
        {
            get => _deskSorter.EnableAutoSort;
            set
            {
                _deskSorter.EnableAutoSort = value;
            }
        }

        public bool AutoSortNewItemOption
        {
            get => _deskSorter.EnableAutoSortNewItem;
            set
            {
                _deskSorter.EnableAutoSortNewItem = value;
            }
        }

        public ImageProfile CustomizeBackgroundImage { get; set; }

        public string? SelectedProfileId { get; set; }

        public List<DefaultSettingModel> DefaultProfilesList { get; private set; }

        public Profile CustomizeProfile { get; set; }

        public bool UseCustomizeProfile { get; set; }

        /// <summary>
        /// If both flags are true, updateCustomizeProfile takes precedence, and it saves
        /// CustomizeProfile to the file path held in preferences. OnUpdate only persists state and
        /// does not call ApplyProfile.
        /// </summary>
        public void OnUpdate(bool updateCustomizeProfile = false, bool updateDefaultProfile = false)
        {
            _preferences.AutoSortOption = this.AutoSortOption;
            _preferences.AutoSortNewItemOption = this.AutoSortNewItemOption;

            if (updateCustomizeProfile)
            {
                this.UseCustomizeProfile = true;
                _preferences.UseCustomizeProfile = true;
                _preferences.CustomizeBackgroundImage = this.CustomizeBackgroundImage;

                // Save CustomizeProfile to file
                CustomizeProfile.SaveToFile(_preferences.CustomizeProfile);
            }
            else if (updateDefaultProfile)
            {
                this.UseCustomizeProfile = false;
                _preferences.UseCustomizeProfile = false;

                // Store SelectedProfileId in preferences
                _preferences.SelectedProfileId = SelectedProfileId;
            }

            _preferences.LastMofiedTime = ((int)DateTime.UtcNow.Subtract(DateTime.UnixEpoch).TotalSeconds).ToString();

            if (this.Updated != null)
            {
                this.Updated(this, new EventArgs());
            }
        }

        public event EventHandler Updated;

        /// <summary>
        /// Handles window hotkey ids 1 (sort now) and 4 (toggle desktop icons). Ids 2 and 3 go to
        /// HotkeyManager, which listens to the same window event.
        /// </summary>
        private void OnHotKey(object sender, int args)
        {
            switch (args)
            {
                case 1:
                    _deskSorter.TriggerSort();
                    break;
                case 4:
                    _deskSorter.ToggleDesktopIcons();
                    break;
                default:
                    break;
            }
        }
    }
}

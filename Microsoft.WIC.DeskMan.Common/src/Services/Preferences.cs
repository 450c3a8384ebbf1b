/*
 * Preferences is the JSON-mapped root of the user settings, with sections for shortcuts, desk
 * sorting and desktops. LoadFromFile deserializes it and requires a DeskSorter section. It then
 * keeps only the DefaultProfilesList entries that have an Id, whose image and profile files exist
 * and whose profile file parses. SaveToFile writes the whole object back. The path properties of
 * DeskSorterPreferences and DefaultProfile are expanded when they are assigned, so values read
 * from JSON are stored in expanded form.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using Windows.Storage;
using Microsoft.WIC.DeskMan.Common.Extensions;

namespace Microsoft.WIC.DeskMan.Common.Services
{
    public class Preferences
    {
        public CustomizeShortcutsPreferences CustomizeShortcuts { get; init; }
        public DeskSorterPreferences DeskSorter { get; init; }
        public MultiDesktopsPreferences MultiDesktops { get; init; }

        public string LastMofiedTime { get; set; }
        public string Version { get; set; }

        public static Preferences LoadFromFile(string path)
        {
            var prefString = File.ReadAllText(path);
            var pref = JsonSerializer.Deserialize<Preferences>(prefString);
            // A file without a DeskSorter section is rejected with a bare Exception.
            // UserProfileService.ValidatePrefrences catches it and reports the file as invalid.
            if (pref.DeskSorter == null)
            {
                throw new Exception();
            }
            // Invalid entries are dropped from the loaded list, and validating an entry can also
            // delete an unreadable profile file from disk.
            pref.DeskSorter.DefaultProfilesList = pref.DeskSorter.DefaultProfilesList
                .Where(item => DefaultProfile.ValidateDefautProfile(item))
                .ToList();

            return pref;
        }

        public void SaveToFile(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var json = JsonSerializer.Serialize(this);
            File.WriteAllText(file, json);
        }
    }
    public class DeskSorterPreferences
    {
        private string _customizeProfile;
        public bool AutoSortOption { get; set; }
        public bool AutoSortNewItemOption { get; set; }
        public Schema.ImageProfile CustomizeBackgroundImage { get; set; }
        public string CustomizeProfile
        {
            get => _customizeProfile;

            // The expanded form is what is stored, so SaveToFile writes the expanded path and not
            // the original token.
            set => _customizeProfile = ApplicationData.Current.ExpandEnvironmentVariables(value);
        }

        public List<DefaultProfile> DefaultProfilesList { get; set; }
        public string LastMofiedTime { get; set; }
        public string SelectedProfileId { get; set; }
        public bool UseCustomizeProfile { get; set; }
    }

    public class DefaultProfile
    {
        private string _image;

        private string _profile;

        public string Id { get; set; }
        public string Image
        {
            get => _image;
            set => _image = ApplicationData.Current.ExpandEnvironmentVariables(value);
        }

        public string Name { get; set; }

        public string Profile
        {
            get => _profile;
            set => _profile = ApplicationData.Current.ExpandEnvironmentVariables(value);
        }
        /// <summary>
        /// The cheap checks come first: an empty Id or a missing file fails without reading
        /// anything. Otherwise the profile is parsed only to see whether it loads.
        /// </summary>
        public static bool ValidateDefautProfile(DefaultProfile item)
        {
            var profile = item.Profile;
            if (string.IsNullOrEmpty(item.Id) || !File.Exists(item.Image) || !File.Exists(profile))
            {
                return false;
            }
            try
            {
                Schema.Profile.LoadFromFile(profile);
                return true;
            }
            catch
            {
                // A profile file that exists but does not parse is deleted, so the next validation
                // sees it as missing.
                File.Delete(profile);
                return false;
            }
        }

    }

    public class CustomizeShortcutsPreferences
    {
        public string LastMofiedTime { get; set; }
        /// <summary>
        /// These init-only lists are filled during deserialization and cannot be replaced
        /// afterwards, though each Shortcut stays settable.
        /// </summary>
        public IEnumerable<ShortcutKey> ShortcutsList { get; init; }
    }

    public class ShortcutKey
    {
        public string Id { get; init; }
        public string Shortcut { get; set; }
        public string Title { get; init; }
    }

    public class MultiDesktopsPreferences
    {
        public string LastMofiedTime { get; set; }
        public IEnumerable<Desktop> DesktopsList { get; init; }
    }

    public class Desktop
    {
        public System.Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }

}

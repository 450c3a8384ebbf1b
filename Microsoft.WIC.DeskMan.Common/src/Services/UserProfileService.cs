/*
 * UserProfileService keeps the user's preferences in the app's local folder and seeds them from a
 * Resources folder next to the executing assembly. Initialize keeps the local copy when it loads
 * with at least one valid default profile and its Version is not older than the bundled one.
 * Otherwise it copies the whole Resources tree over the local folder, overwriting files, and
 * validates again. Prefrences loads the local file on its first read and caches it.
 * SavePreferences writes that cached object back, so Prefrences must have been read before it is
 * called.
 */
using System;
using System.IO;
using System.Text.Json;
using Windows.Storage;
using Microsoft.Extensions.Logging;
using System.Reflection;
using Microsoft.WIC.DeskMan.Common.Extensions;

namespace Microsoft.WIC.DeskMan.Common.Services
{
    public class UserProfileService
    {
        private Preferences _preferences;
        private readonly ILogger<UserProfileService> _logger;
        /// <summary>
        /// The folder comes from expanding the %LocalFolder% token once, when the service is
        /// constructed.
        /// </summary>
        private readonly string DESTINATION_DIR = ApplicationData.Current.ExpandEnvironmentVariables("%LocalFolder%");
        private readonly string PREFERENCES_FILE_NAME = "Preferences.json";
        /// <summary>
        /// Resources is looked up next to the assembly's file, so it depends on where the app is
        /// installed.
        /// </summary>
        private readonly string SOURCE_DIR = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources");

        public UserProfileService(ILogger<UserProfileService> logger)
        {
            _logger = logger;
        }

        public Preferences Prefrences
        {
            get
            {
                // The file is loaded once, so later changes on disk are not seen. A failed load
                // throws to the caller and is tried again on the next access.
                if (_preferences == null)
                {
                    _preferences = Preferences.LoadFromFile(Path.Combine(DESTINATION_DIR, PREFERENCES_FILE_NAME));
                }
                return _preferences;
            }
        }

        public bool Initialize()
        {
            // Source dir is expected to contain preferences.json and other content.
            if (!Directory.Exists(SOURCE_DIR))
            {
                _logger.LogError("{0} directory doesn't exist", SOURCE_DIR);
                return false;
            }

            var prefPath = Path.Combine(DESTINATION_DIR, PREFERENCES_FILE_NAME);

            // The order matters. IsLatestVersion loads the local file without catching errors, so
            // it runs only after ValidatePrefrences has shown that the file exists and parses.
            if (ValidatePrefrences(prefPath) && IsLatestVersion())
            {
                return true;
            }

            // Reseeding overwrites every file that has the same name, so local edits to
            // Preferences.json and to the bundled profiles are lost. Files that exist only locally
            // stay.
            InitUserData();
            var result = ValidatePrefrences(prefPath);
            if (!result)
            {
                _logger.LogError("Preference validation failed: {0}", prefPath);
            }

            return result;
        }

        public void InitUserData()
        {
            Directory.CreateDirectory(DESTINATION_DIR);
            // Copy files in source to  destination
            CopyFilesRecursively(SOURCE_DIR, DESTINATION_DIR);
        }

        public void SavePreferences()
        {
            _preferences.SaveToFile(Path.Combine(DESTINATION_DIR, PREFERENCES_FILE_NAME));
        }

        public bool ValidatePrefrences(string prefrencesPath)
        {
            if (!File.Exists(prefrencesPath))
            {
                _logger.LogInformation("Preference doesn't exist: {0}", prefrencesPath);
                return false;
            }
            try
            {
                var pref = Preferences.LoadFromFile(prefrencesPath);
                // A list emptied by the LoadFromFile filter also counts as invalid, for example
                // when every listed image file is missing.
                if (pref.DeskSorter.DefaultProfilesList.Count == 0)
                {
                    _logger.LogError("No profile in preference: {0}", prefrencesPath);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Caught exception during preference validation: {0}", prefrencesPath);
                return false;
            }
        }

        private bool IsLatestVersion()
        {
            var currentPrefPath = Path.Combine(DESTINATION_DIR, PREFERENCES_FILE_NAME);
            var latestPrefPath = Path.Combine(SOURCE_DIR, PREFERENCES_FILE_NAME);
            var currentPref = Preferences.LoadFromFile(currentPrefPath);
            var latestPref = Preferences.LoadFromFile(latestPrefPath);

            // A local file without a Version counts as outdated and triggers a reseed.
            if (currentPref.Version == null)
            {
                return false;
            }

            // System.Version compares component by component, so 1.10 is newer than 1.9, and equal
            // versions count as latest. A string that is not a dotted version makes the
            // constructor throw.
            var currentVersion = new Version(currentPref.Version);
            var latestVersion = new Version(latestPref.Version);
            return currentVersion.CompareTo(latestVersion) >= 0;
        }

        private static void CopyFilesRecursively(string sourcePath, string destinationPath, bool overWrite = true)
        {

            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*"))
            {
                // Each subfolder is recreated under the destination and copied depth first, before
                // the files of the current folder.
                var relativePath = Path.GetRelativePath(sourcePath, dirPath);
                var newFile = Path.Combine(destinationPath, relativePath);
                Directory.CreateDirectory(newFile);
                CopyFilesRecursively(dirPath, newFile, overWrite);
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(sourcePath, "*"))
            {
                var newFile = Path.Combine(destinationPath, Path.GetFileName(newPath));
                // Initialize uses the default of true, so existing files are replaced. With false,
                // an existing destination file is left as it is.
                if (overWrite)
                {
                    File.Copy(newPath, newFile, true);
                }
                else if (!File.Exists(newFile))
                {
                    File.Copy(newPath, newFile);
                }
            }
        }
    }
}

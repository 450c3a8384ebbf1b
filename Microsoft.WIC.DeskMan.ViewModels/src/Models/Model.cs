/*
 * Builds the settings models after the user profile service has loaded preferences, and saves
 * preferences whenever either model reports a change. Initialize must run before the model
 * properties are used, and they stay null when it returns false.
 */
using System;

using Microsoft.Extensions.Logging;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Services;

using Microsoft.ApplicationInsights;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace Microsoft.WIC.DeskMan.ViewModels.Models
{
    public class Model : IInitializable
    {
        private Preferences _preferences;

        private UserProfileService _service;

        private ILogger<Model> _logger;

        private TelemetryClient _telemetryClient;

        public CustomizeShortcutsModel CustomizeShortcutsModel { get; set; }

        public DeskSorterModel DeskSorterModel { get; set; }

        public bool Initialize()
        {
            // GetService returns null for unregistered services rather than throwing.
            _service = Ioc.Default.GetService<UserProfileService>();
            _logger = Ioc.Default.GetService<ILogger<Model>>();
            _telemetryClient = Ioc.Default.GetService<TelemetryClient>();

            try
            {
                // A false result stops setup; an exception is logged and stops it too.
                if (!_service.Initialize())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _logger.LogCritical(e, "Failed to initialize service");
                _telemetryClient.TrackException(e);
                return false;
            }

            _preferences = _service.Prefrences;

            // Each model gets its own section of preferences; this HotkeyManager is created
            // directly rather than taken from the container.
            CustomizeShortcutsModel = new CustomizeShortcutsModel(_preferences.CustomizeShortcuts, new HotkeyManager());
            CustomizeShortcutsModel.Updated += this.HandleUpdate;

            DeskSorterModel = new DeskSorterModel(_preferences.DeskSorter);
            DeskSorterModel.Updated += this.HandleUpdate;

            return true;
        }

        /// <summary>
        /// Stamps the top-level LastMofiedTime with Unix seconds and then saves all preferences, so
        /// changes from both models persist through this one path.
        /// </summary>
        private void HandleUpdate(object sender, EventArgs e)
        {
            _preferences.LastMofiedTime = ((int)DateTime.UtcNow.Subtract(DateTime.UnixEpoch).TotalSeconds).ToString();
            _service.SavePreferences();
        }
    }
}

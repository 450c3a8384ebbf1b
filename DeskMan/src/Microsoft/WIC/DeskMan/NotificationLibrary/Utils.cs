using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using System.Diagnostics;
using System.IO;

namespace Microsoft.WIC.DeskMan.NotificationLibrary
{
    public static class Utils
    {
        /// <summary>
        /// Starts the program whose path is stored under HKEY_CURRENT_USER\subKey; a missing value
        /// or file is logged as a warning and nothing is started.
        /// </summary>
        public static void StartAppFromRegistry(string subKey, string valueName, ILogger logger)
        {
            using var key = Registry.CurrentUser.OpenSubKey(subKey);
            var path = key?.GetValue(valueName) as string;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                logger.LogWarning("No app to start at HKEY_CURRENT_USER\\{0}\\{1}: {2}", subKey, valueName, path);
                return;
            }

            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}

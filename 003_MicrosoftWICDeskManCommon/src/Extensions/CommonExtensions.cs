using System;
using Windows.Storage;

namespace Microsoft.WIC.DeskMan.Common.Extensions
{
    public static class CommonExtensions
    {
        /// <summary>
        /// %LocalFolder% becomes the app's local folder; other %NAME% come from the environment.
        /// Null stays null.
        /// </summary>
        public static string ExpandEnvironmentVariables(this ApplicationData applicationData, string path)
        {
            if (path == null)
            {
                return null;
            }

            path = path.Replace("%LocalFolder%", applicationData.LocalFolder.Path, StringComparison.OrdinalIgnoreCase);
            return Environment.ExpandEnvironmentVariables(path);
        }
    }
}

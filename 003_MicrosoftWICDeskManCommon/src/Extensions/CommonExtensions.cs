using System;
using Windows.Storage;
using Microsoft.WIC.DeskMan.Common.Schema;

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

        /// <summary>
        /// True when the two rectangles share area; rectangles that only touch do not overlap.
        /// </summary>
        public static bool Overlaps(this Rectangle<int> rect, ref Rectangle<int> other)
        {
            return rect.TopLeft.X < other.BottomRight.X && other.TopLeft.X < rect.BottomRight.X
                && rect.TopLeft.Y < other.BottomRight.Y && other.TopLeft.Y < rect.BottomRight.Y;
        }
    }
}

/*
 * Tests whether a path names a shortcut by a case-insensitive ".lnk" or ".appref-ms" ending,
 * without opening the file.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Extensions
{
    using System;

    public static class FolderServiceExtensions
    {
        public static bool IsShortcut(this string path)
        {
            return path.EndsWith(".LNK",StringComparison.InvariantCultureIgnoreCase)
                   || path.EndsWith(".APPREF-MS", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}

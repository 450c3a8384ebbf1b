namespace Microsoft.WIC.DeskMan.FolderService
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using IWshRuntimeLibrary;

    using Microsoft.WIC.DeskMan.Common.Schema;

    /// <summary>
    /// Classifies a shortcut by following it to its target's type.
    /// </summary>
    internal static class ShortcutTypeLookup
    {
        private static readonly WshShell WshShell = new WshShell();

        public static FileType Lookup(string path)
        {
            // Loops so a shortcut pointing at another .lnk is followed again; a cycle of shortcuts
            // ends as Unknown when it reaches a shortcut already followed.
            var followed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            while (true)
            {
                var extension = Path.GetExtension(path).ToUpper();

                switch (extension)
                {
                    // This extension is ambiguous what it points to, can be web or file path
                    case ".APPREF-MS":
                        return FileType.Shortcut;

                    case ".LNK":
                        if (!followed.Add(path))
                        {
                            return FileType.Unknown;
                        }

                        try
                        {
                            // An empty target path has no extension and so falls through to
                            // FileTypeLookup.
                            path = ((IWshShortcut)WshShell.CreateShortcut(path)).TargetPath;
                            continue;
                        }
                        catch
                        {
                            return FileType.Unknown;
                        }
                }

                return FileTypeLookup.Lookup(path);
            }
        }
    }
}

/*
 * Holds the set of extensions registered as subkeys of HKEY_CLASSES_ROOT, matched
 * case-insensitively. The constructor loads the set synchronously and starts one background reload
 * after 60 seconds.
 */
namespace Microsoft.WIC.DeskMan.FolderService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Microsoft.Win32;

    public class KnownFileExtensionCache
    {
        private HashSet<string> _knownExtensions;

        private readonly Task _updateTask;

        public KnownFileExtensionCache()
        {
            Update();

            _updateTask = Task.Run(async () =>
            {
                await Task.Delay(60000);

                Update();
            });
        }

        public bool IsKnownExtension(string ext)
        {
            return _knownExtensions.Contains(ext);
        }

        private bool Update()
        {
            try
            {
                var updated = Registry.ClassesRoot.GetSubKeyNames().Where(x => x.StartsWith("."))
                    .ToHashSet(StringComparer.InvariantCultureIgnoreCase);

                // Atomic
                _knownExtensions = updated;

                return true;
            }
            catch
            {
                // A failed first load leaves an empty set, so IsKnownExtension returns false
                // instead of hitting null; a failed reload keeps the previous set.
                _knownExtensions ??= new HashSet<string>();

                return false;
            }
        }
    }
}

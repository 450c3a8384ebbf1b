/*
 * Classifies a desktop icon by its displayed name, returning the FileProperties of the matching
 * desktop entry from a shared file cache. Explorer's HideFileExt setting and the set of known
 * extensions decide whether the name is matched first without or with its extension. A miss or any
 * exception falls back to a Default entry for that name.
 */
namespace Microsoft.WIC.DeskMan.FolderService
{
    using System.IO;
    using System.Linq;
    using Common;
    using Common.Schema;
    using Interfaces;
    using Schema;

    public class DeskFolderService : IItemClassifier
    {
        private readonly RegistryHelper _explorerAdvancedKey;

        private IFileObjectCache<FileProperties> _cache;

        private KnownFileExtensionCache _extCache;

        private readonly System.Collections.Generic.List<FileObjectLookupType> _noExtensionLookupOrder;
        private readonly System.Collections.Generic.List<FileObjectLookupType> _extensionLookupOrder;

        public DeskFolderService(IFileObjectCache<FileProperties> cache, KnownFileExtensionCache extExcahe)
        {
            _explorerAdvancedKey = new RegistryHelper(
                Microsoft.Win32.RegistryHive.CurrentUser,
                @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced",
                false);

            _cache = cache;

            _extCache = extExcahe;

            _noExtensionLookupOrder = new System.Collections.Generic.List<FileObjectLookupType>
            {
                FileObjectLookupType.ByBaseNameNoExtension,
                FileObjectLookupType.ByBaseName
            };

            _extensionLookupOrder = new System.Collections.Generic.List<FileObjectLookupType>
            {
                FileObjectLookupType.ByBaseName,
                FileObjectLookupType.ByBaseNameNoExtension
            };
        }

        public FileProperties GetProperties(string iconName)
        {
            try
            {
                var extension = Path.GetExtension(iconName);

                // Example: with HideFileExt on, "a.jpg" with ".jpg" registered tries
                // ByBaseNameNoExtension first, which matches a file named "a.jpg.jpg"; "photo" has
                // an empty extension, so ByBaseName is tried first.
                var lookupOrder = HideFileExtEnabled() && _extCache.IsKnownExtension(extension)
                    ? _noExtensionLookupOrder
                    : _extensionLookupOrder;

                // Select is lazy, so the second lookup type is queried only when the first returns
                // null.
                var result = lookupOrder.Select(type => _cache.Lookup(iconName, type)).FirstOrDefault(x => x != null);

                if (result != null)
                    return result;
            }
            catch
            {
            }

            return new FileProperties(iconName, FileType.Default);
        }

        /// <summary>
        /// Any nonzero HideFileExt value counts as enabled, and 0 is the default passed to Get.
        /// </summary>
        public bool HideFileExtEnabled()
        {
            return _explorerAdvancedKey.Get("HideFileExt", 0) != 0;
        }
    }
}

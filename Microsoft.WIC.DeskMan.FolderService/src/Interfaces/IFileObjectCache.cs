/*
 * Finds a cached object by a key of the chosen lookup type, or null.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Interfaces
{
    using Schema;

    public interface IFileObjectCache<T>
    {
        T? Lookup(string key, FileObjectLookupType type);
    }
}

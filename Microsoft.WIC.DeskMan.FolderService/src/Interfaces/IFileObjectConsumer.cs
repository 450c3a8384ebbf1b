/*
 * Names the folders to scan, builds an object per path and derives its key per lookup type.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Interfaces
{
    using System.Collections.Generic;
    using Schema;

    public interface IFileObjectConsumer<T>
    {
        T CreateObject(string path);

        string KeySelector(T fileObject, FileObjectLookupType type);

        List<string> GetPaths();
    }
}

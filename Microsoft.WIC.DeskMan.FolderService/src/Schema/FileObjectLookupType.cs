/*
 * Which key a lookup matches: full path, name, or extension-less name.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Schema
{
    public enum FileObjectLookupType
    {
        ByFullName= 0,
        ByBaseName = 1,
        ByBaseNameNoExtension = 2
    }
}

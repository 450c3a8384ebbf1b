using System;

namespace Microsoft.WIC.DeskMan.Common.Schema
{
    /// <summary>
    /// One bit for each kind a desktop item is classified as; the remaining names are the unions
    /// that rules carry in Param1.
    /// </summary>
    [Flags]
    public enum FileType
    {
        Unknown = 0,
        Default = 1 << 0,
        Folder = 1 << 1,
        Shortcut = 1 << 2,
        ImageFile = 1 << 3,
        MediaFile = 1 << 4,
        Document = 1 << 5,
        Other = 1 << 6,

        Program = Shortcut,
        Software = Shortcut,
        Image = ImageFile,
        Media = MediaFile,
        File = Document | ImageFile | MediaFile,
        All = Default | Folder | Shortcut | ImageFile | MediaFile | Document | Other,
        ALL = All,
    }
}

/*
 * Builds FileProperties for entries of the current user's and the all-users desktop folders, and
 * derives the keys FileObjectCache indexes them by. Folders are typed directly, shortcuts by what
 * they point to and other files by extension.
 */
namespace Microsoft.WIC.DeskMan.FolderService
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Extensions;
    using Interfaces;
    using Schema;

    using Microsoft.WIC.DeskMan.Common.Schema;

    public class FileObjectConsumer : IFileObjectConsumer<FileProperties>
    {
        public readonly string DesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        public readonly string CommonDesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);

        public List<string> GetPaths()
        {
            return new List<string> { DesktopFolder, CommonDesktopFolder };
        }

        public FileProperties CreateObject(string path)
        {
            // Directories are checked first, so a folder named "x.lnk" is a Folder rather than a
            // shortcut.
            if (Directory.Exists(path))
            {
                return new FileProperties(path, FileType.Folder);
            }

            if (File.Exists(path))
            {
                return new FileProperties(path, GetFileType(path));
            }

            // A path removed before this runs throws here; SafeAdd catches this and skips the
            // entry.
            throw new ArgumentException("Path not found: " + path, nameof(path));
        }

        public string KeySelector(FileProperties fileProperties, FileObjectLookupType type)
        {
            return type switch
            {
                FileObjectLookupType.ByFullName => fileProperties.Filename,
                FileObjectLookupType.ByBaseName => GetPathBaseName(fileProperties),
                FileObjectLookupType.ByBaseNameNoExtension => GetPathBaseNameNoExtension(fileProperties)
            };
        }

        private static FileType GetFileType(string filePath)
        {
            var extension = Path.GetExtension(filePath);
            // A name such as "README" has no extension and is typed Default without any lookup.
            if (extension == "." || extension == string.Empty) 
                return FileType.Default;

            var type = filePath.IsShortcut() 
                ? ShortcutTypeLookup.Lookup(filePath) 
                : FileTypeLookup.Lookup(filePath);

            // Unknown, as returned for a shortcut that cannot be resolved, is reported as Default.
            if (type == FileType.Unknown)
                return FileType.Default;

            return type;
        }

        /// <summary>
        /// Example: "Notes.lnk" gives "Notes", "report.docx" stays "report.docx", and a folder
        /// "v1.2" keeps its whole name.
        /// </summary>
        private string GetPathBaseName(FileProperties fileProperties)
        {
            if (fileProperties.FileType.HasFlag(FileType.Folder))
                return Path.GetFileName(fileProperties.Filename);

            return fileProperties.Filename.IsShortcut() 
                ? Path.GetFileNameWithoutExtension(fileProperties.Filename)
                : Path.GetFileName(fileProperties.Filename);
        }

        /// <summary>
        /// Folders keep the whole name, so "v1.2" is not cut to "v1"; files lose their last
        /// extension, so "report.docx" gives "report".
        /// </summary>
        private string GetPathBaseNameNoExtension(FileProperties fileProperties)
        {
            return fileProperties.FileType.HasFlag(FileType.Folder) 
                ? Path.GetFileName(fileProperties.Filename) 
                : Path.GetFileNameWithoutExtension(fileProperties.Filename);
        }
    }
}

/*
 * Maps a file path to a FileType by its upper-cased extension, using a table built once from the
 * five extension lists. Directories are detected first from the file's attributes, and extensions
 * not in the table are reported as Other.
 */
namespace Microsoft.WIC.DeskMan.FolderService
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Microsoft.WIC.DeskMan.Common.Schema;

    internal static class FileTypeLookup
    {
        /// <summary>
        /// Entries in this list are classified as Shortcut, not as a separate program type.
        /// </summary>
        public static List<string> ProgramFileNameExtentions = new List<string>()
        {
            ".BAT",".BIN",".CMD",".COM",".CPL",".EXE",
            ".GADGET",".INF1",".INS",".INX",".ISU",".JOB",
            ".JSE",".MSC",".MSI",".MSP",".MST",".PAF",".PIF",
            ".PS1",".REG",".RGS",".SCR",".SCT",".SHB",".SHS",".U3P",
            ".VB",".VBE",".VBS",".VBSCRIPT",".WS",".WSF",".WSH"
        };

        public static List<string> ImageFileNameExtensions = new List<string>()
        {
            ".AI",".ARW",".BMP",".CR2",".DIB",".EPS",".GIF",".HEIC",".HEIF",
            ".IND",".INDD",".INDT",".J2K",".JFI",".JFIF",".JIF",".JP2",".JPE",
            ".JPEG",".JPF",".JPG",".JPM",".JPX",".K25",".MJ2",".NRW",".PNG",
            ".PSD",".RAW",".SVG",".SVGZ",".TIF",".TIFF",".WEBP"
        };

        /// <summary>
        /// Video and audio entries both map to MediaFile, so extensions in both lists, such as
        /// ".3GP" or ".OGG", resolve the same either way.
        /// </summary>
        public static List<string> VideoFileNameExtensions = new List<string>()
        {
            ".3GP", ".3G2", ".ASF", ".AMV", ".AVI", ".DRC", ".FLV", ".FLV", ".FLV", ".F4V", 
            ".F4P", ".F4A", ".F4B", ".GIF", ".M4V", ".MXF", ".MKV", ".MTS", ".M2TS", ".TS", ".MPG",
            ".MP2", ".MPEG", ".MPE", ".MPV", ".MPG", ".MPEG", ".M2V", ".MP4", ".M4P", ".M4V", ".MNG", ".NSV",
            ".OGV", ".OGG", ".MOV", ".QT", ".YUV", ".RM", ".RMVB", ".ROQ", ".SVI", ".GIFV", ".VIV", ".VOB", ".WEBM",
            ".WMV"
        };

        public static List<string> AudioFileNameExtensions = new List<string>()
        {
            ".3GP", ".AA", ".AAC", ".AAX", ".ACT", ".AIFF", ".ALAC", ".AMR", ".APE", ".AU",
            ".AWB", ".DSS", ".DVF", ".FLAC", ".GSM", ".IKLAX", ".IVS", ".M4A", ".M4B", ".M4P",
            ".MMF", ".MP3", ".MPC", ".MSV", ".NMF", ".OGG", ".OGA", ".MOGG", ".OPUS", ".RA",
            ".RM", ".RAW", ".RF64", ".SLN", ".TTA", ".VOC", ".VOX", ".WAV", ".WMA", ".WV",
            ".WEBM", ".8SVX", ".CDA"
        };

        public static List<string> DocumentFileNameExtensions = new List<string>()
        {
            ".DOC", ".DOT", ".WBK", ".DOCX", ".DOCM", ".DOTX", ".DOTM", ".DOCB",
            ".PDF", ".XLS", ".XLT", ".XLM", ".XLSX", ".XLSM", ".XLTX", ".XLTM", ".XLSB", ".XLA",
            ".XLAM", ".XLL", ".XLW", ".PPT", ".POT", ".PPS", ".PPTX", ".PPTM", ".POTX", ".POTM",
            ".PPAM", ".PPSX", ".PPSM", ".SLDX", ".SLDM", ".TXT", ".CVS", ".WPS"
        };

        /// <summary>
        /// A lookup keeps extensions that are listed more than once, and the first entry in list
        /// order wins, so ".GIF" and ".RAW", also listed as video or audio, resolve to ImageFile.
        /// Keys match ordinally, so each list entry must be upper case with its dot to match the
        /// extension Lookup searches for.
        /// </summary>
        private static readonly ILookup<string, FileType> TypeLookup =
            ProgramFileNameExtentions.Select(x => (Extension: x, Type: FileType.Shortcut))
                .Concat(ImageFileNameExtensions.Select(x => (Extension: x, Type: FileType.ImageFile)))
                .Concat(VideoFileNameExtensions.Concat(AudioFileNameExtensions).Select(x => (Extension: x, Type: FileType.MediaFile)))
                .Concat(DocumentFileNameExtensions.Select(x => (Extension: x, Type: FileType.Document)))
                .ToLookup(x => x.Extension, x => x.Type);

        public static FileType Lookup(string path)
        {
            try
            {
                // GetAttributes throws for a missing or inaccessible path, which yields Default.
                var attr = File.GetAttributes(path);
                if (attr.HasFlag(FileAttributes.Directory))
                    return FileType.Folder;
            }
            catch
            {
                return FileType.Default;
            }

            // The extension keeps its dot, so "photo.jpg" gives ".JPG".
            var extension = Path.GetExtension(path).ToUpper();
            var type = TypeLookup[extension].FirstOrDefault();

            // An extension missing from the table gives an empty group, so FirstOrDefault returns
            // default(FileType); Unknown there becomes Other.
            return type == FileType.Unknown
                ? FileType.Other
                : type;
        }
    }
}

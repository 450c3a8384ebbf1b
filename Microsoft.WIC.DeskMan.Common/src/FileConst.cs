using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591
#pragma warning disable CA1028 // Enum Storage should be Int32

namespace Microsoft.WIC.DeskMan.Common
{
    /// <summary>
    /// NTFS file operation constants.
    /// </summary>
    public enum FileConst : long
    {
        /// <summary>
        /// Stored as a long, so this is -1 and not the 32-bit all-ones pattern; comparing it with a
        /// handle needs the width of the handle in mind.
        /// </summary>
        INVALID_HANDLE_VALUE = (-1),
        /// <summary>
        /// Equals 4294967295 in this long enum, so a size read back as a signed int must be widened
        /// unsigned before comparing.
        /// </summary>
        INVALID_FILE_SIZE = (0xFFFFFFFF),
        TIME_ZONE_ID_INVALID = (0xFFFFFFFF),

        /// <summary>
        /// Move methods for file pointers: offsets are taken from the start, the current position
        /// or the end.
        /// </summary>
        FILE_BEGIN = (0),
        FILE_CURRENT = (1),
        FILE_END = (2),

        // dwFlags for LockFileEx
        LOCKFILE_FAIL_IMMEDIATELY = (0x00000001),
        LOCKFILE_EXCLUSIVE_LOCK = (0x00000002),

#pragma warning disable CA1712 // Do not prefix enum values with type name
        /// <summary>
        /// The cast and unchecked keep the high bit as the positive long 2147483648 rather than a
        /// negative int.
        /// </summary>
        FILE_FLAG_WRITE_THROUGH = unchecked((long)0x80000000),
        FILE_FLAG_OVERLAPPED = unchecked((long)0x40000000),
        FILE_FLAG_NO_BUFFERING = unchecked((long)0x20000000),
        FILE_FLAG_RANDOM_ACCESS = unchecked((long)0x10000000),
        FILE_FLAG_SEQUENTIAL_SCAN = unchecked((long)0x08000000),
        FILE_FLAG_DELETE_ON_CLOSE = unchecked((long)0x04000000),
        FILE_FLAG_BACKUP_SEMANTICS = unchecked((long)0x02000000),
        FILE_FLAG_POSIX_SEMANTICS = unchecked((long)0x01000000),
#pragma warning restore CA1712 // Do not prefix enum values with type name
    }

    /// <summary>
    /// NTFS file operation constants.
    /// </summary>
    public enum FileOpenConst
    {
        // dwCreationDistribution values:
        CREATE_NEW = 1,          // Create new file only.
        /// <summary>
        /// Creation values run in sequence from 1, so zero is not a valid disposition.
        /// </summary>
        CREATE_ALWAYS = 2,       // Create new file always.
        OPEN_EXISTING = 3,       // Open file, must exist.
        OPEN_ALWAYS = 4,         // Create new file if not exists, else open.
        TRUNCATE_EXISTING = 5,   // Open existing file, discard existing data.

        // OpenFile files:
        OF_READ = 0x00000000,
        OF_WRITE = 0x00000001,
        OF_READWRITE = 0x00000002,
        /// <summary>
        /// Shares the value 0 with OF_READ, so testing for it with a bitwise AND is always false.
        /// </summary>
        OF_SHARE_COMPAT = 0x00000000,
        OF_SHARE_EXCLUSIVE = 0x00000010,
        OF_SHARE_DENY_WRITE = 0x00000020,
        OF_SHARE_DENY_READ = 0x00000030,
        OF_SHARE_DENY_NONE = 0x00000040,
        OF_PARSE = 0x00000100,
        OF_DELETE = 0x00000200,
        OF_VERIFY = 0x00000400,
        OF_CANCEL = 0x00000800,
        OF_CREATE = 0x00001000,
        OF_PROMPT = 0x00002000,
        OF_EXIST = 0x00004000,
        OF_REOPEN = 0x00008000,
        OFS_MAXPATHNAME = 128,

    }
}

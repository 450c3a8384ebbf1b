#pragma warning disable CA1712 // Do not prefix enum values with type name

namespace Microsoft.WIC.DeskMan.Common
{
    /// <summary>
    /// DiskDrive, Win32 API constants.
    /// </summary>
    public enum WinDiskConst
    {
        // Type of drive values
        DRIVE_REMOVABLE = 2, // The disk can be removed from the drive.
        DRIVE_FIXED = 3, // The disk cannot be removed from the drive.
        DRIVE_REMOTE = 4, // The drive is a remote (network) drive.
        DRIVE_CDROM = 5, // The drive is a CD-ROM drive.
        DRIVE_RAMDISK = 6, // The drive is a RAM disk.

        // A file type is a value representing the type of file. 
        // Constants for GetFileType:
        FILE_TYPE_UNKNOWN = 0x0000,
        FILE_TYPE_DISK = 0x0001,
        FILE_TYPE_CHAR = 0x0002,
        FILE_TYPE_PIPE = 0x0003,
        /// <summary>
        /// Tested as a flag bit that can sit alongside the low type values.
        /// </summary>
        FILE_TYPE_REMOTE = 0x8000,
        
        // Console constnats:
        STD_INPUT_HANDLE = -10,
        STD_OUTPUT_HANDLE = -11,
        STD_ERROR_HANDLE = -12
    }
}

/*
 * Access-right bits, stored as uint and combined with bitwise OR: the low nine bits are file and
 * directory rights, and bits 16 to 20 are the standard rights.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CA1712 // Do not prefix enum values with type name

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Usage",
        "CA2217:Do not mark enums with FlagsAttribute",
        Justification = "ShareAccessType is a convenience wrapper over native type(s).")]
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    [Flags]
    public enum ShareAccessType : uint
    {
        FILE_LIST_DIRECTORY = 0x00000001,
        FILE_ADD_FILE = 0x00000002,
        FILE_ADD_SUBDIRECTORY = 0x00000004,
        FILE_READ_EA = 0x00000008,
        FILE_WRITE_EA = 0x00000010,
        FILE_TRAVERSE = 0x00000020,
        FILE_DELETE_CHILD = 0x00000040,
        FILE_READ_ATTRIBUTES = 0x00000080,
        FILE_WRITE_ATTRIBUTES = 0x00000100,

        /// <summary>
        /// These five carry the same numbers as the like-named SecurityConst members, but moving a
        /// value between the two enums needs a cast.
        /// </summary>
        DELETE = 0x00010000,
        READ_CONTROL = 0x00020000,
        WRITE_DAC = 0x00040000,
        WRITE_OWNER = 0x00080000,
        SYNCHRONIZE = 0x00100000
    }
}

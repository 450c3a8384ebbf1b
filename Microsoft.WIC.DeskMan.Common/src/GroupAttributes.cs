/*
 * Bit flags for a group entry, stored as uint and combined with bitwise OR.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    [Flags]
    public enum GroupAttributes : uint
    {
        Mandatory = 0x00000001,
        EnabledByDefault = 0x00000002,
        Enabled = 0x00000004,
        Owner = 0x00000008,
        UseForDenyOnly = 0x00000010,
        /// <summary>
        /// LogonId covers two high bits, so HasFlag(LogonId) is true only when both bits are set.
        /// </summary>
        LogonId = 0xC0000000,
        Resource = 0x20000000
    };
}

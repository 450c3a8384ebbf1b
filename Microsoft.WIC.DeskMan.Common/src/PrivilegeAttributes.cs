/*
 * Bit flags for a privilege entry's state, stored as uint.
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
    public enum PrivilegeAttributes : uint
    {
        /// <summary>
        /// Disabled is zero, so HasFlag(Disabled) is always true; checking for it means comparing
        /// the whole value with zero.
        /// </summary>
        Disabled = 0x00000000,
        EnabledByDefault = 0x00000001,
        Enabled = 0x00000002,
        UsedForAccess = 0x80000000
    }
}

/*
 * Bit flags, stored as uint, that select which parts of a security descriptor an operation covers;
 * values combine with bitwise OR.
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
    public enum SECURITY_INFORMATION : uint
    {
        OWNER_SECURITY_INFORMATION = 0x00000001,
        GROUP_SECURITY_INFORMATION = 0x00000002,
        DACL_SECURITY_INFORMATION = 0x00000004,
        SACL_SECURITY_INFORMATION = 0x00000008,
        /// <summary>
        /// The protect and unprotect flags sit in the four high bits, apart from the four low bits
        /// that select descriptor parts.
        /// </summary>
        PROTECTED_DACL_SECURITY_INFORMATION = 0x80000000,
        PROTECTED_SACL_SECURITY_INFORMATION = 0x40000000,
        UNPROTECTED_DACL_SECURITY_INFORMATION = 0x20000000,
        UNPROTECTED_SACL_SECURITY_INFORMATION = 0x10000000
    }
}

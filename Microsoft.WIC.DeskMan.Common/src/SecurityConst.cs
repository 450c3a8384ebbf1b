/*
 * Security constants in one long-backed enum: impersonation levels, those levels shifted into bits
 * 16 and up, standard and generic access bits, and mutex masks built by OR-ing other members.
 * Several members share a value, such as SECURITY_IMPERSONATION and READ_CONTROL, so turning a
 * value back into a name is ambiguous.
 */
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CA1028 // Enum Storage should be Int32
#pragma warning disable CA1712 // Do not prefix enum values with type name

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Naming",
        "CA1720:Identifier contains type name",
        Justification = "To match native constant name.")]
    public enum SecurityConst : long
    {
        // Various wrapper constants.
        SecurityAnonymous = (0),
        SecurityIdentification = (1),
        SecurityImpersonation = (2),
        SecurityDelegation = (3),

        // Access control rights masks.
        SECURITY_ANONYMOUS = (SecurityAnonymous << 16),
        /// <summary>
        /// Example: SecurityImpersonation is 2, and 2 &lt;&lt; 16 gives 0x00020000, the same value
        /// as READ_CONTROL.
        /// </summary>
        SECURITY_IDENTIFICATION = (SecurityIdentification << 16),
        SECURITY_IMPERSONATION = (SecurityImpersonation << 16),
        SECURITY_DELEGATION = (SecurityDelegation << 16),
        SECURITY_CONTEXT_TRACKING = (0x00040000),
        SECURITY_EFFECTIVE_ONLY = (0x00080000),
        SECURITY_SQOS_PRESENT = (0x00100000),
        /// <summary>
        /// 0x001F0000 is the field of the shifted levels (bits 16 and 17) OR-ed with the three
        /// flags above it.
        /// </summary>
        SECURITY_VALID_SQOS_FLAGS = (0x001F0000),

        // Standard Share Access Mask constants
        DELETE = (0x00010000),
        READ_CONTROL = (0x00020000),
        WRITE_DAC = (0x00040000),
        WRITE_OWNER = (0x00080000),
        SYNCHRONIZE = (0x00100000),
        STANDARD_RIGHTS_REQUIRED = (0x000F0000),
        STANDARD_RIGHTS_READ = (READ_CONTROL),
        STANDARD_RIGHTS_WRITE = (READ_CONTROL),
        STANDARD_RIGHTS_EXECUTE = (READ_CONTROL),
        STANDARD_RIGHTS_ALL = (0x001F0000),
        SPECIFIC_RIGHTS_ALL = (0x0000FFFF),

        // Standard Access bits,
        ACCESS_SYSTEM_SECURITY = (0x01000000),
        MAXIMUM_ALLOWED = (0x02000000),
        GENERIC_READ = unchecked((long)0x80000000),
        GENERIC_WRITE = 0x40000000,
        GENERIC_EXECUTE = 0x20000000,
        GENERIC_ALL = 0x10000000,

        // Thread/process access mask constants.
        MUTANT_QUERY_STATE = (0x00000001),
        /// <summary>
        /// Example: 0x000F0000 | 0x00100000 | 0x1 gives 0x001F0001.
        /// </summary>
        MUTANT_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED|SYNCHRONIZE|MUTANT_QUERY_STATE),

        MUTEX_MODIFY_STATE = (0x00000001),
        MUTEX_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED|SYNCHRONIZE|MUTEX_MODIFY_STATE)
    }
}

/*
 * Impersonation levels 0 to 3 as a uint enum; the same numbers appear as the first four members of
 * the long-backed SecurityConst.
 */
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CA1028 // Enum Storage should be Int32

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Naming",
        "CA1720:Identifier contains type name")]
    public enum SecurityImpersonationLevel : uint
    {
        SecurityAnonymous = 0,
        SecurityIdentification = 1,
        SecurityImpersonation = 2,
        SecurityDelegation = 3
    }
}

/*
 * Token information classes as a uint enum starting at 1, with later members counting up in order.
 */
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CA1712, CA1724, CA1720

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    public enum TokenInformationClass : uint
    {
        /// <summary>
        /// Counting on from 1 gives TokenPrivileges 3, TokenSessionId 12 and TokenSandBoxInert 15;
        /// no member is 0.
        /// </summary>
        TokenUser = 1,
        TokenGroups,
        TokenPrivileges,
        TokenOwner,
        TokenPrimaryGroup,
        TokenDefaultDacl,
        TokenSource,
        TokenType,
        TokenImpersonationLevel,
        TokenStatistics,
        TokenRestrictedSids,
        TokenSessionId,
        TokenGroupsAndPrivileges,
        TokenSessionReference,
        TokenSandBoxInert
    }
}

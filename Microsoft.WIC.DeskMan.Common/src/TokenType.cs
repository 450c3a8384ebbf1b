/*
 * Token kinds as a uint enum: TokenPrimary is 1 and TokenImpersonation, counting on, is 2, so the
 * default value 0 matches no member.
 */
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Naming",
        "CA1720:Identifier contains type name")]
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    public enum TokenType : uint
    {
        TokenPrimary = 1,
        TokenImpersonation
    }
}

/*
 * Account-type values stored as uint and numbered from 1 in declaration order.
 */
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    public enum SID_NAME_USE : uint
    {
        /// <summary>
        /// Later members count up from 1, so SidTypeComputer is 9 and no member is 0.
        /// </summary>
        SidTypeUser = 1,
        SidTypeGroup,
        SidTypeDomain,
        SidTypeAlias,
        SidTypeWellKnownGroup,
        SidTypeDeletedAccount,
        SidTypeInvalid,
        SidTypeUnknown,
        SidTypeComputer
    }
}

/*
 * Trustee kinds as a uint enum with no explicit values, so numbering follows declaration order and
 * a reorder changes every value after the move.
 */
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Naming",
        "CA1724:TypeNames should not match namespaces",
        Justification = "To match native enum name.")]
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    public enum TRUSTEE_TYPE : uint
    {
        /// <summary>
        /// TRUSTEE_IS_UNKNOWN is 0, which is also the default of an unset field;
        /// TRUSTEE_IS_COMPUTER is 8.
        /// </summary>
        TRUSTEE_IS_UNKNOWN,
        TRUSTEE_IS_USER,
        TRUSTEE_IS_GROUP,
        TRUSTEE_IS_DOMAIN,
        TRUSTEE_IS_ALIAS,
        TRUSTEE_IS_WELL_KNOWN_GROUP,
        TRUSTEE_IS_DELETED,
        TRUSTEE_IS_INVALID,
        TRUSTEE_IS_COMPUTER
    }
}

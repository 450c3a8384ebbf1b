/*
 * Two-member uint enum with no explicit values, so NO_MULTIPLE_TRUSTEE is 0 and
 * TRUSTEE_IS_IMPERSONATE is 1.
 */
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.WIC.DeskMan.Common
{
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    public enum MULTIPLE_TRUSTEE_OPERATION : uint
    {
        NO_MULTIPLE_TRUSTEE,
        TRUSTEE_IS_IMPERSONATE
    }
}

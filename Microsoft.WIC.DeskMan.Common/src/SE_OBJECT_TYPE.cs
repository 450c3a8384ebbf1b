/*
 * Kinds of securable object as a uint enum whose numbering depends on member order.
 */
using System.Diagnostics.CodeAnalysis;

namespace Microsoft.WIC.DeskMan.Common
{
    /// <summary>
    /// Defines Windows types of securable objects
    /// </summary>
    [SuppressMessage(
        "Design",
        "CA1028:Enum Storage should be Int32",
        Justification = "To match native enum type.")]
    public enum SE_OBJECT_TYPE : uint
    {
        /// <summary>
        /// Only this member has an explicit value and the rest count up by one, so SE_FILE_OBJECT
        /// is 1 and SE_REGISTRY_WOW64_32KEY is 12.
        /// </summary>
        SE_UNKNOWN_OBJECT_TYPE = 0,
        SE_FILE_OBJECT,
        SE_SERVICE,
        SE_PRINTER,
        SE_REGISTRY_KEY,
        SE_LMSHARE,
        SE_KERNEL_OBJECT,
        SE_WINDOW_OBJECT,
        SE_DS_OBJECT,
        SE_DS_OBJECT_ALL,
        SE_PROVIDER_DEFINED_OBJECT,
        SE_WMIGUID_OBJECT,
        SE_REGISTRY_WOW64_32KEY
    }
}

/*
 * Single-member int enum holding the descriptor revision number, 1.
 */
namespace Microsoft.WIC.DeskMan.Common
{
    public enum SecurityDescriptorRevision
    {
        SECURITY_DESCRIPTOR_REVISION = 1
    }
}

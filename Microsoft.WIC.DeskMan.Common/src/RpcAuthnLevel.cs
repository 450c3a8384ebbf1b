/*
 * Authentication levels as ints from 0 to 6, each value set explicitly.
 */
namespace Microsoft.WIC.DeskMan.Common
{
    public enum RpcAuthnLevel
    {
        Default = 0,
        None = 1,
        Connect = 2,
        Call = 3,
        Pkt = 4,
        PktIntegrity = 5,
        PktPrivacy = 6
    }
}

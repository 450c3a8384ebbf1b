/*
 * Impersonation levels as ints from 0 to 4, each value set explicitly.
 */
namespace Microsoft.WIC.DeskMan.Common
{
    public enum RpcImpLevel
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4
    }
}

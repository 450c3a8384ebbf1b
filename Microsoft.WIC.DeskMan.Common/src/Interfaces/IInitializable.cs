namespace Microsoft.WIC.DeskMan.Common.Interfaces
{
    /// <summary>
    /// A service that is set up once after the container is built; false means it failed.
    /// </summary>
    public interface IInitializable
    {
        bool Initialize();
    }
}

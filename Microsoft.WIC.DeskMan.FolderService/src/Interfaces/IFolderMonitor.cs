/*
 * Events carrying the path of an entry added to or changed in a monitored folder.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Interfaces
{
    public delegate void ItemAddDelegate(string path);
    public delegate void ItemChangeDelegate(string path);

    public interface IFolderMonitor
    {
        event ItemAddDelegate OnItemAdd;
        event ItemChangeDelegate OnItemChange;
    }
}

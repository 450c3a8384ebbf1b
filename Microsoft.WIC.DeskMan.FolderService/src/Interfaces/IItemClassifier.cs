/*
 * Classifies a named item, returning its FileProperties.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Interfaces
{    
    using Microsoft.WIC.DeskMan.Common.Schema;

    public interface IItemClassifier
    {
        FileProperties GetProperties(string itemName);
    }
}

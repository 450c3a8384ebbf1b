using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.Common.Interfaces
{
    /// <summary>
    /// Arranges the desktop icons into the boxes of the applied profile.
    /// </summary>
    public interface IDeskSorter
    {
        bool EnableAutoSort { get; set; }

        bool EnableAutoSortNewItem { get; set; }

        bool ApplyProfile(Profile profile);

        bool TriggerSort();

        bool ToggleDesktopIcons();
    }
}

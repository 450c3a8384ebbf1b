#nullable enable

using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.ViewModels.Models
{
    /// <summary>
    /// One built-in layout with its profile loaded from a file.
    /// </summary>
    public sealed class DefaultSettingModel
    {
        /// <summary>
        /// Profile Id
        /// </summary>
        public string Id { get; init; }

        /// <summary>
        /// Thumbnail image of the layout
        /// </summary>
        public string Image { get; init; }

        /// <summary>
        /// Name of the layout
        /// </summary>
        public string Name { get; init; }

        /// <summary>
        /// Profile of the layout
        /// </summary>
        public Profile Profile { get; init; }
    }
}

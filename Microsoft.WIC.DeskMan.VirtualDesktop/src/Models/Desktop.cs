using System;

namespace Microsoft.WIC.DeskMan.VirtualDesktop.Models
{
    /// <summary>
    /// Represents a desktop
    /// </summary>
    public class Desktop
    {
        /// <summary>
        /// Gets or sets desktop Guid
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets desktop name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets desktop index
        /// </summary>
        public int Index { get; set; }
    }
}

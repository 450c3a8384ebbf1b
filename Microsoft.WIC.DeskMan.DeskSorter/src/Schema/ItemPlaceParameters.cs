using System.Collections.Generic;
using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.DeskSorter.Schema
{
    public class ItemPlaceParameters
    {
        /// <summary>
        /// Monitor and PrimaryMonitor must be set before use; the null! initialisers only silence
        /// nullability warnings.
        /// </summary>
        public List<Monitor> Monitors { get; set; } = null!;

        public Monitor PrimaryMonitor { get; set; } = null!;

        /// <summary>
        /// This is needed if displays are not "continuous" (start at 0 and are physically adjacent)
        /// </summary>
        public Position<int> PhysicalOffset { get; set; }

        public Position<int> Spacing { get; set; }

        public Position<int> MinimalMargin { get; set; }
        
        /// <summary>
        /// Added to the top-left of the area for the first item and again whenever a new row
        /// starts.
        /// </summary>
        public Position<int> PositionOffset { get; set; }

        public Position<int> ExtraSpacing { get; set; }

        public bool AlignToGrid { get; set; }

        /// <summary>
        /// When true, work-area coordinates are multiplied by the primary monitor's Scale
        /// percentage.
        /// </summary>
        public bool IsVirtualDisplaySize { get; set; }
    }
}

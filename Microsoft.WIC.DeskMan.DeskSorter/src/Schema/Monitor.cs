/*
 * Holds one display's full rectangle, work area and primary flag, plus Scale, which callers divide
 * by 100 to get a multiplier, so 150 gives 1.5.
 */
using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.DeskSorter.Schema
{
    public class Monitor
    {
        public Monitor(Rectangle<int> display, in Rectangle<int> workArea, bool isPrimary, uint scale)
        {
            Display = display;
            WorkArea = workArea;
            IsPrimary = isPrimary;
            Scale = scale;
        }

        public Rectangle<int> Display { get; }

        public Rectangle<int> WorkArea { get; }

        public bool IsPrimary { get; }

        public uint Scale { get; }
    }
}

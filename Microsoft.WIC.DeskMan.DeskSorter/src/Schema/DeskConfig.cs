/*
 * Pairs a desktop rectangle with a Profile, which stays null until assigned.
 */
using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.DeskSorter.Schema
{
    internal class DeskConfig
    {
        public Rectangle<int> Area { get; set; }

        public Profile Profile { get; set; } = null!;
    }
}

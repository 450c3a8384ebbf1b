/*
 * Bit flags combined with |; each bit matches a DeskItem property name, and Default selects only
 * Name.
 */
using System;

namespace Microsoft.WIC.DeskMan.DeskSorter.Schema
{
    [Flags]
    public enum GetDeskItemsFlags
    {
        None = 0,

        Name = 1 << 0,

        Position = 1 << 1,

        Id = 1 << 2,

        Rect = 1 << 3,

        Default = Name,
    }
}

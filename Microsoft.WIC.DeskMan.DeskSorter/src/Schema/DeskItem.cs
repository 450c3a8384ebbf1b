/*
 * Describes one desktop item as its file properties plus a name, id, index, settable position and
 * rectangle, with one shared comparer for removing duplicate items.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.DeskSorter.Schema
{
    public class DeskItem : FileProperties
    {
        public DeskItem(string name, int id, int index, in Position<int> position, in Rectangle<int> rect, FileProperties properties) : base(properties)
        {
            Name = name;
            Id = id;
            Index = index;
            Position = position;
            Rect = rect;
        }

        public string Name { get; }

        public int Index { get; }

        public int Id { get; }

        public Position<int> Position { get; set; }

        public Rectangle<int> Rect { get; }

        public static DeskItemFileNameEqualityComparer FileNameEqualityComparer = new();
    }

    public class DeskItemFileNameEqualityComparer : IEqualityComparer<DeskItem>
    {
        public bool Equals(DeskItem? x, DeskItem? y)
        {
            // Equality and hashing use only the inherited Filename, so items with the same file
            // but different names, ids or positions are treated as equal, for example in a HashSet
            // or Distinct.
            return x!.Filename == y!.Filename;
        }

        public int GetHashCode([DisallowNull] DeskItem obj)
        {
            return obj.Filename.GetHashCode();
        }
    }
}

/*
 * Computes how far the primary monitor's origin lies from the leftmost and topmost monitor edges
 * in a multi-monitor layout. The public method builds an adjacency matrix of monitors whose
 * display rectangles touch and picks out the primary, leftmost and topmost monitors. It then runs
 * a breadth-first search for the shortest chain of touching monitors from the primary to each
 * extreme, summing the change in left or top edge along each chain. The helpers keep no state, so
 * the only ordering is that the matrix and indices exist before the searches. The entry point is
 * marked Obsolete with error set to true, so any call to it fails to build.
 */
using System;
using System.Collections.Generic;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.DeskSorter.Schema;

namespace Microsoft.WIC.DeskMan.DeskSorter.Extensions
{
    public static class DeskSorterExtensions
    {
        /// <summary>
        /// Get offset between coordinates of primary display x:0 y:0 and real x:0 y:0.
        /// This is required because existing API GetClipCursor always interpret positions relative to
        /// real primary display - no matter if the display is not considered "primary" in windows settings.
        /// </summary>
        /// <param name="monitors">list of monitors</param>
        /// <param name="isVirtualDisplaySize">if true, return virtual offset, otherwise return physical offset</param>
        /// <returns></returns>
        [Obsolete("This hack is not necessary after setting program DPI aware", true)]
        public static Position<int> GetPrimaryScreenPhysicalOffset(this List<Monitor> monitors, bool isVirtualDisplaySize = false)
        {
            // A single monitor needs no correction, so a zero offset is returned without building
            // the graph.
            if (monitors.Count == 1)
            {
                return new Position<int>();
            }
            var adjacent = GetAjacentArray(monitors);
            var (indexOfPrimary, indexOfLeftMost, indexOfTopMost) = GetMonitorIndices(monitors);

            // calculate x coordinate
            var pathFromPrimaryToLeftMost = Bfs(adjacent, monitors.Count, indexOfPrimary, indexOfLeftMost);

            var offsetX = 0;
            var previousEdgeX = 0;
            foreach (var node in pathFromPrimaryToLeftMost!)
            {
                double scale = isVirtualDisplaySize ? monitors[node].Scale / 100d : 1;
                // Each hop adds the distance from the previous left edge to this monitor's left
                // edge, optionally scaled by this monitor's Scale; e.g. lefts -1920 then -3840 at
                // scale 100 take offsetX through 1920 to 3840, and at scale 150 each hop adds 2880
                // instead.
                offsetX += (int)((previousEdgeX - monitors[node].Display.TopLeft.X) * scale);
                previousEdgeX = monitors[node].Display.TopLeft.X;
            }

            // calculate y coordinate
            var pathFromPrimaryToTopMost = Bfs(adjacent, monitors.Count, indexOfPrimary, indexOfTopMost);

            var offsetY = 0;
            var previousEdgeY = 0;
            foreach (var node in pathFromPrimaryToTopMost!)
            {
                double scale = isVirtualDisplaySize ? monitors[node].Scale / 100d : 1;
                offsetY += (int)((previousEdgeY - monitors[node].Display.TopLeft.Y) * scale);
                previousEdgeY = monitors[node].Display.TopLeft.Y;
            }
            return new Position<int>(offsetX, offsetY);
        }

        /// <summary>
        /// Fills a symmetric n×n matrix by testing each unordered pair once; the diagonal stays
        /// false.
        /// </summary>
        private static bool[,] GetAjacentArray(this List<Monitor> monitors)
        {
            var n = monitors.Count;
            var adjacent = new bool[n, n];
            for (var i = 0; i < n - 1; i++)
            {
                for (var j = i + 1; j < n; j++)
                {
                    var a = monitors[i].Display;
                    var b = monitors[j].Display;
                    if (IsAdjacent(a, b))
                    {
                        adjacent[j, i] = adjacent[i, j] = true;
                    }
                }
            }
            return adjacent;
        }

        private static bool IsAdjacent(in Rectangle<int> a, in Rectangle<int> b)
        {
            // Rectangles count as touching when a vertical edge of one lies on a vertical edge of
            // the other and their Y ranges overlap, or likewise for horizontal edges; the
            // comparisons are inclusive, so (0,0)-(1920,1080) and (1920,1080)-(3840,2160), which
            // meet only at a corner, count as adjacent.
            if (a.TopLeft.X == b.BottomRight.X || a.BottomRight.X == b.TopLeft.X)
            {
                return a.TopLeft.Y <= b.BottomRight.Y && a.BottomRight.Y >= b.TopLeft.Y;
            }
            if (a.TopLeft.Y == b.BottomRight.Y || a.BottomRight.Y == b.TopLeft.Y)
            {
                return a.TopLeft.X <= b.BottomRight.X && a.BottomRight.X >= b.TopLeft.X;
            }
            return false;
        }

        private static (int indexOfPrimary, int indexOfLeftMost, int indexOfTopMost) GetMonitorIndices(this List<Monitor> monitors)
        {
            var indexOfPrimary = -1;
            var indexOfTopMost = -1;
            var indexOfLeftMost = -1;
            // The minimums start at 0, so only a monitor with a negative left or top becomes
            // leftmost or topmost; if there is none, the primary is used instead. If several
            // monitors are primary, the last one wins; if none is, the method throws.
            var minTopLeftY = 0;
            var minTopLeftX = 0;
            for (var i = 0; i < monitors.Count; i++)
            {
                if (monitors[i].IsPrimary)
                {
                    indexOfPrimary = i;
                }
                if (monitors[i].Display.TopLeft.X < minTopLeftX)
                {
                    minTopLeftX = monitors[i].Display.TopLeft.X;
                    indexOfLeftMost = i;
                }
                if (monitors[i].Display.TopLeft.Y < minTopLeftY)
                {
                    minTopLeftY = monitors[i].Display.TopLeft.Y;
                    indexOfTopMost = i;
                }
            }
            if (indexOfPrimary == -1)
            {
                throw new Exception($"Invalid monitor layouts");
            }
            if (indexOfLeftMost == -1)
            {
                indexOfLeftMost = indexOfPrimary;
            }
            if (indexOfTopMost == -1)
            {
                indexOfTopMost = indexOfPrimary;
            }
            return (indexOfPrimary, indexOfLeftMost, indexOfTopMost);
        }

        /// <summary>
        /// Find path from source to target through adjacent relationship
        /// </summary>
        /// <returns>path from source excluding source to target including target if any, null if path cannot be found</returns>
        private static List<int>? Bfs(bool[,] adjacent, int count, int source, int target)
        {
            // Paths exclude the source, so when source equals target the result is an empty path
            // and the caller's loop adds nothing.
            if (source == target)
            {
                return new List<int>();
            }
            // Nodes are marked as they are enqueued, so each enters the queue at most once and
            // count slots are enough; l is the read cursor and r the write cursor.
            var queue = new int[count];
            var l = 0;
            var r = 0;
            var parents = new int[count];
            for (var i = 0; i < count; i++)
            {
                parents[i] = -1;
            }
            // In parents, -1 means unvisited, -2 marks the source, and any other value is the node
            // that first reached this one.
            parents[source] = -2; // mark as visited
            queue[r++] = source;

            while (l < r)
            {
                for (var i = 0; i < count; i++)
                {
                    if (parents[i] != -1 || !adjacent[queue[l], i]) continue;
                    queue[r++] = i;
                    parents[i] = queue[l];
                }
                ++l;
                // The target is checked after each node's neighbours are expanded, so the search
                // stops at the first layer that reaches it, giving a path with the fewest hops.
                if (parents[target] != -1)
                {
                    // reverse path from target to source
                    var reversePath = new List<int>();
                    var c = target;
                    // Walking back through parents stops at the source, so the source is never
                    // added to the path.
                    while (c != source)
                    {
                        reversePath.Add(c);
                        c = parents[c];
                    }
                    reversePath.Reverse();
                    return reversePath;
                }
            }
            return null;
        }
    }
}

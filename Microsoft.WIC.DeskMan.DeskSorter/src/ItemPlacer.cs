/*
 * Hands out grid positions for desktop items, one at a time, inside a box. The constructor turns
 * the box into a pixel area on the primary monitor: box coordinates are multiplied by the
 * display's bottom-right corner, clamped to the work area, scaled, shifted by the physical offset,
 * shrunk by the margin and optionally snapped to the grid. GetItemPosition returns the current
 * slot, then advances a cursor from left to right, starting a new row when the next slot would
 * pass the right edge.
 */
using System;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.DeskSorter.Extensions;
using Microsoft.WIC.DeskMan.DeskSorter.Schema;

namespace Microsoft.WIC.DeskMan.DeskSorter
{
    /// <summary>
    /// Places items row by row in a grid inside a box of a possibly multi-monitor desktop.
    /// </summary>
    public class ItemPlacer
    {
        private readonly ItemPlaceParameters _parameters;

        private Rectangle<int> _area;

        private Position<int> _currentPosition;

        /// <summary>
        /// The step between slots on each axis: Spacing plus ExtraSpacing.
        /// </summary>
        private Position<int> _totalSpacing;

        public ItemPlacer(Box box, ItemPlaceParameters parameters)
        {
            _parameters = parameters;
            _totalSpacing = new Position<int>(
                    _parameters.Spacing.X + _parameters.ExtraSpacing.X,
                    _parameters.Spacing.Y + _parameters.ExtraSpacing.Y);
            // _totalSpacing must be set before GetBoxArea runs, because grid alignment divides by
            // it.
            _area = GetBoxArea(box);
            _currentPosition = new Position<int>(
                _area.TopLeft.X + parameters.PositionOffset.X,
                _area.TopLeft.Y + parameters.PositionOffset.Y);
        }
        
        private Rectangle<int> GetBoxArea(Box box)
        {
            var monitor = _parameters.PrimaryMonitor;
            var offset = _parameters.PhysicalOffset;
            // scaling factor applies to physical coordinates
            int left, top, right, bottom;
            left = (int)(monitor.Display.BottomRight.X * box.Rectangle.TopLeft.X);
            top = (int)(monitor.Display.BottomRight.Y * box.Rectangle.TopLeft.Y);
            right = (int)(monitor.Display.BottomRight.X * box.Rectangle.BottomRight.X);
            bottom = (int)(monitor.Display.BottomRight.Y * box.Rectangle.BottomRight.Y);
            // Clamping happens before scaling, so the work area and the display coordinates are
            // compared in the same unscaled space.
            left = Math.Max(left, monitor.WorkArea.TopLeft.X);
            top = Math.Max(top, monitor.WorkArea.TopLeft.Y);
            right = Math.Min(right, monitor.WorkArea.BottomRight.X);
            bottom = Math.Min(bottom, monitor.WorkArea.BottomRight.Y);

            double scale = _parameters.IsVirtualDisplaySize ? monitor.Scale / 100d : 1;
            // The margin is added to left and top and subtracted from right and bottom, shrinking
            // the area on every side.
            left = (int)(scale * left) + offset.X + _parameters.MinimalMargin.X;
            top  = (int)(scale * top) + offset.Y + _parameters.MinimalMargin.Y;
            right = (int)(scale * right) + offset.X - _parameters.MinimalMargin.X;
            bottom = (int)(scale * bottom) + offset.Y - _parameters.MinimalMargin.Y;

            if (_parameters.AlignToGrid)
            {
                // Left and top round up and right and bottom round down to multiples of the step,
                // so the area only shrinks; with step 100, 130 becomes 200 and 1850 becomes 1800.
                // A zero step makes % throw DivideByZeroException.
                left = RightAlign(left, _totalSpacing.X);
                top = RightAlign(top, _totalSpacing.Y);
                right = LeftAlign(right, _totalSpacing.X);
                bottom = LeftAlign(bottom, _totalSpacing.Y);
            }
            return new Rectangle<int>()
            {
                TopLeft = new Position<int>(left, top),
                BottomRight = new Position<int>(right, bottom)
            };
        }

        private static int LeftAlign(int x, int n)
        {
            return x - x % n;
        }
        private static int RightAlign(int x, int n)
        {
            var r = x % n;
            return r == 0 ? x : x + n - r;
        }
        
        public Position<int> GetItemPosition()
        {
            var position = new Position<int>(_currentPosition);
            _currentPosition.X += _totalSpacing.X;
            // The test looks one slot ahead: with the area spanning 0 to 500 and a step of 100, X
            // runs 0, 100, 200, 300, 400 before returning to the left edge.
            if (_currentPosition.X + _totalSpacing.X > _area.BottomRight.X)
            {
                // go to next row
                _currentPosition.X = _area.TopLeft.X + _parameters.PositionOffset.X;
                _currentPosition.Y += _totalSpacing.Y;
            }
            return position;
        }
    }
}

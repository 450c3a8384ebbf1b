/*
 * Arranges desktop icons into the boxes of a profile, using rules that assign each item to a box.
 * SetProfile must run first: it stores the profile, builds the rule matcher and creates one
 * scheduler pair per box. TriggerSort reads every item, groups the items by box and moves each
 * group into slots that an ItemPlacer hands out. When new-item sorting is on, the profile has more
 * than one box and at least one rule, a background loop polls the desk every second. It queues
 * placement of added items on the exclusive scheduler of the box they belong to. Changing the
 * profile or the toggle cancels the running loop's token and may start a new loop.
 */
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.DeskSorter.Schema;
using Microsoft.WIC.DeskMan.FolderService.Interfaces;
using Microsoft.WIC.DeskMan.Rule.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.WIC.DeskMan.DeskSorter
{
    public class DeskSorter : IDeskSorter
    {
        private readonly Desk _desk;
        private readonly IFolderMonitor _folderMonitor;
        private readonly IRuleMatcherFactory _ruleMatcherFactory;
        private IRuleMatcher _ruleMatcher;
        private Profile _activeProfile;
        private CancellationTokenSource _autoSortCancelTokenSource;
        /// <summary>
        /// One pair per box id, rebuilt by SetProfile; the exclusive scheduler runs queued
        /// auto-sort work for a box one task at a time.
        /// </summary>
        private Dictionary<Guid, ConcurrentExclusiveSchedulerPair> _schedulers;
        /// <summary>
        /// Rebuilt on each monitor restart, so each factory carries the cancellation token of the
        /// loop that uses it.
        /// </summary>
        private Dictionary<Guid, TaskFactory> _autoSortTaskFactories;
        private const int AutoSortMinDelayInMs = 2000;
        /// <summary>
        /// Replaced on each restart and never awaited here.
        /// </summary>
        private Task _deskItemMonitorTask;

        public DeskSorter(Desk desk, IFolderMonitor folderMonitor, IRuleMatcherFactory ruleMatcherFactory)
        {
            _desk = desk;
            _folderMonitor = folderMonitor;
            _ruleMatcherFactory = ruleMatcherFactory;
            _autoSortCancelTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Only gates the full sort in ApplyProfile; the new-item monitor does not read it.
        /// </summary>
        public bool EnableAutoSort { get; set; } = true;

        private bool _enableAutoSortNewItem = true;

        public bool EnableAutoSortNewItem 
        {
            get
            {
                return _enableAutoSortNewItem;
            }

            set
            {
                _enableAutoSortNewItem = value;
                // Any assignment, even of the same value, cancels the current loop and
                // re-evaluates whether to start a new one.
                SetDeskItemChangeMonitor();
            }
        }


        public bool SetProfile(Profile profile)
        {
            // When Equals reports a match, the matcher, schedulers and monitor are left untouched.
            if (_activeProfile != null && _activeProfile.Equals(profile))
            {
                return true;
            }

            // The matcher and schedulers are built from this stored copy, not from the caller's
            // instance.
            _activeProfile = profile.DeepClone();
            _ruleMatcher = _ruleMatcherFactory.CreateRuleMatcher(_activeProfile.Rules);
            // Null Boxes leaves _schedulers null. Duplicate box ids make ToDictionary throw.
            _schedulers = _activeProfile.Boxes?.ToDictionary(x => x.Id, x => new ConcurrentExclusiveSchedulerPair());

            SetDeskItemChangeMonitor();

            return true;
        }

        private void SetDeskItemChangeMonitor()
        {
            // Stopping the previous loop and its factories first, then nulling the source, means
            // no loop runs when the check below fails.
            _autoSortCancelTokenSource?.Cancel();
            _autoSortCancelTokenSource?.Dispose();
            _autoSortCancelTokenSource = null;

            // For example, a profile with one box and three rules starts no monitor.
            if (_enableAutoSortNewItem &&
                _activeProfile?.Boxes?.Count > 1 &&
                _activeProfile?.Rules?.Count > 0)
            {
                _autoSortCancelTokenSource = new CancellationTokenSource();

                _autoSortTaskFactories = _activeProfile.Boxes?.ToDictionary(
                    x => x.Id,
                    x => new TaskFactory(
                        _autoSortCancelTokenSource.Token,
                        TaskCreationOptions.None,
                        TaskContinuationOptions.None,
                        _schedulers?[x.Id]?.ExclusiveScheduler));

                // The token is read here, not inside the lambda, so a later reconfiguration cannot
                // hand this loop its successor's token or a null source.
                var token = _autoSortCancelTokenSource.Token;
                // Passing the token as well means the task never starts if the token is already
                // cancelled.
                _deskItemMonitorTask = Task.Run(async () => await DeskItemChangeMonitor(token), token);
            }
        }

        public bool ApplyProfile(Profile profile)
        {
            // SetProfile as shown always returns true. The wallpaper path is read from the
            // argument, not from the stored copy.
            bool hr = SetProfile(profile);
            // Results are AND-combined, so the call reports success only if every step succeeded.
            hr &= SetWallpaper(profile.ImageProfile.ImagePath, WallpaperStyle.Stretch);
                
            if (EnableAutoSort)
            {
                hr &= TriggerSort();
            }

            return hr;
        }

        public bool SetWallpaper(string path, WallpaperStyle wallpaperStyle)
        {
            return _desk.SetWallpaper(path, wallpaperStyle);
        }

        public bool TriggerSort()
        {
            // The matcher stays null until a profile has been set.
            if (_ruleMatcher == null)
            {
                return false;
            }

            var items = _desk.GetDeskItems(GetDeskItemsFlags.Name | GetDeskItemsFlags.Position);
            // The result maps each box id to the items the rules assigned to it.
            var sortResults = _ruleMatcher.SortMany(items);

            return SortAllItems(sortResults, _activeProfile.Boxes);
        }

        public bool ToggleDesktopIcons()
        {
            _desk.ToggleDesktopIcons();
            return true;
        }

        private bool SortAllItems(Dictionary<Guid, List<Common.Schema.FileProperties>> sortResults, List<Box> boxes)
        {
            _desk.SetAutoArrange(false);
            _desk.SetSnapToGrid(false);

            var parameters = CreateItemPlaceParameters();

            // Select is lazy, so each box is sorted as All reaches it. A box with no entry yields
            // true without touching the desk.
            return boxes
                .Select(box => !sortResults.TryGetValue(box.Id, out var items) || SortBoxItems(box, items, parameters))
                .All(x => x);
        }

        private bool SortBoxItems(Box box, List<Common.Schema.FileProperties> items, Schema.ItemPlaceParameters parameters)
        {
            // Cast requires every entry to be a DeskItem; any other entry throws
            // InvalidCastException.
            var deskItems = items.Cast<DeskItem>();
            var placer = new ItemPlacer(box, parameters);
            // Reading order is kept. For example, items at (100,50), (20,50) and (10,80) take
            // successive slots in the order (20,50), (100,50), (10,80).
            return deskItems
                .OrderBy(x => x.Position.Y)
                .ThenBy(x => x.Position.X)
                .Select(item =>
                {
                    var newPosition = placer.GetItemPosition();
                    // An item already in its slot is not moved.
                    if (!item.Position.Equals(newPosition))
                    {
                        _desk.SetPositionByIndex(newPosition, item.Index);
                    }

                    // Every item yields true, and ToList runs each placement before All checks the
                    // results.
                    return true;
                })
                .ToList()
                .All(x => x);
        }

        /// <summary>
        /// Places only the named new items, avoiding the icons already on the desk. It returns
        /// false only when the box id is not among the boxes.
        /// </summary>
        private bool SortNewItemsInBox(Guid boxId, IEnumerable<string> newPaths, List<Box> boxes)
        {
            var box = boxes?
                .Where(x => x.Id == boxId)
                .FirstOrDefault();
            if (box == null)
            {
                return false;
            }

            // Items are looked up by filename. For a repeated name only the first match is used.
            // Names no longer on the desk are dropped.
            var deskItemLookup = _desk.GetDeskItems(GetDeskItemsFlags.Name | GetDeskItemsFlags.Position, x => x.ToLookup(a => a.Filename, b => b));
            var newDeskItems = newPaths
                .Select(x => deskItemLookup[x].FirstOrDefault())
                .Where(x => x is not null)
                .ToList();
            var newFilenames = newDeskItems
                .Select(x => x.Filename)
                .ToHashSet();

            var iconSpacing = _desk.GetIconSpacing(false);
            // Every item that is not new, including each one that shares a name, marks its
            // rectangle as taken.
            var occupiedIconRects = deskItemLookup
                .Where(x => !newFilenames.Contains(x.Key))
                .SelectMany(x => x, (_, y) => CreateIconRect(y.Position.X, y.Position.Y, iconSpacing))
                .ToList();

            var parameters = CreateItemPlaceParameters();
            var placer = new ItemPlacer(box, parameters);

            _desk.SetAutoArrange(false);
            _desk.SetSnapToGrid(false);

            foreach (var di in newDeskItems)
            {
                Position<int> newPosition;
                Common.Schema.Rectangle<int> rect;
                // Slots are drawn in order until one overlaps no taken rectangle. For example, if
                // slots one and two are covered, the third is used.
                do
                {
                    newPosition = placer.GetItemPosition();
                    rect = CreateIconRect(newPosition.X, newPosition.Y, iconSpacing);
                } while (!occupiedIconRects.All(x => !x.Overlaps(ref rect)));

                _desk.SetPositionByIndex(newPosition, di.Index);
                // Recording the slot makes the next new item skip it.
                occupiedIconRects.Add(rect);
            }

            return true;
        }

        /// <summary>
        /// For x=100, y=40 and spacing (75,100), the rectangle is built from 100, 40, 175 and 140.
        /// </summary>
        private Common.Schema.Rectangle<int> CreateIconRect(int x, int y, in Common.Schema.Position<int> spacing) => new(x, y, x + spacing.X, y + spacing.Y);

        private ItemPlaceParameters CreateItemPlaceParameters()
        {
            // Single below throws unless exactly one monitor is primary.
            var monitors = _desk.GetMonitors();
            _desk.GetDeskIconSize();

            var parameters = new ItemPlaceParameters
            {
                Monitors = monitors,
                PrimaryMonitor = monitors.Single(x => x.IsPrimary),
                Spacing = _desk.GetIconSpacing(false),
                IsVirtualDisplaySize = false,
                PhysicalOffset = _desk.GetPrimaryScreenOffset(),
                MinimalMargin = new Position<int>(0, 0),
                AlignToGrid = true,
                ExtraSpacing = new Position<int>(5, 10)
            };

            // The first item gives the offset between its position and the top-left of its
            // rectangle. For example, position (110,20) with top-left (100,18) gives (10,2). With
            // no items, the offset stays unset.
            var anItem = _desk.GetDeskItems(GetDeskItemsFlags.Position | GetDeskItemsFlags.Rect, x => x.FirstOrDefault());
            if (anItem is not null)
            {
                parameters.PositionOffset = new Position<int>(
                    anItem.Position.X - anItem.Rect.TopLeft.X,
                    anItem.Position.Y - anItem.Rect.TopLeft.Y);
            }

            return parameters;
        }

        private (HashSet<DeskItem>, int) GetDeskItems()
        {
            var items = _desk.GetDeskItems(
                GetDeskItemsFlags.Name | GetDeskItemsFlags.Position,
                x => x.Where(i => i.IsOnDesktop).ToHashSet(DeskItem.FileNameEqualityComparer));
            // XOR ignores order, so the same set of names gives the same sum in any enumeration
            // order.
            var hashSum = items.Aggregate(0, (h, x) => h ^ x.Filename.GetHashCode());

            return (items, hashSum);
        }

        private async Task DeskItemChangeMonitor(CancellationToken cancellationToken)
        {
            var (oldItemHash, oldItemHashSum) = GetDeskItems();
            while (true)
            {
                // Cancellation is seen only after each sleep, so a cancelled loop exits within
                // about a second.
                Thread.Sleep(1000);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var (newItemHash, newItemHashSum) = GetDeskItems();

                // Optimization: if same collection size and same hash value, we can
                // assume they are all the same
                if (newItemHash.Count == oldItemHash.Count && newItemHashSum == oldItemHashSum)
                {
                    continue;
                }

                // Only additions are acted on; removals only change the baseline below.
                var diffSet = newItemHash.Except(oldItemHash, DeskItem.FileNameEqualityComparer);

                // Items are grouped by the box id SortOne returns. A group whose id has no factory
                // gets a completed task. ToList queues every group, and the tasks are not awaited.
                var sortResults = diffSet
                    .GroupBy(x => _ruleMatcher.SortOne(x), x => x)
                    .Select(x =>
                    {
                        TaskFactory taskFactory = null;
                        _autoSortTaskFactories?.TryGetValue(x.Key, out taskFactory);
                        // StartNew with an async lambda yields a Task of Task; Unwrap returns the
                        // inner task, which covers the delay and the placement.
                        return taskFactory?.StartNew(async () =>
                        {
                            // trying to recognize when desktop icon arrangement finishes
                            await Task.Delay(AutoSortMinDelayInMs);

                            // _activeProfile is read when the task runs, so it may belong to a
                            // later profile.
                            SortNewItemsInBox(
                                x.Key,
                                x.Select(a => a.Filename),
                                _activeProfile?.Boxes);

                        }, cancellationToken).Unwrap() ?? Task.CompletedTask;
                    })
                    .ToList();

                // The baseline advances every time a change is seen, even if no group was queued.
                oldItemHash = newItemHash;
                oldItemHashSum = newItemHashSum;
            }
        }
    }
}

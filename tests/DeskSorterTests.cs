/*
 * Exercises rule matching and item placement. A matcher built from SortRule entries returns one
 * box Guid per item from SortOne, and from SortMany it returns items grouped by box, in input
 * order within each group. ItemPlacer takes one Box and the monitor layout and yields one grid
 * position per call, so the call order decides where each item lands.
 */
using System;
using System.Collections.Generic;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.DeskSorter;
using Microsoft.WIC.DeskMan.DeskSorter.Schema;
using Microsoft.WIC.DeskMan.Rule;
using Xunit;

namespace DeskMan.Tests
{
    public class DeskSorterTests
    {
        private readonly RuleMatcherFactory _factory = new RuleMatcherFactory();

        [Fact]
        public void DefaultProfileSendsEachKindToItsBox()
        {
            var profile = Profile.CreateDefault();
            var matcher = _factory.CreateRuleMatcher(profile.Rules);
            var program = new FileProperties(@"C:\Users\u\Desktop\app.lnk", FileType.Shortcut);
            var document = new FileProperties("notes.docx", FileType.Document);
            var image = new FileProperties("photo.png", FileType.ImageFile);
            var folder = new FileProperties("Projects", FileType.Folder);
            var noExtension = new FileProperties("README", FileType.Default);

            var sorted = matcher.SortMany(new[] { program, document, image, folder, noExtension });

            // The default rules send the shortcut to box 0, the document and image to box 1, the
            // folder to box 2 and the item without an extension to box 3.
            Assert.Equal(new[] { program }, sorted[profile.Boxes[0].Id]);
            Assert.Equal(new[] { document, image }, sorted[profile.Boxes[1].Id]);
            Assert.Equal(new[] { folder }, sorted[profile.Boxes[2].Id]);
            Assert.Equal(new[] { noExtension }, sorted[profile.Boxes[3].Id]);
            // Assert.Same shows that the groups hold the very instances passed in.
            Assert.Same(image, sorted[profile.Boxes[1].Id][1]);
        }

        [Fact]
        public void FirstMatchingPatternWinsIgnoringCaseAndTheCatchAllTakesTheRest()
        {
            Guid reports = Guid.NewGuid(), rest = Guid.NewGuid();
            var matcher = _factory.CreateRuleMatcher(new List<SortRule>
            {
                new SortRule(RuleType.Pattern, "report", reports),
                new SortRule(RuleType.Pattern, string.Empty, rest),
            });

            // Matching ignores case, so "report" finds "Q3 REPORT.docx", and the empty pattern on
            // the second rule matches whatever the first leaves.
            Assert.Equal(reports, matcher.SortOne(new FileProperties("/home/u/Desktop/Q3 REPORT.docx", FileType.Document)));
            // Only the file name counts, not the folders above it.
            Assert.Equal(rest, matcher.SortOne(new FileProperties("/home/u/report/notes.txt", FileType.Document)));
        }

        [Fact]
        public void UnmatchedItemsAreLeftOut()
        {
            var box = Guid.NewGuid();
            var matcher = _factory.CreateRuleMatcher(new List<SortRule>
            {
                new SortRule(RuleType.File, "NoSuchType", box),
                new SortRule(RuleType.File, FileType.Folder.ToString(), box),
            });
            var file = new FileProperties("a.txt", FileType.Document);
            var folder = new FileProperties("dir", FileType.Folder);

            // The rule that names an unknown file type matches nothing, and SortOne gives
            // Guid.Empty for an item that no rule matches.
            Assert.Equal(Guid.Empty, matcher.SortOne(file));
            var sorted = matcher.SortMany(new[] { file, folder });
            // SortMany drops unmatched items instead of grouping them under Guid.Empty, so the
            // folder's box is the only key.
            Assert.Equal(new[] { box }, sorted.Keys);
            Assert.Same(folder, Assert.Single(sorted[box]));
        }

        [Fact]
        public void PlacerWalksTheGridRowByRowInsideTheAlignedBox()
        {
            var monitor = new Monitor(new Rectangle<int>(0, 0, 1920, 1080), new Rectangle<int>(0, 0, 1920, 1040), true, 100);
            var parameters = new ItemPlaceParameters
            {
                Monitors = new List<Monitor> { monitor },
                PrimaryMonitor = monitor,
                Spacing = new Position<int>(75, 100),
                ExtraSpacing = new Position<int>(5, 10),
                PositionOffset = new Position<int>(3, 2),
                AlignToGrid = true,
            };
            // The box spans 192..960 x 108..540; aligned to the 80 x 110 grid it starts at (240, 110).
            var placer = new ItemPlacer(new Box("b", new Rectangle<float>(0.1f, 0.1f, 0.5f, 0.5f)), parameters);

            var positions = new List<Position<int>>();
            for (var i = 0; i < 9; i++)
            {
                positions.Add(placer.GetItemPosition());
            }

            // One grid cell is 75 + 5 = 80 wide and 100 + 10 = 110 high, and the (3, 2) offset is
            // added to the aligned start (240, 110). Each call moves one cell right: 243, 323, and
            // so on up to 243 + 7 * 80 = 803 for the eighth item. The ninth item wraps to the next
            // row at y = 112 + 110 = 222.
            Assert.Equal(new Position<int>(243, 112), positions[0]);
            Assert.Equal(new Position<int>(323, 112), positions[1]);
            Assert.Equal(new Position<int>(803, 112), positions[7]);
            Assert.Equal(new Position<int>(243, 222), positions[8]);
        }
    }
}

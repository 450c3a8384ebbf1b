/*
 * Checks two pieces of shared code: that SyncObject's EndInvoke surfaces the exception thrown by
 * the delegate given to BeginInvoke and otherwise hands back its return value, and that a default
 * Profile comes back unchanged from a JSON file on disk and from DeepClone.
 */
using System;
using System.IO;
using Microsoft.WIC.DeskMan.Common.Schema;
using Xunit;

namespace DeskMan.Tests
{
    public class CommonTests
    {
        [Fact]
        public void SyncObjectRethrowsTheDelegatesExceptionFromEndInvoke()
        {
            var sync = new SyncObject();
            var result = sync.BeginInvoke(new Func<int>(() => throw new InvalidOperationException("boom")), null);
            var e = Assert.ThrowsAny<Exception>(() => sync.EndInvoke(result));
            // The exception may arrive wrapped, so the message is read from the inner exception
            // when there is one.
            Assert.Equal("boom", (e.InnerException ?? e).Message);
            Assert.Equal(42, sync.EndInvoke(sync.BeginInvoke(new Func<int>(() => 42), null)));
        }

        [Fact]
        public void ProfileWithoutImageSurvivesFileAndClone()
        {
            var profile = Profile.CreateDefault();
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "profile.json");
            profile.SaveToFile(file);
            var loaded = Profile.LoadFromFile(file);
            Directory.Delete(Path.GetDirectoryName(file), true);

            Assert.Null(loaded.ImageProfile.ImagePath);
            Assert.True(profile.Equals(loaded));
            Assert.True(profile.Equals(profile.DeepClone()));
            Assert.Equal(profile.Boxes[2].Id, loaded.Boxes[2].Id);
        }
    }
}

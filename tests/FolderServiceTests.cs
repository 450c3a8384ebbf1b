/*
 * Tests file classification and the folder-watching cache against real files in a temporary
 * directory that each instance creates and Dispose deletes. FileObjectConsumer turns a path into
 * FileProperties and gives its lookup keys. TempDirConsumer reuses it but names only that
 * directory to watch. The cache test builds the folder service through dependency injection with
 * this consumer in place. It then polls with WaitFor, because file changes reach the cache
 * asynchronously.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.FolderService;
using Microsoft.WIC.DeskMan.FolderService.Extensions;
using Microsoft.WIC.DeskMan.FolderService.Interfaces;
using Microsoft.WIC.DeskMan.FolderService.Schema;
using Xunit;

namespace DeskMan.Tests
{
    public class FolderServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own GUID-named
        /// directory.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string Make(string name)
        {
            var path = Path.Combine(_dir, name);
            // The content does not matter; the file only has to exist.
            File.WriteAllText(path, "x");
            return path;
        }

        [Fact]
        public void ConsumerClassifiesEachKindAndKeysByThreeNames()
        {
            var consumer = new FileObjectConsumer();
            var folder = Directory.CreateDirectory(Path.Combine(_dir, "my.folder")).FullName;
            // Classification goes by extension: .exe counts as a shortcut, an unknown extension as
            // Other and no extension as Default. A directory is Folder even with a dot in its
            // name.
            var expected = new Dictionary<string, FileType>
            {
                [folder] = FileType.Folder,
                [Make("a.txt")] = FileType.Document,
                [Make("b.exe")] = FileType.Shortcut,
                [Make("c.png")] = FileType.ImageFile,
                [Make("d.mp3")] = FileType.MediaFile,
                [Make("e.xyz")] = FileType.Other,
                [Make("noext")] = FileType.Default,
            };
            foreach (var (path, type) in expected)
            {
                Assert.Equal(type, consumer.CreateObject(path).FileType);
            }

            var txt = consumer.CreateObject(Path.Combine(_dir, "a.txt"));
            Assert.Equal(txt.Filename, consumer.KeySelector(txt, FileObjectLookupType.ByFullName));
            Assert.Equal("a.txt", consumer.KeySelector(txt, FileObjectLookupType.ByBaseName));
            Assert.Equal("a", consumer.KeySelector(txt, FileObjectLookupType.ByBaseNameNoExtension));
            // A folder's no-extension key keeps the whole name and is not cut at the dot.
            var dir = consumer.CreateObject(folder);
            Assert.Equal("my.folder", consumer.KeySelector(dir, FileObjectLookupType.ByBaseName));
            Assert.Equal("my.folder", consumer.KeySelector(dir, FileObjectLookupType.ByBaseNameNoExtension));
            // A path that does not exist is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => consumer.CreateObject(Path.Combine(_dir, "gone")));
        }

        private class TempDirConsumer : IFileObjectConsumer<FileProperties>
        {
            private readonly FileObjectConsumer _inner = new FileObjectConsumer();
            private readonly string _dir;
            public TempDirConsumer(string dir) => _dir = dir;
            public List<string> GetPaths() => new List<string> { _dir };
            public FileProperties CreateObject(string path) => _inner.CreateObject(path);
            public string KeySelector(FileProperties item, FileObjectLookupType type) => _inner.KeySelector(item, type);
        }

        private static T WaitFor<T>(Func<T> read, Func<T, bool> done)
        {
            var value = read();
            // Polls up to 100 times at 50 ms, about five seconds in all. It returns the last value
            // read even if done never held, so the caller's assert reports the failure.
            for (var i = 0; i < 100 && !done(value); i++)
            {
                Thread.Sleep(50);
                value = read();
            }
            return value;
        }

        [Fact]
        public void CacheLooksUpByNameAndFollowsCreateAndDelete()
        {
            Make("old.txt");
            // The consumer is registered last, so it is the one GetRequiredService resolves.
            var provider = new ServiceCollection()
                .AddFolderService()
                .AddSingleton<IFileObjectConsumer<FileProperties>>(new TempDirConsumer(_dir))
                .BuildServiceProvider();
            var cache = provider.GetRequiredService<IFileObjectCache<FileProperties>>();
            var monitor = provider.GetRequiredService<IFolderMonitor>();
            // One singleton serves as both cache and monitor.
            Assert.Same(cache, monitor);
            var added = new List<string>();
            monitor.OnItemAdd += added.Add;

            // The file written before the provider was built is found without any waiting.
            Assert.Equal(FileType.Document, cache.Lookup("old.txt", FileObjectLookupType.ByBaseName)?.FileType);
            Assert.Null(cache.Lookup("new.png", FileObjectLookupType.ByBaseName));

            var created = Make("new.png");
            var found = WaitFor(() => cache.Lookup("new", FileObjectLookupType.ByBaseNameNoExtension), x => x != null);
            Assert.Equal(created, found?.Filename);
            Assert.Contains(created, added);

            File.Delete(Path.Combine(_dir, "old.txt"));
            Assert.Null(WaitFor(() => cache.Lookup("old.txt", FileObjectLookupType.ByBaseName), x => x == null));
        }
    }
}

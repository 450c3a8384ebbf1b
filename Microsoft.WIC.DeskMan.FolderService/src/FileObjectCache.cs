/*
 * Keeps an in-memory map from full path to consumer-built objects for every entry in the
 * consumer's folders, and file system watchers keep it current. Each watcher event edits the map
 * and bumps a shared generation counter. Lookup compares that counter with the generation at which
 * each per-type index was built, and rebuilds stale indexes from the map. The same counter lets
 * the initial scan detect changes that arrived while it ran and start again.
 */
namespace Microsoft.WIC.DeskMan.FolderService
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Interfaces;
    using Schema;

    using Microsoft.WIC.DeskMan.Common.Schema;

    public class FileObjectCache<T> : IFolderMonitor, IFileObjectCache<T>
    {
        /// <summary>
        /// Keyed by full path, as given by Directory.GetFileSystemEntries or the watcher event.
        /// </summary>
        private readonly ConcurrentDictionary<string, T> _cache;

        /// <summary>
        /// For each lookup type, the index built from the map's values and the generation it was
        /// built at; a type with no index yet sits at 0, below the starting generation of 1, so its
        /// first Lookup builds it.
        /// </summary>
        private readonly Dictionary<FileObjectLookupType, ILookup<string, T>> _lookups;
        private readonly Dictionary<FileObjectLookupType, ulong> _lookupGens;

        private readonly IFileObjectConsumer<T> _consumer;

        private readonly List<FileSystemWatcher> _watchers;

        private readonly SyncObject _syncObject;

        private ulong _generation;

        public event ItemAddDelegate OnItemAdd;
        public event ItemChangeDelegate OnItemChange;

        public FileObjectCache(IFileObjectConsumer<T> consumer)
        {
            _cache = new ConcurrentDictionary<string, T>();

            _consumer = consumer;

            _generation = 1;

            _syncObject = new SyncObject();

            var paths = consumer.GetPaths();

            // Watchers start before the scan, so changes during the scan raise the generation and
            // make InitializeCache rescan.
            _watchers = paths.Select(x => CreateWatcher(x)).ToList();

            try
            {
                InitializeCache(paths);
            }
            catch
            {
                // A failed scan, such as a non-rooted or missing folder, disposes the watchers
                // before rethrowing so they stop raising events.
                _watchers.ForEach(x => x.Dispose());
                throw;
            }

            _lookupGens = Enum.GetValues<FileObjectLookupType>().ToDictionary(x => x, x => ulong.MinValue);

            _lookups = new Dictionary<FileObjectLookupType, ILookup<string, T>>();
        }

        private void InitializeCache(List<string> paths)
        {
            // While changes arrive during the scan, clear everything and start over
            ulong startGen;
            do
            {
                _cache.Clear();

                startGen = _generation;

                paths.ForEach(p =>
                {
                    if (!Path.IsPathRooted(p))
                    {
                        throw new ArgumentException("Not a rooted path: " + p, nameof(paths));
                    }

                    foreach (var file in Directory.GetFileSystemEntries(p))
                    {
                        _cache.TryAdd(file, _consumer.CreateObject(file));
                    }
                });
            } while (_generation != startGen);
        }

        public T? Lookup(string key, FileObjectLookupType type)
        {
            if (_lookupGens[type] < _generation)
            {
                _lookupGens[type] = _generation;

                // Keys come from the consumer's KeySelector and compare with the default ordinal,
                // case-sensitive comparer; several entries can share a key, as "a.txt" and "a.doc"
                // do under ByBaseNameNoExtension.
                _lookups[type] = _cache.Values.ToLookup(x => _consumer.KeySelector(x, type), x => x);
            }

            // A key absent from the index gives an empty group, so the result is default(T); when
            // several entries share the key, the first in the group wins.
            return _lookups[type][key].FirstOrDefault();
        }

        private bool Invalidate(string path)
        {
            return _cache.TryRemove(path, out var _);
        }

        private bool SafeAdd(string path)
        {
            try
            {
                // CreateObject throws for a path that no longer exists; the generation is then not
                // bumped and OnItemAdd is not raised.
                _cache.AddOrUpdate(path, _consumer.CreateObject(path), (k,v) => _consumer.CreateObject(k));
                ++_generation;

                OnItemAdd?.Invoke(path);

                return true;
            }
            catch
            {
                return false;
            }
        }

        private FileSystemWatcher CreateWatcher(string path)
        {
            var watcher = new FileSystemWatcher
            {
                SynchronizingObject = _syncObject,
                Path = path,
                Filter = string.Empty
            };

            // Each change bumps the generation after touching the cache (SafeAdd before raising
            // OnItemAdd), so a Lookup that built its index in between rebuilds it on the next call.
            watcher.Deleted += (s, e) =>
            {
                Invalidate(e.FullPath);
                ++_generation;
            };

            watcher.Renamed += (s, e) =>
            {
                Invalidate(e.OldFullPath);
                ++_generation;

                SafeAdd(e.FullPath);
            };

            watcher.Created += (s, e) =>
            {
                SafeAdd(e.FullPath);
            };

            watcher.EnableRaisingEvents = true;

            return watcher;
        }
    }
}

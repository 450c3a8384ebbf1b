/*
 * Adds the folder service's caches, monitor, classifier and consumer to a DI container as
 * singletons, in one chained call that returns the same collection.
 */
namespace Microsoft.WIC.DeskMan.FolderService.Extensions
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.WIC.DeskMan.Common.Schema;

    using Interfaces;

    public static class IocExtensions
    {
        /// <summary>
        /// Registers the services as singletons with the DI container; the monitor and the cache
        /// are one FileObjectCache.
        /// </summary>
        public static IServiceCollection AddFolderService(this IServiceCollection serviceCollection)
        {
            // The two interface registrations use factories that resolve the concrete cache, so
            // both hand back the instance registered just above; mapping each interface straight
            // to the class would create separate instances.
            return serviceCollection
                .AddSingleton<KnownFileExtensionCache>()
                .AddSingleton<FileObjectCache<FileProperties>>()
                .AddSingleton<IFolderMonitor>(x => x.GetRequiredService<FileObjectCache<FileProperties>>())
                .AddSingleton<IFileObjectCache<FileProperties>>(x => x.GetRequiredService<FileObjectCache<FileProperties>>())
                .AddSingleton<IItemClassifier, DeskFolderService>()
                .AddSingleton<IFileObjectConsumer<FileProperties>, FileObjectConsumer>();
        }
    }
}

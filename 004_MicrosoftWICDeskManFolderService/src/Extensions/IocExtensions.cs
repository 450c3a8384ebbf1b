namespace Microsoft.WIC.DeskMan.FolderService.Extensions
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.WIC.DeskMan.Common.Schema;

    using Interfaces;

    public static class IocExtensions
    {
        /// <summary>
        /// Registers the services as singletons with the DI container.
        /// </summary>
        public static IServiceCollection AddFolderService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddSingleton<KnownFileExtensionCache>()
                .AddSingleton<IFolderMonitor, FileObjectCache<FileProperties>>()
                .AddSingleton<IFileObjectCache<FileProperties>, FileObjectCache<FileProperties>>()
                .AddSingleton<IItemClassifier, DeskFolderService>()
                .AddSingleton<IFileObjectConsumer<FileProperties>, FileObjectConsumer>();
        }
    }
}

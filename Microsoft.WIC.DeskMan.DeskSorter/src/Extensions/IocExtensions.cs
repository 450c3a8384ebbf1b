using Microsoft.Extensions.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.FolderService.Extensions;
using Microsoft.WIC.DeskMan.Rule;
using Microsoft.WIC.DeskMan.Rule.Interfaces;

namespace Microsoft.WIC.DeskMan.DeskSorter.Extensions
{
    public static class IocExtensions
    {
        /// <summary>
        /// Registers the sorter, the desk it moves icons on, its rule matcher and the folder
        /// service that classifies the icons, as singletons.
        /// </summary>
        public static IServiceCollection AddDeskSorterService(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddFolderService()
                .AddSingleton<Desk>()
                .AddSingleton<IDeskSorter, DeskSorter>()
                .AddSingleton<IRuleMatcherFactory, RuleMatcherFactory>();
        }
    }
}

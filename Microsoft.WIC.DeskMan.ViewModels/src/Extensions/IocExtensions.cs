/*
 * Registers the main model, the view models and the telemetry service in a dependency injection
 * service collection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using Microsoft.WIC.DeskMan.ViewModels.Services;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.CustomizeShortcuts;
using Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter;

namespace Microsoft.WIC.DeskMan.ViewModels.Extensions
{
    public static class IocExtensions
    {
        /// <summary>
        /// Each type is added as a singleton, so every resolve from the container shares one
        /// instance; the same collection is returned so calls can be chained.
        /// </summary>
        public static IServiceCollection AddDeskManViewModels(this IServiceCollection serviceCollection) =>
            serviceCollection.AddSingleton<Model>()
                .AddSingleton<CustomizeShortcutsViewModel>()
                .AddSingleton<CustomizeViewModel>()
                .AddSingleton<DefaultViewModel>()
                .AddSingleton<RuleViewModel>()
                .AddSingleton<TelemetryService>();
    }
}

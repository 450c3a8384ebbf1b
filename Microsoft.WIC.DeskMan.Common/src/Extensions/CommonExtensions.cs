using System;
using System.Linq;
using Windows.Storage;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.Common.Services;

namespace Microsoft.WIC.DeskMan.Common.Extensions
{
    public static class CommonExtensions
    {
        /// <summary>
        /// Resolves every registration of the IServiceCollection held in Ioc.Default whose type is
        /// a T, in registration order, and runs func on each; true only if every call returned
        /// true.
        /// </summary>
        public static bool IocRunAll<T>(Func<T, bool> func)
        {
            return Ioc.Default.GetRequiredService<IServiceCollection>()
                .Where(x => typeof(T).IsAssignableFrom(x.ImplementationType ?? x.ServiceType))
                .Select(x => func((T)Ioc.Default.GetRequiredService(x.ServiceType)))
                .ToList()
                .All(x => x);
        }

        /// <summary>
        /// The virtual-desktop interfaces VirtualDesktopService uses are Windows 10's (builds
        /// below 22000).
        /// </summary>
        public static bool IsVirtualDesktopEnabled()
        {
            return OperatingSystem.IsWindowsVersionAtLeast(10) && !OperatingSystem.IsWindowsVersionAtLeast(10, 0, 22000);
        }

        /// <summary>
        /// Registers logging, telemetry and the user-profile and file-picker services as
        /// singletons. No instrumentation key ships with the code, so telemetry sends nothing.
        /// </summary>
        public static IServiceCollection AddCommonServices(this IServiceCollection serviceCollection)
        {
            return serviceCollection
                .AddLogging(builder => builder.AddDebug())
                .AddSingleton(_ => new TelemetryClient(TelemetryConfiguration.CreateDefault()))
                .AddSingleton<UserProfileService>()
                .AddSingleton<FileOpenPickerService>();
        }

        /// <summary>
        /// %LocalFolder% becomes the app's local folder; other %NAME% come from the environment.
        /// Null stays null.
        /// </summary>
        public static string ExpandEnvironmentVariables(this ApplicationData applicationData, string path)
        {
            if (path == null)
            {
                return null;
            }

            path = path.Replace("%LocalFolder%", applicationData.LocalFolder.Path, StringComparison.OrdinalIgnoreCase);
            return Environment.ExpandEnvironmentVariables(path);
        }

        /// <summary>
        /// True when the two rectangles share area; rectangles that only touch do not overlap.
        /// </summary>
        public static bool Overlaps(this Rectangle<int> rect, ref Rectangle<int> other)
        {
            return rect.TopLeft.X < other.BottomRight.X && other.TopLeft.X < rect.BottomRight.X
                && rect.TopLeft.Y < other.BottomRight.Y && other.TopLeft.Y < rect.BottomRight.Y;
        }
    }
}

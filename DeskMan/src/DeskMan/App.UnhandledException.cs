/*
 * Sends exceptions that escape the app domain, the XAML layer and unobserved tasks to one handler.
 * The handler logs each one as critical through the logger from the Ioc container, then exits the
 * app when the error is terminating. SetUnhandledExceptionHandler has to run after the container
 * is configured, because the handler resolves its logger from it.
 */
using Microsoft.Extensions.Logging;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.UI.Xaml;

using System;
using System.Threading.Tasks;

namespace DeskMan
{
    public partial class App
    {
        private void SetUnhandledExceptionHandler()
        {
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledExceptionHandler;

            this.UnhandledException += AppUnhandledExceptionHandler;

            TaskScheduler.UnobservedTaskException += TaskSchedulerUnhandledExceptionHandler;
        }

        private void TaskSchedulerUnhandledExceptionHandler(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Unobserved task exceptions arrive wrapped, so the inner exception is logged and the
            // app keeps running.
            UnhandledExceptionHandler(e.Exception.InnerException, false);
        }

        private void AppUnhandledExceptionHandler(object sender, Microsoft.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            // Every XAML exception is treated as terminating, so each one ends the app after it is
            // logged.
            UnhandledExceptionHandler(e.Exception, true);
        }

        private void AppDomainUnhandledExceptionHandler(object sender, System.UnhandledExceptionEventArgs e)
        {
            // When ExceptionObject is not an Exception, the cast yields null, which is logged as
            // unknown.
            UnhandledExceptionHandler(e.ExceptionObject as Exception, e.IsTerminating);
        }

        private void UnhandledExceptionHandler(Exception ex, bool isTerminating)
        {
            var logger = Ioc.Default.GetRequiredService<ILogger<App>>();
            // Errors raised while logging are swallowed, so the exit step below still runs.
            try
            {
                if (ex == null)
                {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                    logger?.LogCritical("Caught unhandle exception: exception object is unknown");
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                }
                else
                {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                    logger?.LogCritical(ex, "Caught unhandle exception");
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                }
            }
            catch
            {
                // do nothing
            }
            if (isTerminating)
            {
                this.Exit();
            }
        }
    }
}

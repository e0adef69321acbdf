/*
 * Starts the web host with NLog as the logging backend. NLog is set up from nlog.config before the
 * host is built, so errors during startup are logged and rethrown, and NLog is shut down whether
 * the host stops normally or fails.
 */
using System;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NLog.Web;
using NLog;
using System.Runtime.Loader;
namespace eInspectionPlus.Web
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Configured before anything else so that errors thrown while building the host can
            // still be logged.
            var logger = NLogBuilder.ConfigureNLog("nlog.config").GetCurrentClassLogger();

            try
            {
                logger.Debug("init main function");
                // Run blocks until the host shuts down, so the finally block runs only after the
                // application stops or startup fails.
                CreateWebHostBuilder(args).Build().Run();
            }
            catch (Exception exception)
            {
                //NLog: catch setup errors
                logger.Error(exception, "Error in init");
                throw;
            }
            finally
            {
                // Ensure to flush and stop internal timers/threads before application-exit (Avoid segmentation fault on Linux)
                NLog.LogManager.Shutdown();
            }
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args) =>
            WebHost.CreateDefaultBuilder(args).ConfigureLogging(
                        logging =>
                        {
                            // Default providers are cleared so that NLog, attached by UseNLog
                            // below, receives the log events, with Information as the minimum
                            // level passed through.
                            logging.ClearProviders();
                            logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Information);
                        }
                    )        
            .UseStartup<Startup>().UseNLog();
    }
}

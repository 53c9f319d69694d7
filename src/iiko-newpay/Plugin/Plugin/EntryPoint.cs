/*
 * Serves as the host's plugin entry point: the constructor builds a Serilog logger that writes to
 * Sentry and to the host log sink, opens the view session, then starts the NewPay and State
 * modules, handing both one shared stack of disposables. Dispose undoes this in reverse: it stops
 * both modules, disposes the stacked subscriptions, shuts the view session down and flushes the
 * logger. Each teardown step is guarded separately, so one failure does not block the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Plugin.Extension;
using Sentry.Serilog;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// NewPay.Main.Run and State.Main.Run receive this stack; Dispose pops it, so entries are
        /// disposed in reverse order of pushing.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            // A start-up failure is written only to the host log, because the Serilog logger may
            // not exist yet; the remaining steps are skipped, but the plugin object is still
            // constructed.
            try
            {
                // The logger is built first so that the later Run calls can log through Serilog.
                InitializeComponents();
                ViewSession.Initialize();
                NewPay.Main.Run(subscriptions);
                State.Main.Run(subscriptions);
                // Logged at Warning because MinimumEventLevel is Warning, so this line is sent as
                // a Sentry event and not just kept as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", 
                    "iiko-newpay", "0.8.18", "dev");
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            NewPay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
    .Enrich.WithProperty("ProjectName", "iiko-newpay")
    .Enrich.WithProperty("SourceName", "plugin")
    .Enrich.WithProperty("ReleaseVersion", "0.8.18")
                .Enrich.WithProperty("ReleaseType", "dev")
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = "<SENTRY_DSN>";
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 200;
                    options.Environment = "dev";
                    options.Release = "0.8.18";
                    // Information and above become breadcrumbs (at most 200 kept); Warning and
                    // above are sent as events.
                    options.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    options.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;

                    // AddUserId catches its own errors, but AddIikoTags has none, so a failure
                    // reading the terminal or restaurant escapes the Sentry configuration.
                    AddUserId(options);
                    AddIikoTags(options);
                }).WriteTo.IikoSink()
                
                .CreateLogger();
        }

        private static void AddUserId(SentrySerilogOptions options)
        {
            // If loading the config fails or the token is null, the tag is skipped and logger
            // creation goes on.
            try
            {
                var token = NewPay.App.Helpers.ConfigManager.NewPayConfigLoad().UserToken;
                // Only the first 8 bytes of the SHA-256 hash are used, so the token itself is not
                // sent: bytes 0A-1B-2C-3D-4E-5F-60-71 become the tag "0A1B2C3D4E5F6071".
                var hash = System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(token));
                options.DefaultTags.Add("UserId", BitConverter.ToString(hash, 0, 8).Replace("-", ""));
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private static void AddIikoTags(SentrySerilogOptions options)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("CompanyName", restaurant.CompanyName);
            options.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored without logging; any other exception is
                // logged to the host and teardown continues.
                NewPay.Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
                //bug in iiko
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            try
            {
                State.Main.Stop();
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
                //bug in iiko
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            // Each Pop is tried on its own, so a subscription that throws on Dispose is still
            // removed and the loop always ends.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException)
                {
                    //bug in iiko
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }
            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
            // Flushing happens last so that errors logged during teardown still reach the sinks;
            // the final message goes to the host log because Serilog is closed by then.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}

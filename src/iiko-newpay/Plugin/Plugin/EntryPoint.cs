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
        private readonly Stack<IDisposable> subscriptions;
        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                NewPay.Main.Run(subscriptions);
                State.Main.Run(subscriptions);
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
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "<SENTRY_DSN>";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 200;
                    item.Environment = "dev";
                    item.Release = "0.8.18";
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;

                    AddUserId(item);
                    AddIikoTags(item);
                }).WriteTo.IikoSink()
                
                .CreateLogger();
        }

        private static void AddUserId(SentrySerilogOptions item)
        {
            try
            {
                var token = NewPay.App.Helpers.ConfigManager.NewPayConfigLoad().UserToken;
                var hash = System.Security.Cryptography.SHA256.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(token));
                item.DefaultTags.Add("UserId", BitConverter.ToString(hash, 0, 8).Replace("-", ""));
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("CompanyName", restaurant.CompanyName);
            item.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
        }

        public void Dispose()
        {
            try
            {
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
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}

// Stand-in for Sentry.Serilog (not served here). With no Sentry server to reach,
// its sink prints each event at or above MinimumEventLevel with the DefaultTags.
using System;
using System.Linq;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Ignored by this stub, whereas Sentry.Serilog records events at or above this level as
        /// breadcrumbs.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }
        public LogEventLevel MinimumEventLevel { get; set; }
    }
}

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(this LoggerSinkConfiguration sinkConfiguration, Action<SentrySerilogOptions> configure)
        {
            var options = new SentrySerilogOptions();
            configure(options);
            return sinkConfiguration.Sink(new SentrySink(options));
        }

        private sealed class SentrySink : ILogEventSink
        {
            private readonly SentrySerilogOptions options;

            public SentrySink(SentrySerilogOptions options)
            {
                this.options = options;
            }

            public void Emit(LogEvent logEvent)
            {
                if (logEvent.Level < options.MinimumEventLevel)
                    return;
                var tags = options.DefaultTags.Select(tag => " " + tag.Key + "=" + tag.Value);
                Console.WriteLine("SENTRY " + logEvent.RenderMessage() + string.Concat(tags));
            }
        }
    }
}

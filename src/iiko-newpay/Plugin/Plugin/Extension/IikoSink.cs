/*
 * Forwards Serilog events to the iikoFront plugin log: Error and Fatal go to Error together with
 * the exception, Warning goes to Warn, and all lower levels go to Info.
 */
using Resto.Front.Api;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.Extension
{
    public static class IikoSinkExtensions
    {
        public static LoggerConfiguration IikoSink(this LoggerSinkConfiguration sinkConfiguration)
        {
            return sinkConfiguration.Sink(new IikoSink());
        }
    }

    public sealed class IikoSink : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            // The message template is rendered with its property values filled in; only the Error
            // path also receives the exception.
            var message = logEvent.RenderMessage();
            if (logEvent.Level >= LogEventLevel.Error)
                PluginContext.Log.Error(message, logEvent.Exception);
            else if (logEvent.Level == LogEventLevel.Warning)
                PluginContext.Log.Warn(message);
            else
                PluginContext.Log.Info(message);
        }
    }
}

// Stand-in for the iikoFront API (Resto.Front.Api), which ships only with iikoFront: what EntryPoint calls.
// One Host plays the log, the terminal and the restaurant; whoever plays iikoFront sets their values.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable { }

    public static class PluginContext
    {
        public static readonly Host Log = new Host();
        public static readonly Host Operations = Log;
    }

    public sealed class Host
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public Guid DepartmentId { get; set; }

        /// <summary>
        /// Here the terminal and the restaurant are this same Host. In iikoFront they are separate
        /// objects whose Name is read-only.
        /// </summary>
        public Host GetHostTerminal() { return this; }
        public Host GetHostRestaurant() { return this; }

        public void Info(string message) { Console.WriteLine("INFO " + message); }
        public void Warn(string message) { Console.WriteLine("WARN " + message); }
        /// <summary>
        /// This stub drops the exception, whereas iikoFront's log records it with the message.
        /// </summary>
        public void Error(string message, Exception e) { Console.WriteLine("ERROR " + message); }
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) { }
    }
}

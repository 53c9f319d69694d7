/*
 * Session start and shutdown hooks that only log an Information message through the global Serilog
 * logger.
 */
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
            Log.Information("View session started");
        }

        public static void Shutdown()
        {
            Log.Information("View session stopped");
        }
    }
}

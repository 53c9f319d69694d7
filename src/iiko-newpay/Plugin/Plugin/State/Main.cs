/*
 * Start and stop hooks for the State part; each one only writes an Information message through
 * Serilog's static logger.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace State
{
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            Log.Information("State started");
        }

        public static void Stop()
        {
            Log.Information("State stopped");
        }
    }
}

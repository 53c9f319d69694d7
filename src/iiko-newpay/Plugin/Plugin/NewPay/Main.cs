/*
 * Start and stop hooks for the NewPay part; each one only writes an Information message through
 * Serilog's static logger.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace NewPay
{
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions)
        {
            Log.Information("NewPay started");
        }

        public static void Stop()
        {
            Log.Information("NewPay stopped");
        }
    }
}

/*
 * Holds the NewPay configuration, which stays null until Initialize loads it from disk.
 */
using NewPay.App.Helpers;

namespace NewPay
{
    public static class PluginContext
    {
        public static NewPayConfig Config { get; private set; }

        public static void Initialize()
        {
            Config = ConfigManager.NewPayConfigLoad();
        }
    }
}

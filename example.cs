/*
 * Names the host terminal and company from args, then runs the plugin until input.
 */
#:project src/iiko-newpay/Plugin/Plugin
using Resto.Front.Api;

PluginContext.Operations.GetHostTerminal().Name = args[0];
PluginContext.Operations.GetHostRestaurant().CompanyName = args[1];
using var plugin = new Plugin.EntryPoint();
Console.ReadLine();

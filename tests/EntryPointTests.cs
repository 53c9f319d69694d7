/*
 * xUnit tests that start and dispose the plugin while console output is captured, then check the
 * logged lines with and without a NewPay.config.
 */
using System;
using System.IO;
using Plugin;
using Resto.Front.Api;
using Xunit;

public class EntryPointTests
{
    private static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "NewPay.config");

    private static string StartAndStop()
    {
        var output = new StringWriter();
        // The stub host logs and the Sentry sink all print to the console, so the output is
        // captured here.
        Console.SetOut(output);
        new EntryPoint().Dispose();
        return output.ToString();
    }

    [Fact]
    public void StartsTaggedAndStops()
    {
        File.WriteAllText(ConfigPath, "<NewPayConfig><UserToken>tok-1</UserToken></NewPayConfig>");
        PluginContext.Operations.GetHostTerminal().Name = "Front 1";

        var output = StartAndStop();

        Assert.Contains("INFO NewPay started", output);
        // UserId must be 16 uppercase hex characters, and the next assertion forbids the raw
        // token.
        Assert.Matches("SENTRY Start project:.* UserId=[0-9A-F]{16} .* TerminalName=Front 1 ", output);
        Assert.DoesNotContain("tok-1", output);
        Assert.Contains("WARN Start project:\"iiko-newpay\"", output);
        // Expects these shutdown lines, in this order, at the very end.
        Assert.EndsWith(string.Join(Environment.NewLine, "INFO NewPay stopped", "INFO State stopped",
            "INFO View session stopped", "INFO Plugin stopped.", ""), output);
    }

    [Fact]
    public void WithoutConfigLogsErrorAndDoesNotStart()
    {
        // File.Delete does not throw when the file is absent.
        File.Delete(ConfigPath);

        var output = StartAndStop();

        Assert.Contains("ERROR ", output);
        Assert.DoesNotContain("Start project", output);
    }
}

/*
 * Sends all NLog output to an in-memory target that keeps only messages. The test then awaits
 * three tasks that throw and counts what ContinueWithErrorLogging logged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Alrinor.Sprout.Extensions.Tests
{
    public class TaskExtensionsTests
    {
        private const string Header = "Exceptions thrown by Task: System.AggregateException";

        [Fact]
        public async Task ContinueWithErrorLoggingLogsFaultsAndSkipsCancellations()
        {
            var target = new MemoryTarget { Layout = "${message}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            // This sets the process-wide NLog configuration, so it also applies to other code
            // logging in the same run.
            LogManager.Configuration = config;

            // A failing non-generic task completes normally once the continuation is attached.
            await Task.Run(new Action(() => throw new InvalidOperationException("plain fault")))
                .ContinueWithErrorLogging();
            // A failing Task<int> still surfaces its fault, as an AggregateException.
            await Assert.ThrowsAsync<AggregateException>(
                () => Task.Run(new Func<int>(() => throw new InvalidOperationException("typed fault")))
                          .ContinueWithErrorLogging());
            await Task.Run(new Action(() => throw new OperationCanceledException()))
                .ContinueWithErrorLogging();

            var logs = target.Logs.ToList();
            // The two faults log a header and a detail line each, and the cancellation logs only a
            // header: 2 + 2 + 1 = 5.
            Assert.Equal(5, logs.Count);
            Assert.All(new[] { logs[0], logs[2], logs[4] }, log => Assert.StartsWith(Header, log));
            Assert.Contains("plain fault", logs[1]);
            Assert.Contains("typed fault", logs[3]);
        }
    }
}

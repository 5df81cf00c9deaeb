/*
 * Tests LoggerAndLevelMatchFilter in two ways: through XML configuration, where it sits ahead of a
 * DenyAllFilter on a QueueAppender, and by calling Decide directly on hand-built events. The cases
 * expect Neutral when the logger or level setting is null or empty. When the logger name starts
 * with the prefix and the level is at or above the threshold, they expect Accept, or Deny if
 * AcceptOnMatch is false.
 */
using System;
using System.Linq;
using System.Xml;
using log4net;
using log4net.Config;
using log4net.Core;
using log4net.Filter;
using Xunit;

namespace Welvania.Utilities.log4net.Tests {
    public class FilterTests {
        [Fact]
        public void OnlyEventsUnderThePrefixAtOrAboveTheLevelReachTheAppender() {
            // A GUID-named repository keeps this test's appenders and configuration apart from
            // every other test.
            var repository = LogManager.CreateRepository(Guid.NewGuid().ToString());
            var config = new XmlDocument();
            config.LoadXml(@"<log4net>
  <appender name='Queue' type='Welvania.Utilities.log4net.QueueAppender, Welvania.Utilities.log4net'>
    <layout type='log4net.Layout.PatternLayout'><conversionPattern value='%logger %level %message|' /></layout>
    <filter type='Welvania.Utilities.log4net.LoggerAndLevelMatchFilter, Welvania.Utilities.log4net'>
      <loggerToMatch value='App' />
      <levelToMatch value='WARN' />
    </filter>
    <filter type='log4net.Filter.DenyAllFilter' />
  </appender>
  <root><level value='ALL' /><appender-ref ref='Queue' /></root>
</log4net>");
            XmlConfigurator.Configure(repository, config.DocumentElement!);
            var queue = repository.GetAppenders().OfType<QueueAppender>().Single();

            // Only the WARN event from App.Data should reach the queue. The INFO event is below
            // WARN, and "Other" does not start with "App". The match filter leaves both Neutral,
            // so the DenyAllFilter that follows drops them.
            LogManager.GetLogger(repository.Name, "App.Data").Info("quiet");
            LogManager.GetLogger(repository.Name, "App.Data").Warn("kept");
            LogManager.GetLogger(repository.Name, "Other").Error("elsewhere");

            Assert.Equal("App.Data WARN kept|", queue.GetMessage());
            Assert.False(queue.HasMessages);
        }

        /// <summary>
        /// The AppServer.Data row expects Accept for prefix "App", so matching is on the plain
        /// string start, not on dot-separated hierarchy. Other.App contains "App" but not at the
        /// start, so it stays Neutral.
        /// </summary>
        [Theory]
        [InlineData(null, "WARN", "App", "ERROR", true, FilterDecision.Neutral)]
        [InlineData("App", null, "App", "ERROR", true, FilterDecision.Neutral)]
        [InlineData("", "WARN", "App", "ERROR", true, FilterDecision.Neutral)]
        [InlineData("App", "WARN", "AppServer.Data", "WARN", true, FilterDecision.Accept)]
        [InlineData("App", "WARN", "AppServer.Data", "INFO", true, FilterDecision.Neutral)]
        [InlineData("App", "WARN", "Other.App", "ERROR", true, FilterDecision.Neutral)]
        [InlineData("App", "WARN", "App", "ERROR", false, FilterDecision.Deny)]
        public void Decides(string loggerToMatch, string levelToMatch, string loggerName, string level, bool acceptOnMatch, FilterDecision expected) {
            var filter = new LoggerAndLevelMatchFilter {
                LoggerToMatch = loggerToMatch,
                LevelToMatch = levelToMatch == null ? null : LevelMap(levelToMatch),
                AcceptOnMatch = acceptOnMatch
            };
            var loggingEvent = new LoggingEvent(typeof(FilterTests), null, loggerName, LevelMap(level), "message", null);

            Assert.Equal(expected, filter.Decide(loggingEvent));
        }

        [Fact]
        public void NullEventThrows() {
            var filter = new LoggerAndLevelMatchFilter { LoggerToMatch = "App", LevelToMatch = Level.Warn };

            Assert.Throws<ArgumentNullException>(() => filter.Decide(null!));
        }

        /// <summary>
        /// Resolves a level name such as "WARN" through the default repository's level map. The
        /// result is assumed non-null.
        /// </summary>
        private static Level LevelMap(string name) {
            return LogManager.GetRepository().LevelMap[name]!;
        }
    }
}

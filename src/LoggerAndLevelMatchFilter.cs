using System;
using log4net.Core;
using log4net.Filter;

namespace Welvania.Utilities.log4net {
    /// <summary>
    /// This filter examines all logging events, and accepts only those from the logger and level provided.  This class was inspired by the LoggerMatchFilter,
    /// but adds the ability to check if the logging event is greater than or equal to the level provided.  If the Logger that was passed in is null, or the level
    /// that is specified is null, then this will always return "Neutral" as the decision.
    /// An example usage of this is that you will always want to log Fatal exceptions, however you may not want to have this logger included in all appenders
    /// thus you can have one appender with the filter, and have this log event sent to that appender.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The log events are examined for a match with the logger and level of the match to determine if the appender will process it.
    /// This class does not take into account the appender that the log event is being logged for.
    /// If the <see cref="AcceptOnMatch"/> property is true and the event does not
    /// match the filter will return <see cref="FilterDecision.Neutral"/> so that a
    /// subsequent filter will be evaluated. If
    /// <see cref="AcceptOnMatch"/> is true and the event matches then the event is logged.
    /// </para>
    /// </remarks>
    public class LoggerAndLevelMatchFilter : FilterSkeleton {
        /// <summary>
        /// Prefix compared against the start of each event's logger name; null leaves the filter
        /// always Neutral.
        /// </summary>
        private string loggerToMatch;
        /// <summary>
        /// Minimum severity; null leaves the filter always Neutral.
        /// </summary>
        private Level levelToMatch;
        /// <summary>
        /// Defaults to true, so a matching event is accepted unless configuration sets this to
        /// false.
        /// </summary>
        private bool acceptOnMatch = true;

        /// <summary>
        /// Initializes a new instance of <see cref="LoggerAndLevelMatchFilter"/>.
        /// </summary>
        public LoggerAndLevelMatchFilter() {
        }

        /// <summary>
        /// Flag indicating whether to accept or deny a matching event
        /// </summary>
        public bool AcceptOnMatch {
            get {
                return acceptOnMatch;
            }
            set {
                acceptOnMatch = value;
            }
        }

        /// <summary>
        /// The logger to check if it matches the logger attached to the logging event
        /// </summary>
        public string LoggerToMatch {
            get {
                return loggerToMatch;
            }
            set {
                loggerToMatch = value;
            }
        }

        /// <summary>
        /// Checks if the logging event's level is greater than or equal to the level provided in this filter
        /// </summary>
        public Level LevelToMatch {
            get {
                return levelToMatch;
            }
            set {
                levelToMatch = value;
            }
        }

        /// <summary>
        /// Checks if the message matches the logger and is greater than or equal to the level specified in this filter.
        /// If true then uses the <see cref="AcceptOnMatch"/> value to determine if it should be allowed to be processed, otherwise returns Neutral so
        /// that the next filter may be processed to determine if the event is allowed to be logged.
        /// </summary>
        public override FilterDecision Decide(LoggingEvent loggingEvent) {
            // Stays false unless both the prefix and the level test pass below.
            bool isMatch = false;
            if (loggingEvent == null) {
                throw new ArgumentNullException("loggingEvent");
            }

            // if we don't have a logger and a level to check if matches, then just return neutral
            if (loggerToMatch == null || levelToMatch == null) {
                return FilterDecision.Neutral;
            }
            // An empty prefix never matches, so it also yields Neutral. This is a prefix test, not
            // an exact name match: "App" also matches "AppServer.Data". The level test is
            // inclusive: with LevelToMatch at Warn, Warn and Error events match but Info does not.
            if (loggerToMatch != null && loggerToMatch.Length > 0 && loggingEvent.LoggerName.StartsWith(loggerToMatch) && loggingEvent.Level >= levelToMatch) {
                isMatch = true;
            }
            // A match is accepted or denied according to AcceptOnMatch. A non-match always falls
            // through to Neutral, so later filters in the chain still decide.
            if (isMatch && AcceptOnMatch) {
                return FilterDecision.Accept;
            }
            if (isMatch && !AcceptOnMatch) {
                return FilterDecision.Deny;
            }
            return FilterDecision.Neutral;
        }
    }
}

/*
 * Tests QueueAppender by attaching it to a fresh repository and logging through a logger named
 * "App". The cases check that messages come back oldest first and that an empty queue yields an
 * empty string. They also check that the default layout puts a newline, then the exception, after
 * the message, and that a layout passed to the constructor replaces it.
 */
using System;
using log4net;
using log4net.Config;
using log4net.Layout;
using Xunit;

namespace Welvania.Utilities.log4net.Tests {
    public class QueueAppenderTests {
        /// <summary>
        /// A GUID-named repository per call stops appenders from one test receiving another test's
        /// events.
        /// </summary>
        private static ILog Configure(QueueAppender appender) {
            var repository = LogManager.CreateRepository(Guid.NewGuid().ToString());
            BasicConfigurator.Configure(repository, appender);
            return LogManager.GetLogger(repository.Name, "App");
        }

        [Fact]
        public void MessagesComeBackOldestFirstThenEmpty() {
            var queue = new QueueAppender();
            var log = Configure(queue);

            log.Info("first");
            log.Warn("second");

            Assert.Equal("first" + Environment.NewLine, queue.GetMessage());
            Assert.Equal("second" + Environment.NewLine, queue.GetMessage());
            Assert.False(queue.HasMessages);
            // Reading past the end returns string.Empty instead of throwing.
            Assert.Equal(string.Empty, queue.GetMessage());
        }

        [Fact]
        public void DefaultLayoutRendersTheExceptionAfterTheMessage() {
            var queue = new QueueAppender();
            Configure(queue).Error("failed", new InvalidOperationException("boom"));

            Assert.StartsWith("failed" + Environment.NewLine + "System.InvalidOperationException: boom", queue.GetMessage());
        }

        [Fact]
        public void LayoutHandedToTheConstructorIsUsed() {
            var queue = new QueueAppender(new PatternLayout("%level %logger: %message"));
            Configure(queue).Warn("hello");

            // The pattern has no %newline, so unlike the default layout, no line break follows the
            // message.
            Assert.Equal("WARN App: hello", queue.GetMessage());
        }
    }
}

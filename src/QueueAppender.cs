using System.Collections;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;

namespace Welvania.Utilities.log4net {
    /// <summary>
    /// An appender that allows the caller to poll it for log messages.  This is handy when you want to notify users about an error without having to save the
    /// logging message to a database, file, or other data source.
    /// </summary>
    public class QueueAppender : AppenderSkeleton {
        /// <summary>
        /// The default layout that is used when this appender is added as a ConversionPattern for the RenderedMessages.  Thus when messages are added they are
        /// done so with the following:
        /// "%message%newline%exception"
        /// </summary>
        private const string defaultLayout = "%message%newline%exception";
        
        /// <summary>
        /// Queue that we will add log messages to for easy polling by the consumer.
        /// </summary>
        private Queue queue;
        
        /// <summary>
        /// Constructor that takes in no layout, and thus the default layout will be used to add log messages.
        /// </summary>
        public QueueAppender() : this(new PatternLayout(defaultLayout)) {
        }
        
        /// <summary>
        /// Constructor that takes in a layout, that will be used to add log messages.
        /// </summary>
        public QueueAppender(ILayout layout) {
            // The queue is created before Layout is assigned, so Append never finds it null.
            queue = new Queue();
            Layout = layout;
        }
        
        /// <summary>
        /// This method is invoked by the logging framework when it is time to log a message
        /// </summary>
        protected override void Append(LoggingEvent loggingEvent) {
            // Formatting is done outside the lock so that slow layouts do not block pollers.
            string logMessage = RenderLoggingEvent(loggingEvent);
            // Append and GetMessage lock on the same SyncRoot, so logging threads and the polling
            // thread never touch the queue at the same time.
            lock (queue.SyncRoot) {
                //Add the message to the end of the queue
                queue.Enqueue(logMessage);
            }
        }

        /// <summary>
        /// Get a formatted error message that we will send the user (this information will be in the log). 
        /// This method removes the oldest waiting message from the queue and returns it, or an empty string if there is none.
        /// </summary>
        public string GetMessage() {
            //Get the message from the queue. Note that we are removing the item (dequeue vs peek())
            object poppedOffMessage = null;
            // The count check and the dequeue share one lock, so no other caller can empty the
            // queue between them.
            lock (queue.SyncRoot) {
                if (queue.Count > 0) {
                    poppedOffMessage = queue.Dequeue();
                }
            }
            // An empty queue returns an empty string rather than null, so callers can use the
            // result without a null check.
            if (poppedOffMessage != null) {
                return poppedOffMessage.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Are there are any messages waiting in the queue
        /// </summary>
        public bool HasMessages {
            get {
                // This value can be out of date as soon as it is read, because other threads may
                // add or remove messages. A following GetMessage call can therefore still return
                // an empty string.
                return queue.Count > 0;
            }
        }
    }
}

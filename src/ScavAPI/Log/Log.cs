using System;
using System.Diagnostics;
using System.Threading;

namespace SelveVia.ScavAPI.Log
{
    /// <summary>
    /// <para>
    /// The plugin log base.
    /// </para>
    /// <para>
    /// This class is base class for other plugins. It assigns a property that 
    /// references a LogMessageEvent class.
    /// </para>
    /// </summary>
    public class PluginLogBase : ILogCallback
    {
        /// <summary>
        /// <para>
        /// The plugin log base.
        /// </para>
        /// <para>
        /// This class is base class for other plugins. It assigns a property
        /// that references a LogMessageEvent class.
        /// </para>
        /// </summary>
        protected PluginLogBase()
        {
        }

        /// <summary>
        /// A method to assign an <see cref="ILogMessageEvent"/> class 
        /// to the <see cref="Log"/>. If you do not do this, messages will
        /// be ignored.
        /// </summary>
        /// <param name="iLogMessageEvent">The LogMessageEvent to assign.</param>
        public void SetLogger(ILogMessageEvent iLogMessageEvent)
        {
            Log.FMLog.LogMessageEvent = iLogMessageEvent;
        }
    }

    /// <summary>
    /// <para>
    /// A trace listener that logs messages.
    /// </para>
    /// <para>
    /// It registers itself with the debug listeners and forwards every
    /// message to the assigned LogMessageEvent.
    /// </para>
    /// </summary>
	public sealed class Log : TraceListener
    {
        #region Property LogMessageEvent
        /// <summary>
        /// Gets or sets the <see cref="LogMessageEvent"/> that receives
        /// the messages of the <see cref="Log"/> object.
        /// </summary>
        /// <value>The assigned LogMessageEvent, or <see langword="null"/> if none is assigned.</value>
        public ILogMessageEvent LogMessageEvent
        {
            // Read without the mutex, so a caller may see a receiver that is replaced right after
            // the read.
            get
            {
                return m_LogMessageEvent;
            }

            set
            {
                // Taking the same mutex as WriteLogMessage means the receiver is never swapped
                // while a message is being delivered to the old one.
                m_LogMutex.WaitOne();

                try
                {
                    m_LogMessageEvent = value;
                }
                catch
                {
                }
                finally
                {
                    m_LogMutex.ReleaseMutex();
                }
            }
        }
        #endregion

        #region Private Attributes

        /// <summary>
        /// Creating this instance registers it with Debug.Listeners in the constructor, so debug
        /// output is forwarded as soon as the Log type is first touched, even before a receiver is
        /// assigned.
        /// </summary>
        static public Log FMLog = new Log();

        /// <summary>
        /// The LogMessageEvent
        /// </summary>
        private ILogMessageEvent m_LogMessageEvent = null;

        /// <summary>
        /// A mutex to prevent log messges from being written while this
        /// object is assigning a LogMessageEvent.
        /// </summary>
        private Mutex m_LogMutex = new Mutex();
        #endregion

        private Log()
        {
            // These options only affect how TraceListener formats output; both Fail overloads and
            // every Write and Trace override here build a LogMessage instead of writing text.
            TraceOutputOptions = TraceOptions.LogicalOperationStack |
                TraceOptions.Callstack;
            // Name the plugin
            this.Name = "MMFScavPI";

            // Add a filter
            this.Filter = new EventTypeFilter(SourceLevels.All);

            System.Diagnostics.Debug.IndentSize = 4;
            // After this, the Debug class routes all Debug output through this listener for the
            // life of the process.
            System.Diagnostics.Debug.Listeners.Add(this);
            System.Diagnostics.Debug.AutoFlush = true;
            // Raises Debug.IndentLevel by one for all listeners; with IndentSize 4 that is a
            // 4-space indent.
            System.Diagnostics.Debug.Indent();
        }

        public void WriteLogMessage(string sMessage)
        {
            WriteLogMessage(new LogMessage(sMessage));
        }

        public void WriteLogException(Exception exception)
        {
            WriteLogMessage(new LogMessage(exception));
        }

        public void WriteLogMessage(LogMessage _message)
        {
            // A null message is ignored before the mutex is taken.
            if (_message == null)
            {
                return;
            }

            // Mutex is reentrant for its owner thread: a receiver that logs back through Debug or
            // this listener on the same thread re-enters here without deadlock.
            m_LogMutex.WaitOne();

            try
            {
                // Should not happen, but theoretically possible
                if (m_LogMessageEvent != null)
                {
                    // A receiver implementing the extended interface gets the whole LogMessage;
                    // all others get either the exception or the message text, never both.
                    if (m_LogMessageEvent is ILogMessageEventEx)
                    {
                        (m_LogMessageEvent as ILogMessageEventEx)
                        .ProcessLogMessage(_message);
                    }
                    else
                    {
                        if (_message.Exception != null)
                        {
                            m_LogMessageEvent.LogException(_message.Exception);
                        }
                        else
                        {
                            m_LogMessageEvent.LogMessage(_message.ToString());
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Released in finally so a failing receiver cannot leave the mutex held and block
                // every later log call.
                m_LogMutex.ReleaseMutex();
            }
        }

        #region TraceListener overrides
        /// <summary>
        /// Reported as thread-safe because every delivery is serialized by the mutex, which lets
        /// the trace system call this listener without its own global lock.
        /// </summary>
        public override bool IsThreadSafe
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fail reaches the receiver as a Critical message with category "Fail".
        /// </summary>
        public override void Fail(string message)
        {
            WriteLogMessage(new LogMessage(message, null, "Fail", TraceEventType.Critical));
        }

        public override void Fail(string message, string detailMessage)
        {
            WriteLogMessage(new LogMessage(message, detailMessage, "Fail", TraceEventType.Critical));
        }

        /// <summary>
        /// Nothing to release: the receiver belongs to the host, and this listener stays
        /// registered.
        /// </summary>
        public override void Close()
        {
        }

        public override void Flush()
        {
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            LogMessage _logMessage = new LogMessage(message, eventType);
            _logMessage.Source = source;
            _logMessage.Cache = eventCache;
            _logMessage.ID = id;
            WriteLogMessage(_logMessage);
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            // The source name is also used as the message text here; the traced object itself is
            // carried in Data.
            LogMessage _logMessage = new LogMessage(source, eventType);
            _logMessage.Source = source;
            _logMessage.Cache = eventCache;
            _logMessage.ID = id;
            _logMessage.Data = data;
            WriteLogMessage(_logMessage);
        }

        public override void Write(object o)
        {
            // Null objects are dropped here, unlike Write(string), which forwards a null message
            // to LogMessage.
            if (o != null)
            {
                LogMessage _logMessage = new LogMessage(o.ToString());
                _logMessage.Data = o;
                WriteLogMessage(_logMessage);
            }
        }

        public override void Write(string message)
        {
            WriteLogMessage(new LogMessage(message));
        }

        public override void Write(string message, string category)
        {
            WriteLogMessage(new LogMessage(message, null, category));
        }

        public override void Write(object o, string category)
        {
            if (o != null)
            {
                LogMessage _logMessage = new LogMessage(o.ToString());
                _logMessage.Data = o;
                _logMessage.Category = category;
                WriteLogMessage(_logMessage);
            }
        }

        /// <summary>
        /// The WriteLine overloads add no line break of their own; each is delivered as one
        /// message, just like Write.
        /// </summary>
        public override void WriteLine(object o)
        {
            Write(o);
        }

        public override void WriteLine(string message)
        {
            Write(message);
        }

        public override void WriteLine(string message, string category)
        {
            Write(message, category);
        }

        public override void WriteLine(object o, string category)
        {
            Write(o, category);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion
    }

    /// <summary>
    /// A Log Message callback that sets the logger of a PluginLogBase to a provided LogMessageEvent.
    /// </summary>
    public interface ILogCallback
    {
        /// <summary>
        /// A method to assign an <see cref="ILogMessageEvent"/> class 
        /// to the <see cref="Log"/>. If you do not do this, messages will
        /// be ignored.
        /// </summary>
        /// <param name="iLogMessageEvent">The LogMessageEvent to assign.</param>
        void SetLogger(ILogMessageEvent iLogMessageEvent);
    }

    /// <summary>
    /// An interface to access log messages.
    /// </summary>
    public interface ILogMessageEvent
    {
        /// <summary>
        /// A method to effectuate a log message.
        /// </summary>
        /// <param name="sMessage">The message to log.</param>
        void LogMessage(string sMessage);

        /// <summary>
        /// A method to effectuate a log message for an exception.
        /// </summary>
        /// <param name="exception">The exception to log.</param>
        void LogException(System.Exception exception);
    }

    /// <summary>
    /// An interface to access log messages.
    /// </summary>
    public interface ILogMessageEventEx : ILogMessageEvent
    {
        /// <summary>
        /// A method to effectuate a log message with advanced extensible parameters.
        /// </summary>
        /// <param name="_message">The log message to process.</param>
        void ProcessLogMessage(LogMessage _message);
    }
}

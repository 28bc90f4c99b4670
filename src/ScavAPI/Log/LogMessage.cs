using System;
using System.Diagnostics;

namespace SelveVia.ScavAPI.Log
{
    /// <summary>
    /// <para>
    /// A message that the <see cref="Log"/> delivers to its receiver.
    /// </para>
    /// <para>
    /// An <see cref="ILogMessageEventEx"/> receiver gets the whole message;
    /// any other receiver gets either its exception or its text.
    /// </para>
    /// </summary>
    public class LogMessage
    {
        #region Private Attributes
        /// <summary>
        /// The message text.
        /// </summary>
        private string m_Message;

        /// <summary>
        /// The detail message, or <see langword="null"/> if none was given.
        /// </summary>
        private string m_DetailMessage;

        /// <summary>
        /// The category, or <see langword="null"/> if none was given.
        /// </summary>
        private string m_Category;

        /// <summary>
        /// The event type.
        /// </summary>
        private TraceEventType m_EventType;

        /// <summary>
        /// The logged exception, or <see langword="null"/>.
        /// </summary>
        private Exception m_Exception = null;

        /// <summary>
        /// The name of the trace source.
        /// </summary>
        private string m_Source = null;

        /// <summary>
        /// The trace event cache.
        /// </summary>
        private TraceEventCache m_Cache = null;

        /// <summary>
        /// The event identifier.
        /// </summary>
        private int m_ID = 0;

        /// <summary>
        /// The traced or written object.
        /// </summary>
        private object m_Data = null;
        #endregion

        /// <summary>
        /// Creates an <see cref="TraceEventType.Information"/> message.
        /// </summary>
        /// <param name="message">The message text.</param>
        public LogMessage(string message)
            : this(message, null, null, TraceEventType.Information)
        {
        }

        /// <summary>
        /// Creates a message of the given event type.
        /// </summary>
        /// <param name="message">The message text.</param>
        /// <param name="eventType">The event type.</param>
        public LogMessage(string message, TraceEventType eventType)
            : this(message, null, null, eventType)
        {
        }

        /// <summary>
        /// Creates an <see cref="TraceEventType.Information"/> message with a detail and a category.
        /// </summary>
        /// <param name="message">The message text.</param>
        /// <param name="detailMessage">The detail message.</param>
        /// <param name="category">The category.</param>
        public LogMessage(string message, string detailMessage, string category)
            : this(message, detailMessage, category, TraceEventType.Information)
        {
        }

        /// <summary>
        /// Creates a message with a detail, a category and an event type.
        /// </summary>
        /// <param name="message">The message text.</param>
        /// <param name="detailMessage">The detail message.</param>
        /// <param name="category">The category.</param>
        /// <param name="eventType">The event type.</param>
        public LogMessage(string message, string detailMessage, string category, TraceEventType eventType)
        {
            m_Message = message;
            m_DetailMessage = detailMessage;
            m_Category = category;
            m_EventType = eventType;
        }

        /// <summary>
        /// Creates an <see cref="TraceEventType.Error"/> message for an exception,
        /// with the exception's message as its text.
        /// </summary>
        /// <param name="exception">The exception to log.</param>
        public LogMessage(Exception exception)
            : this(exception.Message, TraceEventType.Error)
        {
            m_Exception = exception;
        }

        /// <summary>
        /// Gets the message text.
        /// </summary>
        public string Message
        {
            get
            {
                return m_Message;
            }
        }

        /// <summary>
        /// Gets the detail message.
        /// </summary>
        /// <value>The detail message, or <see langword="null"/> if none was given.</value>
        public string DetailMessage
        {
            get
            {
                return m_DetailMessage;
            }
        }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public string Category
        {
            get
            {
                return m_Category;
            }

            set
            {
                m_Category = value;
            }
        }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        public TraceEventType EventType
        {
            get
            {
                return m_EventType;
            }
        }

        /// <summary>
        /// Gets the logged exception.
        /// </summary>
        /// <value>The exception, or <see langword="null"/> if the message has none.</value>
        public Exception Exception
        {
            get
            {
                return m_Exception;
            }
        }

        /// <summary>
        /// Gets or sets the name of the trace source.
        /// </summary>
        public string Source
        {
            get
            {
                return m_Source;
            }

            set
            {
                m_Source = value;
            }
        }

        /// <summary>
        /// Gets or sets the trace event cache.
        /// </summary>
        public TraceEventCache Cache
        {
            get
            {
                return m_Cache;
            }

            set
            {
                m_Cache = value;
            }
        }

        /// <summary>
        /// Gets or sets the event identifier.
        /// </summary>
        public int ID
        {
            get
            {
                return m_ID;
            }

            set
            {
                m_ID = value;
            }
        }

        /// <summary>
        /// Gets or sets the traced or written object.
        /// </summary>
        public object Data
        {
            get
            {
                return m_Data;
            }

            set
            {
                m_Data = value;
            }
        }

        /// <summary>
        /// Returns the text that a plain <see cref="ILogMessageEvent"/> receiver gets.
        /// </summary>
        /// <returns>The message text, followed on a new line by the detail message when one was given.</returns>
        public override string ToString()
        {
            if (m_DetailMessage == null)
            {
                return m_Message;
            }

            return m_Message + Environment.NewLine + m_DetailMessage;
        }
    }
}

using System;
using System.Diagnostics;
using SelveVia.ScavAPI.Log;

namespace SelveVia.HostExample
{
    /// <summary>
    /// A plugin as the host loads it.
    /// </summary>
    public class ExamplePlugin : PluginLogBase
    {
    }

    /// <summary>
    /// The host's receiver: writes each message to the console as one line.
    /// </summary>
    public class ConsoleReceiver : ILogMessageEventEx
    {
        /// <summary>
        /// Writes the event type, the category where set, and the text, with the
        /// detail and the exception where set.
        /// </summary>
        /// <param name="_message">The log message to process.</param>
        public void ProcessLogMessage(LogMessage _message)
        {
            string sLine = _message.EventType + ": ";

            if (_message.Category != null)
            {
                sLine += "[" + _message.Category + "] ";
            }

            sLine += _message.Message;

            if (_message.DetailMessage != null)
            {
                sLine += " (" + _message.DetailMessage + ")";
            }

            if (_message.Exception != null)
            {
                sLine += " (" + _message.Exception.GetType().Name + ")";
            }

            Console.WriteLine(sLine);
        }

        /// <summary>
        /// Not called: the log hands this receiver whole messages.
        /// </summary>
        public void LogMessage(string sMessage)
        {
            Console.WriteLine(sMessage);
        }

        /// <summary>
        /// Not called: the log hands this receiver whole messages.
        /// </summary>
        public void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    /// <summary>
    /// The host: hands its receiver to the plugin, then logs each line of standard input.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        public static void Main()
        {
            ILogCallback plugin = new ExamplePlugin();
            plugin.SetLogger(new ConsoleReceiver());

            string sLine;

            while ((sLine = Console.ReadLine()) != null)
            {
                Debug.WriteLine(sLine);
            }

            Log.FMLog.WriteLogException(new InvalidOperationException("end of input"));
        }
    }
}

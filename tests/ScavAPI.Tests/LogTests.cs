/*
 * Each test attaches a receiver through ILogCallback.SetLogger on a new TestPlugin, writes through
 * Log.FMLog directly, through Debug and Trace, or through a TraceSource with Log.FMLog added as a
 * listener, and then checks what the receiver recorded. PlainReceiver records text and exceptions.
 * ExReceiver also records whole LogMessage objects, and the tests expect its plain lists to stay
 * empty. Attaching replaces the single receiver that the shared log holds, so every test starts by
 * attaching its own. The last test checks the assembly's metadata against CurrentAssemblyInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using SelveVia.Info;
using Xunit;

// Log.FMLog is one listener for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelveVia.ScavAPI.Log.Tests
{
    /// <summary>
    /// The host's part: a plugin and the receivers it is handed, which record what reaches them.
    /// </summary>
    public class TestPlugin : PluginLogBase
    {
    }

    /// <summary>
    /// Implements only ILogMessageEvent, so the log can hand it nothing but text or exceptions;
    /// ThrowOnce makes the next text delivery fail without recording anything.
    /// </summary>
    public class PlainReceiver : ILogMessageEvent
    {
        public List<string> Messages = new List<string>();
        public List<Exception> Exceptions = new List<Exception>();
        public bool ThrowOnce;

        public void LogMessage(string sMessage)
        {
            if (ThrowOnce)
            {
                // The flag is cleared before the throw, so only the first call fails and later
                // messages are recorded normally.
                ThrowOnce = false;
                throw new InvalidOperationException("receiver failed");
            }
            Messages.Add(sMessage);
        }

        public void LogException(Exception exception)
        {
            Exceptions.Add(exception);
        }
    }

    /// <summary>
    /// Keeps the inherited plain lists, so a test can prove the log chose ProcessLogMessage instead
    /// of the plain methods.
    /// </summary>
    public class ExReceiver : PlainReceiver, ILogMessageEventEx
    {
        public List<LogMessage> Received = new List<LogMessage>();

        public void ProcessLogMessage(LogMessage _message)
        {
            Received.Add(_message);
        }
    }

    public class LogTests
    {
        /// <summary>
        /// Generic so the caller gets back the concrete receiver type; any plugin instance works
        /// because SetLogger hands the receiver to the one shared log.
        /// </summary>
        private static T Attach<T>(T receiver) where T : ILogMessageEvent
        {
            ((ILogCallback)new TestPlugin()).SetLogger(receiver);
            return receiver;
        }

        [Fact]
        public void SetLoggerHandsTheReceiverToTheLogAndNullDetachesIt()
        {
            PlainReceiver receiver = Attach(new PlainReceiver());
            Debug.WriteLine("a");
            Assert.Equal(new[] { "a" }, receiver.Messages);

            // After null is set, neither Debug writes nor exceptions reach the earlier receiver,
            // so its lists keep only "a".
            Attach<ILogMessageEvent>(null);
            Debug.WriteLine("b");
            Log.FMLog.WriteLogException(new Exception("c"));
            Assert.Equal(new[] { "a" }, receiver.Messages);
            Assert.Empty(receiver.Exceptions);
        }

        [Fact]
        public void PlainReceiverGetsTextOrException()
        {
            PlainReceiver receiver = Attach(new PlainReceiver());
            Exception exception = new Exception("boom");
            Log.FMLog.WriteLogMessage("text");
            Log.FMLog.WriteLogException(exception);
            Debug.Fail("message", "detail");
            // A plain receiver gets the Debug.Fail message as LogMessage.ToString(): the text and
            // the detail joined by Environment.NewLine.
            Assert.Equal(new[] { "text", "message" + Environment.NewLine + "detail" }, receiver.Messages);
            Assert.Equal(new[] { exception }, receiver.Exceptions);
        }

        [Fact]
        public void ExtendedReceiverGetsWholeMessages()
        {
            ExReceiver receiver = Attach(new ExReceiver());
            Exception exception = new Exception("boom");
            Log.FMLog.WriteLogMessage("text");
            Log.FMLog.WriteLogException(exception);
            Assert.Equal(2, receiver.Received.Count);
            Assert.Equal("text", receiver.Received[0].Message);
            Assert.Equal(TraceEventType.Information, receiver.Received[0].EventType);
            Assert.Same(exception, receiver.Received[1].Exception);
            Assert.Equal("boom", receiver.Received[1].Message);
            Assert.Equal(TraceEventType.Error, receiver.Received[1].EventType);
            Assert.Empty(receiver.Messages);
            Assert.Empty(receiver.Exceptions);
        }

        [Fact]
        public void DebugWritesKeepCategoryAndData()
        {
            ExReceiver receiver = Attach(new ExReceiver());
            Uri data = new Uri("http://localhost/x");
            Debug.Write("s");
            Debug.WriteLine("s", "cat");
            // An object written without text arrives with its ToString() as Message and the object
            // itself as Data.
            Debug.WriteLine(data);
            Debug.Write(data, "cat");
            Assert.Equal(4, receiver.Received.Count);
            Assert.Equal("s", receiver.Received[0].Message);
            Assert.Null(receiver.Received[0].Category);
            Assert.Equal("s", receiver.Received[1].Message);
            Assert.Equal("cat", receiver.Received[1].Category);
            Assert.Same(data, receiver.Received[2].Data);
            Assert.Equal(data.ToString(), receiver.Received[2].Message);
            Assert.Same(data, receiver.Received[3].Data);
            Assert.Equal("cat", receiver.Received[3].Category);
        }

        [Fact]
        public void FailIsCritical()
        {
            ExReceiver receiver = Attach(new ExReceiver());
            Debug.Fail("m");
            Debug.Fail("m", "d");
            Assert.Equal(2, receiver.Received.Count);
            // Both Debug.Fail overloads map to Critical with category "Fail"; only the
            // two-argument form sets DetailMessage.
            Assert.All(receiver.Received, m => Assert.Equal(TraceEventType.Critical, m.EventType));
            Assert.All(receiver.Received, m => Assert.Equal("Fail", m.Category));
            Assert.Null(receiver.Received[0].DetailMessage);
            Assert.Equal("d", receiver.Received[1].DetailMessage);
        }

        [Fact]
        public void TraceEventsCarrySourceIdAndData()
        {
            ExReceiver receiver = Attach(new ExReceiver());
            // SourceLevels.All lets the Error and Warning events through the source's filter, and
            // adding FMLog routes them to the receiver.
            TraceSource source = new TraceSource("src", SourceLevels.All);
            source.Listeners.Add(Log.FMLog);
            object data = new object();
            Trace.TraceWarning("w");
            source.TraceEvent(TraceEventType.Error, 7, "e");
            source.TraceData(TraceEventType.Warning, 3, data);
            Assert.Equal(3, receiver.Received.Count);

            LogMessage warning = receiver.Received[0];
            Assert.Equal("w", warning.Message);
            Assert.Equal(TraceEventType.Warning, warning.EventType);
            // Trace.TraceWarning comes in without a named source, and the test expects the
            // executable's file name from the command-line arguments as Source.
            Assert.Equal(Path.GetFileName(Environment.GetCommandLineArgs()[0]), warning.Source);
            Assert.NotNull(warning.Cache);

            LogMessage error = receiver.Received[1];
            Assert.Equal("e", error.Message);
            Assert.Equal(TraceEventType.Error, error.EventType);
            Assert.Equal("src", error.Source);
            Assert.Equal(7, error.ID);

            LogMessage traced = receiver.Received[2];
            // TraceData carries no text, so the test expects the source name as Message and the
            // object in Data.
            Assert.Equal("src", traced.Message);
            Assert.Equal(3, traced.ID);
            Assert.Same(data, traced.Data);
        }

        [Fact]
        public void NullMessagesAreIgnored()
        {
            ExReceiver receiver = Attach(new ExReceiver());
            Log.FMLog.WriteLogMessage((LogMessage)null);
            // A null LogMessage and a null object written through Debug both produce no delivery.
            Debug.WriteLine((object)null);
            Assert.Empty(receiver.Received);
        }

        [Fact]
        public void FailingReceiverDoesNotHoldTheMutex()
        {
            PlainReceiver receiver = Attach(new PlainReceiver());
            receiver.ThrowOnce = true;
            // Nothing here catches the receiver's exception, so the write must not let it out, and
            // "lost" is never recorded.
            Log.FMLog.WriteLogMessage("lost");

            // The mutex is reentrant on this thread, so the next message comes from another one.
            Thread other = new Thread(() => Log.FMLog.WriteLogMessage("next"));
            other.IsBackground = true;
            other.Start();
            // The timeout keeps a mutex still held by this thread from hanging the run; Join
            // returns false instead, and IsBackground lets the process exit past the blocked
            // thread.
            Assert.True(other.Join(10000));
            Assert.Equal(new[] { "next" }, receiver.Messages);
        }

        [Fact]
        public void AssemblyCarriesCurrentAssemblyInfo()
        {
            Assembly assembly = typeof(Log).Assembly;
            Assert.Equal(CurrentAssemblyInfo.Title, assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title);
            Assert.Equal(CurrentAssemblyInfo.ProductName, assembly.GetCustomAttribute<AssemblyProductAttribute>().Product);
            // The version is compared with a fixed value, so it must change here whenever
            // CurrentAssemblyInfo.Version changes.
            Assert.Equal(new Version(0, 50, 5, 0), assembly.GetName().Version);
        }
    }
}

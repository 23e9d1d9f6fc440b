using System;
using System.IO;

namespace Flow.Core
{
    /// <summary>
    /// Appends one line per call to Flow.log in the data folder; safe to call from any thread.
    /// </summary>
    public static class FlowLog
    {
        static readonly object sync = new object();
        static StreamWriter writer;

        public static void Log(string source, Severity severity, string message)
        {
            Log(source, severity, message, null);
        }

        public static void Log(string source, Severity severity, Exception exception)
        {
            Log(source, severity, null, exception);
        }

        public static void Log(string source, Severity severity, string message, Exception exception)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + severity + "] " + source + ": " + message +
                          (exception == null ? string.Empty : " " + exception);
            lock (sync)
            {
                try
                {
                    if (writer == null)
                    {
                        Directory.CreateDirectory(GlobalDefinitions.FlowDirectory);
                        var stream = new FileStream(Path.Combine(GlobalDefinitions.FlowDirectory, "Flow.log"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                        writer = new StreamWriter(stream) { AutoFlush = true };
                    }
                    writer.WriteLine(line);
                }
                catch (IOException)
                {
                    // Logging must never take Flow down.
                }
            }
        }

        /// <summary>
        /// Flushes and closes the log; a later Log call opens it again.
        /// </summary>
        public static void SaveOnExit()
        {
            lock (sync)
            {
                writer?.Dispose();
                writer = null;
            }
        }
    }
}

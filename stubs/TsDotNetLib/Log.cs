// Stand-in for the outside TsDotNetLib library: only the logging members that the suite calls.
using System;
using System.IO;

namespace TsDotNetLib
{
    public enum LogType
    {
        ERROR,
        FATAL
    }

    public class Log
    {
        private readonly string _logPath;
        private readonly string _name;
        private static readonly object _sync = new object();

        public Log(string logPath, string name)
        {
            _logPath = logPath;
            _name = name;
        }

        /// <summary>
        /// Appends one line "time [type] name function: message" to the log's file. A null log
        /// writes nothing, which is how callers run with logging off.
        /// </summary>
        public static void LogWrite(Log log, LogType type, string function, string message)
        {
            if (log == null)
                return;

            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}: {4}", DateTime.Now, type, log._name, function, message);
            lock (_sync)
            {
                string folder = Path.GetDirectoryName(log._logPath);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.AppendAllText(log._logPath, line + Environment.NewLine);
            }
        }
    }
}

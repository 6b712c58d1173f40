// Stand-in for the client library's logger: appends lines to <name>.log in the temp folder.
using System;
using System.IO;

namespace iPrint.Common.Logging
{
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static string _logFilePath = Path.Combine(Path.GetTempPath(), "iPrint.log");

        public static void StartLogger(string name)
        {
            _logFilePath = Path.Combine(Path.GetTempPath(), name + ".log");
            Info("Logger started");
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        private static void Write(string level, string format, object[] args)
        {
            string line = string.Format("{0:u} {1} {2}{3}", DateTime.Now, level, string.Format(format, args), Environment.NewLine);
            lock (_lock)
            {
                File.AppendAllText(_logFilePath, line);
            }
        }
    }
}

namespace iPrint.Common.Utils
{
    using System.Threading.Tasks;

    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task on the thread pool and waits for it, so no UI context is captured and the
        /// caller cannot deadlock.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}

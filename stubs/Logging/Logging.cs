// Stand-in for the outside logging library Dial.Infrastructure.Logging, which no registry serves: loggers that
// append their messages to one log file.
using System;
using System.IO;

namespace Dial.Infrastructure.Logging
{
    public interface ILogger
    {
        void Error(string message);
        void Error(Exception exception, string message);
    }

    public class LoggerFactory
    {
        private readonly string _logFilePath;

        public LoggerFactory(string logFilePath)
        {
            _logFilePath = logFilePath;
        }

        public ILogger CreateForType<T>()
        {
            return new FileLogger(_logFilePath, typeof(T).Name);
        }

        private class FileLogger : ILogger
        {
            private static readonly object Lock = new object();
            private readonly string _path;
            private readonly string _source;

            public FileLogger(string path, string source)
            {
                _path = path;
                _source = source;
            }

            public void Error(string message)
            {
                lock (Lock)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_path));
                    System.IO.File.AppendAllText(_path, $"{DateTime.Now:s} ERROR {_source}: {message}{Environment.NewLine}");
                }
            }

            public void Error(Exception exception, string message)
            {
                Error(message + Environment.NewLine + exception);
            }
        }
    }
}

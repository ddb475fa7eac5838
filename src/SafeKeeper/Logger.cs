/*
 * Appends timestamped, level-tagged lines to a text file, but only between Start and Stop;
 * messages sent at other times are dropped silently.
 */
using System;
using System.IO;

namespace SafeKeeper
{
    /// <summary>
    /// Failure log, written only while started.
    /// </summary>
    public class Logger
    {
        private readonly string path;
        /// <summary>
        /// False by default, so a new Logger writes nothing until Start is called.
        /// </summary>
        private bool started;

        public Logger(string path)
        {
            // the path is given in Windows form
            this.path = path.Replace('\\', Path.DirectorySeparatorChar);
        }

        public void Start()
        {
            started = true;
        }

        public void Stop()
        {
            started = false;
        }

        public void LogDebug(string text)
        {
            Write("DEBUG", text);
        }

        public void LogError(string text)
        {
            Write("ERROR", text);
        }

        private void Write(string level, string text)
        {
            if (!started)
                return;

            // AppendAllText creates the file if it is missing, and stamps each line with local
            // time.
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + text + Environment.NewLine);
        }
    }
}

/*
 * Writes log text to a UTF-16 file opened in append mode with auto-flush. The path is fixed in the
 * constructor. Open creates the SeldenorLog folder and the writer and turns logging on; Close
 * releases the writer and turns logging off. The write methods discard their message while logging
 * is off. Otherwise they pass it to WriteMessage, which serializes writers by locking the
 * StreamWriter and drops any write exception. Write and WriteLine add a time prefix; Append and
 * AppendLine do not.
 */
namespace Seldenor.Impl
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Diagnostics;

    /// <summary>
    /// Appends to one file per process, thread and day under BaseDirectory\SeldenorLog.
    /// </summary>
    internal sealed class SeldenorFileLogger : ILogger, IDisposable
    {
        public void Dispose()
        {
            Close();

            if (m_logFileWriter != null)
            {
                m_logFileWriter.Dispose();
            }
        }
        public string LogFilePath
        {
            get
            {
                return m_logFilePath;
            }
        }
        public override string ToString()
        {
            return base.ToString() + "\r\nLogFilePath: " + m_logFilePath + "\r\n";
        }

        internal SeldenorFileLogger()
        {
            // The thread id is that of the constructing thread, and the date is taken only here,
            // so a logger kept past midnight keeps writing to the earlier day's file.
            this.m_logFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "\\SeldenorLog\\" +
                Process.GetCurrentProcess().Id.ToString() + "_" +
                System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "_" +
                DateTime.Now.ToString("yyyy-MM-dd") + ".log";
        }
        internal SeldenorFileLogger(string logFilePath)
        {
            // A null or empty path falls back to the same default name the parameterless
            // constructor builds.
            if (logFilePath == null || logFilePath.Length == 0)
            {
                this.m_logFilePath = System.AppDomain.CurrentDomain.BaseDirectory + "\\SeldenorLog\\" +
                    Process.GetCurrentProcess().Id.ToString() + "_" +
                    System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() + "_" +
                    DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            }
            else
            {
                this.m_logFilePath = logFilePath;
            }
        }
        
        public bool Open()
        {
            // Calling Open again while the writer exists does nothing and reports success.
            if (m_logFileWriter != null)
            {
                return true;
            }

            // The folder under BaseDirectory is created if it is missing; if creation fails, Open
            // returns false and logging stays off.
            if (!System.IO.Directory.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "\\SeldenorLog"))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(System.AppDomain.CurrentDomain.BaseDirectory + "\\SeldenorLog");
                }
                catch (Exception)
                {
                    return false;
                }
            }
            
            // Exceptions from opening the file are not caught here and reach the caller. AutoFlush
            // sends each write to the file immediately.
            m_logFileWriter = new StreamWriter(m_logFilePath, true, System.Text.Encoding.Unicode);
            m_logFileWriter.AutoFlush = true;
            m_bEnableLogger = true;

            return true;
        }

        public void Close()
        {
            // Close also disables logging, so later Append or Write calls return early without
            // reopening the file.
            if (m_logFileWriter != null)
            {
                m_logFileWriter.Close();
                m_logFileWriter = null;
            }
            m_bEnableLogger = false;
        }

        /// <summary>
        /// Opens the file on demand; the second null test inside lock(this) keeps two threads from
        /// both calling Open.
        /// </summary>
        private bool _CheckIfOpened()
        {
            if (m_logFileWriter == null)
            {
                lock (this)
                {
                    if (m_logFileWriter == null)
                    {
                        return Open();
                    }
                }
            }

            return true;
        }

        public void Append(string message)
        {
            // Messages are discarded until Open has succeeded.
            if (!m_bEnableLogger)
            {
                return;
            }
            if (!_CheckIfOpened())
            {
                return;
            }
            WriteMessage(message, false);
        }

        public void AppendLine(string message)
        {
            if (!m_bEnableLogger)
            {
                return;
            }
            if (!_CheckIfOpened())
            {
                return;
            }
            WriteMessage(message, true);
        }

        public void Write(string message)
        {
            if (!m_bEnableLogger)
            {
                return;
            }
            if (!_CheckIfOpened())
            {
                return;
            }
            // The prefix has the form [14:05:09.123] and sits directly before the message with no
            // separator.
            WriteMessage(DateTime.Now.ToString("[HH:mm:ss.fff]") + message, false);
        }

        public void WriteLine(string message)
        {
            if (!m_bEnableLogger)
            {
                return;
            }
            if (!_CheckIfOpened())
            {
                return;
            }
            WriteMessage(DateTime.Now.ToString("[HH:mm:ss.fff]") + message, true);
        }

        private void WriteMessage(string message, bool writeLine)
        {
            // The writer is tested for null because Close can run on another thread. The lock on
            // the writer serializes concurrent writes, and an exception from a write does not
            // reach the caller.
            if (m_logFileWriter != null)
            {
                lock (m_logFileWriter)
                {
                    try
                    {
                        if (writeLine)
                        {
                            m_logFileWriter.WriteLine(message);
                        }
                        else
                        {
                            m_logFileWriter.Write(message);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private string m_logFilePath = null;
        private StreamWriter m_logFileWriter = null;

        private bool m_bEnableLogger = false;
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The program's log. Every line is appended, with the time, to Dump.dbg in the folder of the
    /// running assembly (the file the error dialog of Program.cs points the user at), and is also
    /// passed to the debug output. Safe to call from any thread.
    /// </summary>
    public static class Trace
    {
        private static readonly object logLock = new object();
        private static string logFile;

        public static string LogFile
        {
            get
            {
                if (logFile == null)
                    logFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Dump.dbg");
                return logFile;
            }
        }

        public static void Write(string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message;
            System.Diagnostics.Debug.WriteLine(line);
            lock (logLock)
            {
                try
                {
                    File.AppendAllText(LogFile, line + Environment.NewLine);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        public static void WriteLine(string message)
        {
            Write(message);
        }

        /// <summary>
        /// Writes the bytes as a hex and ASCII dump, 16 bytes a line.
        /// </summary>
        public static void WriteBytes(byte[] data)
        {
            if (data == null)
                return;

            StringBuilder sb = new StringBuilder(data.Length + " bytes");
            for (int i = 0; i < data.Length; i += 16)
            {
                sb.Append(Environment.NewLine).AppendFormat("  {0:X4}  ", i);
                StringBuilder text = new StringBuilder();
                for (int j = i; j < i + 16; j++)
                {
                    if (j < data.Length)
                    {
                        sb.AppendFormat("{0:X2} ", data[j]);
                        text.Append(data[j] >= 0x20 && data[j] < 0x7F ? (char)data[j] : '.');
                    }
                    else
                        sb.Append("   ");
                }
                sb.Append(' ').Append(text);
            }
            Write(sb.ToString());
        }

        public static void WriteException(Exception e)
        {
            if (e != null)
                Write(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }
}

/*
 * Writes timestamped error messages to a log file at a relative path, creating the file on first
 * write and appending afterwards; FileName can point it elsewhere but ignores null or empty
 * values.
 */
namespace RalveNia.DatabaseDAL
{
    using System;
    using System.IO;

    internal class GalraNexror
    {
        private static string m_fileName = "log\\log.txt";

        public static void CreateErrorLog(string message)
        {
            if (File.Exists(m_fileName))
            {
                // Existing logs get a blank separator line before each new entry, and the
                // timestamp runs straight into the message with no space between them.
                StreamWriter w = File.AppendText(FileName);
                w.WriteLine("\n");
                w.WriteLine(DateTime.Now.ToString() + message);
                w.Close();
            }
            else
            {
                StreamWriter w = File.CreateText(FileName);
                w.WriteLine(DateTime.Now.ToString() + message);
                w.Close();
            }
        }

        public static string FileName
        {
            get
            {
                return m_fileName;
            }
            set
            {
                if ((value != null) && (value != ""))
                {
                    m_fileName = value;
                }
            }
        }
    }
}

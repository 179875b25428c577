/*
 * Keeps a run log at the static logFilePath: ResetLog empties it, the two write methods append
 * with or without a newline, and ReportMessageToConsole echoes to standard output. Every method
 * swallows exceptions, so an unset path or an unwritable file just drops the text.
 */
using System;
using System.IO;

namespace CADConfigurationUtility
{
    public static class MessageLogger
    {
        public static string logFilePath;

        public static void ResetLog()
        {
            try
            {
                // Opening with append false and writing nothing leaves a zero-length file, and
                // creates it if it is absent.
                using (StreamWriter MessageFile = new StreamWriter(logFilePath, false))
                {
                    MessageFile.Close();
                }
            }
            catch
            {
            }
        }

        public static void WriteMessageLineToLog(string message)
        {
            try
            {
                using (StreamWriter MessageFile = new StreamWriter(logFilePath, true))
                {
                    MessageFile.WriteLine(message);
                    MessageFile.Close();
                }
            }
            catch
            {
            }
        }

        public static void WriteMessageToLog(string message)
        {
            try
            {
                using (StreamWriter MessageFile = new StreamWriter(logFilePath, true))
                {
                    // No newline is added, so the next write continues this line.
                    MessageFile.Write(message);
                    MessageFile.Close();
                }
            }
            catch
            {
            }
        }

        public static void ReportMessageToConsole(string message)
        {
            try
            {
                Console.WriteLine(message);
            }
            catch
            {
            }
        }
    }
}

/*
 * Writes error text to the file at the static errorFilePath, which must be set first. One method
 * appends a line and the other replaces the file's contents, and any exception, such as one from a
 * null path, is swallowed.
 */
using System.IO;

namespace CADConfigurationUtility
{
    public static class ErrorLogger
    {
        public static string errorFilePath;

        public static void WriteMessageLineToErrorLog(string message)
        {
            try
            {
                using (StreamWriter MessageFile = new StreamWriter(errorFilePath, true))
                {
                    MessageFile.WriteLine(message);
                    MessageFile.Close();
                }
            }
            catch
            {
            }
        }

        public static void WriteMessageToErrorLog(string message)
        {
            try
            {
                // Append false truncates, so only this message remains in the file.
                using (StreamWriter MessageFile = new StreamWriter(errorFilePath, false))
                {
                    MessageFile.Write(message);
                    MessageFile.Close();
                }
            }
            catch
            {
            }
        }
    }
}

using System;
using System.IO;
using System.Text;

namespace Messaging
{
    public static class HandleErrorMessage
    {
        /// <summary>
        /// The error log, in a folder of its own under the local application data folder.
        /// </summary>
        public static readonly string LogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TestingCode", "errorlog.txt");

        /// <summary>
        /// Writes the error to the log file, replacing the last one, and shows it in an alert that
        /// does not block the caller.
        /// </summary>
        public static void writeDataToLogFileAndShowMessage(string title, string message, string methodname, string error)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
            StringBuilder text = new StringBuilder();
            text.AppendLine(title).AppendLine(message).AppendLine(methodname).AppendLine(error);
            ShowMessage.WriteToFileCreateAppDataTxtFile(text, LogFile);
            ShowMessage.ShowMessageBox(methodname, message, error);
        }
    }
}

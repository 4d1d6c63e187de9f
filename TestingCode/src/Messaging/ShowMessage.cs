/*
 * Shows alert text in a message box on its own thread and writes logging text to a file. Alert
 * windows are found by their shared caption through user32, closed by posting WM_CLOSE, and the
 * field t tracks the thread that shows the current box. Each new alert first closes any earlier
 * one, so at most one box from here is normally open. The file writer deletes an old file under
 * rules, then retries creating a new one for about half a second.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using System.IO;  // <== Required to deal with Files and Folders

using System.Diagnostics;
using System.Windows.Forms;

using static System.Windows.Forms.MessageBox;

namespace Messaging
{
    public static class ShowMessage
    {
        private const uint WM_CLOSE = 0x0010;

        /// <summary>
        /// Thread running the current blocking MessageBox.Show; set by ShowMessageBox and cleared
        /// by CloseMessageBox once it has ended.
        /// </summary>
        private static Thread t;

        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        private static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

        [DllImport("user32.Dll", EntryPoint = "PostMessage")]
        private static extern int PostMessage(IntPtr hWnd, UInt32 msg, int wParam, int lParam);


        public static void CloseMessageBox()
        {
            // Posts a close to each window found with the alert caption, at most 100 tries, and
            // stops as soon as none is found.
            for (int i = 0; i < 100; i++)
            {
                IntPtr w = FindWindowByCaption(IntPtr.Zero, "Alert from TestingCode (by Northwind Software Ltd)");

                if (w != IntPtr.Zero)
                    PostMessage(w, WM_CLOSE, 0, 0);
                else
                    break;
            }

            if (t != null && t.IsAlive)
                t.Abort();

            // The close is only posted, so the thread is given a second to end, and its window
            // with it. The reference is cleared only once the thread has ended, so a still-running
            // thread stays tracked.
            if (t != null && t.Join(1000))
                t = null;
        }

        public static void ShowMessageBox(string message)
        {
            CloseMessageBox();

            // The earlier window may not have closed yet, since the close was only posted; in that
            // case no new box is shown and this message is dropped.
            IntPtr w = FindWindowByCaption(IntPtr.Zero, "Alert from TestingCode (by Northwind Software Ltd)");

            if (w == IntPtr.Zero)
            {
                // MessageBox.Show blocks until dismissed, so it runs on its own thread and the
                // caller goes on at once.
                t = new Thread(() => ShowMessageBox_helper(message));

                t.Start();
            }
        }

        private static void ShowMessageBox_helper(string message)
        {
            MessageBox.Show(message, "Alert from TestingCode (by Northwind Software Ltd)");
        }

        public static void ShowMessageBox(string methodname, string message, string error)
        {
            // Joins the parts with " - ", so ("Load", "failed", "IO") gives "Load - failed - IO".
            ShowMessageBox(methodname + " - " + message + " - " + error);
        }

        public static void WriteToFileCreateAppDataTxtFile(StringBuilder text, string appdatadumpfile)
        {
            // Delete any old runtime logging (but ONLY if that file is in a subfolder of the local AppData folder)

            if (File.Exists(appdatadumpfile))
            {
                // The old file is deleted only if its path contains the local AppData path, it is
                // not directly in that folder, and its extension is .txt or .cs in any letter
                // case.
                if (appdatadumpfile.Contains(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)))  // protect against anything silly
                {
                    if (Path.GetDirectoryName(appdatadumpfile) != Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData))
                    {
                        if (Path.GetExtension(appdatadumpfile).ToLower() == ".txt" || Path.GetExtension(appdatadumpfile).ToLower() == ".cs")
                            File.Delete(appdatadumpfile);
                    }
                }
            }

            const int MillisecondsTimeout = 500;
            Stopwatch sw = new Stopwatch();
            sw.Start();

            while (true)
            {
                try
                {
                    // CreateNew throws if the file still exists, so a file kept by the rules above
                    // makes every attempt fail and nothing is written.
                    using (FileStream fs = new FileStream(appdatadumpfile, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                    using (StreamWriter sWriter = new StreamWriter(fs))
                    {
                        sWriter.Write(text.ToString());
                        sWriter.Flush();
                    }
                    break;
                }
                catch { }
                // Failures are retried every 5 ms until more than 500 ms have passed, then the
                // method returns without reporting an error.
                if (sw.ElapsedMilliseconds > MillisecondsTimeout)
                {
                    break;
                }
                Thread.Sleep(5);
            }

            sw.Stop();
        }
    }
}

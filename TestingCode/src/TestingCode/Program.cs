/*
 * Picks one test program from the first command-line argument and runs it. Every choice but
 * quickstart opens its form in a Windows Forms message loop; quickstart runs the calendar sample
 * as a plain call.
 */
using System;
using System.Windows.Forms;

namespace TestingCode
{
    static class Program
    {
        /// <summary>
        /// The first argument chooses what runs: calendar (the default), listview, files, web or
        /// quickstart.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string choice = args.Length > 0 ? args[0] : "calendar";
            // quickstart is handled before the Forms setup and returns without reaching
            // Application.Run.
            if (choice == "quickstart")
            {
                CalendarQuickstart.TestProg(args);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            switch (choice)
            {
                case "listview": Application.Run(new FormGallavoListView()); break;
                case "files": Application.Run(new FormSelectFiles()); break;
                case "web": Application.Run(new FormWebImageList()); break;
                // An unknown argument, like no argument at all, falls through to the calendar
                // form.
                default: Application.Run(new FormViewCalendar()); break;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lightning
{
    static class Program
    {
        /// <summary>
        /// The running main window; the FIPSCOM page reports its status and errors through it.
        /// </summary>
        public static MainForm MainWin;

        /// <summary>
        /// Builds the main form from the command line, runs it and returns its error code as the
        /// exit code.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainWin = new MainForm(new List<string>(args));
            Application.Run(MainWin);

            return MainWin.GetReturnApplicationCode();
        }
    }
}

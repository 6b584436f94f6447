using System;
using System.Windows.Forms;

namespace SellaRex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // SetCompatibleTextRenderingDefault must run before any window is created, so it
            // precedes the splash screen and main form.
            Application.SetCompatibleTextRenderingDefault(false);

            SellaRex.Splasher.Show(typeof(frmSplash));

            // Run blocks until the main form closes, which ends the program.
            Application.Run(new Form1());
        }
    }
}

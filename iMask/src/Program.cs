using System;
using System.Windows.Forms;

namespace iMask
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {           
            // Both settings must be made before the first window is created, so they come before
            // Run.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The main window closes itself in its constructor when the configuration cannot be
            // loaded, and then there is nothing to run.
            iMaskMainForm mainForm = new iMaskMainForm();
            if (!mainForm.IsDisposed)
                Application.Run(mainForm);
        }
    }
}

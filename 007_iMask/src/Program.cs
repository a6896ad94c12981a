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
            iMaskMainForm mainForm = new iMaskMainForm(); if (!mainForm.IsDisposed) Application.Run(mainForm); // closed in its ctor when the configuration fails
        }
    }
}

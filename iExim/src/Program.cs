using System;
using System.Windows.Forms;

namespace iExim
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // log4net reads its settings from the <log4net> section of iExim.exe.config.
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The form shows frmConfiguration and closes itself in its constructor when the
            // configuration or the database fails, and then there is nothing to run.
            iExim mainForm = new iExim();
            if (!mainForm.IsDisposed)
                Application.Run(mainForm);
        }
    }
}

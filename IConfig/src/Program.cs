using System;
using System.Windows.Forms;

namespace IConfig
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // log4net reads its settings from the <log4net> section of Productiviti.Config.exe.config.
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The main window closes itself in its constructor when the configuration cannot be
            // loaded, and then there is nothing to run.
            IConfigMainForm mainForm = new IConfigMainForm();
            if (!mainForm.IsDisposed)
                Application.Run(mainForm);
        }
    }
}

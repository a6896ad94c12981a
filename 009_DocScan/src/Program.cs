using System;
using System.Windows.Forms;
using MimeRo;

namespace DocScan
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // log4net reads its settings from the <log4net> section of Productiviti.Lite.exe.config.
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The main window closes itself in its constructor when the configuration cannot be
            // loaded or another instance runs, and then there is nothing to run.
            ScanMainForm mainForm = new ScanMainForm();
            if (mainForm.IsDisposed)
                return;
            // The configured licence key is evaluated for this program's product before the window
            // runs; without a valid one the program says why and ends.
            string strKey = (ControlManager.Instance.GetBaseConfigurationObj.LicenseKey ?? "").Trim(), strMessage = "";
            if (icLicense.EvaluateLicense((int)ICConstants.PRODTYPE_ENUM.PRODUCTIVITILITE, ref strKey, ref strMessage) <= 0)
            {
                ICUtil.ErrorMessageBox(strMessage);
                mainForm.Dispose();
                return;
            }
            Application.Run(mainForm);
        }
    }
}

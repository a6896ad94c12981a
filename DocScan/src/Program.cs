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
            // Without a valid licence key the program says why and ends.
            string strMessage = "";
            if (!IsLicensed(ref strMessage))
            {
                ICUtil.ErrorMessageBox(strMessage);
                mainForm.Dispose();
                return;
            }
            Application.Run(mainForm);
        }

        /// <summary>
        /// Evaluates the configured licence key for this program's product; false, with the reason
        /// in strMessage, when it is not valid.
        /// </summary>
        static bool IsLicensed(ref string strMessage)
        {
            string strKey = (ControlManager.Instance.GetBaseConfigurationObj.LicenseKey ?? "").Trim();
            return icLicense.EvaluateLicense((int)ICConstants.PRODTYPE_ENUM.PRODUCTIVITILITE, ref strKey, ref strMessage) > 0;
        }
    }
}

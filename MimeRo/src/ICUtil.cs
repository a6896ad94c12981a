using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using log4net;

using MimeRo.Configuration;

namespace MimeRo
{
    /// <summary>
    /// Modes of ICUtil.ShowLicenseDialog; only the display of the configured key is asked for.
    /// </summary>
    public enum LicenseDialogMode
    {
        LIC_DISPLAY
    }

    /// <summary>
    /// Helpers shared by the programs. The conversions and file helpers are HashUtil's; this class
    /// adds the message boxes, the application paths, the licence display, help and the transfer of
    /// OCR text into the index field last entered.
    /// </summary>
    public static class ICUtil
    {
        private static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static int StringToInteger(string strInt)
        {
            return HashUtil.StringToInteger(strInt);
        }

        public static bool StringToBoolean(string strBool)
        {
            return HashUtil.StringToBoolean(strBool);
        }

        public static DateTime StringToDate(string strDate)
        {
            return HashUtil.StringToDate(strDate);
        }

        public static string BooleanToString(bool bBool)
        {
            return HashUtil.BooleanToString(bBool);
        }

        public static string AppendSlash(string inString)
        {
            return HashUtil.AppendSlash(inString);
        }

        public static bool ValidateFolder(string strPath)
        {
            return HashUtil.ValidateFolder(strPath);
        }

        public static string ValidateFileName(string strFile)
        {
            return HashUtil.ValidateFileName(strFile);
        }

        public static string GetFileExtension(string strFileName)
        {
            return HashUtil.GetFileExtension(strFileName);
        }

        public static void SafeDeleteFile(string strFileName)
        {
            HashUtil.SafeDeleteFile(strFileName);
        }

        public static void SafeDeleteFolder(string strFolderName)
        {
            HashUtil.SafeDeleteFolder(strFolderName);
        }

        public static bool SafeCopyFile(string strSrcName, string strDestFile)
        {
            return HashUtil.SafeCopyFile(strSrcName, strDestFile);
        }

        public static void ErrorMessageBox(string strMessage)
        {
            MessageBox.Show(strMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void WarningMessageBox(string strMessage)
        {
            MessageBox.Show(strMessage, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void InformationMessageBox(string strMessage)
        {
            MessageBox.Show(strMessage, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// True when the user answers Yes.
        /// </summary>
        public static bool QuestionMessageBox(string strMessage)
        {
            return MessageBox.Show(strMessage, "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// The running program's file; IConfigurator.saveConfigurationDetails opens its .config.
        /// </summary>
        public static string GetApplicationPath()
        {
            return Application.ExecutablePath;
        }

        /// <summary>
        /// The program's folder ending with a slash, which replaces "$appdir\" in the configured
        /// folders.
        /// </summary>
        public static string GetApplicationDirectory()
        {
            return AppendSlash(Application.StartupPath);
        }

        /// <summary>
        /// LIC_DISPLAY shows what icLicense reads from the configured licence key, or that there is
        /// none, and whether the key is valid for this program's product. Nothing is written back.
        /// </summary>
        public static void ShowLicenseDialog(int nMode)
        {
            try
            {
                if (nMode != (int)LicenseDialogMode.LIC_DISPLAY)
                    return;

                string strKey = "";
                IConfigurationHandler configuration = ControlManager.Instance.GetBaseConfigurationObj;
                if (configuration != null && configuration.LicenseKey != null)
                    strKey = configuration.LicenseKey.Trim();
                if (strKey.Length <= 0)
                {
                    InformationMessageBox("No license key found.");
                    return;
                }

                string strText = "License key: " + strKey;
                int prodType = 0, licType = 0, bindType = 0, evalPeriod = 0, evalBalance = 0;
                DateTime licDate = DateTime.MinValue;
                string strSys = "";
                string strUnformatted = icLicense.GetUnFormattedLicenseKey(strKey);
                if (strUnformatted.Length <= 0 ||
                    !icLicense.GetLicenseInfo(strUnformatted, ref prodType, ref licType, ref bindType, ref licDate, ref evalPeriod, ref evalBalance, ref strSys))
                {
                    strText += "\nStatus: Invalid license key";
                }
                else
                {
                    strText += "\nProduct: " + (ICConstants.PRODTYPE_ENUM)prodType;
                    strText += "\nLicense type: " + (ICConstants.LICENSETYPE_ENUM)licType;
                    strText += "\nBound to: " + (ICConstants.BINDTYPE_ENUM)bindType;
                    strText += "\nLicense date: " + licDate.ToShortDateString();
                    if (licType == (int)ICConstants.LICENSETYPE_ENUM.TIMEPERMANENT || licType == (int)ICConstants.LICENSETYPE_ENUM.TIMEEVALUATION)
                        strText += "\nPeriod: " + evalPeriod + " days, balance: " + evalBalance + " days";

                    // The evaluation works on a copy; the configured key is left as it is.
                    string strKeyCopy = strKey;
                    string strMessage = "";
                    int nResult = icLicense.EvaluateLicense((int)ICConstants.PRODTYPE_ENUM.PRODUCTIVITILITE, ref strKeyCopy, ref strMessage);
                    strText += "\nStatus: " + (nResult > 0 ? "Valid" : strMessage);
                }
                InformationMessageBox(strText);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ICUtil.ShowLicenseDialog(). Message: " + ex.Message + ex.StackTrace);
                ErrorMessageBox("Error reading the license information.");
            }
        }

        /// <summary>
        /// Puts text (the OCR of a region drawn on the image) into the index field the user was
        /// last in, when it is a text field or a list that takes typed text.
        /// </summary>
        public static void AssignXferText(string strText)
        {
            try
            {
                Control ctrl = icIndexer._lastField;
                if ((ctrl is TextBoxBase || ctrl is ComboBox) && !ctrl.IsDisposed)
                    ctrl.Text = (strText ?? "").Trim();
                else
                    logManager.Debug("AssignXferText: no index field that takes text was entered");
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ICUtil.AssignXferText(). Message: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the help file held in the application folder (the first .chm, else .pdf, else
        /// .htm/.html), or says there is none.
        /// </summary>
        public static void ApplicationHelp(string strFolder)
        {
            try
            {
                string[] patterns = { "*.chm", "*.pdf", "*.htm", "*.html" };
                foreach (string pattern in patterns)
                {
                    string[] files = Directory.GetFiles(strFolder, pattern);
                    if (files.Length > 0)
                    {
                        Array.Sort(files);
                        // Mono does not hand a document to the desktop; its opener does, given the
                        // path with the folder's backslash as a slash.
                        if (Environment.OSVersion.Platform == PlatformID.Unix)
                            Process.Start("xdg-open", "\"" + files[0].Replace('\\', '/') + "\"");
                        else
                            Process.Start(files[0]);
                        return;
                    }
                }
                InformationMessageBox("No help file was found in " + strFolder);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ICUtil.ApplicationHelp(). Message: " + ex.Message + ex.StackTrace);
                ErrorMessageBox("Error opening the help file.");
            }
        }
    }
}

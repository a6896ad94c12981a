/*
 * Holds one scanner configuration in memory and moves it to and from the ScanProfiles table
 * through DataAccess. A new instance starts from the field defaults; ReadProfile fills it from an
 * active row by ID, and Construct overwrites the settings with caller values without touching ID.
 * SaveProfile then inserts when ID is 0 or less, refusing blank or duplicate names, and otherwise
 * updates the row with that ID. Errors are logged, and in the save and delete paths the user also
 * sees a message box; nothing is thrown to the caller. Station is the only setting with a public
 * setter; the rest are read-only getters.
 */
using System;
using System.Data;
using System.Windows.Forms;
using log4net;
using System.Reflection;
using MimeRo;

namespace MimeRo
{
    public class ScanProfile
    {
        private static readonly ILog logManager = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ControlManager controlManager;
        private DataAccess dbManager;

        /// <summary>
        /// Stays 0 until ReadProfile sets it; SaveProfile treats 0 or less as "not stored yet" and
        /// inserts instead of updating.
        /// </summary>
        private int ID = 0;
        private string Name = "";
        /// <summary>
        /// These defaults remain until ReadProfile or Construct replaces them.
        /// </summary>
        private string Scanner = "Select";
        private string Format = "TIF";
        private string PaperSize = "A4";
        private string ColorMode = "Black&White";
        private int Resolution = 200;
        private int Brightness = 100;
        private int Contrast = 100;
        private bool UseADF = true;
        private bool ShowUI = true;
        private bool BPRemove = true;
        private int BPThreshold = 5;
        private bool DuplexScan = true;
        private int Threshold = 100;
        private bool Deskew = true;
        private int nStation = 0;

        /// <summary>
        /// If fetching the DataAccess fails, dbManager stays null and each later database call
        /// throws inside its method's try, where it is logged.
        /// </summary>
        public ScanProfile()
        {
            try
            {
                controlManager = ControlManager.Instance;
                dbManager = controlManager.GetDBManager();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.ScanProfile(). Message: " + ex.StackTrace);
            }
        }

        public string GetProfileName()
        {
            return Name;
        }
        
        public string GetProfileScanner()
        {
            return Scanner;
        }

        public string GetProfileFormat()
        {
            return Format;
        }

        public string GetProfileColor()
        {
            return ColorMode;
        }

        public string GetProfilePaperSize()
        {
            return PaperSize;
        }

        public int GetProfileID()
        {
            return ID;
        }

        public int GetProfileResolution()
        {
            return Resolution;
        }

        public int GetProfileBrightness()
        {
            return Brightness;
        }

        public int GetProfileContrast()
        {
            return Contrast;
        }

        public int GetProfileBPThreshold()
        {
            return BPThreshold;
        }

        public bool GetProfileBPRemove ()
        {
            return BPRemove;
        }

        public bool GetProfileUseADF ()
        {
            return UseADF;
        }

        public bool GetProfileShowUI()
        {
            return ShowUI;
        }

        public bool GetProfileDuplexScan()
        {
            return DuplexScan;
        }

        public int GetProfileThreshold()
        {
            return Threshold;
        }
        public bool GetProfileDeskew()
        {
            return Deskew;
        }

        /// <summary>
        /// Settable directly; whatever value is here is written by the next SaveProfile.
        /// </summary>
        public int Station
        {
            get { return nStation;}
            set { nStation = value; }
        }

        /// <summary>
        /// Returns true only when profileID is positive and a row with Status 'A' is found. ID is
        /// assigned before the query, so after a read that finds nothing, ID is still set and a
        /// later SaveProfile takes the update path.
        /// </summary>
        public bool ReadProfile(int profileID)
        {
            try
            {
                logManager.Info("Read Profile");
                logManager.Debug("Profile Id - " + profileID);

                if (profileID > 0)
                {
                    ID = profileID;

                    // Columns are read below by position, so their order in this SELECT must match
                    // the indices used there; only Station is read by name.
                    String sqlText = "SELECT Name, Scanner, Format, Color, Resolution, PaperSize, Brightness, Contrast, RemoveBP, "
                                    + "BPThreshold, UseADF, ShowUI, DuplexScan, Threshold, Deskew, Station "
                                    + "FROM ScanProfiles WHERE ID = " + profileID + " AND Status = 'A'";

                    DataRowCollection drCol = dbManager.FillList("ScanProfiles", sqlText);
                    // With no matching row the fields keep their previous values; with several,
                    // only the first row is used.
                    if (drCol.Count > 0)
                    {
                        DataRow drw = drCol[0];
                        string sValue = "";

                        Name = drw[0].ToString();
                        Scanner = drw[1].ToString();
                        Format = drw[2].ToString();
                        ColorMode = drw[3].ToString();
                        // Index 5, not 4, because PaperSize follows Resolution in the SELECT list.
                        PaperSize = drw[5].ToString();

                        sValue = drw[4].ToString();
                        Resolution = ICUtil.StringToInteger(sValue);

                        sValue = drw[6].ToString();
                        Brightness = ICUtil.StringToInteger(sValue);

                        sValue = drw[7].ToString();
                        Contrast = ICUtil.StringToInteger(sValue);

                        // Flag columns are upper-cased before parsing, so the parser never sees
                        // the stored text's original case.
                        sValue = drw[8].ToString().ToUpper();
                        BPRemove = ICUtil.StringToBoolean(sValue);

                        sValue = drw[9].ToString();
                        BPThreshold = ICUtil.StringToInteger(sValue);

                        sValue = drw[10].ToString().ToUpper();
                        UseADF = ICUtil.StringToBoolean(sValue);

                        sValue = drw[11].ToString().ToUpper();
                        ShowUI = ICUtil.StringToBoolean(sValue);

                        sValue = drw[12].ToString().ToUpper();
                        DuplexScan = ICUtil.StringToBoolean(sValue);
                        sValue = drw[13].ToString();
                        Threshold = ICUtil.StringToInteger(sValue);
                        sValue = drw[14].ToString().ToUpper();
                        Deskew = ICUtil.StringToBoolean(sValue);

                        sValue = drw["Station"].ToString();
                        nStation = ICUtil.StringToInteger(sValue);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.ReadProfile(). Message: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Overwrites every setting but not ID, so calling it after ReadProfile and then
        /// SaveProfile updates the row that was read with the new values.
        /// </summary>
        public void Construct(string inname, int iStation, string inscanner, string informat, string incolor, string insize, int inresolution,
                              int inbrightness, int incontrast, bool inbpremove, int inbpthreshold, bool inuseadf, bool inshowui,
                              bool induplex, int inthreshold, bool indeskew)
        {
            try
            {
                logManager.Info("Construct ScanProfile");

                Name = inname;
                nStation = iStation;
                Scanner = inscanner;
                Format = informat;
                ColorMode = incolor;
                PaperSize = insize;
                Resolution = inresolution;
                Brightness = inbrightness;
                Contrast = incontrast;
                BPRemove = inbpremove;
                BPThreshold = inbpthreshold;
                UseADF = inuseadf;
                ShowUI = inshowui;
                DuplexScan = induplex;
                Threshold = inthreshold;
                Deskew = indeskew;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.Construct(). Message: " + ex.StackTrace);
            }
        }

        public void SaveProfile()
        {
            try
            {
                logManager.Info("Save Profile");

                // Whitespace-only names count as blank, since the name is trimmed before the
                // length test.
                if (Name.Trim().Length <= 0)
                {
                    MessageBox.Show("The name of the profile is blank. Cannot save");
                    logManager.Info("Save Profile: Profile Name is blank");
                    return;
                }

                if (ID <= 0)
                {
                    // The name check also returns false when its query fails, so a query error
                    // lets the insert go ahead.
                    if (!CheckForExistingRecord(Name))
                    {
                        AddNewRecord();
                    }
                    else
                    {
                        ICUtil.WarningMessageBox("Another profile with the same name exists.");
                        return;
                    }
                }
                else
                    UpdateExistingRecord();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.SaveProfile(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Inserts the current fields. ID stays 0 afterwards, so saving the same instance again
        /// goes down the insert path and is refused as a duplicate name.
        /// </summary>
        private void AddNewRecord()
        {
            try
            {
                logManager.Info("Add New Profile");

                // Argument order differs from UpdateScanProfile (Name before nStation here, after
                // it there), so each call must keep to its own DataAccess signature.
                dbManager.AddScanProfile(Name, nStation, Scanner, Format, ColorMode, Resolution, PaperSize, Brightness, Contrast, BPThreshold, ShowUI, BPRemove,
                                     UseADF, DuplexScan, Threshold, Deskew);
                MessageBox.Show("The new profile is added successfully");
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.AddNewRecord(). Message: " + ex.StackTrace);
                MessageBox.Show("Error while adding new profile. Please check log for details");
            }
        }

        /// <summary>
        /// Confirms a row with this ID exists before updating; if none is found, the user is told
        /// to save it as a new profile.
        /// </summary>
        private void UpdateExistingRecord()
        {
            try
            {
                logManager.Info("Update Profile");

                if (!CheckForExistingRecord(ID))
                {
                    logManager.Error("The profile could not be located");
                    MessageBox.Show("The profile could not be located. Please save as a new profile!");
                    return;
                }

                dbManager.UpdateScanProfile(ID, nStation, Name, Scanner, Format, ColorMode, Resolution, PaperSize, Brightness, Contrast, BPThreshold,
                                            ShowUI, BPRemove, UseADF, DuplexScan, Threshold, Deskew);
                MessageBox.Show("The profile [" + Name + "] is successfully saved!");
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.UpdateExistingRecord(). Message: " + ex.StackTrace);
                MessageBox.Show("Error while updating profile. Please check log for details");
            }
        }

        /// <summary>
        /// Returns true if a row with this name exists. A query error is logged and returns false.
        /// </summary>
        private bool CheckForExistingRecord(string strName)
        {
            try
            {
                logManager.Info("Check For Existing Record");
                logManager.Debug("Name - " + strName);

                // Single quotes are doubled so the name stays one SQL literal, e.g. Bob's becomes
                // 'Bob''s'; null is treated as empty.
                String sqlText = "SELECT ID FROM ScanProfiles WHERE Name = '" + (strName ?? "").Replace("'", "''") + "'";

                DataRowCollection drCol = dbManager.FillList("ScanProfiles", sqlText);
                // No rows gives false; any returned row reaches the final return true.
                if (drCol.Count <= 0)
                    return false;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.CheckForExistingRecord(). Message: " + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when a row with this ID exists. As with the name check, an exception
        /// returns false, so the update does not go ahead.
        /// </summary>
        private bool CheckForExistingRecord(int iID)
        {
            try
            {
                logManager.Info("Check For Existing Record");
                logManager.Debug("Id - " + iID);

                // The ID is an int, so it is appended to the SQL text without quoting.
                String sqlText = "SELECT ID FROM ScanProfiles WHERE ID = " + iID;

                DataRowCollection drCol = dbManager.FillList("ScanProfiles", sqlText);
                if (drCol.Count <= 0)
                    return false;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.CheckForExistingRecord(). Message: " + ex.StackTrace);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes by the ID passed in, not this instance's ID, and leaves the fields as they are.
        /// The success message appears only when DeleteScanProfile returns more than 0; a result of
        /// 0 shows nothing.
        /// </summary>
        public void DeleteProfile(int intProfileID)
        {
            try
            {
                logManager.Info("Delete Profile");
                logManager.Debug("Id - " + intProfileID);

                if (dbManager.DeleteScanProfile(intProfileID) > 0)
                    MessageBox.Show("Profile successfully deleted");
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanProfile.DeleteProfile(). Message: " + ex.StackTrace);
                MessageBox.Show("Error while deleting profile. Please check log for details");
            }
        } 
    }
}

/*
 * Keeps the UI design entries in memory as an ArrayList of icUIDesign objects. The constructor
 * takes the database manager from ControlManager.Instance. Load reads every design row through
 * that manager and appends one icUIDesign per row, and GetUIDesign then searches the loaded list
 * by ID. Load must run before GetUIDesign can find anything.
 */
using System;
using System.Data;
using log4net;
using System.Reflection;

namespace MimeRo
{
    public class icUIDesignList : System.Collections.ArrayList
    {
        #region class variables
        private ControlManager controlManager;
        private DataAccess dbManager; 
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region constructors
        /// <summary>
        /// If getting the managers fails, the error is logged and dbManager stays null, so a later
        /// Load only logs an exception.
        /// </summary>
        public icUIDesignList()
        {
            try
            {
                controlManager = ControlManager.Instance;
                dbManager = controlManager.GetDBManager();
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icUIDesignList.icUIDesignList(). Message: " + exp.Message + exp.StackTrace);
            }
        } 
        #endregion

        #region public methods
        public void Load()
        {
            try
            {
                logManager.Info("Load All UI Designs");
                // Select all UI Designs
                DataTable data = dbManager.SelectAllUIDesigns();
                // Rows are appended without clearing the list first, so calling Load twice holds
                // each design twice; an exception part way through keeps the rows already added.
                foreach (DataRow row in data.Rows)
                {
                    string strID = row["Id"].ToString().Trim();
                    string strCol = row["columnno"].ToString().Trim();
                    Int32  nCol = ICUtil.StringToInteger(strCol);
                    string strControlType = row["controltype"].ToString().Trim();
                    string strControlValues = row["controlvalues"].ToString().Trim();

                    icUIDesign design = new icUIDesign(strID, nCol, strControlType, strControlValues);
                    Add(design);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icUIDesignList.Load(). Message: " + exp.StackTrace);
            }
        }

        public icUIDesign GetUIDesign(string strID)
        {
            try
            {
                logManager.Info("Get UI Design");
                logManager.Debug("Id - " + strID);
                int nCount = this.Count;
                for (int i = 0; i < nCount; ++i)
                {
                    icUIDesign  design = (icUIDesign)this[i];
                    if (design != null)
                    {
                        // Both IDs are trimmed and upper-cased, so ' ab ' matches 'AB'; the first
                        // match in load order wins, and null is returned when none matches.
                        if (design.ID.Trim().ToUpper() == strID.ToUpper().Trim())
                            return  design;
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icUIDesignList.GetUIDesign(). Message: " + exp.Message + exp.StackTrace);
                return null;
            }
        } 
        #endregion
    }
}

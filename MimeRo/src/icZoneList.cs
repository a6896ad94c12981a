/*
 * Holds a list of icZone rectangles read from the database. The constructor fetches the shared
 * ControlManager and its database access object. Load turns each row of the zone table into an
 * icZone and appends it, and GetZone scans the list for a matching zone ID, so Load must run first
 * for any lookup to succeed. Each method catches every exception and logs its stack trace instead
 * of rethrowing.
 */
using System;
using System.Collections;
using System.Data;
using log4net;

namespace MimeRo
{
    public class icZoneList : ArrayList
    {

        /// <summary>
        /// One static logger, named after the declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private ControlManager controlManager; //Reference to the control manager object
        private DataAccess dbManager; // Reference to the database manager.

        public icZoneList()
        {
            try
            {
                controlManager = ControlManager.Instance;
                // If this lookup throws, dbManager stays null, and a later Load only logs the
                // resulting exception.
                dbManager = controlManager.GetDBManager();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icZoneList.icZoneList(). Message: " + ex.StackTrace);
            }
        }

        public void Load()
        {
            try
            {
                DataTable zonelist = dbManager.SelectAllZones();
                logManager.Info("Load Zones");
                // Rows are appended in table order. The list is never cleared, so calling Load
                // twice adds every zone again.
                foreach (DataRow dr in zonelist.Rows)
                {
                    
                    string str = dr["Id"].ToString();
                    int id = ICUtil.StringToInteger(str);
                    string name = dr["Name"].ToString();
                    str = dr["LeftX"].ToString();
                    int leftX = ICUtil.StringToInteger(str);
                    str = dr["TopY"].ToString();
                    int topY = ICUtil.StringToInteger(str);
                    str = dr["RightX"].ToString();
                    int rightX = ICUtil.StringToInteger(str);
                    str = dr["BottomY"].ToString();
                    int bottomY = ICUtil.StringToInteger(str);
                    str = dr["DocTypeId"].ToString();
                    int doctypeid = ICUtil.StringToInteger(str);
                    str = dr["PageNo"].ToString();
                    int pageno = ICUtil.StringToInteger(str);
                    str = dr["StartPosition"].ToString();
                    int startpos = ICUtil.StringToInteger(str);
                    str = dr["Length"].ToString();
                    int length = ICUtil.StringToInteger(str);
                    string type = dr["Type"].ToString();
                    // Only the four corner coordinates go through the constructor; the remaining
                    // row values are copied into fields afterwards.
                    icZone z = new icZone(leftX, topY, rightX, bottomY);
                    z._ZoneID = id;
                    z._Name = name;
                    z._DocType = doctypeid;
                    z._PageNo = pageno;
                    z._zoneType = type;
                    z._start = startpos;
                    z._length = length;
                    // The catch sits outside the loop, so a failing row keeps the zones already
                    // added and skips all rows after it.
                    Add(z);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icZoneList.Load(). Message: " + ex.StackTrace);
            }

        }

        /// <param name="nZoneID">Zone ID of the Zone to be found. </param>
        /// <returns>icZone- Requested Zone object if found. Otherwise Null if not found.</returns>
        public icZone GetZone(int nZoneID)
        {
            try
            {
                logManager.Info("GetZone - " + nZoneID);
                // A linear scan in list order; with duplicate IDs the first match wins, and null
                // entries are skipped.
                for (int i = 0; i < Count; i++)
                {
                    icZone z = (icZone)this[i];
                    if (z != null)
                    {
                        if (z._ZoneID == nZoneID)
                        {
                            logManager.Info("Found Zone");
                            return z;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icZoneList.GetZone(). Message: " + ex.StackTrace);
                // Callers get null both for a missing ID and for a failure, so the two cases look
                // the same.
                return null;
            }
        }
    }
}

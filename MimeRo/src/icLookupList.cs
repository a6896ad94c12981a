/*
 * Loads every lookup row from the database into this list as icLookup objects and finds them by
 * ID. The database access object comes from the ControlManager singleton in the constructor. Load
 * appends rows without clearing, and GetLookup finds only what has been loaded.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace MimeRo
{
  public class icLookupList : ArrayList
  {
    private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private ControlManager controlManager;
    private DataAccess dbManager;

    public icLookupList()
    {
      try
      {
        controlManager = ControlManager.Instance;
        // If this throws, dbManager stays null, and the resulting exception in Load is caught and
        // logged.
        dbManager = controlManager.GetDBManager();
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLookupList.icLookupList(). Message: " + ex.StackTrace);
      }
    }

    public void Load()
    {
      try
      {
        logManager.Info("Load All Lookups");

        DataTable dt = dbManager.SelectAllLookups();
        foreach (DataRow dr in dt.Rows)
        {
          string strId = dr["Id"].ToString();
          int nId = ICUtil.StringToInteger(strId);
          string strLookup = dr["lookupStr"].ToString();
          string strType = dr["lookupType"].ToString();
          string strCnxn = dr["connectStr"].ToString();

          icLookup lookup = new icLookup(nId, strLookup, strType, strCnxn);
          this.Add(lookup);
        }
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLookupList.Load(). Message: " + ex.StackTrace);
      }
    }

    /// <summary>
    /// Linear scan that returns the first entry with a matching ID, or null when none matches.
    /// </summary>
    public icLookup GetLookup(int nLookupID)
    {
      try
      {
        logManager.Info("Get Lookup");
        logManager.Debug("Lookup Id - " + nLookupID);
        
        for (int i = 0; i < this.Count; i++)
        {
          icLookup found = (icLookup)this[i];
          if (found != null)
          {
            if (found.ID == nLookupID)
              return found;
          }
        }
        return null;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLookupList.GetLookup(). Message: " + ex.StackTrace);
        return null;
      }
    }
  }
}

/*
 * Holds one configured lookup and resolves its values according to its type string. "LIST" splits
 * the stored string on commas, and "DBLIST" runs the stored string as an ODBC query and takes the
 * first column of every row. "INCOPY" converts the stored string to an integer, and "INDBCOPY" or
 * "DBVALIDATE" run caller-supplied SQL and take the first cell.
 */
using System;
using IspFramework.Database;
using System.Data;
using System.Collections;

namespace MimeRo
{
  public class icLookup
  {
    private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private string  _LookupString = "";
    private int     _LookupID = 0;
    private string  _LookupType = "LIST";
    private string  _ConnectionString = "";


    #region Properties

    public int ID       // Lookup ID
    {
      get { return _LookupID; }
      set { _LookupID = value; }
    }
    
    public string LookupString       // Lookup String
    {
      get { return _LookupString; }
      set { _LookupString = value; }
    }
    
    public string LookupType          // Lookup Type
    {
      get { return _LookupType; }
      set { _LookupType = value; }
    }
    
    public string ConnectionString    // Connection String
    {
      get { return _ConnectionString; }
      set { _ConnectionString = value; }
    }

    #endregion
    
    public icLookup(int lID, string strLookup, string strType, string strCnxn)
		{
      _LookupString = strLookup;
      _LookupID = lID;
      _LookupType = strType;
      _ConnectionString = strCnxn;
		}

    /// <summary>
    /// A type other than "LIST" or "DBLIST" yields an empty list.
    /// </summary>
    public ArrayList GetItemList()
    {
      switch (_LookupType)
      {
        case "LIST":
          return GetListItems(',');
        case "DBLIST":
          return GetDatabaseItems();
      }
      return new ArrayList();
    }

    private ArrayList GetListItems(char chDeLim)
    {
      ArrayList retList = new ArrayList();
      try
      {
        char[] splitter = { chDeLim };
        // An empty string yields one empty item, and adjacent commas yield empty items between
        // them.
        string[] splitStr = _LookupString.Split(splitter);
        for (int i = 0, n = splitStr.Length; i < n; i++ )
        {
          retList.Add(splitStr[i]);
        }
        return retList;
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLookup.GetListItems(). Message: " + ex.StackTrace);
        return retList;
      }
    }
    
    public int GetInCopyProperty()
    {
      if (_LookupType == "INCOPY")
        return ICUtil.StringToInteger(_LookupString);
      else
        return 0;
    }

    private ArrayList GetDatabaseItems()
    {
      ArrayList retArr = new ArrayList();
      try
      {
        if (_LookupType == "DBLIST")
        {
          Providers provider = Providers.ODBC;
          DatabaseHelper dataHelper = new DatabaseHelper(_ConnectionString, provider);
          DataSet ds = new DataSet();
          ds = dataHelper.ExecuteDataSet(_LookupString);
          DataRowCollection drr = ds.Tables[0].Rows;
          foreach (DataRow dr in drr)
          {
            // Each row contributes its first column as trimmed text; other columns are ignored.
            retArr.Add(dr[0].ToString().Trim());
          }
        }
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLookup.GetDatabaseItems(). Message: " + ex.Message + ex.StackTrace);
      }
      return retArr;
    }

    public string GetDatabaseCopyValue(string strSQL)
    {
      try
      {
        // Returns the first row's first cell, trimmed. No rows, another lookup type, or a query
        // error all give an empty string, and the error is logged.
        if (_LookupType == "INDBCOPY" || _LookupType == "DBVALIDATE")
        {
          Providers provider = Providers.ODBC;
          DatabaseHelper dataHelper = new DatabaseHelper(_ConnectionString, provider);
          DataSet ds = new DataSet();
          ds = dataHelper.ExecuteDataSet(strSQL);
          DataRowCollection drr = ds.Tables[0].Rows;
          if (drr.Count > 0)
            return drr[0][0].ToString().Trim();
          else
            return string.Empty;
        }
      }
      catch (Exception ex)
      {
        logManager.Error("Exception in icLookup.GetDatabaseCopyValue(). Message: " + ex.Message + "SQL: " + strSQL + "\nStack: " + ex.StackTrace);
      }
      return string.Empty;
    }
  }
}

/*
 * Describes how one field is shown on screen: an ID, a column number, a control type that starts
 * as 'Text Box', and a pipe-separated string of control values. ControlValueItems splits that
 * string into a list for filling the control, and icUIDesignList builds these objects from
 * database rows.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;

namespace MimeRo
{
    public class icUIDesign
    {
        #region class variables
        private string _strID = "";
	    private Int32  _nColumn = 0;
		/// <summary>
		/// Initial value only; the constructor always replaces it with the caller's control type.
		/// </summary>
		private string _strControlType = "Text Box";
		private string _strControlValues = "";
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	    #endregion

        #region properties
        public string ID
        {
            get { return _strID; }
            set { _strID = value; }
        }

        public Int32 Column 
        {
		    get { return _nColumn; }
            set { _nColumn = value; }
        }

        public string ControlType
        {
            get { return _strControlType; }
            set { _strControlType = value; }
        }
	
        public string ControlValues
        {
            get { return _strControlValues; }
            set { _strControlValues = value; }
        }
        #endregion
        
        #region constructor
        public icUIDesign(string strID, Int32 nColumn, string strControlType, string strControlValues)
        {
            _strID = strID;
            _nColumn = nColumn;
            _strControlType = strControlType;
            _strControlValues = strControlValues;            
        }
        #endregion

        #region public methods
        /// <summary>
        /// Builds a new list on every read, so changing the returned list does not alter
        /// ControlValues.
        /// </summary>
        public List<string> ControlValueItems 
        {
            get
            {
                List<string> items = new List<string>();
                try
                {
                    char[] sep = new char[1] { '|' };
                    // Example: 'Red|Green|Blue' gives three items, an empty string gives one empty
                    // item, and a trailing '|' adds an empty last item.
                    string[] splits = _strControlValues.Split(sep);
                    int nItemCount = splits.Length;
                    for (int i = 0; i < nItemCount; ++i)
                    {
                        items.Add(splits[i]);
                    }
                    return items;
                }
                catch (Exception exp)
                {
                    // On failure, such as a null value string, the stack trace is logged and the
                    // list returned is empty.
                    logManager.Error("Exception in icUIDesign.ControlValues(). Message: " + exp.StackTrace);
                    return items;
                }
            }
        }
        #endregion
    }
}

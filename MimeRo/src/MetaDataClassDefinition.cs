/*
 * Describes a metadata class: its name, title, ID, a proxy flag and an ordered list of
 * MetaDataClassProperty definitions that the AddProperty overloads append. The IsValidProperty
 * overloads check property names against that list, ignoring case. The overload that takes a
 * MetaDataProperty also brings that value into line with the matching definition: it copies the
 * cardinality and cuts string data to the defined length.
 */
using System;
using System.Collections;
using log4net;
namespace MimeRo
{
    public class MetaDataClassDefinition
    {
        #region class variables
        private String _strClassName = "";
        private String _strClassTitle = "";
        private String _strClassID = "";
        /// <summary>
        /// Holds MetaDataClassProperty objects in the order they were added; duplicate names are
        /// not checked, and lookups stop at the first name match.
        /// </summary>
        private ArrayList _propList = new ArrayList();
        private Boolean _bHasProxy = false;
        #endregion
        #region constructors
        public MetaDataClassDefinition(String strClassName)
        {
            _strClassName = strClassName;
        }
        #endregion
        #region public properties
        public Boolean HasProxy
        {
            get { return _bHasProxy; }
            set { _bHasProxy = value; }
        }
        #endregion
        #region public methods
        /// <summary>
        /// Returns the live list rather than a copy, so items a caller adds or removes change what
        /// IsValidProperty sees.
        /// </summary>
        public ArrayList GetPropertyList()
        {
            return _propList;
        }

        public String GetClassName()
        {
            return _strClassName;
        }

        public String GetClassTitle()
        {
            return _strClassTitle;
        }

        public void SetClassTitle(String strTitle)
        {
            _strClassTitle = strTitle;
        }

        public String GetClassID()
        {
            return _strClassID;
        }

        public void SetClassID(String strID)
        {
            _strClassID = strID;
        }

        public Boolean IsPropListEmpty()
        {
            if (_propList.Count > 0)
                return false;
            else
                return true;
        }

        public void AddProperty(String strPropertyName, String strPropTitle, String strDataType, Boolean bRequired, Int32 nLength, icLookup inlookup)
        {
            MetaDataClassProperty mdcp = new MetaDataClassProperty(strPropertyName, strPropTitle, strDataType, bRequired, nLength, inlookup);
            _propList.Add(mdcp);
        }

        /// <summary>
        /// Same as the overload above, but replaces the SINGLE cardinality the new property starts
        /// with.
        /// </summary>
        public void AddProperty(String strPropertyName, String strPropTitle, String strDataType, Boolean bRequired, Int32 nLength, icLookup inlookup, PropertyCardinality Cardinality)
        {
            MetaDataClassProperty mdcp = new MetaDataClassProperty(strPropertyName, strPropTitle, strDataType, bRequired, nLength, inlookup);
            mdcp.Cardinality = Cardinality;
            _propList.Add(mdcp);
        }

        // special version of above to handle more complex datatypes like photos
        // strExtType is photo id so that whoever gets the property type will have it too.
        public void AddProperty(String strPropertyName, String strPropTitle, String strDataType, Boolean bRequired, Int32 nLength, icLookup inlookup, String strExtType)
        {
            MetaDataClassProperty mdcp = new MetaDataClassProperty(strPropertyName, strPropTitle, strDataType, bRequired, nLength, inlookup);
            mdcp.SetExtDataType(strExtType);
            _propList.Add(mdcp);
        }

        public Boolean IsValidProperty(String strPropertyName)
        {
            // Both sides are upper-cased before comparing, so 'Title' matches a definition named
            // 'TITLE'; null entries in the list are skipped.
            String strCaseInsensitiveName = strPropertyName.ToUpper();
            Int32 iNumClassProps = _propList.Count;

            for (Int32 i = 0; i < iNumClassProps; i++)
            {
                MetaDataClassProperty mdcp = (MetaDataClassProperty)_propList[i];
                if (mdcp != null)
                {
                    String strCaseInsensitivePropName = mdcp.GetPropertyName().ToUpper();
                    if (strCaseInsensitiveName == strCaseInsensitivePropName)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Besides checking the name as the overload above does, this one changes the passed
        /// property in place to fit the first matching definition, so the caller sees the adjusted
        /// cardinality and string value once it returns true.
        /// </summary>
        public Boolean IsValidProperty(MetaDataProperty mdp)
        {
            String strCaseInsensitiveName = mdp.GetPropertyName().ToUpper();
            Int32 iNumClassProps = _propList.Count;

            for (Int32 i = 0; i < iNumClassProps; i++)
            {
                MetaDataClassProperty mdcp = (MetaDataClassProperty)_propList[i];
                if (mdcp != null)
                {
                    String strCaseInsensitivePropName = mdcp.GetPropertyName().ToUpper();
                    if (strCaseInsensitiveName == strCaseInsensitivePropName)
                    {
                        // take the cardinality from the class definition
                        if (mdcp.Cardinality != mdp.Cardinality) mdp.Cardinality = mdcp.Cardinality;

                        // cut string data to the length allowed by the class definition
                        if (String.Equals(mdcp.GetDataType(), "STRING", StringComparison.OrdinalIgnoreCase))
                        {
                            String data = mdp.GetStringData();
                            // Example: with a definition length of 10, string data 'ABCDEFGHIJKL'
                            // (12 characters) becomes 'ABCDEFGHIJ'; data of 10 characters or fewer
                            // is left as it is, and values of other data types are not touched.
                            if (data.Length > mdcp.GetLength())
                                mdp.SetStringData(data.Substring(0, mdcp.GetLength()));

                            return true;
                        }
                        else
                            return true;
                    }
                }
            }
            // Reached when no definition has the name; the passed property is then left unchanged.
            return false;
        }
        #endregion
    }
}

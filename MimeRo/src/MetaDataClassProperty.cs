/*
 * Holds the definition of one property of a metadata class: its name, title, data type, required
 * flag, maximum length, an optional lookup list, an extended type and a cardinality. The
 * constructor fixes everything but the cardinality and the extended type.
 * MetaDataClassDefinition.IsValidProperty reads the data type and length to trim string values,
 * and it copies the cardinality onto matching MetaDataProperty objects.
 */
using System;
using log4net;
namespace MimeRo
{
	public class MetaDataClassProperty
	{
        #region class variables
        private String _strPropName = "";
        private String _strPropTitle = "";
        private String _strDataType = "";
        private Boolean _bRequired = false;
        private Int32 _nLength = 64;
        private String _strExtDataType = "";  // used for photo properties
        private icLookup _icLookup = null;  // lookup list definition of the property
        /// <summary>
        /// Stays SINGLE unless set through the Cardinality property, as the cardinality overload of
        /// AddProperty does.
        /// </summary>
        private PropertyCardinality _Cardinality = PropertyCardinality.SINGLE;
        #endregion
        #region constructors
        public MetaDataClassProperty(String strPropName, String strPropTitle, String strDataType, Boolean bRequired, Int32 nLength, icLookup inlookup)
        {
            _strPropName = strPropName;
            _strPropTitle = strPropTitle;
            _strDataType = strDataType;
            _bRequired = bRequired;
            _nLength = nLength;
            _icLookup = inlookup;
        }
        #endregion
        #region public properties
        public PropertyCardinality Cardinality
        {
            get { return _Cardinality; }
            set { _Cardinality = value; }
        }
        #endregion
        #region public methods
        public String GetPropertyName()
        {
            return _strPropName;
        }

        public String GetPropertyTitle()
        {
            return _strPropTitle;
        }

        public String GetDataType()
        {
            return _strDataType;
        }

        public Boolean IsRequired()
        {
            return _bRequired;
        }

        public Int32 GetLength()
        {
            return _nLength;
        }

        public icLookup GetLookup()
        {
            return _icLookup;
        }

        public String GetExtDataType()
        {
            return _strExtDataType;
        }

        /// <summary>
        /// Only the AddProperty overload taking an extra type string calls this, so for every other
        /// property the value stays empty.
        /// </summary>
        public void SetExtDataType(String strType)
        {
            _strExtDataType = strType;
        }
        #endregion
    }
}

/*
 * Carries one named metadata value together with a data type, a cardinality, a property ID and a
 * verified flag. Separate fields hold an integer, a boolean, a date, a string and a double. Each
 * setter fills its own field and marks the property as having data, while each getter returns
 * whatever its field holds, defaults included.
 */
using System;
using log4net;


namespace MimeRo
{
    public class MetaDataProperty
    {
        private String _strPropName = "";
        private String _strDataType = "";

        private Boolean _bVerified = false;

        private PropertyCardinality _propCardinality = PropertyCardinality.SINGLE;
        public PropertyCardinality Cardinality
        {
            get { return _propCardinality; }
            set { _propCardinality = value; }
        }

        // value holders
        private Boolean _bHasData = false;
        private Int32 _iPropID = 0;
        private Int32 _intData = 0;
        private Boolean _boolData = false;
        /// <summary>
        /// Left at default(DateTime), that is DateTime.MinValue, until SetDateTimeData runs.
        /// </summary>
        private DateTime _dateData;
        private String _stringData = "";
        private Double _doubleData = 0.0;
		// Accessors
		public String GetPropertyName()
		{
			return _strPropName;
		}

		public String GetDataType()
		{
			return _strDataType;
		}

		public Int32 GetIntegerData()
		{
			return _intData;
		}

		public Boolean GetBooleanData()
		{
			return _boolData;
		}

		public DateTime GetDateTimeData()
		{
			return _dateData;
		}

		public String GetStringData()
		{
			return _stringData;
		}

		public Double GetDoubleData()
		{
			return _doubleData;
		}

 		// mutators
		public void SetIntegerData(Int32 inInt)
		{
			_intData = inInt;
			_bHasData = true;
		}

		public void SetBooleanData(Boolean inBool)
		{
			_boolData = inBool;
			_bHasData = true;
		}

		public void SetDateTimeData(DateTime inDate)
		{
			_dateData = inDate;
			_bHasData = true;
		}

		public void SetStringData(String inString)
		{
			_stringData = inString;
			_bHasData = true;
		}
		
		public void SetDoubleData(Double inDouble)
		{
			_doubleData = inDouble;
			_bHasData = true;
		}

		public void MarkAsVerified()
		{
			_bVerified = true;
		}

		public Boolean IsVerified()
		{
			return _bVerified;
		}

		public Boolean HasData()
		{
			return _bHasData;
		}

		public Int32 GetPropID()
		{
			return _iPropID;
		}

		/// <summary>
		/// Unlike the value setters, this does not mark the property as having data.
		/// </summary>
		public void SetPropID(Int32 inPropID)
		{
			_iPropID = inPropID;
		}

		// Constructor
		public MetaDataProperty(String strPropName, String strDataType)
		{
			_strPropName = strPropName;
            // Upper-casing here means GetDataType returns 'STRING' whether the caller passed
            // 'String' or 'string'.
            _strDataType = strDataType.ToUpper();
		}
	}
}

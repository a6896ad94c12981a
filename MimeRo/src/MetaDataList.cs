/*
 * An ArrayList of MetaDataProperty values tagged with a class name and a proxy flag. Each Add
 * method builds one property with the given name and data type, stores a single typed value in it,
 * and appends it. Storing the value also marks the property as having data.
 */
using System;
using System.Collections;
using log4net;

namespace MimeRo
{
	public class MetaDataList : System.Collections.ArrayList
	{
		private String _strClassName = "";
		private Boolean _bHasProxy = false;

        public String GetClassName()
        {
            return _strClassName;
        }

        public Boolean HasProxy
        {
            get { return _bHasProxy; }
            set { _bHasProxy = value; }
        }
		public MetaDataList(String strClass) : base()
		{
			_strClassName = strClass;
		}

		/// <summary>
		/// Nothing checks names, so adding the same property name twice leaves two entries; the
		/// data type text is upper-cased by the MetaDataProperty constructor.
		/// </summary>
		public void AddStringData(String strPropName, String strDataType, String strValue)
		{
			MetaDataProperty mdp = new MetaDataProperty(strPropName, strDataType);
			mdp.SetStringData(strValue);

			this.Add(mdp);
		}

		public void AddIntegerData(String strPropName, String strDataType, Int32 intValue)
		{
			MetaDataProperty mdp = new MetaDataProperty(strPropName, strDataType);
			mdp.SetIntegerData(intValue);

			this.Add(mdp);
		}

		public void AddDateTimeData(String strPropName, String strDataType, DateTime dateValue)
		{
			MetaDataProperty mdp = new MetaDataProperty(strPropName, strDataType);
			mdp.SetDateTimeData(dateValue);

			this.Add(mdp);
		}

		public void AddBooleanData(String strPropName, String strDataType, Boolean boolValue)
		{
			MetaDataProperty mdp = new MetaDataProperty(strPropName, strDataType);
			mdp.SetBooleanData(boolValue);

			this.Add(mdp);
		}

		public void AddDoubleData(String strPropName, String strDataType, Double doubleValue)
		{
			MetaDataProperty mdp = new MetaDataProperty(strPropName, strDataType);
			mdp.SetDoubleData(doubleValue);

			this.Add(mdp);
		}
	}
}

using System;

namespace MimeRo
{
	/// <summary>
	/// Summary description for icSchemaObject.
	/// </summary>
	public class icSchemaObject : icObject
	{
		protected int		_SchemaID		= 0;
		protected string	_SchemaName		= "";

		/// <summary>
		/// This object is a wrapper for elements from the index database tables.
		/// </summary>
		/// <param name="inId"></param>
		/// <param name="strName"></param>
		public icSchemaObject(string strType, int inId, string strName) : base(strType)
		{
			_SchemaID		= inId;
			// The name is trimmed once here; names set later through Name are stored untrimmed. A
			// null name throws.
			_SchemaName		= strName.Trim();
		}

		/// <summary>
		/// Retrieve the ID for this object.
		/// </summary>
		public	int		ID
		{
			get {return _SchemaID;}
			set {_SchemaID = value;}
		}
		
		/// <summary>
		/// Retrieve the name for this object.
		/// </summary>
		public	string	Name
		{
			get {return _SchemaName;}
			set {_SchemaName = value;}
		}

		/// <summary>
		/// Retrieve the type for this class is 1 of 3 characters.  B = batch, D = document, P = page property
		/// </summary>
		public string Type
		{
			// The letter comes from the object-type code that the subclass passes to the base
			// constructor.
			get {return GetObjType();}
		}
	}
}

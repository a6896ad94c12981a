/*
 * Holds one mapping as public fields, pairing a document type's ID and name with its DMS class,
 * cabinet, format, document name, mapping ID and release folder.
 */
namespace MimeRo
{
	/// <summary>
	/// DMS to ImageNow doc type mapping
	/// </summary>
	public class DMSClassMapping
	{
		public int DocTypeID;
		public string DocTypeName;
		public string DMSClassName;
		public string DMSCabinetName;
		public string DMSDocFormat;
		public string DMSDocName;
		public int DMSMappingID;
		public string ReleaseFolder;

		/// <summary>
		/// dmsFormat comes before dmsDocName, and both are strings, so swapping them at a call site
		/// still compiles.
		/// </summary>
		public DMSClassMapping( int docTypeID, string docTypeName, string dmsClass, string dmsCabinet, string dmsFormat, string dmsDocName, int mapID, string relFolder ) 
		{
			DocTypeID = docTypeID;
			DocTypeName = docTypeName;
			DMSClassName = dmsClass;
			DMSCabinetName = dmsCabinet;
			DMSDocName = dmsDocName;
			DMSDocFormat = dmsFormat;
			DMSMappingID = mapID;
			ReleaseFolder = relFolder;
		}
	}
}

namespace MimeRo
{
	/// <summary>
	/// Summary description for icDocumentType.
	/// </summary>
	public class icDocumentType : icSchemaObject
	{
		/// <summary>
		/// wrapper for document type object
		/// </summary>
		/// <param name="inId"></param>
		/// <param name="strName"></param>
		public icDocumentType(int inId,string strName) : base("D",inId,strName)
		{
		}	
	}
}

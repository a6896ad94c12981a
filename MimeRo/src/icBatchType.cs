namespace MimeRo
{
	/// <summary>
	/// Summary description for icBatchType.
	/// </summary>
	public class icBatchType : icSchemaObject
	{
		/// <summary>
		/// wrapper for batch type object
		/// </summary>
		/// <param name="inId"></param>
		/// <param name="strName"></param>
		public icBatchType(int inId,string strName) : base("B",inId,strName)
		{
		}		
	}
}

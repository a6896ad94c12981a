/*
 * Wraps one index property as a schema entry of kind "P", keyed by the detail ID and named by the
 * trimmed description, while holding an IndexProperty built from the same arguments and a separate
 * batch-property flag.
 */
namespace MimeRo
{
	/// <summary>
	/// Summary Description - Generic object to store property item.
	/// </summary>
	public class icObjectProperty : icSchemaObject
	{
		public IndexProperty Property
		{
			get {return _mProp;}
		}
		private IndexProperty	_mProp			= null;
		private bool			_mbBatchProp	= false;

		public icObjectProperty(int inObjTypeID, int inDetailID, int inPropID, int inOrder, 
			bool inRequired, icZone inZone, string inPropDesc, string inDataType, int inLength,
			icLookup inLookup, bool inBatchProp, string strPropName, bool bBatchProp, icUIDesign inUiDesign) : 
			base("P",inDetailID,inPropDesc)
		{
			// This IndexProperty gets inBatchProp, while IsBatchProperty reports the separate
			// bBatchProp, so the two flags can differ.
			_mProp = new IndexProperty(inObjTypeID, inDetailID, inPropID, 
				inOrder, false, inRequired, inZone, inPropDesc, inDataType,
				inLength, inLookup, inBatchProp, strPropName);

			_mProp.UIDesign = inUiDesign;

			_mbBatchProp = bBatchProp;
		}
	
		public bool	IsBatchProperty()
		{
			return _mbBatchProp;
		}
	}
}

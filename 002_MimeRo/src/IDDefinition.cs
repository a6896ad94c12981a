namespace MimeRo
{
    /// <summary>
    /// One row of the Identification table: a rule (method and value) that identifies a batch type
    /// ("B", parent = the batch type) or a document type ("D", parent = the ObjectRelation row
    /// pairing the document type with its batch type). Discard tells whether the page that
    /// carries the mark is dropped.
    /// </summary>
    public class IDDefinition
    {
        private int _iID = 0;
        private string _strIDType = "";
        private string _strMethod = "";
        private string _strValue = "";
        private int _iParentObjectID = 0;
        private bool _bDiscard = false;
        private int _iOrder = 0;
        // The batch type ("B") or the document type ("D") the rule belongs to.
        private int _iObjectTypeID = 0;

        public IDDefinition()
        {
            
        }

        public IDDefinition(int iID, string strIDType, string strMethod, string strValue, int iParentObjectID, bool bDiscard, int iOrder, int iObjectTypeID)
        {
            _iID = iID;
            _strIDType = strIDType;
            _strMethod = strMethod;
            _strValue = strValue;
            _iParentObjectID = iParentObjectID;
            _bDiscard = bDiscard;
            _iOrder = iOrder;
            _iObjectTypeID = iObjectTypeID;
        }

        public string GetMethod()
        {
            return _strMethod;
        }

        public string GetValue()
        {
            return _strValue;
        }

        public bool GetDiscardPage()
        {
            return _bDiscard;
        }

        internal string GetIDType()
        {
            return _strIDType;
        }

        internal int GetObjectTypeID()
        {
            return _iObjectTypeID;
        }
    }
}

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
        private string _strIDType = "";
        private string _strMethod = "";
        private string _strValue = "";
        private bool _bDiscard = false;
        // The batch type ("B") or the document type ("D") the rule belongs to.
        private int _iObjectTypeID = 0;

        /// <summary>The row's ID, parent and order are taken as callers pass them; nothing reads them back.</summary>
        public IDDefinition(int iID, string strIDType, string strMethod, string strValue, int iParentObjectID, bool bDiscard, int iOrder, int iObjectTypeID)
        {
            _strIDType = strIDType;
            _strMethod = strMethod;
            _strValue = strValue;
            _bDiscard = bDiscard;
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

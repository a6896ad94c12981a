using System;
using System.Windows.Forms;

namespace MimeRo
{
	/// <summary>
	/// Document Object
	/// </summary>
	public class icDocument : icObject
	{
        private int _DocID = 0;
        private string _DocName = "";
        private int _BatchID = 0;
        private int _DocTypeID = 0;
        private string _DocTypeName = "<Unknown>";
        private int _PageCount = 0;
        /// <summary>
        /// True when the document came from storage, false when it was created in this session.
        /// </summary>
        private bool _Exists = false;
        /// <summary>
		/// Basic Constructor
		/// </summary>
		/// <param name="docID"></param>
		/// <param name="strDocName"></param>
		/// <param name="batchID"></param>
		/// <param name="docType"></param>
		/// <param name="strDocType"></param>
		public icDocument(int docID, string strDocName, int batchID, int docType, string strDocType, bool bExists) : base ("D")
		{
			_DocID			= docID;
			_DocName		= strDocName;
			_BatchID		= batchID;
			_DocTypeID		= docType;
			// Unlike icBatch, the type name is stored as given, with no fallback to "<Unknown>".
			_DocTypeName	= strDocType;
            _Exists = bExists;
		}

		/// <summary>
		/// Set the document page count
		/// </summary>
		/// <param name="nCount"></param>
		public	void	SetPageCount(int nCount)
		{
			_PageCount	= nCount;
		}

		/// <summary>
		/// Reset the document id
		/// </summary>
		/// <param name="nDocID"></param>
		public void SetDocID(int nDocID)
		{
			_DocID		= nDocID;
		}

		/// <summary>
		/// Reset the document name
		/// </summary>
		/// <param name="strDocName"></param>
		public void SetDocName(string strDocName)
		{
			_DocName = strDocName;
		}

		/// <summary>
		/// Reset the document type.
		/// </summary>
		/// <param name="nDocType"></param>
		public void SetDocType(int nDocType)
		{
			_DocTypeID		= nDocType;	
		}

		/// <summary>
		/// Retrieve the page count
		/// </summary>
		/// <returns></returns>
		public	int		GetPageCount()
		{
			return _PageCount;
		}

		/// <summary>
		/// Retrieve the batch number
		/// </summary>
		/// <returns></returns>
		public int	GetBatchID()
		{
			return _BatchID;
		}

		/// <summary>
		/// Retrieve the document ID
		/// </summary>
		/// <returns></returns>
		public int GetDocID()
		{
			return _DocID;
		}

		/// <summary>
		/// Retrieve the document type
		/// </summary>
		/// <returns></returns>
		public int GetDocType()
		{
			return _DocTypeID;
		}

		/// <summary>
		/// Retrieve the document type name.
		/// </summary>
		/// <returns></returns>
		public string GetDocTypeName()
		{
			return _DocTypeName;
		}

		/// <summary>
		/// Retrieve the document name.
		/// </summary>
		/// <returns></returns>
		public	string GetDocName()
		{
			return _DocName;
		}

		/// <summary>
		/// Determine whether this document was created or if it already existed
		/// </summary>
		/// <returns></returns>
		public bool Exists()
		{
			return _Exists;
		}

		/// <summary>
		/// Reset the exists status of this document to false.
		/// </summary>
		/// <param name="bExists"></param>
		public void SetExists(bool bExists)
		{
			// Any value may be set despite the summary; true is accepted as well as false.
			_Exists = bExists;
		}
	}
}

namespace MimeRo
{
	/// <summary>
	/// Page object.
	/// </summary>
	public class icPage : icObject
	{
		private int		_PageID			= 0;
		private int		_DocID			= 0;
		private int		_BatchID		= 0;
		/// <summary>
		/// The current positions change as pages are reordered; the DB positions keep where the
		/// page was loaded from, so comparing the two shows which pages moved.
		/// </summary>
		private int		_PageNo			= 0;	// current position in batch
		private int		_DocPageNo		= 0;	// current position in doc
		private string	_PageType		= "A";
		private string	_FileName		= "";
		private string	_Format			= "";
		private bool	_bDiscarded		= false;
		//
		private int		_DBPageNo		= 0;	// original position in batch
		private int		_DBDocPageNo	= 0;	// original position in doc	
		/// <summary>
		/// Basic Constructor
		/// </summary>
		/// <param name="pageID"></param>
		/// <param name="batchID"></param>
		/// <param name="docID"></param>
		/// <param name="pageNo"></param>
		/// <param name="docPageNo"></param>
		/// <param name="strFileName">Fullpath image file name</param>
		/// <param name="strFormat">TIF</param>
		public icPage(int pageID, int batchID, int docID, int pageNo, 
			int docPageNo, string strFileName, string strFormat) : base ("P")
		{
			_PageID			= pageID;
			_BatchID		= batchID;
			_DocID			= docID;
			_PageNo			= pageNo;
			_DocPageNo		= docPageNo;
			_FileName		= strFileName;
			_Format			= strFormat;
			//
			_DBPageNo		= _PageNo;
			_DBDocPageNo	= _DocPageNo;
		}
		
		/// <summary>
		/// Reset the current position in batch
		/// </summary>
		/// <param name="pageNo"></param>
		public void SetPageNo(int	pageNo)
		{
			_PageNo	= pageNo;
		}

		/// <summary>
		/// Reset the page position in document
		/// </summary>
		/// <param name="docPageNo"></param>
		public void SetDocPageNo(int docPageNo)
		{
			_DocPageNo = docPageNo;
		}

		/// <summary>
		/// Reset the batch number
		/// </summary>
		/// <param name="batchID"></param>
		public void	SetBatch(int batchID)
		{
			// Changes only this object's batch id; the batch's move list is kept apart and is not
			// updated here.
			_BatchID	= batchID;
		}

		/// <summary>
		/// Reset the document number
		/// </summary>
		/// <param name="docID"></param>
		public void SetDocument(int docID)
		{
			_DocID		= docID;
		}

		/// <summary>
		/// Reset the page type
		/// </summary>
		/// <param name="strType"></param>
		public void SetPageType(string strType)
		{
			_PageType	= strType;
		}

		/// <summary>
		/// Reset the file name for the image
		/// </summary>
		/// <param name="strFile"></param>
		public void SetFileName(string	strFile)
		{
			_FileName	= strFile;
		}

		/// <summary>
		/// Reset the file image format.
		/// </summary>
		/// <param name="strFormat"></param>
		public void SetFormat(string strFormat)
		{
			_Format		= strFormat;
		}

		/// <summary>
		/// Set discard status
		/// </summary>
		/// <param name="bDiscard"></param>
		public void SetDiscard(bool bDiscard)
		{
			// A discarded page keeps all its ids and positions; only this flag marks it.
			_bDiscarded	= bDiscard;
		}

		/// <summary>
		/// Reset the database page number
		/// </summary>
		/// <param name="pageNo"></param>
		public void SetDBPageNo(int pageNo)
		{
			_DBPageNo	= pageNo;	
		}
		
		/// <summary>
		/// Reset the database doc page number
		/// </summary>
		/// <param name="docPageNo"></param>
		public void SetDBDocPageNo(int docPageNo)
		{
			_DBDocPageNo = docPageNo;
		}

		/// <summary>
		/// Retrieve the batch page number
		/// </summary>
		/// <returns></returns>
		public int		GetPageNo()	
		{
			return _PageNo;
		}

		/// <summary>
		/// Retrieve the document page number
		/// </summary>
		/// <returns></returns>
		public int		GetDocPageNo()	
		{
			return _DocPageNo;
		}

		/// <summary>
		/// Retrieve the database page number
		/// </summary>
		/// <returns></returns>
		public int		GetDBPageNo()
		{
			return _DBPageNo;
		}

		/// <summary>
		/// Retrieve the database document page number
		/// </summary>
		/// <returns></returns>
		public int		GetDBDocPageNo()
		{
			return _DBDocPageNo;
		}

		/// <summary>
		/// Retrieve the document number
		/// </summary>
		/// <returns></returns>
		public int		GetDocID()		
		{
			return _DocID;
		}

		/// <summary>
		/// Retrieve the batch number
		/// </summary>
		/// <returns></returns>
		public int		GetBatchID()	
		{
			return _BatchID;
		}

		/// <summary>
		/// Retrieve the page number.
		/// </summary>
		/// <returns></returns>
		public int		GetPageID()		
		{
			return _PageID;
		}

		/// <summary>
		/// Retrieve the page type
		/// </summary>
		/// <returns></returns>
		public string	GetPageType()	
		{
			return _PageType;
		}
		
		/// <summary>
		/// Retrieve the fullpath file name
		/// </summary>
		/// <returns></returns>
		public string	GetFileName()	
		{
			return _FileName;
		}

		/// <summary>
		/// Retrieve the page format
		/// </summary>
		/// <returns></returns>
		public string	GetFormat()		
		{
			return _Format;
		}

		/// <summary>
		/// Retrieve the discard status.
		/// </summary>
		/// <returns></returns>
		public bool IsDiscarded()
		{
			return _bDiscarded;
		}
	}
}

using System.Collections;
using System.Windows.Forms;

namespace MimeRo
{
	/// <summary>
	/// Batch object
	/// </summary>
	public class icBatch : icObject
	{
		/// <summary>
		/// Identity, name, type and step are fixed by the constructor; the type name keeps its
		/// placeholder when the constructor gets an empty type name.
		/// </summary>
		private int				_BatchID			= 0;
		private int				_BatchTypeID		= 0;
		private string			_BatchName			= "";
		private string			_BatchTypeName		= "<Unknown>";
		//
		private int				_StepID				= 0;
		//
		private int				_PageCount			= 0;
		private int				_DocCount			= 0;
		//
		private	BatchIndexer	_BatchIndexer		= null;
		private bool			_IndexReady			= false;
		//
		private int				_BatchLocked		= 0;	// 0 = unlocked, 1 = Self Locked, -1 = Batch locked by someone else
		//
		private string			_SessionID			= "";
		//
		private ArrayList		_DeleteList			= new ArrayList();
		/// <summary>
		/// Holds document ids, kept apart from _DeleteList, which holds detail ids; each list is
		/// cleared on its own.
		/// </summary>
		private ArrayList		_DeleteDocList		= new ArrayList();
		//
		private Hashtable		_MoveList			= new Hashtable();		

		/// <summary>
		/// basic constructor
		/// </summary>
		/// <param name="batchID"></param>
		/// <param name="strBatchName"></param>
		/// <param name="batchType"></param>
		/// <param name="strBatchType"></param>
		public	icBatch(int batchID, string strBatchName, int batchType, string strBatchType, string strSession, int iStep) : base ("B")
		{
			_BatchID		= batchID;
			_BatchName		= strBatchName;
			_BatchTypeID	= batchType;
			// An empty type name keeps "<Unknown>"; a null name throws here because Length is read
			// before any check.
			if( strBatchType.Length > 0 )
				_BatchTypeName = strBatchType;

			_SessionID		= strSession;
			_StepID			= iStep;
		}

		/// <summary>
		/// Set the page count for this batch
		/// </summary>
		/// <param name="nCount"></param>
		public	void	SetPageCount(int nCount)
		{
			_PageCount = nCount;
		}

		/// <summary>
		/// Set the number of documents in this batch.
		/// </summary>
		/// <param name="nCount"></param>
		public	void	SetDocCount(int nCount)
		{
			_DocCount = nCount;
		}

		/// <summary>
		/// Set the batch name
		/// </summary>
		/// <param name="strName"></param>
		public	void	SetBatchName(string strName)
		{
			_BatchName = strName;
		}

		/// <summary>
		/// Set the batch type
		/// </summary>
		/// <param name="batchType"></param>
		/// <param name="strTypeName"></param>
		public	void	SetBatchType(int batchType, string strTypeName)
		{
			_BatchTypeID	= batchType;
			_BatchTypeName	= strTypeName;
		}

		/// <summary>
		/// Retrieve the number of pages in this batch
		/// </summary>
		/// <returns></returns>
		public	int		GetPageCount()
		{
			return _PageCount;
		}

		/// <summary>
		/// Retrieve the number of documents in this batch
		/// </summary>
		/// <returns></returns>
		public	int		GetDocCount()
		{
			return _DocCount;
		}

		/// <summary>
		/// Retrieve the batch id.
		/// </summary>
		/// <returns></returns>
		public	int		GetBatchID()
		{
			return _BatchID;
		}

		/// <summary>
		/// Retrieve the batch name
		/// </summary>
		/// <returns></returns>
		public	string	GetBatchName()
		{
			return _BatchName;
		}

		/// <summary>
		/// Retrieve the batch type
		/// </summary>
		/// <returns></returns>
		public	int		GetBatchType()
		{
			return _BatchTypeID;
		}

		/// <summary>
		/// Retrieve the batch type name
		/// </summary>
		/// <returns></returns>
		public	string	GetBatchTypeName()
		{
			return _BatchTypeName;
		}

		/// <summary>
		/// Retrieve the batch Delete List
		/// </summary>
		/// <returns></returns>
		public ArrayList GetDeleteList()
		{
			return _DeleteList;
		}
		//
		public ArrayList GetDeleteDocList()
		{
			return _DeleteDocList;
		}

		/// <summary>
		/// Reset Delete List
		/// </summary>
		public	void ResetDeleteList()
		{
			_DeleteList.Clear();
		}
		//
		public void ResetDeleteDocList()
		{
			_DeleteDocList.Clear();
		}

		/// <summary>
		/// Add batch/page object to Delete List
		/// </summary>
		/// <returns></returns>		
		public	void AddToDeleteList(int iDetailID)
		{
			_DeleteList.Add(iDetailID);
		}
		//
		public void AddToDeleteDocList(int iDocID)
		{
			_DeleteDocList.Add(iDocID);
		}

		/// <summary>
		/// Retrieve the batch Move List
		/// </summary>
		/// <returns></returns>
		public Hashtable GetMoveList()
		{
			return _MoveList;
		}

		/// <summary>
		/// Reset Move List
		/// </summary>
		public	void ResetMoveList()
		{
			_MoveList.Clear();
		}

		/// <summary>
		/// Add batch/page object to Move List
		/// </summary>
		/// <returns></returns>		
		public	void AddToMoveList(int iDetailID, int iBatchID)
		{
			// Hashtable.Add throws on a duplicate key, so one detail id can be queued for only one
			// move until the list is reset.
			_MoveList.Add(iDetailID, iBatchID);
		}		

		/// <summary>
		/// BatchIndexer Accessor Function
		/// </summary>
		/// <returns></returns>
		public	BatchIndexer GetBatchIndexer()
		{
			return _BatchIndexer;
		}

		/// <summary>
		/// Set the batch indexer, resetting existing form if necessary.
		/// </summary>
		/// <param name="bi"></param>
		/// <param name="bPurgeExisting"></param>
		public	void SetBatchIndexer(BatchIndexer bi, bool bPurgeExisting)
		{
			// The old indexer is reset only when a different one replaces it, so passing the same
			// indexer again keeps its state. bPurgeExisting is not read.
			if( _BatchIndexer != null && _BatchIndexer != bi )
				_BatchIndexer.Reset();

			_BatchIndexer = bi;
		}

		/// <summary>
		/// Reset the batch indexer form.
		/// </summary>
		public	void ResetBatchIndexer()
		{
			if( _BatchIndexer != null )
			{
				_BatchIndexer.Reset();
				// Cleared after Reset so a later Reset or Set call cannot reset the same indexer
				// twice.
				_BatchIndexer = null;
			}
		}

		/// <summary>
		/// Retrieve the value of the index ready flag.
		/// </summary>
		/// <returns></returns>
		public	bool	IsIndexReady()
		{
			return _IndexReady;
		}

		/// <summary>
		/// Set index ready.
		/// </summary>
		public	void MarkIndexReady()
		{
			_IndexReady	= true;
		}

		/// <summary>
		/// Lock the batch if able
		/// </summary>
		/// <returns></returns>
		public bool	LockBatch()
		{
			// The lock is tried only when the batch is still at the step this session opened it
			// for; if another user has moved it on, false is returned and the lock state is left
			// unchanged.
			int nBatchStep = BatchLock.GetBatchStep(_BatchID);
			if( nBatchStep != _StepID )
				return false;

			if( BatchLock.LockBatch(_BatchID, _SessionID) )
			{
				_BatchLocked = 1;
				return true;
			}

			// A failed lock at the right step means another session holds it, so the state becomes
			// -1 rather than 0.
			_BatchLocked = -1;
			return false;
		}

		/// <summary>
		/// Determine whether the batch is already locked.
		/// </summary>
		/// <returns></returns>
		public bool IsBatchLocked()
		{
			string strLockedSession = "";
			if( BatchLock.IsBatchLocked(_BatchID, ref strLockedSession) )
			{
				// A lock held under this session's id counts as our own lock, so a session can
				// reopen its batch and still work on it.
				if( strLockedSession == _SessionID )
					_BatchLocked = 1;
				else
					_BatchLocked = -1;

				return true;
			}
			
			_BatchLocked = 0;
			return false;
		}

		/// <summary>
		/// Unlock the batch if it is locked.
		/// </summary>
		public void UnlockBatch()
		{
			// The unlock is sent without first checking which session holds the lock, and the
			// local state is set to 0 whatever the result.
			BatchLock.UnLockBatch(_BatchID);
			_BatchLocked = 0;
		}

		/// <summary>
		/// Determine whether we have the lock on this batch or not
		/// </summary>
		/// <returns></returns>
		public bool IsSelfLocked()
		{
			return _BatchLocked == 1;
		}
	}
}

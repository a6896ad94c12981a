/*
 * Manages the index data for one batch of documents shown in an image viewer. It loads the batch
 * type's properties, the batch's stored values and one DocIndexer per document, then builds the
 * WinForms index panel, validates and saves. The constructor loads in a fixed order: lookups,
 * zones and UI designs come first because each property row is resolved against them, and the
 * document list comes last so that batch properties can take zones from the documents. There are
 * two layouts. CreateControls stacks the batch fields and every document's fields in one panel,
 * while CreateFormControls shows one page at a time: m_CurrentDoc -1 is the batch page and 0
 * upward is a document, moved by MoveToNextDocument and MoveToPreviousDocument. Validation and
 * saving handle the batch first and then each document in list order.
 */
using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

using ZalveTor;
using log4net;

namespace MimeRo
{
    public class BatchIndexer : icIndexer
    {
		/// <summary>
		/// Shared by all instances. Every catch block in this class logs here before it rethrows or
		/// returns a fallback value.
		/// </summary>
		protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        //==================
        // public interfaces
        //==================
		private static bool _bUseMultiPage = false;
		/// <summary>
		/// The flag is static, so it applies to every BatchIndexer in the process. ReadDocumentList
		/// reads it from the constructor, so it must be set before an indexer is constructed to
		/// affect how that batch's pages are built.
		/// </summary>
		public static void UseMultiPageDocuments(bool bUseMP)
		{
			_bUseMultiPage = bUseMP;
		}

		public static bool IsMultiPageDocumentsUsed()
		{
			return _bUseMultiPage;
		}
		
		/// <summary>
		/// Returns the live list rather than a copy. Its entries are DocIndexer objects in the
		/// order the document query returned them, and navigation, saving and the series copies all
		/// use that order.
		/// </summary>
		public ArrayList GetDocumentList()
		{
			return _mDocumentList;
		}

        public int GetBatchID()
        {
            return _BatchID;
        }

        /// <summary>
        /// Only changes the id used by later reads, saves and queries. The property values and
        /// documents already loaded for the earlier id stay in memory.
        /// </summary>
        public void SetBatchID(int inBatchID)
        {
            _BatchID = inBatchID;
        }

        /// <summary>
        /// Bounds are left to the caller. CreateFormControls disables NextButton on the last
        /// document, and LoadDocument falls back to the first document if the index runs past the
        /// end.
        /// </summary>
        public void MoveToNextDocument()
        {
            m_CurrentDoc++;
            // Zero document id and type make LoadDocument show the document at m_CurrentDoc.
            LoadDocument(0, 0);
        }

        /// <summary>
        /// Stepping back from document 0 gives -1, which CreateFormControls treats as the batch
        /// page. LoadDocument then shows the first document, because any index not above zero
        /// selects index 0.
        /// </summary>
        public void MoveToPreviousDocument()
        {
            m_CurrentDoc--;
            LoadDocument(0, 0);
        }

        public string GetBatchTypeName()
        {
            return dbManager.GetObjectTypeNameFromID(_BatchTypeID);
        }
		
		public int GetBatchType()
		{
			return _BatchTypeID;
		}

        //==================
        // private interface
        //==================

        //----------------
        // member data
        //----------------
        private int _BatchID = 0;
        /// <summary>
        /// Selects the per-type table BATCHTABLE_ plus this id. Reading, saving and the indexed
        /// check return early when it is zero or less.
        /// </summary>
        protected int _BatchTypeID = 0;
        private int pages = 0;
        /// <summary>
        /// Folder handed to each document in multi-page mode together with its FileName value.
        /// </summary>
        private string _strDocFolder = "";
		/// <summary>
		/// Prefix for single-page file paths. AddDocumentsFromBatchDetail appends the batch id
		/// straight after it, with no separator.
		/// </summary>
		private string _strBatchFolder = "";
        /// <summary>
        /// Pre-index mode keeps only the pre-index properties, and the constructor then skips
        /// reading the document list.
        /// </summary>
        private bool _bPreIndex = false;
        private ArrayList _mDocumentList = new ArrayList();
        /// <summary>
        /// -1 is the batch-level page in CreateFormControls; 0 and up index _mDocumentList.
        /// </summary>
        private int m_CurrentDoc = -1;

        //----------------
        // Helper methods
        //----------------
        private string GetBatchName()
        {
            return dbManager.GetBatchNameFromID(_BatchID);
        }

        private string GetBatchDate()
        {
            return dbManager.GetBatchDateFromID(_BatchID);
        }

        private string GetFormattedBatchDate()
        {
            return dbManager.GetFormattedBatchDateFromID(_BatchID);
        }

        // constructor to call in case user wants to display the indexes from batch list page
        public BatchIndexer(int inBatchID, int inBatchTypeID, string strDocFolder, string strBatchFolder, bool bPreIndex, bool bSearch)
        {
            // Any failure while loading is logged and rethrown, so the caller never receives a
            // half-loaded indexer.
            try
            {
                _BatchID = inBatchID;
                _BatchTypeID = inBatchTypeID;
                _strDocFolder = strDocFolder;
				_strBatchFolder = strBatchFolder;
                _bPreIndex = bPreIndex;
                _bSearch = bSearch;
                _bBatchIndexer = true;

                LoadFunction = new LoadDocumentInViewer(LoadDocument);

                // These three lists must be filled before ReadBatchTypePropertyList, which
                // resolves each property row's ZoneId, LookupId and UIDesignId against them.
                LoadLookups();
                LoadZones();
				LoadUIDesigns();
                ReadBatchTypePropertyList();
                // Search mode skips both the stored values and the document list, leaving only the
                // property definitions.
                if (bSearch == false)
                    ReadBatchIndexData();
                // Documents are read after the batch properties because UpdateBatchPropZones, at
                // the end of ReadDocumentList, fills in zones for batch properties that have none.
                if (_bPreIndex == false && _bSearch == false)
                    ReadDocumentList();
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.BatchIndexer(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        public void SetImageViewer(icImageViewer icViewer)
        {
            try
            {
                // call base class function as well
                base.SetImageViewer(icViewer);

                // Documents built in ReadDocumentList received whatever _mImageViewer held at that
                // time. This pushes the viewer just set on the base to each one.
                int numDocs = _mDocumentList.Count;
                for (int doc = 0; doc < numDocs; doc++)
                {
                    DocIndexer di = (DocIndexer)_mDocumentList[doc];
                    di.SetImageViewer(_mImageViewer);
                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.SetImageViewer(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        /// <summary>
        /// Loads the batch type's properties once per type; later readers copy from the cache. In
        /// pre-index mode only properties flagged as pre-index are kept, and that reduced list is
        /// read from the database each time and never cached for the type.
        /// </summary>
        private void ReadBatchTypePropertyList()
        {
            try
            {
                // A type id of zero or less leaves _mPropertyList unchanged.
                if (_BatchTypeID <= 0)
                    return;

                // check in cache first
                ArrayList mBatchPropertyList = _bPreIndex ? null : GetPropertyListFromCache(_BatchTypeID);
                if (mBatchPropertyList != null)
                {
                    CopyPropertyList(mBatchPropertyList, _mPropertyList);
                    return;
                }

                DataTable dt = dbManager.SelectBatchProperties(_BatchTypeID);
                foreach (DataRow r in dt.Rows)
                {
                    string strColValue = r["Id"].ToString();
                    int Id = ICUtil.StringToInteger(strColValue);

                    strColValue = r["PropertyId"].ToString();
                    int PropertyId = ICUtil.StringToInteger(strColValue);

                    strColValue = r["PropertyOrder"].ToString();
                    int PropertyOrder = ICUtil.StringToInteger(strColValue);

                    bool IsPreIndex = false;
                    strColValue = r["IsPreIndex"].ToString().ToUpper();
                    IsPreIndex = ICUtil.StringToBoolean(strColValue);

                    bool IsRequired = false;
                    strColValue = r["IsRequired"].ToString().ToUpper();
                    IsRequired = ICUtil.StringToBoolean(strColValue);

                    strColValue = r["ZoneId"].ToString();
                    int PropZoneId = ICUtil.StringToInteger(strColValue);

                    // Properties left without a zone here can get one later from
                    // UpdateBatchPropZones, which acts on any batch property whose zone is null.
                    icZone PropZone = _mZoneList.GetZone(PropZoneId);

                    string PropType = r["PropertyType"].ToString().ToUpper();
                    string PropName = r["PropertyDesc"].ToString();

                    strColValue = r["Length"].ToString();
                    int length = ICUtil.StringToInteger(strColValue);

                    strColValue = r["LookupId"].ToString();
                    int LookupId = ICUtil.StringToInteger(strColValue);

                    icLookup PropLookup = null;
                    // When the lookup or UI design list was not loaded, the property keeps a null
                    // lookup or design instead of failing.
                    if(_mLookupList != null)
					    PropLookup = _mLookupList.GetLookup(LookupId);
					
					// UIDesignId is matched as a trimmed string, not converted to a number like
					// the other ids.
					string UIDesignId = r["UIDesignId"].ToString().Trim();
					icUIDesign PropUIDesign = null;	
					if(_mUIDesignList != null)
						PropUIDesign = _mUIDesignList.GetUIDesign(UIDesignId);
					
					string Label = r["PropertyName"].ToString();
					// Label comes from the PropertyName column, while the name argument comes from
					// PropertyDesc.
					IndexProperty ip = new IndexProperty(_BatchTypeID, Id, PropertyId, PropertyOrder, IsPreIndex,
                        IsRequired, PropZone, PropName, PropType, length, PropLookup,
						true, Label); // true for batch property
					ip.UIDesign = PropUIDesign;

                    // if pre-indexing then only add static and in-image properties
                    if (_bPreIndex && IsPreIndex == false)
                    {
                        continue;
                    }

                    // add IndexProperty object to the list
                    _mPropertyList.Add(ip);
                }

                // Only a full list is cached. A cached pre-index read would be a reduced list that
                // later normal indexers of the same type would copy.
                if (_bPreIndex == false)
                    AddPropertyListToCache(_BatchTypeID, _mPropertyList);
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.ReadBatchTypePropertyList(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        /// <summary>
        /// The list is cleared first because the database path of ReadBatchTypePropertyList adds to
        /// it, so each refresh would otherwise append a second set of properties. Values from
        /// ReadBatchIndexData are not read again here.
        /// </summary>
        public void Refresh()
        {
            try
            {
                _mPropertyList.Clear();
                ReadBatchTypePropertyList();
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.Refresh(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        private void ReadBatchIndexData()
        {
            try
            {
                if (_BatchTypeID <= 0)
                    return;
                if (_BatchID <= 0)
                    return;

                // Each batch type has its own table, keyed by a BatchID column. For example, type
                // 7 uses BATCHTABLE_7.
                string TableName = "BATCHTABLE_" + _BatchTypeID;
                // OCR results for the batch are fetched into the inherited ocrResults before the
                // index values are read from the type table.
                ocrResults = dbManager.SelectOCRResultsForBatch(_BatchID);
                ReadIndexData(TableName, "BatchID", _BatchID, true);
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.ReadBatchIndexData(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        // ---------------------------------------------------------------------------------------
        public void CreateControls(Panel indexPanel, Control SaveIndex, Control SaveComplete)
        {
            try
            {
                // field visibility hash table
                Hashtable visTable = new Hashtable();
                // Keys are pipe-wrapped tokens. The batch block gets batch values plus the
                // document count, while each document block below gets its own id, name, type and
                // page count instead of the count.
                visTable.Add("|BATCHID|", _BatchID.ToString());
                string batchName = GetBatchName();
                string batchType = GetBatchTypeName();
                string batchDate = GetBatchDate();
                string formattedDate = GetFormattedBatchDate();
                visTable.Add("|BATCHNAME|", batchName);
                visTable.Add("|BATCHTYPE|", batchType);
                visTable.Add("|DOCUMENTCOUNT|", _mDocumentList.Count.ToString());
                visTable.Add("|BATCHDATE|", batchDate);
                // Taken once, so the batch and every document receive the same index date string.
                string dateStr = DateTime.Now.ToString("dd-MMM-yyyy");
                visTable.Add("|INDEXDATE|", dateStr);
				visTable.Add("|FORMATTEDDATE|", formattedDate);

                // Batch fields start at tab index 100. Each CreateControls call returns the next
                // free index, which feeds the next block, so tab order runs through the batch,
                // then the documents in list order, then the buttons.
                int iTabIndex = CreateControls(indexPanel, 100, true, "All Documents", visTable);
                // Each document block is placed with SetTopMargin at the bottom of the block
                // before it, so the blocks stack vertically.
                int yPos = GetBottomPosition();

                int nDocs = _mDocumentList.Count;
                for (int doc = 0; doc < nDocs; doc++)
                {
                    DocIndexer di = (DocIndexer)_mDocumentList[doc];
                    di.SetTopMargin(yPos);

                    // field visibility hash table
					Hashtable visTable2 = new Hashtable();
					visTable2.Add("|BATCHID|", _BatchID.ToString());
					visTable2.Add("|BATCHNAME|", batchName);
					visTable2.Add("|BATCHTYPE|", batchType);
					visTable2.Add("|BATCHDATE|", batchDate);
					visTable2.Add("|INDEXDATE|", dateStr);
					visTable2.Add("|DOCUMENTID|", di.GetDocumentID().ToString());
					visTable2.Add("|DOCUMENTNAME|", di.GetDocumentName());
					visTable2.Add("|DOCUMENTTYPE|", di.GetDocTypeName());
					visTable2.Add("|PAGECOUNT|", di.GetPageCount().ToString());
					visTable2.Add("|FORMATTEDDATE|", formattedDate);

                    iTabIndex = di.CreateControls(indexPanel, iTabIndex, false, di.GetDocumentName(), visTable2);
                    yPos = di.GetBottomPosition();
                }

                if (SaveIndex != null)
                {
                    // The buttons are added only when some field control exists.
                    if (indexPanel.Controls.Count > 0)
                    {
                        // Two SaveIndex widths plus a 5-pixel gap are centred; SaveComplete's own
                        // width is not used. For a 600-wide panel and 80-wide buttons, totWidth is
                        // 165, SaveIndex sits at x = 435/2 - 1 = 216, and SaveComplete sits at 216
                        // + 80 + 5 = 301.
                        int totWidth = (SaveIndex.Width * 2) + 5;

                        SaveIndex.Location = new System.Drawing.Point((indexPanel.Width - totWidth) / 2 - 1, yPos);
                        SaveIndex.TabIndex = iTabIndex++;
                        indexPanel.Controls.Add(SaveIndex);

                        if (SaveComplete != null)
                        {
                            SaveComplete.Location = new System.Drawing.Point(SaveIndex.Location.X + SaveIndex.Width + 5, SaveIndex.Location.Y);
                            SaveComplete.TabIndex = iTabIndex++;
                            indexPanel.Controls.Add(SaveComplete);
                        }
                    }
                }

                // Focus goes to the first batch property's control. Nothing is focused when the
                // batch has no properties, even if the documents have fields.
                if (indexPanel.Controls.Count > 0)
                {
                    // lastly request for focus on the batch's first index property control
                    int propCount = _mPropertyList.Count;
                    if (propCount > 0)
                    {
                        IndexProperty ip = (IndexProperty)_mPropertyList[0];
                        if (ip != null)
                        {
                            Control ctrl = ip.GetPropertyControl();
                            if (ctrl != null)
                                ctrl.Focus();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.CreateControls(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        // ---------------------------------------------------------------------------------------
        public BatchSaveStatus SaveIndexData(bool ocr)
        {
            try
            {
                // A missing type or batch id returns SAVE_ERROR without touching the database.
                if (_BatchTypeID <= 0)
                    return BatchSaveStatus.SAVE_ERROR;
                if (_BatchID <= 0)
                    return BatchSaveStatus.SAVE_ERROR;

                BatchSaveStatus status = BatchSaveStatus.SAVE_SUCCESS;

                // A validation failure does not stop the save: the data is written anyway and the
                // result drops to SAVE_WARNING. With ocr true, validation is skipped entirely, so
                // no warning box appears and the batch values are not copied into the documents
                // beforehand.
                if (!ocr && ValidateBatchIndexData() == false)
                    status = BatchSaveStatus.SAVE_WARNING;

                string TableName = "BATCHTABLE_" + _BatchTypeID;
                // An existing row for this BatchID selects update over insert, so a second save
                // updates the row that the first save inserted.
                DataRowCollection rows = dbManager.FillList(
                    TableName,
                    "SELECT BatchID FROM " + TableName + " WHERE BatchID = " + _BatchID + " ORDER BY BatchID ASC");
                if (rows.Count > 0)
                    dbManager.UpdateIndexData(TableName, "BatchID", _BatchID, (IndexProperty[])_mPropertyList.ToArray(typeof(IndexProperty)));
                else
                    dbManager.InsertIndexData(TableName, "BatchID", _BatchID, (IndexProperty[])_mPropertyList.ToArray(typeof(IndexProperty)));

                // save document data explicitly
                int numDocs = _mDocumentList.Count;
                // Every document is saved even after one fails. Any result other than SAVE_SUCCESS
                // turns the batch result into SAVE_WARNING; document results never make it
                // SAVE_ERROR.
                for (int doc = 0; doc < numDocs; doc++)
                {
                    DocIndexer di = (DocIndexer)_mDocumentList[doc];
                    if (di.SaveIndexData() != BatchSaveStatus.SAVE_SUCCESS)
                    {
                        status = BatchSaveStatus.SAVE_WARNING;
                    }
                }

                return status;
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.SaveIndexData(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        /// <summary>
        /// Copies each batch property's current value into the document under COLUMN_ plus the
        /// property id, so property 12 becomes COLUMN_12. Null entries are skipped. It runs before
        /// each document is validated.
        /// </summary>
        private void SetBatchPropertyValues(DocIndexer di)
        {
            try
            {
                int nBatchProps = _mPropertyList.Count;
                for (int iBatch = 0; iBatch < nBatchProps; iBatch++)
                {
                    IndexProperty ip = (IndexProperty)_mPropertyList[iBatch];
                    if (ip == null)
                        continue;

                    string sKey = "COLUMN_" + ip.GetPropertyID();
                    string sVal = ip.GetIndexValue();

                    di.SetIndexValue(sKey, sVal, true);

                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.SetBatchPropertyValues(). Message: " + exc.StackTrace);
                throw exc;
            }

        }

        // ---------------------------------------------------------------------------------------
        public bool ValidateBatchIndexData()
        {
            try
            {
                // Search mode skips every check and shows no message.
                if (_bSearch)
                    return true;

                String sFields = "Batch";
                String sMessage = "";

                // The batch count starts the running total, and the batch's own message text is
                // always kept, however many errors it has.
                int count = ValidateIndexData(
                    ref sMessage, sFields);

                int nDocs = _mDocumentList.Count;
                for (int doc = 0; doc < nDocs; doc++)
                {
                    String sDocMessage = "";
                    DocIndexer di = (DocIndexer)_mDocumentList[doc];

                    // The batch values are pushed into the document first, so the document's check
                    // runs with the batch's current values in place.
                    SetBatchPropertyValues(di);

                    int count2 = di.ValidateIndexData(
                        ref sDocMessage, di.GetDocumentName());

                    // Take a batch with 4 errors, then documents with 5, 3 and 2 errors. The
                    // totals become 9 (text kept), 12 (text dropped, More... added because 12 - 3
                    // = 9) and 14 (nothing added). If the batch alone has more than 10 errors, no
                    // document text and no More... line are added.
                    if (count2 > 0)
                    {
                        count += count2;
                        // The message keeps the text of errors only while the running total is at
                        // most 10, and adds "More..." once when the total first goes past 10.
                        if (count <= 10)
                            sMessage += sDocMessage;
                        if (count > 10 && count - count2 <= 10)
                            sMessage += "\n More...";

                    }
                }

                // Any error shows one warning box and returns false. An exception is logged and
                // also returns false, without a box.
                if (count > 0)
                {
                    ICUtil.WarningMessageBox(sMessage);
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.ValidateBatchIndexData(). Message: " + exc.StackTrace);
                return false;
            }
        }

        private void ReadDocumentList()
        {
            try
            {
                // Without a batch id the list stays empty.
                if (_BatchID <= 0)
                    return;

                // One DocIndexer is built per row, in row order. Each receives this indexer and
                // the search flag.
                DataTable dt = dbManager.GetDocumentsForBatch(_BatchID);
                foreach (DataRow r in dt.Rows)
                {
                    string id = r["Id"].ToString();
                    int docID = ICUtil.StringToInteger(id);

                    id = r["DocTypeId"].ToString();
                    int docTypeID = ICUtil.StringToInteger(id);

                    string docFile = r["FileName"].ToString();

                    string docName = r["DocName"].ToString();

                    DocIndexer d = new DocIndexer(docID, docTypeID, docName, _bSearch, this);
                    d.SetImageViewer(_mImageViewer);

                    // Single-page mode builds the pages from the batch detail rows. Multi-page
                    // mode instead gives the document one FileName entry under _strDocFolder.
                    if (_bUseMultiPage == false)
                    {
                        AddDocumentsFromBatchDetail(d);
                    }
                    else
                    {
                        // MultiPage document - directory name (docFile) is same as DocumentID
                        d.AddMultiPageDocumentFile(docFile, _strDocFolder);
                    }

                    // Rows are appended without clearing the list first.
                    _mDocumentList.Add(d);
                }

                // This runs after every document exists, because it searches the documents for
                // zones.
                UpdateBatchPropZones();
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.ReadDocumentList(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        public void AddDocumentsFromBatchDetail(DocIndexer batchDoc)
        {
            try
            {
                // for each Document in the BatchDetails table 
                // add the details to its list of pages
                batchDoc.ClearImageList();

                // for each Document in the Batch batchDoc
                int docID = batchDoc.GetDocumentID();

                // Only detail rows with status "A" become pages; column 0 is passed as the page
                // format and column 1 is the file name under the batch's folder.
                DataTable dt = dbManager.SelectBatchDetailsByDocumentBatchAndStatus(docID, _BatchID, "A");

                foreach (DataRow r in dt.Rows)
                {
                    string format = r[0].ToString();
                    string file = r[1].ToString();

                    // The path is _strBatchFolder, then the batch id, a backslash and the file.
                    // For example, root\ with batch 42 and p1.tif gives root\42\p1.tif.
                    string filename = "";

                    // Build the name with path
                    filename = _strBatchFolder + this._BatchID + "\\" + file;

                    // Now add the Document to the Image Document
                    batchDoc.AddSinglePageFile(filename, format);
                }

            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.AddDocumentsFromBatchDetail(). Message: " + exc.StackTrace);
                throw exc;
            }

        }

        public int GetSearchSQL(ref string strSelect, ref string strFrom, ref string strWhere, ref string strMessage)
        {
            try
            {
                // Unlike reading and saving, the search is keyed on a BatchTypeId column and the
                // type id rather than on one batch.
                string strTableName = "BATCHTABLE_" + _BatchTypeID;
                return this.ConstructSearchSQL(strTableName, "BatchTypeId", _BatchTypeID,
                    ref strSelect, ref strFrom, ref strWhere, ref strMessage);
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.GetSearchSQL(). Message: " + exc.StackTrace);
                // A failure appends a line to the caller's message and returns 1 instead of
                // throwing.
                strMessage += "Unrecoverable error\n";
                return 1;
            }
        }

        public bool IsIndexed()
        {
            // check whether the document has been indexed
            try
            {
                if (_BatchTypeID <= 0)
                    return false;
                if (_BatchID <= 0)
                    return false;

                // Uses the same BatchID lookup as SaveIndexData, so a batch counts as stored once
                // a save has written its row.
                string sTable = "BATCHTABLE_" + _BatchTypeID;
                DataRowCollection rows = dbManager.FillList(
                    sTable,
                    "SELECT BatchID FROM " + sTable + " WHERE BatchID = " + _BatchID + " ORDER BY BatchID ASC");
                bool bStatus = false;
                // The batch row sets bStatus here; a missing batch row makes this return false
                // whatever the documents hold.
                if (rows.Count > 0)
                    bStatus = true;
                else
                    bStatus = false;

                // check whether all the Documents have been indexed
                int numDocs = _mDocumentList.Count;
                // The loop stops at the first document that is not indexed. When the batch row is
                // missing, it does not run at all.
                for (int doc = 0; bStatus && doc < numDocs; doc++)
                {
                    DocIndexer di = (DocIndexer)_mDocumentList[doc];
                    bStatus = di.IsIndexed();
                    if (bStatus == false)
                    {
                        break;
                    }
                }

                // Even fully stored data fails here if validation fails. That validation can show
                // a warning box and also copies the batch values into each document.
                if (bStatus)
                    bStatus = ValidateBatchIndexData();

                return bStatus;
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.IsIndexed(). Message: " + exc.StackTrace);
                return false;
            }
        }


        public int GetDocumentCount()
        {
            return _mDocumentList.Count;
        }

        public DocIndexer GetDocumentOfType(int nDocType)
        {
            try
            {
                // Returns the first document of the type in list order, so when a batch holds
                // several documents of one type only the earliest is found.
                int nDocs = _mDocumentList.Count;
                for (int doc = 0; doc < nDocs; doc++)
                {
                    DocIndexer di = (DocIndexer)_mDocumentList[doc];
                    if (di == null)
                        continue;

                    if (di.GetDocumentType() == nDocType)
                        return di;
                }

                return null;
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.GetDocumentOfType(). Message: " + exc.StackTrace);
                return null;
            }
        }

        protected void LoadDocument(int nDocID, int nDocType)
        {
            try
            {
                int nDocs = _mDocumentList.Count;
                // An empty batch resets the viewer and loads nothing.
                if (nDocs <= 0)
                {
                    _mImageViewer.Reset();
                    return;
                }

                // A positive type picks the first document of that type and ignores m_CurrentDoc.
                // nDocID only says whether that document is already shown, in which case nothing
                // is reloaded. A call with type zero or less and a positive id matches neither
                // branch and loads nothing.
                if (nDocType > 0)
                {
                    // document type specified
                    DocIndexer di = GetDocumentOfType(nDocType);
                    if (di == null)
                    {
                        // document could not be found
                        _mImageViewer.Reset();
                        return;
                    }

                    // check if the same document is selected in the viewer otherwise re-load the new one
                    if (di.GetDocumentID() == nDocID)
                        return;

                    di.LoadCurrentDocument();
                    return;
                }
                else if (nDocID <= 0)
                {
                    // the document of the page shown, the first one on the batch page
                    DocIndexer di = (DocIndexer)_mDocumentList[(m_CurrentDoc > 0 && m_CurrentDoc < nDocs) ? m_CurrentDoc : 0];
                    
                    // if that document is selected in the viewer then don't worry
                    if (nDocID > 0 && nDocID == di.GetDocumentID())
                        return;

                    // With three documents, m_CurrentDoc 2 loads the third one, while -1 or 5
                    // loads the first.
                    di.LoadCurrentDocument();
                    return;
                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.LoadDocument(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        // since the batch indexer doesn't have zones, we need to update the zone and zone info
        // of each batch property to that of the first document's property which is pre-indexed
        private void UpdateBatchPropZones()
        {
            try
            {
                int count = _mPropertyList.Count;
                for (int i = 0; i < count; i++)
                {
                    IndexProperty ip = (IndexProperty)_mPropertyList[i];
                    if (ip == null)
                        continue;

                    // Only properties without a zone are filled, so zones resolved from the batch
                    // type's ZoneId are kept. A property for which no document has a zone stays
                    // null.
                    if (ip.GetZone() == null)
                        ip.SetZone(GetFirstDocZone(ip.GetPropertyID()));
                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.UpdateBatchPropZones(). Message: " + exc.StackTrace);
                throw exc;
            }
        }

        private icZone GetFirstDocZone(int iProp)
        {
            try
            {
                // Documents are searched in list order and the first non-null zone for the
                // property id wins. Null entries are skipped.
                int count = _mDocumentList.Count;
                for (int i = 0; i < count; i++)
                {
                    DocIndexer idx = (DocIndexer)_mDocumentList[i];
                    if (idx == null)
                        continue;
                    icZone zone = idx.GetZone(iProp);
                    if (zone != null)
                        return zone;
                }

                return null;
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.GetFirstDocZone(). Message: " + exc.Message + exc.StackTrace);
                return null;
            }
        }

        public void SetOCRSelection(bool ocr)
        {
            // set for all documents
            int count = _mDocumentList.Count;
            for (int i = 0; i < count; i++)
            {
                DocIndexer di = (DocIndexer)_mDocumentList[i];
                di.SetOCRSelection(ocr);
                _ocrSelection = ocr;
            }
        }

        public void CopySeriesValue(int nDocType, int nDocID, int nPropertyID, int nValue)
        {
            try
            {
                int count = _mDocumentList.Count;

                // access the first document in the list
                int i = 0;
                // Finds the position of the source document by id. If no document has that id, i
                // ends at count and the copy loop below does nothing.
                for (i = 0; i < count; i++)
                {
                    DocIndexer idx = (DocIndexer)_mDocumentList[i];
                    if (idx == null)
                        continue;
                    if (idx.GetDocumentID() == nDocID)
                        break;
                }

                // Numbering continues from the source value. With nValue 7 and later documents of
                // the type at positions 3 and 5, they get 8 and 9; documents of other types are
                // skipped and do not use up a number.
                int nextValue = (nValue + 1);

                // from the first document to the end, start copying if document type matches
                for (int j = (i + 1); j < count; j++)
                {
                    DocIndexer idx = (DocIndexer)_mDocumentList[j];
                    if (idx == null)
                        continue;

                    if (idx.GetDocumentType() != nDocType)
                        continue;

                    // set the value to the document control
                    idx.SetIndexValueToControl(nPropertyID, nextValue.ToString());
                    nextValue++;

                }
            }
            catch (Exception exc)
            {
                // Errors are logged and swallowed. Documents already set before the failure keep
                // their new values.
                logManager.Error("Exception in BatchIndexer.CopySeriesValue(). Message: " + exc.Message + exc.StackTrace);
                return;
            }

        }

        public void CopyPropertyValue(int nDocType, int nDocID, int nPropertyID, string strValue)
        {
            try
            {
                int count = _mDocumentList.Count;

                // access the first document in the list
                int i = 0;
                // Locates the source document in the same way as CopySeriesValue; an unknown id
                // copies to nothing.
                for (i = 0; i < count; i++)
                {
                    DocIndexer idx = (DocIndexer)_mDocumentList[i];
                    if (idx == null)
                        continue;
                    if (idx.GetDocumentID() == nDocID)
                        break;
                }

                // from the first document to the end, start copying if document type matches
                for (int j = (i + 1); j < count; j++)
                {
                    DocIndexer idx = (DocIndexer)_mDocumentList[j];
                    if (idx == null)
                        continue;

                    // Only later documents of the same type receive the value; earlier documents
                    // and the source keep theirs.
                    if (idx.GetDocumentType() != nDocType)
                        continue;

                    // set the value to the document control
                    idx.SetIndexValueToControl(nPropertyID, strValue);
                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.CopyPropertyValue(). Message: " + exc.Message + exc.StackTrace);
                return ;
            }
        }

        public void CreateFormControls(Panel indexPanel, Control SaveIndex, Control SaveComplete, Control PrevButton, Control NextButton)
        {
            try
            {
                string batchName = GetBatchName();
                string batchType = GetBatchTypeName();
                string batchDate = GetBatchDate();
                string indexDate = DateTime.Now.ToString("dd-MMM-yyyy");
                string formattedDate = GetFormattedBatchDate();

                // The panel is emptied on every call, so each page move rebuilds the page from
                // scratch.
                indexPanel.Controls.Clear();

                int indexTabOrder = 0;

                _yEndPos = 0;
                // All four buttons are used here without a check, so callers must pass non-null
                // controls.
                SaveIndex.Show();
                SaveComplete.Show();
                PrevButton.Show();
                NextButton.Show();

                // Page -1 is the batch page, and it is built only when the batch has properties.
                if (m_CurrentDoc < 0 && _mPropertyList.Count > 0)
                {
                    // field visibility hash table
                    Hashtable visTable = new Hashtable();
                    visTable.Add("|BATCHID|", _BatchID.ToString());
                    visTable.Add("|BATCHNAME|", batchName);
                    visTable.Add("|BATCHTYPE|", batchType);
                    visTable.Add("|DOCUMENTCOUNT|", _mDocumentList.Count.ToString());
                    visTable.Add("|BATCHDATE|", batchDate);
                    visTable.Add("|INDEXDATE|", indexDate);
                    visTable.Add("|FORMATTEDDATE|", formattedDate);

                    indexTabOrder = CreateControls(indexPanel, 100, true, "All Documents", visTable);
                }

                // A batch with no properties has no batch page, so -1 jumps straight to the first
                // document.
                if (_mPropertyList.Count <= 0 && m_CurrentDoc < 0)
                    m_CurrentDoc = 0;

                int yPos = GetBottomPosition();

                int nDocs = _mDocumentList.Count;
                if (m_CurrentDoc >= 0)
                {

                    // The break limits this to one pass, so exactly one document page is built:
                    // the one at m_CurrentDoc. Its tab order starts at 0, because the batch page
                    // and a document page are never built together.
                    for (int doc = m_CurrentDoc; doc < nDocs; doc++)
                    {
                        DocIndexer di = (DocIndexer)_mDocumentList[doc];
                        di.SetTopMargin(yPos);

                        // field visibility hash table
                        Hashtable visTable = new Hashtable();
                        visTable.Add("|BATCHID|", _BatchID.ToString());
                        visTable.Add("|BATCHNAME|", batchName);
                        visTable.Add("|BATCHTYPE|", batchType);
                        visTable.Add("|BATCHDATE|", batchDate);
                        visTable.Add("|INDEXDATE|", indexDate);
                        visTable.Add("|DOCUMENTID|", di.GetDocumentID().ToString());
                        visTable.Add("|DOCUMENTNAME|", di.GetDocumentName());
                        visTable.Add("|DOCUMENTTYPE|", di.GetDocTypeName());
                        visTable.Add("|PAGECOUNT|", di.GetPageCount().ToString());
                        visTable.Add("|FORMATTEDDATE|", formattedDate);

                        indexTabOrder = di.CreateControls(indexPanel, indexTabOrder, true, di.GetDocumentName(), visTable);
                        yPos = di.GetBottomPosition();
                        break;
                    }
                }

                // With 4 documents, Next is off only on index 3. Prev is off on the batch page and
                // on from document 0 onward, except that document 0 has no way back when the batch
                // has no properties.
                NextButton.Enabled = (m_CurrentDoc < (nDocs - 1));
                PrevButton.Enabled = (m_CurrentDoc >= 0);
                if (_mPropertyList.Count <= 0 && m_CurrentDoc <= 0)
                    PrevButton.Enabled = false;

                if (SaveIndex != null)
                {
                    if (indexPanel.Controls.Count > 0)
                    {
                        // SaveIndex and SaveComplete are centred as in CreateControls.
                        // PrevButton's left edge sits one SaveIndex width plus 15 pixels left of
                        // SaveIndex, and NextButton sits 15 pixels right of SaveComplete. Tab
                        // order runs Prev, Save, Complete, Next.
                        int totWidth = (SaveIndex.Width * 2) + 5;

                        SaveIndex.Location = new System.Drawing.Point((indexPanel.Width - totWidth) / 2 - 1, yPos);
                        PrevButton.Location = new System.Drawing.Point(SaveIndex.Location.X - SaveIndex.Width - 15, SaveIndex.Location.Y);
                        PrevButton.TabIndex = indexTabOrder++;
                        indexPanel.Controls.Add(PrevButton);

                        SaveIndex.TabIndex = indexTabOrder++;
                        indexPanel.Controls.Add(SaveIndex);

                        SaveComplete.Location = new System.Drawing.Point(SaveIndex.Location.X + SaveIndex.Width + 5, SaveIndex.Location.Y);
                        SaveComplete.TabIndex = indexTabOrder++;
                        indexPanel.Controls.Add(SaveComplete);

                        NextButton.Location = new System.Drawing.Point(SaveComplete.Location.X + SaveComplete.Width + 15, SaveIndex.Location.Y);
                        NextButton.TabIndex = indexTabOrder++;
                        indexPanel.Controls.Add(NextButton);

                    }
                }

                // Passing zeros loads the document of the page being shown into the viewer.
                LoadDocument(0, 0);

                // Focus goes to the first control on the panel, unlike CreateControls, which
                // focuses the first batch property.
                if (indexPanel.Controls.Count > 0)
                {
                    Control ctrl = indexPanel.Controls[0];
                    if (ctrl != null)
                        ctrl.Focus();
                }
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in BatchIndexer.CreateControls(). Message: " + exc.StackTrace);
                throw exc;
            }
        }
    }
}

/*
 * Holds the indexing state of one document: its ID, type and name, the ordered list of page images
 * for the viewer, and the index property list for its document type. The constructor loads
 * lookups, zones and UI designs first, then builds the property list from a per-type cache or from
 * the database. Unless the document is opened for search, it also reads the stored values from the
 * DOCTABLE_<type> table together with the document's OCR results. The Add methods fill the page
 * list, and LoadCurrentDocument passes it to the viewer. CreateControls builds the indexing panel
 * from the properties, and SaveIndexData writes the values back, updating the row if one exists
 * for the DocID and inserting one otherwise.
 */
using System;

using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace MimeRo
{
    // DocIndexer class
    public class DocIndexer : icIndexer
    {
        /// <summary>
        /// Document type ID. ReadDocTypePropertyList, ReadDocIndexData, IsIndexed and SaveIndexData
        /// treat 0 or less as no type and stop early. The ID also names the table, so type 7 maps
        /// to DOCTABLE_7.
        /// </summary>
        protected int _DocTypeID = 0;
        /// <summary>
        /// Document ID. Besides keying the index row, it picks the image subfolder in
        /// AddMultiPageDocumentFile, and LoadDocument compares against it to decide whether to
        /// reload.
        /// </summary>
        private int _DocID = 0;
        private string _DocName = "";

        /// <summary>
        /// Owning batch indexer, set by the constructor and only handed back through GetParent.
        /// </summary>
        private BatchIndexer       _ParentBI = null;

        /// <summary>
        /// Pages in viewer order. Each entry is an icImageInfo holding a file path, a format and a
        /// zero-based page number.
        /// </summary>
        private ArrayList   _mImageList = new ArrayList();

        //////////////////////////////////////////////////////////////////////////////////////
        // Accessor Methods Start
        //////////////////////////////////////////////////////////////////////////////////////

        public ArrayList GetImageList() { return _mImageList; }
        public int GetDocumentID() { return _DocID; }
        public int GetDocumentType() { return _DocTypeID; }
        public string GetDocumentName() { return _DocName; }
        /// <summary>
        /// The page count is the number of entries, so it stays 0 until one of the Add methods has
        /// run.
        /// </summary>
        public int GetPageCount() { return _mImageList.Count; }

        public BatchIndexer GetParent() { return _ParentBI; }
        /// <summary>
        /// Returns the list object itself, not a copy, so changes made through it are what
        /// SaveIndexData writes.
        /// </summary>
        public ArrayList GetDocTypePropertyList() { return _mPropertyList; }

        public string GetDocTypeName()
        {
            try
            {
                // Looks the name up in the database on every call; CreateControls calls this
                // twice.
                return dbManager.GetObjectTypeNameFromID(_DocTypeID);
            }
            catch (Exception e)
            {
                // A failed lookup is logged and becomes an empty name instead of an exception.
                logManager.Error("Exception in DocIndexer.GetDocTypeName(). Message: " + e.Message + e.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Changes only the ID and name; the type, properties and page list are left as they are.
        /// </summary>
        public void SetDocumentInfo(int inDocID, string strDocName)
        {
            _DocID   = inDocID;
            _DocName = strDocName;
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Accessor Methods End
        //////////////////////////////////////////////////////////////////////////////////////

        public DocIndexer(int inDocID, int inDocTypeID, string strDocName, bool bSearch, BatchIndexer bi)
        {
            try
            {
                _DocID = inDocID;
                _DocTypeID = inDocTypeID;
                _DocName = strDocName;
                _bSearch = bSearch;
                // Starts outside batch-indexer mode; CreateControls switches it on.
                _bBatchIndexer = false;

                _ParentBI = bi;

                // Registers LoadDocument as the viewer load callback.
                LoadFunction = new LoadDocumentInViewer(LoadDocument);

                // Order matters: lookups, zones and UI designs must be loaded before
                // ReadDocTypePropertyList, which resolves each row's ZoneId, LookupId and
                // UIDesignId against these lists.
                LoadLookups();
                LoadZones();
                LoadUIDesigns();

                ReadDocTypePropertyList();
                // In search mode only the property definitions are loaded, with no stored values
                // for this document.
                if (!_bSearch)
                    ReadDocIndexData();
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.DocIndexer(). Message: " + e.Message + e.StackTrace);
                // Failures are logged with their stack trace and rethrown, so a failed load
                // produces no DocIndexer.
                throw e;
            }
        }
        public void ClearImageList() { _mImageList.Clear(); }

        public void AddSinglePageFile(string strDocFile, string strFormat)
        {
            try
            {
                // A single-page file is stored as page 0 in the caller's format. Entries
                // accumulate, so repeated calls build a document one page at a time.
                icImageInfo pginfo = new icImageInfo(strDocFile, strFormat, 0);
                _mImageList.Add(pginfo);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.AddSinglePageFile(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        public void AddMultiPageDocumentFile(string strDocFile, string strDocFolder)
        {
            try
            {
                // Earlier pages are dropped first, so the list ends up holding only this TIFF's
                // pages.
                _mImageList.Clear();
                // Files sit in subfolders of 100 IDs each: DocID 1234 gives 1234/100 = 12, so the
                // path is strDocFolder + "12\\" + strDocFile. strDocFolder must therefore already
                // end with a separator.
                int SubDir = _DocID / 100;
                string strPathDocFile = strDocFolder + SubDir + "\\" + strDocFile;
                int iPages = 0;
                if (strPathDocFile.Length > 0)
                {
                    // The page count is read from the TIFF itself. Each page becomes one entry
                    // pointing at the same file with its zero-based index.
                    iPages = GDUtil.GetTiffPageCount(strPathDocFile);
                }
                for (int iPageNbr = 0; iPageNbr < iPages; iPageNbr++)
                {
                    icImageInfo pginfo = new icImageInfo(strPathDocFile, "TIF", iPageNbr);
                    _mImageList.Add(pginfo);
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.AddMultiPageDocumentFile(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        public void AddPDFFile(string strDocFile)
        {
            try
            {
                // The viewer supplies the PDF page count, so without a viewer nothing is added.
                if (_mImageViewer == null)
                    return;

                // Unlike AddMultiPageDocumentFile, this appends without clearing and uses
                // strDocFile as given, with no subfolder.
                int pages = _mImageViewer.GetPDFPageCount(strDocFile);
                for (int pageNo = 0; pageNo < pages; pageNo++)
                {
                    icImageInfo pginfo = new icImageInfo(strDocFile, "PDF", pageNo);
                    _mImageList.Add(pginfo);
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.AddPDFFile(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        private void ReadDocTypePropertyList()
        {
            try
            {
                // With no type there are no property definitions, and the list is left as it is.
                if (_DocTypeID <= 0)
                    return;

                // Definitions are cached per type. On a hit, the cached entries are copied into
                // this instance's list through CopyPropertyList and the database is skipped.
                ArrayList cachedList = GetPropertyListFromCache(_DocTypeID);
                if (cachedList != null)
                {
                    CopyPropertyList(cachedList, _mPropertyList);
                    return;
                }

                // Each row of the type's property set becomes one IndexProperty. Numeric and flag
                // columns are read as text and converted with ICUtil.
                DataTable Records = dbManager.SelectDocProperties(_DocTypeID);
                foreach (DataRow row in Records.Rows)
                {
                    string strColValue = row["Id"].ToString();
                    int Id = ICUtil.StringToInteger(strColValue);

                    strColValue = row["PropertyId"].ToString();
                    int PropertyId = ICUtil.StringToInteger(strColValue);

                    strColValue = row["PropertyOrder"].ToString();
                    int Order = ICUtil.StringToInteger(strColValue);

                    bool IsRequired = false;
                    // Flag text is upper-cased before conversion, so values in any case are read
                    // alike.
                    strColValue = row["IsRequired"].ToString().ToUpper();
                    IsRequired = ICUtil.StringToBoolean(strColValue);

                    strColValue = row["ZoneId"].ToString();
                    int ZoneID = ICUtil.StringToInteger(strColValue);
                    icZone Zone = null;
                    if (_mZoneList != null)
                    {
                        // A zone that is found is tagged with this document type.
                        Zone = _mZoneList.GetZone(ZoneID);
                        if (Zone != null)
                            Zone._DocType = _DocTypeID;
                    }

                    string strType = row["PropertyType"].ToString().ToUpper();
                    string Desc = row["PropertyDesc"].ToString();

                    strColValue = row["Length"].ToString();
                    int Length = ICUtil.StringToInteger(strColValue);

                    strColValue = row["LookupId"].ToString();
                    int LookupID = ICUtil.StringToInteger(strColValue);
                    icLookup Lookup = null;
                    // Lookup and UI design stay null when their list has not been loaded.
                    if (_mLookupList != null)
                        Lookup = _mLookupList.GetLookup(LookupID);

                    // The UI design key is a trimmed string, unlike the integer zone and lookup
                    // keys.
                    string UIDesignId = row["UIDesignId"].ToString().Trim();
                    icUIDesign UIDesign = null;
                    if (_mUIDesignList != null)
                        UIDesign = _mUIDesignList.GetUIDesign(UIDesignId);

                    bool bBatchProperty = false;
                    strColValue = row["IsBatchProperty"].ToString().ToUpper();
                    bBatchProperty = ICUtil.StringToBoolean(strColValue);

                    string PropertyName = row["PropertyName"].ToString();

                    IndexProperty Property = new IndexProperty(_DocTypeID, Id, PropertyId, Order, false, IsRequired, Zone, Desc, strType, Length, Lookup, bBatchProperty, PropertyName);
                    Property.UIDesign = UIDesign;

                    _mPropertyList.Add(Property);
                }

                // The newly read list is cached under the type ID, so later DocIndexers of the
                // same type take the cache path.
                AddPropertyListToCache(_DocTypeID, _mPropertyList);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.ReadDocTypePropertyList(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// The list is emptied before re-reading; without the Clear, every definition would be
        /// added a second time. If the type is already cached, the cached definitions are copied
        /// back rather than re-read from the database.
        /// </summary>
        public void Refresh()
        {
            _mPropertyList.Clear();
            ReadDocTypePropertyList();
        }

        private DataTable GetOCRResults(int nDocID)
        {
            DataTable dtResults = null;
            try
            {
                // OCR results are fetched by document ID; errors are logged and rethrown.
                dtResults = dbManager.SelectOCRResultsForDoc(nDocID);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.GetOCRResults(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
            return dtResults;
        }

        private void ReadDocIndexData()
        {
            try
            {
                if (_DocTypeID <= 0)
                    return;

                // A document with an ID of 0 or less has no stored row to read.
                if (_DocID <= 0)
                    return;

                string TableName = "DOCTABLE_" + _DocTypeID;

                // OCR results are loaded into ocrResults before the index row is read.
                ocrResults = GetOCRResults(_DocID);

                // Reads the row whose DocID column equals this ID from the type table, for example
                // DOCTABLE_7.
                ReadIndexData(TableName, "DocID", _DocID, false);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.ReadDocIndexData(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Returns true only when the type and ID are both positive and the type table has a row
        /// for this DocID. Database errors are logged and reported as false, not thrown.
        /// </summary>
        public bool IsIndexed()
        {
            try
            {
                if (_DocTypeID <= 0)
                    return false;

                if (_DocID <= 0)
                    return false;

                string TableName = "DOCTABLE_" + _DocTypeID;

                DataRowCollection drc = dbManager.FillList(TableName, "SELECT DocID FROM " + TableName + " WHERE DocID = " + _DocID + " ORDER BY DocID ASC");

                if (drc.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.IsIndexed(). Message: " + e.Message + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// A type of 0 or less returns SAVE_ERROR without touching the database. Otherwise the
        /// whole property list is passed as an IndexProperty array, and database errors are
        /// rethrown.
        /// </summary>
        public BatchSaveStatus SaveIndexData()
        {
            try
            {
                if (_DocTypeID <= 0)
                    return BatchSaveStatus.SAVE_ERROR;

                string TableName = "DOCTABLE_" + _DocTypeID;

                DataRowCollection drc = dbManager.FillList(TableName, "SELECT DocID FROM " + TableName + " WHERE DocID = " + _DocID);

                // An existing row for this DocID is updated; otherwise a new row is inserted.
                if (drc.Count > 0)
                    dbManager.UpdateIndexData(TableName, "DocID", _DocID, (IndexProperty[])_mPropertyList.ToArray(typeof(IndexProperty)));
                else
                    dbManager.InsertIndexData(TableName, "DocID", _DocID, (IndexProperty[])_mPropertyList.ToArray(typeof(IndexProperty)));

                return BatchSaveStatus.SAVE_SUCCESS;
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.SaveIndexData(). Message: " + e.Message + " Stack : " + e.StackTrace);
                throw e;
            }
        }

        public void CleanUp()
        {
            // Reset runs first, then the page list is cleared.
            Reset();
            ClearImageList();
        }

        /// <summary>
        /// Builds search SQL for the type table keyed on DocTypeId and returns ConstructSearchSQL's
        /// code. On an exception it appends an error line to strMessage and returns 1.
        /// </summary>
        public int GetSearchSQL(ref string strSelect, ref string strFrom, ref string strWhere, ref string strMessage)
        {
            try
            {
                string TableName = "DOCTABLE_" + _DocTypeID;

                return ConstructSearchSQL(TableName, "DocTypeId", _DocTypeID, ref strSelect, ref strFrom, ref strWhere, ref strMessage);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.GetSearchSQL(). Message: " + e.Message + e.StackTrace);
                strMessage = strMessage + "Unrecoverable error\n";
                return 1;
            }
        }

        /// <summary>
        /// Viewer callback. It calls LoadCurrentDocument only when nDocID differs from _DocID;
        /// nDocType is not used.
        /// </summary>
        private void LoadDocument(int nDocID, int nDocType)
        {
            if (nDocID != _DocID)
                LoadCurrentDocument();
        }

        public void LoadCurrentDocument()
        {
            try
            {
                if (_mImageViewer == null)
                    return;

                // The viewer is reset before the new ID and pages are given to it, so no pages
                // from the previous document remain. A page is shown only when the list is not
                // empty.
                _mImageViewer.Reset();
                _mImageViewer.SetDocument(_DocID);
                _mImageViewer.AddImageList(_mImageList);
                if (_mImageList.Count > 0)
                    _mImageViewer.ViewPage(0, -3, 0);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.LoadCurrentDocument(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        public void CreateControls(Panel indexPanel, Control SaveIndex, Control SaveComplete)
        {
            try
            {
                // Batch-indexer mode is switched on before the controls are built.
                _bBatchIndexer = true;

                // Placeholders with pipe-delimited keys, such as |PAGECOUNT|, are passed to the
                // control builder with this document's current values.
                Hashtable systemProperties = new Hashtable();
                systemProperties.Add("|DOCUMENTID|", GetDocumentID());
                systemProperties.Add("|DOCUMENTNAME|", GetDocumentName());
                systemProperties.Add("|DOCUMENTTYPE|", GetDocTypeName());
                systemProperties.Add("|PAGECOUNT|", GetPageCount());

                // The builder's result is used as the next tab index, so the buttons follow the
                // property controls in tab order.
                int tabIndex = CreateControls(indexPanel, 100, true, GetDocTypeName(), systemProperties);

                // Both buttons are placed at the builder's bottom position.
                int buttonTop = GetBottomPosition();
                if (SaveIndex != null)
                {
                    // Save Index is added only when the builder placed at least one control. It is
                    // centred as (panel width - button width)/2 - 1, so a 300-pixel panel and an
                    // 80-pixel button give 109.
                    if (indexPanel.Controls.Count > 0)
                    {
                        SaveIndex.Location = new Point((indexPanel.Width - SaveIndex.Width)/2-1, buttonTop);
                        SaveIndex.TabIndex = tabIndex++;
                        indexPanel.Controls.Add(SaveIndex);
                    }
                }

                if (SaveComplete != null)
                {
                    // Save Complete sits 5 pixels to the right of Save Index on the same row, or
                    // is centred on its own when there is no Save Index.
                    if (SaveIndex != null)
                        SaveComplete.Location = new Point(SaveIndex.Location.X + SaveIndex.Width + 5, SaveIndex.Location.Y);
                    else
                    {
                        SaveComplete.Location = new Point((indexPanel.Width - SaveComplete.Width)/2-1, buttonTop);
                    }
                    SaveComplete.TabIndex = tabIndex++;
                    indexPanel.Controls.Add(SaveComplete);
                }

                // Focus goes to the first property's control, so typing can start there at once.
                if (indexPanel.Controls.Count > 0)
                {
                    int iCount = _mPropertyList.Count;
                    if (iCount > 0)
                    {
                        IndexProperty prop = (IndexProperty)_mPropertyList[0];
                        if (prop != null)
                        {
                            Control propCtrl = prop.GetPropertyControl();
                            if (propCtrl != null)
                                propCtrl.Focus();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in DocIndexer.CreateControls(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }
    }
}

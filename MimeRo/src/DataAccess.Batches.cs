using System;
using System.Collections.Generic;
using System.Data;

namespace MimeRo
{
    public partial class DataAccess
    {
        #region Batches

        /// <summary>A new batch starts at the first workflow step (the column default). Returns its ID.</summary>
        public int AddBatch(string strBatchName, int iBatchType)
        {
            return ScalarInt("INSERT INTO Batch (Name, BatchTypeId) VALUES ({0}, {1}) RETURNING ID", strBatchName, iBatchType);
        }

        /// <summary>The newest batch of that name comes first.</summary>
        public DataTable SelectBatchByName(string strBatchName)
        {
            return Select("Batch", "SELECT ID AS Id, Name, BatchTypeId, StepId, Status, CreatedOn FROM Batch "
                + "WHERE Name = {0} ORDER BY ID DESC", strBatchName);
        }

        /// <summary>A batch type of -1 keeps the stored type; an empty status keeps the stored status.</summary>
        public void UpdateBatch(int iBatchID, string strBatchName, int iBatchType, string strStatus)
        {
            string sql = "UPDATE Batch SET Name = {1}, UpdatedOn = now()";
            if (iBatchType != -1)
                sql += ", BatchTypeId = {2}";
            if (!string.IsNullOrEmpty(strStatus))
                sql += ", Status = {3}";
            Execute(sql + " WHERE ID = {0}", iBatchID, strBatchName, iBatchType, strStatus);
        }

        /// <summary>Deletes the batch row only; BatchUtil deletes its documents and pages first.</summary>
        public void DeleteBatch(int iBatchID)
        {
            Execute("DELETE FROM Batch WHERE ID = {0}", iBatchID);
        }

        public DataTable SelectAllBatches()
        {
            return Select("Batch", "SELECT ID, Name, BatchTypeId, StepId, Status, CreatedOn FROM Batch ORDER BY ID");
        }

        public DataTable SelectBatchesByType(int iBatchType)
        {
            return Select("Batch", "SELECT ID, Name, BatchTypeId, StepId, Status, CreatedOn FROM Batch "
                + "WHERE BatchTypeId = {0} ORDER BY ID", iBatchType);
        }

        /// <summary>[0] ID, [1] name of every batch at the step, oldest first.</summary>
        public DataTable SelectBatchesAtStep(int iStep)
        {
            return Select("Batch", "SELECT ID, Name FROM Batch WHERE StepId = {0} ORDER BY ID", iStep);
        }

        /// <summary>
        /// The batch list of DocScan: [0] ID, [1] name, [2] type name, [3] created on, [4] type ID.
        /// nSortColumn is the list column clicked (0 name, 1 type name, 2 created on). Batches
        /// locked by another session are left out, so the list shows only batches this session
        /// can work on. Only the nMaxBatches newest batches are listed (0 or less means all), so a
        /// batch just created is always in the list.
        /// </summary>
        public DataTable SelectBatchesAtStep(int iStep, int nMaxBatches, int nSortColumn, bool bAscending, string strSessionID)
        {
            string strOrder;
            switch (nSortColumn)
            {
                case 1: strOrder = "TypeName"; break;
                case 2: strOrder = "CreatedOn"; break;
                default: strOrder = "Name"; break;
            }
            strOrder += bAscending ? " ASC" : " DESC";

            string sql = "SELECT b.ID, b.Name, COALESCE(o.Name, '') AS TypeName, b.CreatedOn, b.BatchTypeId "
                + "FROM Batch b LEFT JOIN ObjectTypes o ON o.ID = b.BatchTypeId "
                + "WHERE b.StepId = {0} AND NOT EXISTS "
                + "(SELECT 1 FROM BATCHLOCK l WHERE l.BatchID = b.ID AND l.SessionID <> {1}) ORDER BY b.ID DESC";
            if (nMaxBatches > 0)
                sql += " LIMIT {2}";
            return Select("Batch", "SELECT * FROM (" + sql + ") n ORDER BY " + strOrder + ", ID",
                iStep, strSessionID ?? "", nMaxBatches);
        }

        public string GetBatchNameFromID(int iBatchID)
        {
            return ScalarString("SELECT Name FROM Batch WHERE ID = {0}", iBatchID);
        }

        /// <summary>The creation date as dd-MMM-yyyy, the form of the index date; "" when there is no such batch.</summary>
        public string GetBatchDateFromID(int iBatchID)
        {
            return GetBatchDate(iBatchID, "dd-MMM-yyyy");
        }

        /// <summary>The creation date as yyyyMMdd; "" when there is no such batch.</summary>
        public string GetFormattedBatchDateFromID(int iBatchID)
        {
            return GetBatchDate(iBatchID, "yyyyMMdd");
        }

        private string GetBatchDate(int iBatchID, string strFormat)
        {
            object o = Scalar("SELECT CreatedOn FROM Batch WHERE ID = {0}", iBatchID);
            return o == null ? "" : Convert.ToDateTime(o).ToString(strFormat);
        }

        public int GetBatchType(int iBatchID)
        {
            return ScalarInt("SELECT BatchTypeId FROM Batch WHERE ID = {0}", iBatchID);
        }

        /// <summary>The highest batch number (ID) so far, 0 when there are no batches.</summary>
        public int GetMaxBatchNumber()
        {
            return ScalarInt("SELECT COALESCE(MAX(ID), 0) FROM Batch");
        }

        /// <summary>
        /// The first part of an automatic batch name: the prefix followed by the station id, so
        /// prefix "BATCH" at station 2 gives "BATCH2" (callers append "." and the batch number).
        /// </summary>
        public string ResolveBatchName(string strPrefix, int iStationID)
        {
            return (strPrefix ?? "").Trim() + iStationID;
        }

        #endregion

        #region Steps and exceptions

        /// <summary>ID, StepName of the active steps in workflow order.</summary>
        public DataTable GetActiveSteps()
        {
            return Select("Steps", "SELECT ID, StepName FROM Steps WHERE IsActive = true ORDER BY StepOrder");
        }

        /// <summary>The ID of the active step of that name (case ignored); 0 when it is inactive or missing.</summary>
        public int GetActiveStepByName(string strStepName)
        {
            return ScalarInt("SELECT ID FROM Steps WHERE IsActive = true AND UPPER(StepName) = UPPER({0})",
                (strStepName ?? "").Trim());
        }

        /// <summary>The step the batch is at; 0 when there is no such batch.</summary>
        public int GetBatchStep(int iBatchID)
        {
            return ScalarInt("SELECT StepId FROM Batch WHERE ID = {0}", iBatchID);
        }

        /// <summary>Moves the batch only while it is still at iFromStep.</summary>
        public void MoveBatchToStep(int iBatchID, int iToStep, int iFromStep, string strStatus)
        {
            Execute("UPDATE Batch SET StepId = {1}, Status = {3}, UpdatedOn = now() WHERE ID = {0} AND StepId = {2}",
                iBatchID, iToStep, iFromStep, strStatus);
        }

        /// <summary>
        /// Records a failure of the batch at iStep. The batch stays at its step to be tried
        /// again until it has failed nMaxRetries times; then it moves to the Exception step (99),
        /// from which GetExceptionStepForBatch sends it back to iStep.
        /// </summary>
        public void AddBatchToException(int iBatchID, int iStep, int nMaxRetries)
        {
            int nRows = Execute("UPDATE Exceptions SET StepId = {1}, MaxRetries = {2}, RetryCount = RetryCount + 1 "
                + "WHERE BatchID = {0}", iBatchID, iStep, nMaxRetries);
            if (nRows <= 0)
                Execute("INSERT INTO Exceptions (BatchID, StepId, RetryCount, MaxRetries) VALUES ({0}, {1}, 1, {2})",
                    iBatchID, iStep, nMaxRetries);

            Execute("UPDATE Batch SET StepId = 99, Status = 'EXCEPTION', UpdatedOn = now() WHERE ID = {0} "
                + "AND EXISTS (SELECT 1 FROM Exceptions e WHERE e.BatchID = {0} AND e.RetryCount >= e.MaxRetries)",
                iBatchID);
        }

        /// <summary>The step at which the batch failed; 0 when it has no exception.</summary>
        public int GetExceptionStepForBatch(int iBatchID)
        {
            return ScalarInt("SELECT StepId FROM Exceptions WHERE BatchID = {0}", iBatchID);
        }

        public void DeleteException(int iBatchID)
        {
            Execute("DELETE FROM Exceptions WHERE BatchID = {0}", iBatchID);
        }

        public void InsertBatchLog(int iBatchID, string strBatchName, int nDocCount, int nPageCount, string strBatchType,
            DateTime dtLogDate, int iStationID, int iStep)
        {
            Execute("INSERT INTO BatchLog (BatchID, BatchName, DocumentCount, PageCount, BatchType, LogDate, Station, StepId) "
                + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})",
                iBatchID, strBatchName, nDocCount, nPageCount, strBatchType, dtLogDate, iStationID, iStep);
        }

        #endregion

        #region Locks

        public bool IsBatchLocked(int iBatchID)
        {
            return ScalarInt("SELECT COUNT(*) FROM BATCHLOCK WHERE BatchID = {0}", iBatchID) > 0;
        }

        /// <summary>strSession receives the session holding the lock, or "" when the batch is free.</summary>
        public bool IsBatchLocked(int iBatchID, ref string strSession)
        {
            object o = Scalar("SELECT SessionID FROM BATCHLOCK WHERE BatchID = {0}", iBatchID);
            strSession = o == null ? "" : o.ToString();
            return o != null;
        }

        /// <summary>BatchID is the key of BATCHLOCK, so a second lock on a batch fails.</summary>
        public void LockBatch(int iBatchID, string strSession)
        {
            Execute("INSERT INTO BATCHLOCK (BatchID, SessionID) VALUES ({0}, {1})", iBatchID, strSession);
        }

        public void UnLockBatch(int iBatchID)
        {
            Execute("DELETE FROM BATCHLOCK WHERE BatchID = {0}", iBatchID);
        }

        /// <summary>Releases every lock held by the session.</summary>
        public void UnLockBatches(string strSession)
        {
            Execute("DELETE FROM BATCHLOCK WHERE SessionID = {0}", strSession);
        }

        #endregion

        #region Pages

        /// <summary>Adds a page, in no document, after the last page of the batch.</summary>
        public void AddNewBatchDetail(int iBatchID, string strFormat, string strFileName)
        {
            Execute("INSERT INTO BatchDetail (BatchID, PageNo, Format, FileName) "
                + "SELECT {0}, COALESCE(MAX(PageNo), 0) + 1, {1}, {2} FROM BatchDetail WHERE BatchID = {0}",
                iBatchID, strFormat, strFileName);
        }

        /// <summary>
        /// Every page of the batch in page order with its document's type and name (both null
        /// for a page in no document).
        /// </summary>
        public DataTable SelectBatchDetailWithDocTypeForBatch(int iBatchID)
        {
            return Select("BatchDetail", "SELECT d.ID AS Id, d.PageNo, d.Format, d.FileName, d.DocumentId, d.DocPage, d.Status, "
                + "doc.DocTypeId, doc.DocName FROM BatchDetail d LEFT JOIN Document doc ON doc.ID = d.DocumentId "
                + "WHERE d.BatchID = {0} ORDER BY d.PageNo, d.ID", iBatchID);
        }

        /// <summary>[0] format, [1] file name of the document's pages in the batch, in document page order.</summary>
        public DataTable SelectBatchDetailsByDocumentBatchAndStatus(int iDocID, int iBatchID, string strStatus)
        {
            return Select("BatchDetail", "SELECT Format, FileName FROM BatchDetail "
                + "WHERE DocumentId = {0} AND BatchID = {1} AND Status = {2} ORDER BY DocPage, PageNo, ID",
                iDocID, iBatchID, strStatus);
        }

        /// <summary>FileName, Format of the document's pages, in document page order.</summary>
        public DataTable SelectBatchDetailsByDocumentAndStatus(int iDocID, string strStatus)
        {
            return Select("BatchDetail", "SELECT FileName, Format FROM BatchDetail "
                + "WHERE DocumentId = {0} AND Status = {1} ORDER BY DocPage, PageNo, ID", iDocID, strStatus);
        }

        public string GetBatchPageFile(int iDetailID)
        {
            return ScalarString("SELECT FileName FROM BatchDetail WHERE ID = {0}", iDetailID);
        }

        public List<string> GetBatchPageFilesForDocument(int iBatchID, int iDocID)
        {
            List<string> files = new List<string>();
            foreach (DataRow dr in Select("BatchDetail", "SELECT FileName FROM BatchDetail WHERE BatchID = {0} AND DocumentId = {1} "
                + "ORDER BY DocPage, ID", iBatchID, iDocID).Rows)
                files.Add(dr[0].ToString());
            return files;
        }

        /// <summary>The highest page number in the batch, 0 when it has no pages.</summary>
        public int GetMaxPageNumberForBatch(int iBatchID)
        {
            return ScalarInt("SELECT COALESCE(MAX(PageNo), 0) FROM BatchDetail WHERE BatchID = {0}", iBatchID);
        }

        public int GetPageCountForBatch(int iBatchID)
        {
            return ScalarInt("SELECT COUNT(*) FROM BatchDetail WHERE BatchID = {0}", iBatchID);
        }

        /// <summary>
        /// Sets the page number; batch 0 keeps the batch, an empty format or file name keeps the
        /// stored one. A page moved to another batch leaves its document.
        /// </summary>
        public void UpdateBatchDetail(int iDetailID, int iBatchID, int nPageNo, string strFormat, string strFileName)
        {
            string sql = "UPDATE BatchDetail SET PageNo = {2}";
            if (iBatchID > 0)
                sql += ", BatchID = {1}, DocumentId = CASE WHEN BatchID = {1} THEN DocumentId ELSE 0 END"
                    + ", DocPage = CASE WHEN BatchID = {1} THEN DocPage ELSE 0 END";
            if (!string.IsNullOrEmpty(strFormat))
                sql += ", Format = {3}";
            if (!string.IsNullOrEmpty(strFileName))
                sql += ", FileName = {4}";
            Execute(sql + " WHERE ID = {0}", iDetailID, iBatchID, nPageNo, strFormat, strFileName);
        }

        /// <summary>Renumbers the pages of the batch 1..n in their present order.</summary>
        public void UpdateBatchDetailPageNumbers(int iBatchID)
        {
            Execute("UPDATE BatchDetail SET PageNo = r.RowNo FROM "
                + "(SELECT ID, ROW_NUMBER() OVER (ORDER BY PageNo, ID) AS RowNo FROM BatchDetail WHERE BatchID = {0}) r "
                + "WHERE BatchDetail.ID = r.ID", iBatchID);
        }

        /// <summary>Puts the page in a document (0 = none) at the given page of that document.</summary>
        public void UpdateDocumentDetail(int iDetailID, int iDocID, int nDocPage)
        {
            Execute("UPDATE BatchDetail SET DocumentId = {1}, DocPage = {2} WHERE ID = {0}", iDetailID, iDocID, nDocPage);
        }

        public void DeleteBatchDetail(int iDetailID)
        {
            Execute("DELETE FROM BatchDetail WHERE ID = {0}", iDetailID);
        }

        public void DeleteBatchDetailForDocument(int iBatchID, int iDocID)
        {
            Execute("DELETE FROM BatchDetail WHERE BatchID = {0} AND DocumentId = {1}", iBatchID, iDocID);
        }

        public void DeleteAllBatchDetailRows(int iBatchID)
        {
            Execute("DELETE FROM BatchDetail WHERE BatchID = {0}", iBatchID);
        }

        #endregion

        #region Documents

        /// <summary>ID, DocTypeId, FileName, DocName of the batch's documents.</summary>
        public DataTable GetDocumentsForBatch(int iBatchID)
        {
            return Select("Document", "SELECT ID, DocTypeId, FileName, DocName FROM Document WHERE BatchID = {0} ORDER BY ID", iBatchID);
        }

        /// <summary>Returns the new document's ID.</summary>
        public int CreateNewDocument(int iBatchID, int iDocType, string strDocName)
        {
            return ScalarInt("INSERT INTO Document (BatchID, DocTypeId, DocName) VALUES ({0}, {1}, {2}) RETURNING ID",
                iBatchID, iDocType, strDocName);
        }

        /// <summary>Deletes the document with its pages.</summary>
        public void DeleteDocument(int iDocID)
        {
            DeleteDocument(iDocID, true);
        }

        /// <summary>
        /// Deletes the document. With bDeletePages its page rows go too; without, the pages stay
        /// in the batch in no document (a document emptied in the tree lost its pages to others).
        /// </summary>
        public void DeleteDocument(int iDocID, bool bDeletePages)
        {
            if (bDeletePages)
                Execute("DELETE FROM BatchDetail WHERE DocumentId = {0}", iDocID);
            else
                Execute("UPDATE BatchDetail SET DocumentId = 0, DocPage = 0 WHERE DocumentId = {0}", iDocID);
            Execute("DELETE FROM Document WHERE ID = {0}", iDocID);
        }

        /// <summary>Deletes the batch's documents; its pages stay, in no document.</summary>
        public void DeleteAllBatchDocuments(int iBatchID)
        {
            Execute("UPDATE BatchDetail SET DocumentId = 0, DocPage = 0 WHERE BatchID = {0}", iBatchID);
            Execute("DELETE FROM Document WHERE BatchID = {0}", iBatchID);
        }

        public void UpdateDocumentFile(int iDocID, string strFileName, string strFormat)
        {
            Execute("UPDATE Document SET FileName = {1}, Format = {2} WHERE ID = {0}", iDocID, strFileName, strFormat);
        }

        /// <summary>
        /// Batch 0, an empty name, type -1 and an empty status keep the stored values. Returns the
        /// rows affected.
        /// </summary>
        public int UpdateDocument(int iDocID, int iBatchID, string strDocName, int iDocType, string strStatus)
        {
            string sql = "UPDATE Document SET ID = ID";
            if (iBatchID > 0)
                sql += ", BatchID = {1}";
            if (!string.IsNullOrEmpty(strDocName))
                sql += ", DocName = {2}";
            if (iDocType != -1)
                sql += ", DocTypeId = {3}";
            if (!string.IsNullOrEmpty(strStatus))
                sql += ", Status = {4}";
            return Execute(sql + " WHERE ID = {0}", iDocID, iBatchID, strDocName, iDocType, strStatus);
        }

        public int GetDocumentCountForBatch(int iBatchID)
        {
            return ScalarInt("SELECT COUNT(*) FROM Document WHERE BatchID = {0}", iBatchID);
        }

        public bool IsDocumentExistForBatch(int iBatchID)
        {
            return GetDocumentCountForBatch(iBatchID) > 0;
        }

        /// <summary>The highest document number (ID) so far, 0 when there are none.</summary>
        public int GetMaxDocumentNumber()
        {
            return ScalarInt("SELECT COALESCE(MAX(ID), 0) FROM Document");
        }

        #endregion

        #region Release log and OCR results

        /// <summary>strNewName and strFormat are null when the release failed.</summary>
        public void InsertReleaseLog(int iDocID, int iBatchID, string strBatchName, string strDocName, int iDocType,
            DateTime dtReleaseDate, string strStatus, string strErrorMessage, string strNewName, string strFormat)
        {
            Execute("INSERT INTO ReleaseLog (DocID, BatchID, BatchName, DocName, DocTypeId, ReleaseDate, Status, ErrorMessage, NewName, Format) "
                + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                iDocID, iBatchID, strBatchName, strDocName, iDocType, dtReleaseDate, strStatus, strErrorMessage, strNewName, strFormat);
        }

        /// <summary>Every OCR result of the batch (ID, BatchID, DocID, PropertyID, OCRValue).</summary>
        public DataTable SelectOCRResultsForBatch(int iBatchID)
        {
            return Select("OCRResults", "SELECT ID, BatchID, DocID, PropertyID, OCRValue FROM OCRResults "
                + "WHERE BatchID = {0} ORDER BY DocID, ID", iBatchID);
        }

        /// <summary>Every OCR result of the document (ID, BatchID, DocID, PropertyID, OCRValue).</summary>
        public DataTable SelectOCRResultsForDoc(int iDocID)
        {
            return Select("OCRResults", "SELECT ID, BatchID, DocID, PropertyID, OCRValue FROM OCRResults "
                + "WHERE DocID = {0} ORDER BY ID", iDocID);
        }

        #endregion
    }
}

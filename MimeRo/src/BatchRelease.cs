/*
 * Moves batches waiting at one workflow step into a document management system and advances them
 * to the next step. ReleaseAvailableBatches picks up each batch it can lock,
 * ReleaseAllDocumentsInBatch walks that batch's ready documents, and UploadDocumentToDMS gathers
 * mapped metadata through GetAllProperties and GetAllPropertyData, converts the file, builds its
 * name with ResolveDocumentName and sends it through HashREST.AddDocument. A batch advances only
 * when all its selected documents upload and are marked complete; otherwise it goes to the
 * exception queue. Progress is shown newest-first in a ListView and written to log4net, and
 * several errors also raise a tray balloon.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Drawing;
using System.Xml;
using MimeRo.Exceptions;
using MimeRo.Configuration;
using ZalveTor;
using System.Web.Services.Protocols;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.IO.Compression;
using log4net;


namespace MimeRo
{
    public class BatchRelease
    {
        #region Interfaces

        /// <summary>
        /// Supplies the document, batch and temp folder paths that the constructor copies into the
        /// folder fields.
        /// </summary>
        private IConfigurationHandler baseObjConfiguration;

        #endregion

        #region private
        private static readonly ILog logManager = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Both managers come from ControlManager.Instance in the constructor; dbManager backs
        /// every query and status update in this class.
        /// </summary>
        private ControlManager controlManager;
        private DataAccess dbManager;
        #endregion

        #region members

        private DMSConnector _dmsConnect = null;
        /// <summary>
        /// The step whose batches are released and the step they move to on success; the
        /// constructor replaces both defaults.
        /// </summary>
        private int _iCurrentStep = 0;
        private int _iNextStep = 98;
        private ListView _statusList = null;
        private NotifyIcon _notifyIcon = null;
        private string _strSession = "";
        private bool _bDeleteOnRelease = false;
        /// <summary>
        /// When true, a document type with no DMS class mapping fails its upload; when false the
        /// upload goes ahead with an empty class name.
        /// </summary>
        private bool _bClassMappingRequired = true;
        /// <summary>
        /// Passed to AddBatchToException whenever a batch fails to release.
        /// </summary>
        private int _iMaxRetries = 2;
        /// <summary>
        /// When set, each batch's action history is built as XML once, before its documents upload.
        /// </summary>
        public bool ExportAudit = false;

        /// <summary>
        /// These defaults stay in use only if reading the configuration in the constructor fails;
        /// the document folder must end in a backslash because document paths are built by plain
        /// concatenation.
        /// </summary>
        private string _strDocumentFolder = @"C:\ICDocuments\";
        private string _strBatchFolder = @"C:\ICBatches\";
        private string _strTempFolder = @"C:\Temp";
        /// <summary>
        /// Single-character Document.Status codes: documents with the ready code are selected for
        /// release and are set to the complete code after a successful upload.
        /// </summary>
        private string _strReadyStatus = "A";
        private string _strCompleteStatus = "C";
        #endregion

        #region constructor
        public BatchRelease(int iCurrentStep, int iNextStep, DMSConnector dmsConnect,
            ListView statusList, string strSession,
            bool bDeleteOnRelease, bool bClassReq, int maxRetries, NotifyIcon notifyIcon)
        {
            // A failure here is only logged, so the object can be left partly set up: fields
            // assigned before the failing line keep their new values and the folder paths keep
            // their defaults.
            try
            {
                _iCurrentStep = iCurrentStep;
                _iNextStep = iNextStep;
                _dmsConnect = dmsConnect;
                _statusList = statusList;
                _strSession = strSession;
                _bDeleteOnRelease = bDeleteOnRelease;

                _bClassMappingRequired = bClassReq;
                _iMaxRetries = maxRetries;

                _notifyIcon = notifyIcon;

                controlManager = ControlManager.Instance;
                baseObjConfiguration = controlManager.GetBaseConfigurationObj;
                dbManager = controlManager.GetDBManager();

                _strDocumentFolder = baseObjConfiguration.DocFolder;
                _strBatchFolder = baseObjConfiguration.BatchFolder;
                _strTempFolder = baseObjConfiguration.TempFolder;
            }
            catch (Exception e)
            {
                logManager.Error("Exception BatchRelease.BatchRelease(). Message: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Replaces both codes only when each is non-null and exactly one character after trimming;
        /// the checks run in order and the first failure logs and returns, leaving both codes
        /// unchanged. Example: " a " and "c" store "A" and "C".
        /// </summary>
        public void SetDocumentStatusCodes(string strReady, string strComplete)
        {
            if (strReady == null)
            {
                logManager.Error("Error in BatchRelease.SetDocumentStatusCodes(). Ready status code is null");
                return;
            }

            if (strComplete == null)
            {
                logManager.Error("Error in BatchRelease.SetDocumentStatusCodes(). Complete status code is null");
                return;
            }

            if (strReady.Trim().Length <= 0)
            {
                logManager.Error("Error in BatchRelease.SetDocumentStatusCodes(). Ready status code is empty");
                return;
            }

            if (strComplete.Trim().Length <= 0)
            {
                logManager.Error("Error in BatchRelease.SetDocumentStatusCodes(). Complete status code is empty");
                return;
            }

            if (strReady.Trim().Length > 1)
            {
                logManager.Error("Error in BatchRelease.SetDocumentStatusCodes(). Ready status code is too long");
                return;
            }

            if (strComplete.Trim().Length > 1)
            {
                logManager.Error("Error in BatchRelease.SetDocumentStatusCodes(). Complete status code is too long");
                return;
            }

            _strReadyStatus = strReady.ToUpper().Trim();
            _strCompleteStatus = strComplete.ToUpper().Trim();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Puts the message at the top of the status list with a timestamp in the second column and
        /// mirrors it to log4net as error or info; error rows get a light red background.
        /// </summary>
        private void LogMessage(string strMessage, bool bError)
        {
            try
            {
                // An empty message, or no status list, returns before anything is written,
                // including the log4net entry.
                if (strMessage.Length <= 0) return;
                if (_statusList == null) return;
                ListViewItem item = new ListViewItem();
                item.Text = strMessage;
                DateTime now = System.DateTime.Now;
                item.SubItems.Add(now.ToString());
                if (bError)
                {
                    item.BackColor = Color.FromArgb(255, 128, 128);
                    logManager.Error(strMessage);
                }
                else
                    logManager.Info(strMessage);
                int nCount = _statusList.Items.Count;
                // Keeps at most 200 rows: once the list holds 200, the bottom row, which is the
                // oldest, is removed before the new one is inserted at the top.
                if (nCount >= 200) _statusList.Items.RemoveAt(nCount - 1);
                _statusList.Items.Insert(0, item);
            }
            catch (Exception e)
            {
                // A null message also ends up here, because reading its Length throws.
                logManager.Error("Exception BatchRelease.LogMessage(). Message: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Appends one MetaDataProperty per mapping row for the document type and connector, in
        /// DocClassDetailID order, carrying the DMS property name, its data type and the PropertyID
        /// that links it to a document table column. On error the list keeps whatever properties
        /// were added before the failure.
        /// </summary>
        private void GetAllProperties(int iConnector, int nDocType, ref MetaDataList mdl)
        {
            try
            {
                DataRowCollection drc = dbManager.FillList("DocumentDMSPropertyMapping",
                                                            "SELECT DMSpropertyName, PropertyType, PropertyID, "
                                                            + "PropertyName FROM DocumentDMSPropertyMapping "
                                                            + "WHERE DocTypeID = " + nDocType + " AND ConnectorID = "
                                                            + iConnector + " ORDER BY DocClassDetailID ASC");
                foreach (DataRow dr in drc)
                {
                    string strDMSProp = dr[0].ToString();
                    string strPropType = dr[1].ToString();
                    string strPropID = dr[2].ToString();
                    int nPropertyId = ICUtil.StringToInteger(strPropID);
                    String strPropName = dr[3].ToString();

                    MetaDataProperty prop = new MetaDataProperty(strDMSProp, strPropType);
                    prop.SetPropID(nPropertyId);
                    mdl.Add(prop);
                }
            }
            catch (Exception e)
            {
                LogMessage("Error retrieving all properties. Error: " + e.Message, true);
                logManager.Error("Exception BatchRelease.GetAllProperties(). Message: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills in the values of the properties in mdl from the document's row in
        /// DOCTABLE_&lt;type&gt;, pairing each property with the column named
        /// COLUMN_&lt;PropertyID&gt;. Returns false for a missing table, a missing row or a failed
        /// conversion, and UploadDocumentToDMS then fails the document.
        /// </summary>
        private bool GetAllPropertyData(int nDocType, int nDocID, ref MetaDataList mdl)
        {
            try
            {
                // When GetActiveStepByName reports no positive Index step, the properties are left
                // without values and returning true still lets the upload continue.
                if (dbManager.GetActiveStepByName("Index") <= 0) return true; // nothing to do
                string strTable = "DOCTABLE_" + nDocType;
                if (!dbManager.DoesTableExist(strTable)) return false; // invalid document type
                ArrayList cols = dbManager.GetColumnList(strTable);
                string strQuery = "SELECT * FROM " + strTable + " WHERE DocID=" + nDocID;
                DataRowCollection drc = dbManager.FillList(strTable, strQuery);
                if (drc.Count <= 0) return false; // invalid doc id

                // If several rows share the DocID, only the first is used.
                DataRow dr = drc[0];
                DataTable dt = dr.Table;
                DataColumnCollection listCols = dt.Columns;
                int nCols = listCols.Count;
                for (int i = 0; i < nCols; i++)
                {
                    DataColumn col = listCols[i];
                    // Column names are upper-cased so that, for PropertyID 7, a column named
                    // Column_7 or column_7 matches COLUMN_7.
                    string strListColName = col.ColumnName.ToUpper();
                    string strProp = dr[i].ToString();

                    int nMdlCount = mdl.Count;
                    for (int j = 0; j < nMdlCount; j++)
                    {
                        MetaDataProperty mdp = (MetaDataProperty)mdl[j];
                        int nPropID = mdp.GetPropID();
                        string strColName = "COLUMN_" + nPropID;
                        if (strListColName == strColName)
                        {
                            // Each value is parsed from the row's string form according to the
                            // declared type; an unknown type leaves the property unset, and a
                            // failed DATE or DOUBLE conversion throws to the catch below.
                            switch (mdp.GetDataType().ToUpper())
                            {
                                case "STRING":
                                    mdp.SetStringData(strProp);
                                    break;
                                case "INTEGER":
                                    int nValue = ICUtil.StringToInteger(strProp);
                                    mdp.SetIntegerData(nValue);
                                    break;
                                case "BOOLEAN":
                                    if (strProp.ToUpper() == "TRUE")
                                        mdp.SetBooleanData(true);
                                    else
                                        mdp.SetBooleanData(false);
                                    break;
                                case "DATE":
                                    DateTimeConverter dtConv = new DateTimeConverter();
                                    DateTime dateVal = (DateTime)dtConv.ConvertFromString(strProp);
                                    mdp.SetDateTimeData(dateVal);
                                    break;
                                case "DOUBLE":
                                    DoubleConverter doubleconv = new DoubleConverter();
                                    double dblValue = (double)doubleconv.ConvertFromString(strProp);
                                    mdp.SetDoubleData(dblValue);
                                    break;
                                default:
                                    break;
                            }
                            // Stops at the first property with this ID, so if two mapped
                            // properties share a PropertyID only the first receives the value.
                            break;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LogMessage("Error while retrieving property data. Error: " + e.Message, true);
                logManager.Error("Exception in BatchRelease.GetAllPropertyData(). Message: " + e.StackTrace);
                return false;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases every batch at the current step that this session can lock; bStream is passed
        /// through unchanged to each upload.
        /// </summary>
        public void ReleaseAvailableBatches(int iConnector, bool bStream)
        {
            try
            {
                DataTable listBatches = dbManager.SelectBatchesAtStep(_iCurrentStep);
                if (listBatches.Rows.Count > 0)
                {
                    LogMessage("Start document release", false);
                    LogMessage("Total batches available for release : " + listBatches.Rows.Count, false);
                }
                foreach (DataRow drList in listBatches.Rows)
                {
                    // Column 0 holds the batch ID and column 1 its name; rows whose ID does not
                    // convert to a positive number are skipped.
                    string strBatchID = drList[0].ToString();
                    string strBatchName = drList[1].ToString();
                    int nBatchID = ICUtil.StringToInteger(strBatchID);
                    if (nBatchID <= 0) continue;

                    icBatch batch = new icBatch(nBatchID, strBatchName, 0, "", _strSession, _iCurrentStep);
                    // Batches that are already locked, or whose lock cannot be taken, are left for
                    // a later pass.
                    if (batch.IsBatchLocked()) continue;
                    if (!batch.LockBatch()) continue;
                    try
                    {
                        // On success the batch moves to the next step and, if configured, its
                        // content is deleted; any shortfall sends it to the exception queue with
                        // the retry limit instead.
                        if (ReleaseAllDocumentsInBatch(iConnector, batch, bStream))
                        {
                            dbManager.MoveBatchToStep(nBatchID, _iNextStep, _iCurrentStep, "COMPLETED");
                            if (_bDeleteOnRelease)
                                BatchUtil.DeleteBatchContent(nBatchID, _strBatchFolder, _strDocumentFolder);
                        }
                        else
                        {
                            dbManager.AddBatchToException(nBatchID, _iCurrentStep, _iMaxRetries);
                        }
                    }
                    finally
                    {
                        // Runs even when a database call above throws, so the lock is released;
                        // the exception then reaches the outer catch and the remaining batches are
                        // not processed in this pass.
                        batch.UnlockBatch();
                    }
                }
                if (listBatches.Rows.Count > 0) LogMessage("End document release", false);
                // Lets the window handle pending messages before returning.
                Application.DoEvents();
            }
            catch (Exception e)
            {
                // An exception here is reported in a two-second tray balloon as well as in the
                // status list.
                _notifyIcon.BalloonTipTitle = "Error";
                _notifyIcon.BalloonTipText = "Error releasing documents";
                _notifyIcon.ShowBalloonTip(2000);

                LogMessage("Error while releasing available batches", true);
                logManager.Error("Exception in BatchRelease.ReleaseAvailableBatches(). Message: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Uploads each ready document of one batch and returns true only when the released count
        /// reaches the number of documents selected; an empty selection returns true because 0
        /// released is not fewer than 0 selected.
        /// </summary>
        private bool ReleaseAllDocumentsInBatch(int iConnector, icBatch batch, bool bStream)
        {
            try
            {
                int nBatchID = batch.GetBatchID();
                if (nBatchID <= 0) return false;
                // Multi-page documents are built before the query below reads the document list.
                BatchUtil.CreateMultiPageDocuments(nBatchID, _strDocumentFolder, _strBatchFolder);
                DataRowCollection drList = dbManager.FillList("Document",
                                            "SELECT ID, FileName, DocName, DocTypeId, Format, CreatedOn FROM Document "
                                            + "WHERE BatchID = " + nBatchID + " AND Status = '" + _strReadyStatus
                                            + "' ORDER BY ID ASC");
                int nDocCount = drList.Count;
                int nReleasedCount = 0;
                LogMessage("Total number of documents available for release : " + nDocCount, false);

                string strAuditXML = "";
                int nDocumentsCount = dbManager.GetDocumentCountForBatch(nBatchID);
                // The audit XML is built once per batch and handed to every upload; it stays empty
                // when the batch has no documents or ExportAudit is off.
                if (nDocumentsCount > 0 && ExportAudit) strAuditXML = GetAuditXML(nBatchID);

                foreach (DataRow dr in drList)
                {
                    string strDocID = dr[0].ToString();
                    int nDocID = ICUtil.StringToInteger(strDocID);
                    if (nDocID <= 0) continue;
                    string strDocName = dr[2].ToString();
                    LogMessage("Uploading Document : " + strDocName + " of Batch : " + batch.GetBatchName(), false);
                    string strFileName = dr[1].ToString();

                    // Files sit in subfolders of 100 document IDs each: document 1234 gives folder
                    // key 12 and the path <DocFolder>12\<FileName>.
                    int nFolderKey = nDocID / 100;
                    string strDocFile = _strDocumentFolder + nFolderKey + @"\" + strFileName;
                    FileInfo docInfo = new FileInfo(strDocFile);
                    // A missing file is logged and skipped without being counted as released,
                    // which makes the whole batch fail.
                    if (!docInfo.Exists)
                    {
                        LogMessage("Error uploading document " + strDocName + ". Document file not found in repository.", true);
                        continue;
                    }

                    string strDocType = dr[3].ToString();
                    int iDocType = ICUtil.StringToInteger(strDocType);
                    string strFormat = dr[4].ToString();

                    DateTime docDate = ICUtil.StringToDate(dr[5].ToString());
                    // The creation date uses the current culture's full date and time pattern and
                    // can become part of the resolved DMS document name.
                    string strDocDate = docDate.ToString("F");
                    if (UploadDocumentToDMS(iConnector, nBatchID, nDocID, strDocFile, strDocName,
                        batch.GetBatchName(), iDocType, bStream, strFormat, strDocDate, nDocumentsCount, strAuditXML))
                    {
                        LogMessage("Successfully uploaded Document : " + strDocName + " of Batch : " + batch.GetBatchName(), false);
                        // A non-negative result, including 0, counts the document as released; a
                        // negative one leaves it uncounted and fails the batch.
                        int iRows = dbManager.UpdateDocument(nDocID, 0, "", -1, _strCompleteStatus);
                        if (iRows >= 0) nReleasedCount++;
                    }
                    else
                    {
                        LogMessage("Error while uploading Document : " + strDocName + " of Batch : " + batch.GetBatchName(), true);
                        _notifyIcon.BalloonTipTitle = "Connector Error";
                        _notifyIcon.BalloonTipText = "Error releasing documents";
                        _notifyIcon.ShowBalloonTip(2000);
                    }
                    Application.DoEvents();
                }
                if (nReleasedCount < nDocCount)
                    return false;
                else
                    return true;
            }
            catch (Exception e)
            {
                _notifyIcon.BalloonTipTitle = "Error";
                _notifyIcon.BalloonTipText = "Error releasing documents";
                _notifyIcon.ShowBalloonTip(2000);

                LogMessage("Error while releasing batch " + batch.GetBatchName() + ". Message: " + e.Message, true);
                logManager.Error("Exception in BatchRelease.ReleaseAllDocumentsInBatch(). Message: " + e.Message + ", " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Sends one document file with its mapped metadata to the DMS and returns whether the
        /// server answered. Failures return false instead of throwing, and any failure after the
        /// first argument checks also writes an error entry to the release log.
        /// </summary>
        private bool UploadDocumentToDMS(int iConnector, int nBatchID, int nDocID, string strFileName,
                                string strDocName, string strBatchName, int nDocType, bool bStream,
                                string strDocFormat, string strDocDate, int nBatchDocCount, string strAuditXML)
        {
            // Declared outside the try so that both catch blocks can compare it with the source
            // path and delete a converted file.
            string strConvertedFile = "";
            try
            {
                if (nBatchID <= 0) return false;
                if (nDocID <= 0) return false;
                if (strFileName.Length <= 0) return false;
                // A blank display name falls back to the full file path.
                if (strDocName.Length <= 0) strDocName = strFileName;

                // These starting values are passed by reference to the mapping lookup and stay in
                // effect for any value the lookup does not overwrite.
                string strClassName = "", strFolderName = "";
                string strDMSFormat = "TIF";
                string strFolderExpression = "sample/";
                string strDocNameExpression = "|DocName|-|CreatedOn|";

                dbManager.GetDMSDocumentClassMapping(nDocType, iConnector,
                                                    ref strFolderName, ref strClassName,
                                                    ref strDMSFormat, ref strFolderExpression,
                                                    ref strDocNameExpression);
                // A missing class mapping is logged as information; it fails the upload through
                // the general catch only when class mapping is required, otherwise the document is
                // sent with an empty class.
                if (strClassName.Length <= 0)
                {
                    LogMessage("No Class Mapping found", false);
                    if (_bClassMappingRequired)
                    {
                        throw new MimeRo.Exceptions.ApplicationException("No ClassMapping Found");
                    }
                }

                MetaDataList mdl = new MetaDataList(strClassName);
                this.GetAllProperties(iConnector, nDocType, ref mdl);
                if (GetAllPropertyData(nDocType, nDocID, ref mdl))
                {
                    bool bRetVal = true;
                    Application.DoEvents();
                    // Convert to TIF if required
                    string strTempDMSFormat = strDMSFormat;
                    // Returns the path of the file to send and, through strTempDMSFormat, the
                    // format actually produced, which can differ from the mapped one; STIF output
                    // gets a .tif extension.
                    strConvertedFile = GDUtil.ConvertFileToFormat(strDocName, strDocFormat,
                                       strDMSFormat, strFileName, _strTempFolder, ref strTempDMSFormat);
                    string strFileType = strTempDMSFormat;
                    if (strFileType == "STIF") strFileType = "TIF";
                    Application.DoEvents();

                    // resolve document name
                    string strNewDocName = ResolveDocumentName(nDocID, strDocNameExpression, strDocName,
                                strDocDate, nDocType, nBatchID);
                    // Example: the default expression with DocName Invoice and TIF output gives
                    // Invoice, a dash and the formatted date, as passed through ValidateFileName,
                    // followed by .tif.
                    strNewDocName = strNewDocName + "." + strFileType.ToLower();

                    // get document type name from id
                    int nBatchType = dbManager.GetBatchType(nBatchID);
                    string strBatchTypeName = dbManager.GetObjectTypeNameFromID(nBatchType);
                    string strDocTypeName = dbManager.GetObjectTypeNameFromID(nDocType);
                    bool bUploadSuccess = false;

                    HDocument docs = new HDocument();
                    docs.docclass = strClassName;
                    if (strFolderExpression != null)
                    {
                        // Wraps the folder expression in slashes and collapses doubled ones: the
                        // default sample/ becomes /sample//, then /sample/. A null expression is
                        // passed on as null.
                        strFolderExpression = "/" + strFolderExpression +"/";
                        strFolderExpression = strFolderExpression.Replace("//", "/");
                    }
                    docs.folder = strFolderExpression;
                    docs.fileName = strNewDocName;
                    docs.docTitle = strNewDocName;
                    docs.props = GetPropertyDataFromMDL(mdl);
                    string xmlResponse = HashREST.AddDocument(docs, strConvertedFile);

                    // Any non-blank response counts as success; its content is not examined.
                    if (xmlResponse != null && xmlResponse.Trim().Length > 0) bUploadSuccess = true;
                    if (bUploadSuccess)
                        dbManager.InsertReleaseLog(nDocID, nBatchID, strBatchName, strDocName, nDocType,
                            DateTime.Now, "Success", "", strNewDocName, strTempDMSFormat);
                    else
                        dbManager.InsertReleaseLog(nDocID, nBatchID, strBatchName, strDocName, nDocType,
                            DateTime.Now, "Error", "Empty response from the DMS server", null, null);
                    Application.DoEvents();

                    // The converted file is deleted only when its path differs from the source, so
                    // the repository file itself is kept.
                    if (strFileName != strConvertedFile)
                    {
                        // temporary file, delete it
                        ICUtil.SafeDeleteFile(strConvertedFile);
                    }

                    return bUploadSuccess;
                } // end if
                else
                {
                    // A failure to read property data is raised as an exception so that it goes
                    // through the same status, log and release-log handling as other errors.
                    throw new System.ApplicationException("Error Getting Properties for Document.");
                }
            }
            catch (SoapException se)
            {
                // For SOAP faults, the fault detail text, when present, is added to the status
                // list, the log file and the release log entry.
                LogMessage("Error uploading document to DMS. Error: " + se.Message + ";" + se.Detail?.InnerText, true);
                logManager.Error("Exception in BatchRelease.UploadDocumentToDMS(). Message: " + se.Message + ";" + se.Detail?.InnerText +
                    "\nStack Trace: " + se.StackTrace);
                if (strFileName != strConvertedFile)
                    ICUtil.SafeDeleteFile(strConvertedFile); // temporary file, delete it
                dbManager.InsertReleaseLog(nDocID, nBatchID, strBatchName, strDocName, nDocType,
                        DateTime.Now, "Error", se.Message + ";" + se.Detail?.InnerText, null, null);
                return false;
            }
            catch (Exception e)
            {
                LogMessage("Error uploading document to DMS. Error: " + e.Message, true);
                logManager.Error("Exception in BatchRelease.UploadDocumentToDMS(). Message: " + e.StackTrace);
                if (strFileName != strConvertedFile) 
                    ICUtil.SafeDeleteFile(strConvertedFile); // temporary file, delete it
                dbManager.InsertReleaseLog(nDocID, nBatchID, strBatchName, strDocName, nDocType,
                        DateTime.Now, "Error", e.Message, null, null);
                return false;
            }
        }


        /// <summary>
        /// Turns each metadata property, in list order, into an HProperty that holds a single
        /// string value.
        /// </summary>
        private List<HProperty> GetPropertyDataFromMDL(MetaDataList mdl)
        {
            List<HProperty> results = new List<HProperty>();
            foreach (MetaDataProperty prop in mdl)
            {
                string strValue = null;
                switch (prop.GetDataType().Trim().ToUpper())
                {
                    case "INTEGER":
                        strValue = prop.GetIntegerData() + "";
                        break;
                    case "DOUBLE":
                        // Doubles are sent rounded to whole numbers using Math.Round's default
                        // round-half-to-even rule: 12.5 becomes 12 and 13.5 becomes 14.
                        strValue = (Math.Round(prop.GetDoubleData(), 0)) + "";
                        break;
                    case "BOOLEAN":
                        strValue = ICUtil.BooleanToString(prop.GetBooleanData());
                        break;
                    case "DATE":
                        // Dates use a two-digit day, a two-digit month and a four-digit year in
                        // the invariant culture, so the separator is always a slash.
                        strValue = prop.GetDateTimeData().ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    // STRING and any unrecognised type send the string value.
                    default:
                        strValue = prop.GetStringData();
                        break;
                }
                HProperty mprop = new HProperty();
                mprop.symName = prop.GetPropertyName();
                mprop.mvalues = new List<string>();
                mprop.mvalues.Add(strValue);
                results.Add(mprop);
            }
            return results;
        }

        /// <summary>
        /// Builds the DMS document name by replacing |token| placeholders in the expression, then
        /// passes the result through ICUtil.ValidateFileName. Built-in tokens are replaced first;
        /// if any pipe character remains, the document type's index properties are loaded and
        /// matched by name.
        /// </summary>
        private string ResolveDocumentName(int nDocId, string strNameExpr, string strDocName,
            string strDocDate, int nDocType, int nBatchId)
        {
            try
            {
                // The whole expression is lower-cased, so tokens match in any case but literal
                // text in the expression also becomes lower case; substituted values keep their
                // own case. Example: |DocName|-|CreatedOn| becomes |docname|-|createdon| before
                // replacement.
                string str = strNameExpr.ToLower();
                string sToken = "|docname|";
                if (str.IndexOf(sToken) >= 0)
                {
                    str = str.Replace(sToken, strDocName);
                }
                sToken = "|docid|";
                if (str.IndexOf(sToken) >= 0)
                {
                    str = str.Replace(sToken, nDocId.ToString());
                }
                sToken = "|createdon|";
                if (str.IndexOf(sToken) >= 0)
                {
                    str = str.Replace(sToken, strDocDate);
                }
                sToken = "|doctype|";
                if (str.IndexOf(sToken) >= 0)
                {
                    // The database is queried for a token's value only when that token appears in
                    // the name.
                    String strDocTypeName = dbManager.GetObjectTypeNameFromID(nDocType);
                    str = str.Replace(sToken, strDocTypeName);
                }
                sToken = "|batchname|";
                if (str.IndexOf(sToken) >= 0)
                {
                    string strBatchName = dbManager.GetBatchNameFromID(nBatchId);
                    str = str.Replace(sToken, strBatchName);
                }
                sToken = "|batchid|";
                if (str.IndexOf(sToken) >= 0)
                {
                    str = str.Replace(sToken, nBatchId.ToString());
                }
                sToken = "|locname|";
                if (str.IndexOf(sToken) >= 0)
                {
                    string strLocName = dbManager.GetConfiguration("Location Name").Trim();
                    // A blank or <EMPTY> location name is replaced by PRIMARY.
                    if (strLocName.Trim() == "<EMPTY>" || strLocName.Length <= 0) strLocName = "PRIMARY";
                    str = str.Replace(sToken, strLocName);
                }
                sToken = "|relbatchno|";
                if (str.IndexOf(sToken) >= 0)
                {
                    string strBatchNumber = dbManager.GetConfiguration("FileSystem Batch Number").Trim();
                    int nBatchNumber = ICUtil.StringToInteger(strBatchNumber);
                    // A missing or non-positive configured number falls back to 1, which gives
                    // Batch_1.
                    if (nBatchNumber <= 0) nBatchNumber = 1;
                    String strName = "Batch_" + nBatchNumber;
                    str = str.Replace(sToken, strName);
                }
                // Leftover tokens are compared with index property names, lower-cased and trimmed,
                // so a property named Account No fills |account no|; tokens that match no property
                // stay in the name.
                if (str.IndexOf('|') >= 0)
                {
                    // Get index properties
                    DocIndexer di = new DocIndexer(nDocId, nDocType, strDocName, false, null);
                    ArrayList indexProperties = di.GetDocTypePropertyList();
                    foreach (IndexProperty ip in indexProperties)
                    {
                        sToken = "|" + ip.GetPropertyName().ToLower().Trim() + "|";
                        if (str.IndexOf(sToken) >= 0)
                        {
                            string strVal = ip.GetIndexValue();
                            str = str.Replace(sToken, strVal);
                        }
                    }
                }
                return ICUtil.ValidateFileName(str);
            }
            catch (Exception e)
            {
                LogMessage("Error resolving document name from expression. Error: " + e.Message, true);
                logManager.Error("Exception in BatchRelease.ResolveDocumentName(). Message: " + e.Message + e.StackTrace);
                // On any error the original document name is returned as given, without token
                // substitution or ValidateFileName.
                return strDocName;
            }
        }

        /// <summary>
        /// Serialises the batch's action history, oldest first, as an Actions element holding one
        /// Action element per row with Name, User and TimeStamp attributes. Returns the element's
        /// OuterXml, without an XML declaration, or an empty string on error.
        /// </summary>
        private string GetAuditXML(int inBatchID)
        {
            try
            {
                XmlDocument docBatchActions = new XmlDocument();
                XmlElement elemBAs = docBatchActions.CreateElement("Actions");
                docBatchActions.AppendChild(elemBAs);
                DataRowCollection drcl = dbManager.FillList("BatchActions",
                                                            "SELECT ActionName, ActionStamp, UserName FROM BatchActions "
                                                            + "WHERE BatchID = " + inBatchID + " ORDER BY ActionStamp ASC");
                foreach (DataRow dr in drcl)
                {
                    XmlElement elemBA = docBatchActions.CreateElement("Action");
                    string strActionName = dr["ActionName"].ToString().Trim();
                    elemBA.SetAttribute("Name", strActionName);
                    string strActionUser = dr["UserName"].ToString().Trim();
                    elemBA.SetAttribute("User", strActionUser);
                    string strTimeStamp = dr["ActionStamp"].ToString().Trim();
                    elemBA.SetAttribute("TimeStamp", strTimeStamp);
                    elemBAs.AppendChild(elemBA);
                }

                return elemBAs.OuterXml;
            }
            catch (Exception e)
            {
                logManager.Error("Exception in BatchRelease.GetAuditXML(). Message: " + e.Message + e.StackTrace);
                return "";
            }
        }
        #endregion
    }
}

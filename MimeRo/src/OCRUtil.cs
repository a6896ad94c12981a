using System;
using System.Data;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

using GdPicture;
using log4net;

namespace MimeRo
{
    /// <summary>
    /// Auto-indexing: reads the text in each property's zone on the document's page images and
    /// stores it as the property's OCR result, which BatchIndexer and DocIndexer take as the
    /// value of a field that has none saved.
    /// </summary>
    public class OCRUtil
    {
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private DataAccess dbManager = null;
        private GdPictureImaging _gdImaging = new GdPictureImaging();

        public OCRUtil()
        {
            try
            {
                dbManager = ControlManager.Instance.GetDBManager();
                _gdImaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());
            }
            catch (Exception e)
            {
                logManager.Error("Exception in OCRUtil.OCRUtil(). Message: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// For each document of the batch, OCRs the zone of each of its type's properties that
        /// has one, and of each batch property whose zone lies on a document of this type (the
        /// first such document of the batch), and stores the text for the document. Zones are
        /// in pixels at 300 dpi on the page PageNo (0 = first) of the document: a page file of
        /// the batch folder, or the page of the multi-page document file in the document folder
        /// when the batch uses those. The progress bar runs over its range, one step a document.
        /// </summary>
        public void AutoIndexBatch(int nBatchID, string strDocFolder, string strBatchFolder, ProgressBar progressBar)
        {
            try
            {
                logManager.Info("Auto Index Batch");
                logManager.Debug("Batch - " + nBatchID);

                icZoneList zones = new icZoneList();
                zones.Load();
                DataTable batchProps = dbManager.SelectBatchProperties(dbManager.GetBatchType(nBatchID));
                ArrayList doneDocTypes = new ArrayList();

                DataTable docs = dbManager.GetDocumentsForBatch(nBatchID);
                int nDoc = 0;
                foreach (DataRow doc in docs.Rows)
                {
                    int nDocID = ICUtil.StringToInteger(doc["Id"].ToString());
                    int nDocType = ICUtil.StringToInteger(doc["DocTypeId"].ToString());
                    string strDocFile = doc["FileName"].ToString();

                    foreach (DataRow prop in dbManager.SelectDocProperties(nDocType).Rows)
                        IndexZone(nBatchID, nDocID, prop, zones.GetZone(ICUtil.StringToInteger(prop["ZoneId"].ToString())), strDocFile, strDocFolder, strBatchFolder);

                    // a batch property is read on the first document of its zone's type
                    if (doneDocTypes.IndexOf(nDocType) < 0)
                    {
                        doneDocTypes.Add(nDocType);
                        foreach (DataRow prop in batchProps.Rows)
                        {
                            icZone zone = zones.GetZone(ICUtil.StringToInteger(prop["ZoneId"].ToString()));
                            if (zone != null && zone._DocType == nDocType)
                                IndexZone(nBatchID, nDocID, prop, zone, strDocFile, strDocFolder, strBatchFolder);
                        }
                    }

                    nDoc++;
                    if (progressBar != null)
                        progressBar.Value = progressBar.Minimum + (progressBar.Maximum - progressBar.Minimum) * nDoc / docs.Rows.Count;
                    Application.DoEvents();
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in OCRUtil.AutoIndexBatch(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        private void IndexZone(int nBatchID, int nDocID, DataRow prop, icZone zone, string strDocFile, string strDocFolder, string strBatchFolder)
        {
            if (zone == null)
                return;

            int nPage = 1;
            string strImageFile;
            if (BatchIndexer.IsMultiPageDocumentsUsed())
            {
                strImageFile = strDocFolder + (nDocID / 100) + "\\" + strDocFile;
                nPage = zone._PageNo + 1;
            }
            else
            {
                DataTable pages = dbManager.SelectBatchDetailsByDocumentBatchAndStatus(nDocID, nBatchID, "A");
                if (zone._PageNo < 0 || zone._PageNo >= pages.Rows.Count)
                    return;
                strImageFile = strBatchFolder + nBatchID + "\\" + pages.Rows[zone._PageNo]["FileName"].ToString();
            }

            int nPropertyID = ICUtil.StringToInteger(prop["PropertyId"].ToString());
            string strText = ReadZone(strImageFile, nPage, zone);
            logManager.Debug("OCR Doc " + nDocID + ", Property " + nPropertyID + " - " + strText);
            dbManager.InsertOCRResult(nBatchID, nDocID, nPropertyID, strText);
        }

        /// <summary>
        /// The text in the zone, on one line; with a zone length, only that many characters from
        /// its start position.
        /// </summary>
        private string ReadZone(string strImageFile, int nPage, icZone zone)
        {
            int nImageID = _gdImaging.CreateGdPictureImageFromFile(strImageFile);
            if (nImageID == 0)
            {
                logManager.Error("OCRUtil: cannot read the image " + strImageFile);
                return "";
            }
            try
            {
                if (_gdImaging.TiffGetPageCount(nImageID) > 1)
                    _gdImaging.TiffSelectPage(nImageID, nPage);
                float fX = _gdImaging.GetHorizontalResolution(nImageID) / 300f;
                float fY = _gdImaging.GetVerticalResolution(nImageID) / 300f;
                _gdImaging.SetROI((int)(zone._Left * fX), (int)(zone._Top * fY), (int)(zone.GetWidth() * fX), (int)(zone.GetHeight() * fY));
                string strText = _gdImaging.OCRTesseractDoOCR(nImageID, GDUtil.GetConfiguredDictionary(), GDUtil.GetDictionaryPath(), "");
                strText = string.Join(" ", strText.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)).Trim();

                if (zone._length > 0)
                {
                    int nStart = Math.Min(Math.Max(zone._start, 0), strText.Length);
                    strText = strText.Substring(nStart, Math.Min(zone._length, strText.Length - nStart));
                }
                return strText;
            }
            finally
            {
                _gdImaging.ResetROI();
                _gdImaging.ReleaseGdPictureImage(nImageID);
            }
        }
    }
}

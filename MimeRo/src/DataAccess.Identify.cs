using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;

using GdPicture;

namespace MimeRo
{
    /// <summary>
    /// Identification of batches and documents from the Identification rows. A page is
    /// identified by its text (OCR): it carries an identification when its text contains the
    /// identification's value (case and spacing ignored), whatever the method names. A page that
    /// carries a discarding identification is marked discarded (Status 'D', in no document), as
    /// the document tree shows discarded pages.
    /// </summary>
    public partial class DataAccess
    {
        /// <summary>
        /// Finds the type of the batch: the first page (in page order) that carries the
        /// identification of a batch type gives the batch that type, stored on the batch row.
        /// Returns the type, 0 when no page carries one.
        /// </summary>
        public int IdentifyBatch(int iBatchID, ObjectTypeList objTypeList, IDDefinitionList idDefList, string strBatchRootFolder, string strTempFolder)
        {
            logManager.Info("Identify Batch");
            logManager.Debug("Batch - " + iBatchID);
            ArrayList rules = GetBatchRules(objTypeList, idDefList);
            if (rules.Count == 0)
                return 0;

            foreach (DataRow page in SelectBatchDetailWithDocTypeForBatch(iBatchID).Rows)
            {
                if (page["Status"].ToString() == "D")
                    continue;
                string strText = ReadPageText(strBatchRootFolder + iBatchID + "\\" + page["FileName"].ToString());
                IDDefinition def = null;
                int nBatchType = MatchRule(strText, rules, ref def);
                if (nBatchType > 0)
                {
                    Execute("UPDATE Batch SET BatchTypeId = {1}, UpdatedOn = now() WHERE ID = {0}", iBatchID, nBatchType);
                    if (def.GetDiscardPage())
                        DiscardPage(ICUtil.StringToInteger(page["Id"].ToString()));
                    logManager.Debug("Batch type - " + nBatchType);
                    return nBatchType;
                }
            }
            return 0;
        }

        /// <summary>
        /// Separates the batch's pages that are in no document into documents of the batch
        /// type's document types: in page order, a page that carries a document type's
        /// identification starts a new document of that type (named like a new document of the
        /// tree: type name and next document number) and the pages after it join it until the
        /// next such page. Pages before the first one stay in no document (Uncategorized). The
        /// progress bar runs over its range, one step a page.
        /// </summary>
        public void IdentifyDocumentsInBatch(int iBatchID, int iBatchType, IDDefinitionList idDefList, string strBatchRootFolder, string strTempFolder, string strTemplatesFolder, ProgressBar progressBar)
        {
            logManager.Info("Identify Documents In Batch");
            logManager.Debug("Batch - " + iBatchID + ", Type - " + iBatchType);
            ArrayList rules = new ArrayList();
            Hashtable typeNames = new Hashtable();
            foreach (DataRow docType in SelectDocumentObjectsByBatchType(iBatchType).Rows)
            {
                int nDocType = ICUtil.StringToInteger(docType["Id"].ToString());
                typeNames[nDocType] = docType["Name"].ToString();
                AddRules(rules, nDocType, idDefList.GetIdentificationsForDocType(nDocType));
            }
            if (rules.Count == 0)
                return;

            DataRow[] pages = SelectBatchDetailWithDocTypeForBatch(iBatchID).Select("DocumentId = 0 AND Status <> 'D'", "PageNo, Id");
            int nDocID = 0;
            int nDocPage = 0;
            for (int i = 0; i < pages.Length; i++)
            {
                int nDetailID = ICUtil.StringToInteger(pages[i]["Id"].ToString());
                string strText = ReadPageText(strBatchRootFolder + iBatchID + "\\" + pages[i]["FileName"].ToString());
                IDDefinition def = null;
                int nDocType = MatchRule(strText, rules, ref def);
                if (nDocType > 0)
                {
                    string strDocName = typeNames[nDocType] + (GetMaxDocumentNumber() + 1).ToString();
                    nDocID = CreateNewDocument(iBatchID, nDocType, strDocName);
                    nDocPage = 0;
                    logManager.Debug("Document " + strDocName + " starts at page " + pages[i]["PageNo"]);
                }
                if (nDocType > 0 && def.GetDiscardPage())
                    DiscardPage(nDetailID);
                else if (nDocID > 0)
                    UpdateDocumentDetail(nDetailID, nDocID, ++nDocPage);

                if (progressBar != null)
                    progressBar.Value = progressBar.Minimum + (progressBar.Maximum - progressBar.Minimum) * (i + 1) / pages.Length;
            }
        }

        /// <summary>
        /// Makes batches of the scanned or imported page files (ScannedFile): in order, a page
        /// that carries a batch type's identification starts a new batch of that type, and the
        /// pages before the first such page go into a batch of the default type. Each batch is
        /// named automatically (prefix and station, "." and the next batch number), its pages are
        /// moved into its folder with their BatchDetail rows, and a batch with a type is then
        /// separated into documents. The new batch IDs are added to newBatchIDs. The progress
        /// bar runs over its range, one step a page.
        /// </summary>
        public void IdentifyBatches(ArrayList files, ObjectTypeList objTypeList, IDDefinitionList idDefList, string strBatchRootFolder, string strTempFolder, string strTemplatesFolder, ProgressBar progressBar, int iStationID, string strBatchPrefix, int iDefaultBatchType, ref ArrayList newBatchIDs)
        {
            logManager.Info("Identify Batches");
            ArrayList rules = GetBatchRules(objTypeList, idDefList);
            ArrayList batches = new ArrayList();
            ArrayList batchTypes = new ArrayList();
            int nBatchID = 0;
            for (int i = 0; i < files.Count; i++)
            {
                ScannedFile file = (ScannedFile)files[i];
                IDDefinition def = null;
                int nBatchType = rules.Count == 0 ? 0 : MatchRule(ReadPageText(file.FullPath), rules, ref def);
                if (nBatchType > 0 || nBatchID == 0)
                {
                    if (nBatchType <= 0)
                        nBatchType = iDefaultBatchType;
                    string strName = ResolveBatchName(strBatchPrefix, iStationID) + "." + (GetMaxBatchNumber() + 1);
                    nBatchID = AddBatch(strName, nBatchType);
                    batches.Add(nBatchID);
                    batchTypes.Add(nBatchType);
                    logManager.Debug("New batch " + strName + ", Type - " + nBatchType);
                }

                string strBatchFolder = strBatchRootFolder + nBatchID + "\\";
                Directory.CreateDirectory(strBatchFolder);
                File.Move(file.FullPath, strBatchFolder + file.FileName);
                AddNewBatchDetail(nBatchID, file.Format, file.FileName);
                if (def != null && def.GetDiscardPage())
                    DiscardPage(ScalarInt("SELECT MAX(ID) FROM BatchDetail WHERE BatchID = {0}", nBatchID));

                if (progressBar != null)
                    progressBar.Value = progressBar.Minimum + (progressBar.Maximum - progressBar.Minimum) * (i + 1) / files.Count;
            }

            for (int i = 0; i < batches.Count; i++)
            {
                if ((int)batchTypes[i] > 0)
                    IdentifyDocumentsInBatch((int)batches[i], (int)batchTypes[i], idDefList, strBatchRootFolder, strTempFolder, strTemplatesFolder, null);
            }
            newBatchIDs.AddRange(batches);
        }

        /// <summary>The identifications of every batch type: { batch type, IDDefinition } pairs.</summary>
        private static ArrayList GetBatchRules(ObjectTypeList objTypeList, IDDefinitionList idDefList)
        {
            ArrayList rules = new ArrayList();
            foreach (ObjectType batchType in objTypeList.GetBatchTypeList())
                AddRules(rules, batchType.GetID(), idDefList.GetIdentificationsForBatchType(batchType.GetID()));
            return rules;
        }

        private static void AddRules(ArrayList rules, int nObjectType, ArrayList defs)
        {
            if (defs == null)
                return;
            foreach (IDDefinition def in defs)
            {
                if (Compact(def.GetValue()).Length > 0)
                    rules.Add(new object[] { nObjectType, def });
            }
        }

        /// <summary>The type of the first rule whose value the text contains (def receives the rule), 0 when none.</summary>
        private static int MatchRule(string strText, ArrayList rules, ref IDDefinition def)
        {
            string strPage = Compact(strText);
            foreach (object[] rule in rules)
            {
                IDDefinition ruleDef = (IDDefinition)rule[1];
                if (strPage.IndexOf(Compact(ruleDef.GetValue()), StringComparison.Ordinal) >= 0)
                {
                    def = ruleDef;
                    return (int)rule[0];
                }
            }
            return 0;
        }

        /// <summary>Upper case without white space, so line breaks and spacing of the OCR do not matter.</summary>
        private static string Compact(string strText)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in (strText ?? ""))
            {
                if (!char.IsWhiteSpace(c))
                    sb.Append(char.ToUpperInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>The text of the page image (OCR), "" when it cannot be read.</summary>
        private static string ReadPageText(string strImageFile)
        {
            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());
            int nImageID = imaging.CreateGdPictureImageFromFile(strImageFile);
            if (nImageID == 0)
            {
                logManager.Error("Identification: cannot read the image " + strImageFile);
                return "";
            }
            try
            {
                string strText = imaging.OCRTesseractDoOCR(nImageID, GDUtil.GetConfiguredDictionary(), GDUtil.GetDictionaryPath(), "");
                logManager.Debug("OCR " + strImageFile + " - " + strText);
                return strText;
            }
            finally
            {
                imaging.ReleaseGdPictureImage(nImageID);
            }
        }

        /// <summary>The page stays in the batch, discarded and in no document.</summary>
        private void DiscardPage(int iDetailID)
        {
            Execute("UPDATE BatchDetail SET Status = 'D', DocumentId = 0, DocPage = 0 WHERE ID = {0}", iDetailID);
        }
    }
}

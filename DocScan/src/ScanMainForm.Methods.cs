/*
 * Drives the batch side of the scanning form: it loads the batch list from the database, builds
 * the document tree for a batch, and runs the create, edit, delete, scan, re-scan and import
 * actions on the selected batch. Each list row's Tag holds an icBatch and each tree node's Tag
 * holds an icBatch, icDocument or icPage, and the other methods read those Tags back. Before
 * changing a batch, the actions check its lock through the batch object, then mark it dirty and
 * enable SaveBatch when images were added. FillBatchList clears the document tree and viewer, so
 * any refresh of the list drops the current tree. The form fields _currentBatch, _curScanProfile
 * and the folder and default settings are shared by all of these methods.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using MimeRo;
using ZalveTor;
using System.Data;
using System.Collections.Generic;

namespace DocScan
{
    public partial class ScanMainForm : System.Windows.Forms.Form
    {
        //Form Methods
        private void FillBatchList(int selRow)
        {
            try
            {
                // Rebuilds the batch list for _iCurrentStep, sets the toolbar and menu state from
                // whether any rows came back, and selects a row. Any exception is logged and shown
                // in a message box instead of being passed to the caller.
                logManager.Info("FillBatchList");
                logManager.Debug("Selected Row - " + selRow);
                BatchListView.Items.Clear();
                ShowStatusText("");
                // Passing null leaves the document tree empty and resets the viewer, so no tree is
                // left from the batch that was shown before.
                FillDocumentTree(null);

                logManager.Debug("User Type - " + _userType);
              
                // Gets the session ID before the batch query runs, so the query sees the locks as
                // they stand after that call.
                BatchLock.UnLockAllBatches(_strSessionID);
                System.Data.DataTable ibList = dbManager.SelectBatchesAtStep(_iCurrentStep, _iBatchesToDisplay, _nSortOrder, _bAscending, _strSessionID);

                // Splits the usable width 40/30/30 across the three columns. For a width of 500
                // and a scrollbar width of 17, wd is 481, giving 192, 144 and 144.
                int wd = (BatchListView.Width - SystemInformation.VerticalScrollBarWidth - 2);
                BatchListView.Columns[0].Width = (int)(wd * 0.4);
                BatchListView.Columns[1].Width = (int)(wd * 0.3);
                BatchListView.Columns[2].Width = (int)(wd * 0.3);

                int rNo = 1;
                foreach (System.Data.DataRow r in ibList.Rows)
                {
                    ListViewItem lv = new ListViewItem();

                    // The code relies on the column order of the result: 0 is the batch ID, 1 and
                    // 2 are passed into icBatch, 3 is shown as the third column, and 4 is the
                    // batch type.
                    string s = r[0].ToString();
                    int iBatchID = ICUtil.StringToInteger(s);
                    s = r[4].ToString();
                    int iBatchType = ICUtil.StringToInteger(s);
                    MimeRo.icBatch b = new MimeRo.icBatch(iBatchID, r[1].ToString(), iBatchType, r[2].ToString(), _strSessionID, _iCurrentStep);

                    lv.Text = b.GetBatchName();
                    lv.SubItems.Add(b.GetBatchTypeName());
                    lv.SubItems.Add(r[3].ToString());
                    // rNo starts at 1, so the 2nd, 4th and later even rows get the pale yellow
                    // background.
                    if (rNo % 2 == 0) lv.BackColor = System.Drawing.Color.FromArgb(252, 252, 192);
                    // The icBatch kept in Tag is what EditSelectedBatch and DeleteBatch read back
                    // from the list item.
                    lv.Tag = b;

                    BatchListView.Items.Add(lv);
                    rNo++;
                }

                // At step 5, the second tab opens, but only when there are batches and that tab
                // exists. In every other case the first tab opens.
                if ((_iCurrentStep == 5) && (BatchListView.Items.Count > 0) && (iCaptureTabs.TabPages.Count > 1))
                    iCaptureTabs.SelectedIndex = 1;
                else
                    iCaptureTabs.SelectedIndex = 0;

                if (BatchListView.Items.Count > 0)
                {
                    BatchListView.Focus();

                    // List has atleast 1 item
                    // Enable all those buttons that will be enabled if a batch is selected 
                    ScanTB.Enabled = true;
                    ImportTB.Enabled = true;
                    EditBatchTB.Enabled = true;
                    DeleteBatchTB.Enabled = true;
                    DocSepTB.Enabled = true;
                    IndexTB.Enabled = true;
                    CompleteTB.Enabled = true;
                    DocToolStripMenuItem.Enabled = true;
                    scanDocumentsToolStripMenuItem.Enabled = true;
                    importDocumentsToolStripMenuItem.Enabled = true;
                    deleteBatchToolStripMenuItem.Enabled = true;
                    separateDocumentsToolStripMenuItem.Enabled = true;
                    indexDocumentsToolStripMenuItem.Enabled = true;
                    completeProcessingToolStripMenuItem.Enabled = true;

                    // Select a row by default
                    if (selRow >= 0 && selRow < BatchListView.Items.Count)
                        BatchListView.Items[selRow].Selected = true;
                    else
                        BatchListView.Items[BatchListView.Items.Count - 1].Selected = true;
                }
                else
                {
                    // Disable all those buttons that will be enabled if a batch is selected 
                    ScanTB.Enabled = false;
                    ImportTB.Enabled = false;
                    EditBatchTB.Enabled = false;
                    DeleteBatchTB.Enabled = false;
                    DocSepTB.Enabled = false;
                    IndexTB.Enabled = false;
                    CompleteTB.Enabled = false;
                    DocToolStripMenuItem.Enabled = false;
                    scanDocumentsToolStripMenuItem.Enabled = false;
                    importDocumentsToolStripMenuItem.Enabled = false;
                    deleteBatchToolStripMenuItem.Enabled = false;
                    separateDocumentsToolStripMenuItem.Enabled = false;
                    indexDocumentsToolStripMenuItem.Enabled = false;
                    completeProcessingToolStripMenuItem.Enabled = false;

                    // These page and document buttons are disabled only on this empty path. When
                    // the list has rows, FillDocumentTree sets them later.
                    PageDelete.Enabled = false;
                    MovePage.Enabled = false;
                    AddDoc.Enabled = false;
                    ScanDoc.Enabled = false;

                    EnableImageButtons(false);
                    _currentViewer.Reset();
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.FillBatchList(). Message: " + ex.Message + " Stack: " + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error filling the batch list.");
            }
        }

        /// <summary>
        /// Copies every setting of the profile into the scan settings controls. It is the reverse
        /// of AssignProfile. Exceptions are only logged, so a profile that fails part-way leaves
        /// the controls that were already set unchanged.
        /// </summary>
        private void LoadProfile(MimeRo.ScanProfile sp)
        {
            try
            {
                logManager.Info("Load Profile");
                logManager.Debug("Profile - " + sp.GetProfileName());

                ProfileNameBox.Text = sp.GetProfileName();
                ScannerBox.Text = sp.GetProfileScanner();
                FormatList.Text = sp.GetProfileFormat();
                ColorList.Text = sp.GetProfileColor();
                SizeList.Text = sp.GetProfilePaperSize();
                ResolutionList.Text = sp.GetProfileResolution().ToString();
                BrightnessBox.Text = sp.GetProfileBrightness().ToString();
                ContrastBox.Text = sp.GetProfileContrast().ToString();
                BPRemoveCheck.Checked = sp.GetProfileBPRemove();
                UseADFCheck.Checked = sp.GetProfileUseADF();
                ScannerUICheck.Checked = sp.GetProfileShowUI();
                ThresholdBox.Text = sp.GetProfileThreshold().ToString();
                DuplexScanCheck.Checked = sp.GetProfileDuplexScan();
                DeskewCheck.Checked = sp.GetProfileDeskew();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.LoadProfile(). Message: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the scan settings controls back into the given profile through Construct, together
        /// with the form's station ID. If the input is not numeric, the result depends on what
        /// ICUtil.StringToInteger returns for it. Exceptions are only logged, so callers go on with
        /// whatever the profile held before.
        /// </summary>
        private void AssignProfile(ref MimeRo.ScanProfile sp)
        {
            try
            {
                logManager.Info("Assign Profile");

                string strProfileName = ProfileNameBox.Text;
                string strScannerName = ScannerBox.Text;
                string strFormat = FormatList.Text;
                string strColor = ColorList.Text;
                string strSize = SizeList.Text;
                int nResolution = ICUtil.StringToInteger(ResolutionList.Text);
                int nBrightness = ICUtil.StringToInteger(BrightnessBox.Text);
                int nContrast = ICUtil.StringToInteger(ContrastBox.Text);
                // The quality factor is always stored as 0, whatever the format is.
                int nQFactor = 0;
                bool bBPRemove = BPRemoveCheck.Checked;
                bool bUseADF = UseADFCheck.Checked;
                bool bShowUI = ScannerUICheck.Checked;
                bool bDuplex = DuplexScanCheck.Checked;
                bool bDeskew = DeskewCheck.Checked;
                int nThreshold = ICUtil.StringToInteger(ThresholdBox.Text);

                sp.Construct(strProfileName, _iStationID, strScannerName, strFormat, strColor, strSize, nResolution,
                nBrightness, nContrast, bBPRemove, nQFactor, bUseADF, bShowUI, bDuplex, nThreshold, bDeskew);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.AssignProfile(). Message: " + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Offers to save the current batch if it has unsaved changes. It then adds a new batch,
        /// either named automatically or taken from the dialog, and reloads the list.
        /// </summary>
        private void CreateNewBatch()
        {
            try
            {
                logManager.Info("Create New Batch");
                if (_currentBatch != null)
                {
                    if (_currentBatch.IsDirty())
                    {
                        if (ICUtil.QuestionMessageBox("The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?"))
                        {
                            SaveBatchChanges();
                        }
                        else
                        {
                            // Declining clears the dirty flag, so the unsaved changes are not
                            // offered again.
                            _currentBatch.MarkClean();
                        }
                    }
                }

                string strBatchName = "Batch_0";
                int iBatchType = 0;
                bool bShowWindow = false;

                // The dialog object is created and disposed even on the path that does not show
                // it.
                using (NewBatchWindow nwb = new NewBatchWindow(_iDefaultBatchType, _iStationID))
                {
                    if (_bDoNotShowWindow)
                    {
                        // The number is one past the largest batch number in the database. For
                        // example, a maximum of 41 gives the suffix ".42" on the resolved prefix.
                        int nBat = dbManager.GetMaxBatchNumber();
                        nBat++;
                        strBatchName = dbManager.ResolveBatchName(_strDefaultBatchPrefix, _iStationID) + "." + nBat;
                        iBatchType = _iDefaultBatchType;

                        // If there is only one batch type, then that is selected by default. 
                        System.Data.DataTable materials = dbManager.SelectObjectTypesByType("B");
                        if (materials.Rows.Count == 1)
                        {
                            foreach (DataRow r in materials.Rows)
                            {
                                iBatchType = (int)r["Id"];
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (nwb.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            strBatchName = nwb.strBatchName;
                            iBatchType = nwb.iBatchType;
                            // The dialog's bNotShow choice is kept in _bDoNotShowWindow, so later
                            // calls take the automatic path without showing the dialog.
                            _bDoNotShowWindow = nwb.bNotShow;
                            bShowWindow = true;
                        }
                        else
                            return;
                    }

                    dbManager.AddBatch(strBatchName, iBatchType);
                    FillBatchList(-1);
                    if (bShowWindow)
                    {
                        int iBatchID = _currentBatch.GetBatchID();
                    }
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.CreateNewBatch(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error while creating new batch. Please check the log for details");
            }
        }


        /// <summary>
        /// Adds a batch with an automatic name and the default type without any dialog, then
        /// reloads the list. Unlike CreateNewBatch, it has no try block, so database errors reach
        /// the caller.
        /// </summary>
        public void CreateBatch()
        {
            string strBatchName = "Batch_0";
            int iBatchType = 0;

            // No Window selected so create automatically
            int nBat = dbManager.GetMaxBatchNumber();
            nBat++;
            // The prefix and station ID are joined directly. For example, prefix "SC", station 3
            // and maximum 41 give "SC3.42".
            strBatchName = _strDefaultBatchPrefix + _iStationID + "." + nBat;
            iBatchType = _iDefaultBatchType;

            // If there is only one batch type, then that is selected by default. 
            System.Data.DataTable materials = dbManager.SelectObjectTypesByType("B");
            if (materials.Rows.Count == 1)
            {
                foreach (DataRow r in materials.Rows)
                {
                    iBatchType = (int)r["Id"];
                    break;
                }
            }

            dbManager.AddBatch(strBatchName, iBatchType);
            System.Data.DataTable bs = dbManager.SelectBatchByName(strBatchName);
            // Reads the new batch back by name. If no row matches, Rows[0] throws.
            int iBatchID = (int)bs.Rows[0]["Id"];
            FillBatchList(-1);
        }

        /// <summary>
        /// Opens the edit dialog for the selected list item. It then applies a name change, a type
        /// change or both to the list item, the icBatch and the database, while holding the batch
        /// lock.
        /// </summary>
        private void EditSelectedBatch()
        {
            try
            {
                logManager.Info("Edit Selected Batch");
                if (_currentBatch != null)
                {
                    // The lock check is made on _currentBatch, not on the item read from the list
                    // below.
                    if (_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked())
                    {
                        // The Batch is locked by another User, display batch locked message and break.
                        DisplayBatchLockedMessage();
                        return;
                    }

                    ListViewItem lvItem = GetSelectedBatchItem();
                    if (lvItem == null) return;
                    MimeRo.icBatch b = (MimeRo.icBatch)lvItem.Tag;
                    logManager.Debug("Batch - " + b);
                    if (b == null) return;
                    int iBatchID = b.GetBatchID();
                    int iBatchType = b.GetBatchType();
                    
                    string strBatchName = b.GetBatchName();

                    using (EditBatch ebw = new EditBatch(iBatchID, iBatchType, strBatchName))
                    {
                        if (ebw.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                        {
                            // User Clicked OK
                            if (!_currentBatch.LockBatch())
                            {
                                ICUtil.WarningMessageBox("This batch cannot be locked for updation. Cannot proceed with this operation. ");
                                return;
                            }

                            if (ebw._iBatchType != iBatchType)
                            {
                                // Only a batch that already had a type (greater than 0) is asked
                                // about and has its documents deleted. Moving from type 0 changes
                                // the type without a prompt.
                                if (iBatchType > 0)
                                {
                                    if (!ICUtil.QuestionMessageBox("Do you want to change the batch type from " + b.GetBatchTypeName() + " to " +
                                    ebw._strBatchType + "?\nThis will change the document structure"))
                                    {
                                        _currentBatch.UnlockBatch();
                                        return;
                                    }

                                    dbManager.DeleteAllBatchDocuments(iBatchID);
                                }

                                lvItem.SubItems[0].Text = ebw._strBatchName;
                                lvItem.SubItems[1].Text = ebw._strBatchType;
                                b.SetBatchType(ebw._iBatchType, ebw._strBatchType);
                                b.SetBatchName(ebw._strBatchName);
                                dbManager.UpdateBatch(iBatchID, ebw._strBatchName, ebw._iBatchType, "");
                                _currentBatch.UnlockBatch();
                                // The document tree is rebuilt because the expected document types
                                // depend on the batch type.
                                FillDocumentTree(b);
                                b.ResetBatchIndexer();
                            }
                            else
                            {
                                if (ebw._strBatchName != strBatchName)
                                {
                                    lvItem.SubItems[0].Text = ebw._strBatchName;
                                    b.SetBatchName(ebw._strBatchName);
                                    // Passing -1 as the type together with the new name is the
                                    // rename-only update. The type branch above passes the new
                                    // type ID instead.
                                    dbManager.UpdateBatch(iBatchID, ebw._strBatchName, -1, "");
                                }
                                _currentBatch.UnlockBatch();
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.EditSelectedBatch(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error editing the selected batch.");
            }
        }

        /// <summary>
        /// Function to return the DocumentID of the Current node in the DocTree.
        /// If the current nodes is a document node, or if it is a page in a document node,
        /// then the DocumentID is returned. else, 0 is returned.
        /// </summary>
        /// <returns></returns>
        private int GetCurrentDocumentId()
        {
            // With no selection, or with the batch node selected, the result stays 0. The tree's
            // placeholder documents carry negative IDs, so a negative value can also be returned.
            System.Windows.Forms.TreeNode cNode = DocTreeView.SelectedNode;
            System.Windows.Forms.TreeNode dNode = null;
            int id = 0;
            if (cNode == null) return id;
            logManager.Debug("Selected Node - " + cNode.Text);
            // The cast assumes every node's Tag is an icObject, which holds for the nodes built by
            // FillDocumentTree.
            MimeRo.icObject tlTag = (MimeRo.icObject)cNode.Tag;
            if (tlTag.GetObjType() == "P")    // its a page
            {
                dNode = cNode.Parent;
            }
            else if (tlTag.GetObjType() == "D")   // its a document
            {
                dNode = cNode;
            }

            if (dNode != null)
            {
                MimeRo.icDocument d = (MimeRo.icDocument)dNode.Tag;
                id = d.GetDocID();
            }
            return id;
        }

        /// <summary>
        /// Function to Lock the batch for updation by this user.
        /// </summary>
        /// <param name="tlBatch"></param>
        /// <returns></returns>
        private bool LockBatch(MimeRo.icBatch tlBatch)
        {
            try
            {
                if (tlBatch.IsBatchLocked())
                {
                    // The Batch is already locked, check if this user locked it.
                    if (tlBatch.IsSelfLocked())
                    {
                        // This user already has the lock on the batch, return success
                        return true;
                    }
                    else
                    {
                        // The Batch is locked by another User, break. Fail
                        return false;
                    }
                }
                else
                    return tlBatch.LockBatch();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.LockBatch(). Message: " + ex.Message + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Locks the current batch, applies the on-screen profile, and scans into the document
        /// selected in the tree. It then marks the batch dirty and rebuilds the tree. The lock is
        /// not released here.
        /// </summary>
        private void ScanDocumentsToBatch()
        {
            try
            {
                logManager.Info("Starting Scan Documents To Batch");
                if (!LockBatch(_currentBatch))
                {
                    DisplayBatchLockedMessage();
                    return;
                }

                AssignProfile(ref _curScanProfile);
                int iBatchID = _currentBatch.GetBatchID();
                // With no document selected, 0 is passed as the document ID.
                int iDocID = GetCurrentDocumentId();
                // Lets pending UI messages run before the scan call blocks the UI thread.
                System.Windows.Forms.Application.DoEvents();
                ShowStatusText("Image scan in progress.");
                MimeRo.GDUtil.ScanImagesWithPopup(iBatchID, iDocID, _curScanProfile, _strBatchRootFolder, _strTempFolder);
                ShowStatusText("Images scanned.");
                logManager.Debug("Selected Batch - " + iBatchID);
                _currentBatch.MarkDirty();
                SaveBatch.Enabled = true;
                UpdateDocumentTree(_currentBatch);
                logManager.Info("Completed Scan Documents To Batch");
            }
            catch (Exception ex)
            {
                ShowStatusText("Image scan failed.");
                logManager.Error("Exception in ScanMainForm.ScanDocumentsToBatch(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error scanning documents to batch.");
            }
        }

        /// <summary>
        /// Works like ScanDocumentsToBatch, but also passes the file of the image shown in the
        /// viewer to ReScanImagesWithPopup. Afterwards it marks the batch dirty without rebuilding
        /// the document tree.
        /// </summary>
        private void ReScanDocumentsToBatch()
        {
            try
            {
                logManager.Info("Starting Re Scan Documents To Batch");
                if (!LockBatch(_currentBatch))
                {
                    DisplayBatchLockedMessage();
                    return;
                }

                AssignProfile(ref _curScanProfile);
                int iBatchID = _currentBatch.GetBatchID();
                int iDocID = GetCurrentDocumentId();
                System.Windows.Forms.Application.DoEvents();
                ShowStatusText("Image Re scan in progress.");
                // If the viewer has no current image, the call on curImage throws, and the catch
                // block below reports a failed scan.
                MimeRo.icImageInfo curImage = _currentViewer.GetCurrentImage();
                string odf = curImage.GetImageFile();

                MimeRo.GDUtil.ReScanImagesWithPopup(iBatchID, iDocID, _curScanProfile, _strBatchRootFolder, _strTempFolder, odf);
                ShowStatusText("Images Re scanned.");
                logManager.Debug("Selected Batch - " + iBatchID);
                _currentBatch.MarkDirty();
                SaveBatch.Enabled = true;
                logManager.Info("Completed Re Scan Documents To Batch");
            }
            catch (Exception ex)
            {
                ShowStatusText("Image scan failed.");
                logManager.Error("Exception in ScanMainForm.ScanDocumentsToBatch(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error scanning documents to batch.");
            }
        }

        /// <summary>
        /// Scans with the on-screen profile into _strTempFolder and returns what BatchScanImages
        /// produced. It takes no batch lock and has no try block, so failures reach the caller.
        /// </summary>
        private ArrayList BatchScanDocuments()
        {
            logManager.Info("Scan Documents");
            System.Collections.ArrayList inList = new System.Collections.ArrayList();
            AssignProfile(ref _curScanProfile);

            string batchFolder = _strTempFolder;

            inList.AddRange(MimeRo.GDUtil.BatchScanImages(_curScanProfile, batchFolder));

            return inList;
        }

        /// <summary>
        /// Imports image files chosen by the user into the current batch, under the selected
        /// document or document ID 0. It then rebuilds the tree and marks the batch dirty.
        /// </summary>
        private void ImportDocumentsToBatch()
        {
            try
            {
                logManager.Info("Import Documents To Batch");
                // This check comes before the file dialog, so a batch locked by another session
                // never shows the dialog. LockBatch is called only after a file has been chosen.
                if (_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked())
                {
                    DisplayBatchLockedMessage();
                    return;
                }
                
                System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
                ofd.Title = "Please select the image file to import";
                ofd.Filter = "Image files|*.tif;*.tiff;*.bmp;*.jpg;*.jpeg;*.png";
                ofd.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                ofd.Multiselect = true;
                if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                
                int iBatchID = _currentBatch.GetBatchID();
                int iDocID = GetCurrentDocumentId();
                if (!_currentBatch.LockBatch())
                {
                    ICUtil.WarningMessageBox("This batch cannot be locked for updation. Cannot proceed with this operation. ");
                    return;
                }
                System.Windows.Forms.Application.DoEvents();
                ShowStatusText("Image import in progress.");

                foreach (string strFile in ofd.FileNames)
                {
                    // The progress bar is reset to 100 steps for each file and passed to
                    // ImportImage, so it shows the progress of one file at a time.
                    InitializeProgressBar(100);
                    MimeRo.GDUtil.ImportImage(strFile, _strBatchRootFolder, iBatchID, iDocID, TBProgressBar.ProgressBar);
                    CloseProgressBar();
                }

                ShowStatusText("Images imported.");
                logManager.Debug("Selected Batch - " + iBatchID);
                UpdateDocumentTree(_currentBatch);
                _currentBatch.MarkDirty();
                SaveBatch.Enabled = true;
            }
            catch (Exception ex)
            {
                ShowStatusText("Image import failed.");
                // The progress bar is closed here too, so a failure part-way through does not
                // leave it open.
                CloseProgressBar();
                logManager.Error("Exception in ScanMainForm.ImportDocumentsToBatch(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error importing documents to batch.");
            }
        }

        /// <summary>
        /// Copies the chosen files into a new folder under the temp folder and returns the combined
        /// results. It returns null when the dialog is cancelled, so callers must test for null.
        /// </summary>
        private ArrayList BatchImportDocuments()
        {
            logManager.Info("Batch Import Documents");
            System.Collections.ArrayList inList = new System.Collections.ArrayList();

            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Title = "Please select the image file to import";
            ofd.Filter = "Image files|*.tif;*.tiff;*.bmp;*.jpg;*.jpeg;*.png";
            ofd.Multiselect = true;

            // The temp fodler is the same for Batch import and Batch scan operations becasue in Batch Scan, 
            // the _curScanProfile cannot be filled in here. Even if it were to be filled, only 1 DocID can 
            // be passed in UpdateScanBatch() as the DocID is variable, whereas in case of BatchImport, there 
            // can be multiple selections and hence DocID may have to be different for each import.
            string batchFolder = _strTempFolder + System.Guid.NewGuid().ToString();
            if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK) return null;

            int nCount = 0;
            // The bar has one step per file and moves one step after each import.
            InitializeProgressBar(ofd.FileNames.Length);

            foreach (string strFile in ofd.FileNames)
            {
                inList.AddRange(MimeRo.GDUtil.BatchImportImage(strFile, batchFolder));

                nCount++;
                IncrementProgressBar();
            }
            CloseProgressBar();
            return inList;
        }

        //Drop Menu Functions
        private void DeleteBatch()
        {
            try
            {
                logManager.Info("Delete Batch");
                int iBatchID = 0;
                if (ICUtil.QuestionMessageBox("Do you want to delete the selected batches?"))
                {
                    System.Windows.Forms.Application.DoEvents();
                    if (BatchListView.SelectedItems.Count > 0)
                    {
                        ShowStatusText("Batch deletion in progress.");
                        InitializeProgressBar(BatchListView.SelectedItems.Count);
                        foreach (ListViewItem lvItem in BatchListView.SelectedItems)
                        {
                            // _currentBatch is reassigned for each item, so afterwards it refers
                            // to the last selected batch, whether that batch was deleted or
                            // skipped.
                            _currentBatch = (MimeRo.icBatch)lvItem.Tag;
                            if (_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked())
                            {
                                // The Batch is locked by another User, log it and skip it.
                                logManager.Info("The batch " + _currentBatch.GetBatchID() + " is locked by another user session. Cannot proceed with this operation. ");
                            }
                            else
                            {
                                iBatchID = _currentBatch.GetBatchID();
                                logManager.Debug("Selected Batch - " + iBatchID);
                                // The dirty flag is cleared before deletion, so a later dirty
                                // check on this object does not offer to save a deleted batch.
                                _currentBatch.MarkClean();
                                MimeRo.BatchUtil.DeleteBatch(iBatchID, _strBatchRootFolder, _strDocumentFolder);
                                _currentBatch.UnlockBatch();
                                // The bar moves only for deleted batches. When some are skipped,
                                // it closes before it is full.
                                IncrementProgressBar();
                            }
                        }

                        FillBatchList(0);
						CloseProgressBar();					
						ShowStatusText("Batches deleted.");
                    }
                    else
                    {
                        ICUtil.WarningMessageBox("Please select atleast 1 batch to delete. Cannot proceed with this operation. ");
                    }
                    
                }
            }
            catch (Exception ex)
            {
				CloseProgressBar();
                ShowStatusText("Batch deletion failed.");
                logManager.Error("Exception in ScanMainForm.DeleteBatch(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error deleting the selected batch.");
            }
        }

        /// <summary>
        /// Shows the configuration dialog with the application path. Changes made there take effect
        /// only after a restart, as the message says.
        /// </summary>
        private void ApplicationConfiguration()
        {
            try
            {
                using (MimeRo.frmConfiguration c = new MimeRo.frmConfiguration())
                {
                    c.appPath = MimeRo.ICUtil.GetApplicationPath();
                    if (c.ShowDialog(this) == DialogResult.OK)
                    {
                        ICUtil.InformationMessageBox("Configuration is sucessfully updated. Please restart the application for the changes to be effective.");
                    }
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.ApplicationConfiguration(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error while configuring Evrinia.Lite.");
            }

        }

        private void ApplicationHelp()
        {
            MimeRo.ICUtil.ApplicationHelp(_strAppFolder);
        }

        private void AboutInstaCapture()
        {
            using (About AboutForm = new About())
            {
                AboutForm.ShowDialog(this);
            }
        }

        //Supporting Form Methods
        private void EnableImageButtons(bool bEnable)
        {
            //Function to enable or disable the buttons except the Image Scale
            bool bOCRTab = (iCaptureTabs.SelectedIndex == 1);
            RotateRight.Enabled = bEnable && !bOCRTab;
            RotateLeft.Enabled = bEnable && !bOCRTab;
            ICTooltip.SetToolTip(this.CutImage, "Crop Image");
            // The Advantage rule applies to index users, and to Desktop users whose clientAction
            // selection is the index type. For them, on the OCR tab, CutImage is enabled even when
            // bEnable is false and becomes "Extract Text". For example, OCR tab with bEnable false
            // gives CutImage enabled, and first tab with bEnable true also gives it enabled.
            if (_userType.Equals(UserType_Index) || (_userType.Equals("Desktop") && (((string)clientAction.SelectedItem).Equals(UserType_Index))))
            {
                if (baseObjConfiguration.Edition.Equals(Edition_Advantage))
                {
                    CutImage.Enabled = bEnable || bOCRTab; if (bOCRTab) ICTooltip.SetToolTip(this.CutImage, "Extract Text");
                }
                else
                    CutImage.Enabled = bEnable && !bOCRTab;
            }
            else
                CutImage.Enabled = bEnable && !bOCRTab;
            if (!bEnable) SliderValue.Text = "";

            RotateRight.Tag = bEnable;
            RotateLeft.Tag = bEnable;
            // SaveImage gets only its Tag here, and its Enabled state is not touched.
            SaveImage.Tag = bEnable;
            CutImage.Tag = CutImage.Enabled;
        }

        /// <summary>
        /// Must be called with false before it is called with true. The true call unboxes each Tag
        /// as bool and throws if a Tag was never set. A second call with false overwrites the saved
        /// states with the states from this phase.
        /// </summary>
        private void ReEnableSomeImageButtons(bool bRestore)
        {
            // This function re enables some of the buttons that are disabled while reviewing images.
            // The function acts in 2 phases - Phase 1 (disabling images) and Phase 2 (restoring those buttons to be disabled).
            if (!bRestore)
            {
                // The first time this function gets called to not restore, hence disable some buttons 
                bool bOCRTab = (iCaptureTabs.SelectedIndex == 1);
                // Each button's current Enabled value is stored in its Tag before being
                // overridden, so the restore call can put it back.
                RotateRight.Tag = RotateRight.Enabled;
                RotateRight.Enabled = !bOCRTab;
                RotateLeft.Tag = RotateLeft.Enabled;
                RotateLeft.Enabled = !bOCRTab;
                SaveImage.Tag = SaveImage.Enabled;
                SaveImage.Enabled = !bOCRTab;

                CutImage.Tag = CutImage.Enabled;
                ICTooltip.SetToolTip(this.CutImage, "Crop Image");
                if (_userType.Equals(UserType_Index) || (_userType.Equals("Desktop") && (((string)clientAction.SelectedItem).Equals(UserType_Index))))
                {
                    if (baseObjConfiguration.Edition.Equals(Edition_Advantage))
                    {
                        // For these users on the Advantage edition, CutImage is enabled on every
                        // tab. On the OCR tab its tooltip becomes "Extract Text".
                        CutImage.Enabled = true;
                        if (bOCRTab) ICTooltip.SetToolTip(this.CutImage, "Extract Text");
                    }
                    else
                        CutImage.Enabled = !bOCRTab;
                }
                else
                    CutImage.Enabled = !bOCRTab;
            }
            else
            {
                // The Second time this function is called with bRestore set to true, restore the buttons from Tag property
                RotateRight.Enabled =  (bool)RotateRight.Tag;
                RotateLeft.Enabled = (bool)RotateLeft.Tag;
                SaveImage.Enabled = (bool)SaveImage.Tag;
                CutImage.Enabled = (bool)CutImage.Tag;
            }
        }

        // Event Handlers
        private void BatchListView_DoubleClick(object sender, System.EventArgs e)
        {
            EditSelectedBatch();
        }

        private void NewBatchTB_Click(object sender, System.EventArgs e)
        {
            CreateNewBatch();
        }

        private void EditBatchTB_Click(object sender, System.EventArgs e)
        {
            EditSelectedBatch();
        }

        private void DeleteBatchTB_Click(object sender, System.EventArgs e)
        {
            DeleteBatch();
        }

        /// <summary>
        /// Uses the same save-or-discard prompt as CreateNewBatch, then reloads the list with the
        /// first row selected.
        /// </summary>
        private void RefreshBatchListTB_Click(object sender, System.EventArgs e)
        {
            if (_currentBatch != null)
            {
                if (_currentBatch.IsDirty())
                {
                    if (ICUtil.QuestionMessageBox("The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?"))
                    {
                        SaveBatchChanges();
                    }
                    else
                    {
                        _currentBatch.MarkClean();
                    }
                }
            }
            FillBatchList(0);
        }

        private void ScanTB_Click(object sender, System.EventArgs e)
        {
            ScanDocumentsToBatch();
        }

        private void ImportTB_Click(object sender, System.EventArgs e)
        {
            ImportDocumentsToBatch();
        }

        /// <summary>
        /// Rebuilds the tree for a batch. It adds one placeholder node per expected document type
        /// and an Uncategorized node, then adds the stored pages and documents. A null batch leaves
        /// the tree empty with the image, document and scan buttons disabled.
        /// </summary>
        private void FillDocumentTree(MimeRo.icBatch currentBatch)
        {
            try
            {
                logManager.Info("Fill Document Tree");
                // Resets the pinned-node tracking, because the nodes it referred to are about to
                // be removed.
                _pinnedNode = null;
                _pinnedIndex = 1;

                ShowStatusText("");
                DocTreeView.Nodes.Clear();
                // Under Mono, Clear keeps SelectedNode, whose document scans and imports would use.
                DocTreeView.SelectedNode = null;
                _currentViewer.Reset();
                EnableImageButtons(false);
                                
                AddDoc.Enabled = false;
                ScanDoc.Enabled = false;
                
                if (currentBatch == null) return;
                
                logManager.Debug("Batch - " + currentBatch.GetBatchName());
              
                int iBatchID = currentBatch.GetBatchID();
                int iBatchType = currentBatch.GetBatchType();
                // Add Batch node
                System.Windows.Forms.TreeNode batchNode = new System.Windows.Forms.TreeNode(currentBatch.GetBatchName(), 0, 0);
                batchNode.Tag = currentBatch;
                DocTreeView.Nodes.Add(batchNode);

                // Pinned Items
                // Populate the expected document types in the tree
                System.Collections.ArrayList docList = GetBatchDocList(iBatchType);
                // The counter is decremented before use, so the placeholders get IDs -2, -3 and so
                // on. -1 is left for the Uncategorized node.
                _iShellDocID = -1;
                foreach (ObjectType o in docList)
                {
                    icDocument doc = new icDocument(--_iShellDocID, "", iBatchID, o.GetID(), o.GetName(), false);
                    System.Windows.Forms.TreeNode docNode = new System.Windows.Forms.TreeNode(o.GetName(), 1, 1);
                    docNode.Tag = doc;
                    batchNode.Nodes.Add(docNode);

                    docNode.Expand();
                }

                // Add Uncategorized node
                icDocument doc1 = new icDocument(-1, "Uncategorized", iBatchID, 0, "<Uncategorized>", false);
                System.Windows.Forms.TreeNode unNode = new System.Windows.Forms.TreeNode("Uncategorized", 3, 3);
                // The Name lets the Uncategorized node be found by key.
                unNode.Name = "Uncategorized";
                unNode.Tag = doc1;
                batchNode.Nodes.Add(unNode);

                // Fill in the Uncategorized document node with pages that do not have documents
                FillDocumentDetailList(batchNode);
                // batchNode points to the Tree Node of the batch
                UpdateExistingDocumentsInTree(batchNode);

                batchNode.ExpandAll();
                // The batch node's default colors are stored in _nodeBackColor and _nodeForeColor.
                _nodeBackColor = batchNode.BackColor;
                _nodeForeColor = batchNode.ForeColor;

                // if it an Index type batch, then allow adding and scanning more documents
                if (iBatchType > 0)
                {
                    AddDoc.Enabled = true;
                    ScanDoc.Enabled = true;
                }

                DisablePageButtons();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.FillDocumentTree(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error filling the document tree for the selected batch.");
            }
        }


        /// <summary>
        /// Adds one page node for each detail row of the batch. Each page goes under its document's
        /// node, or under Uncategorized when it has no document, when it is discarded, or when its
        /// document node is not found.
        /// </summary>
        private void FillDocumentDetailList(System.Windows.Forms.TreeNode batchNode)
        {
            try
            {
                logManager.Info("Fill Document detail list");
                MimeRo.icBatch currentBatch = (MimeRo.icBatch)batchNode.Tag;
                logManager.Debug("Batch - " + currentBatch.GetBatchName());
                
                int iBatchID = currentBatch.GetBatchID();
                int iBatchType = currentBatch.GetBatchType();

                // Looks for the Uncategorized node by document ID 0 and type 0. It creates one,
                // without a Name, if none exists.
                System.Windows.Forms.TreeNode unNode = GetDocumentNode(batchNode, 0, 0);
                if (unNode == null)
                {
                    // Add Uncategorized node
                	icDocument doc1 = new icDocument(-1, "Uncategorized", iBatchID, 0, "<Uncategorized>", false);
                    unNode = new System.Windows.Forms.TreeNode("Uncategorized", 3, 3);
                    unNode.Tag = doc1;
                    batchNode.Nodes.Add(unNode);
                }

                System.Data.DataTable bs = dbManager.SelectBatchDetailWithDocTypeForBatch(iBatchID);
                foreach (DataRow ru in bs.Rows)
                {
                    string s = ru["Id"].ToString();
                    int iDetailID = ICUtil.StringToInteger(s);

                    s = ru["PageNo"].ToString();
                    int iPageNo = ICUtil.StringToInteger(s);

                    string strFormat = ru["Format"].ToString();
                    string strFileName = ru["FileName"].ToString();

                    s = ru["DocumentId"].ToString();
                    int iDocumentID = ICUtil.StringToInteger(s);

                    s = ru["DocPage"].ToString();
                    int iDocPage = ICUtil.StringToInteger(s);

                    string sts = ru["Status"].ToString();

                    // An empty DocTypeId becomes type 0 instead of being parsed.
                    int iDocTypeID = 0;
                    s = ru["DocTypeId"].ToString();
                    if (s.Length > 0)
                        iDocTypeID = ICUtil.StringToInteger(s);
                    string docName = ru["DocName"].ToString();

                    // Prepare the icPage object with the available information
                    MimeRo.icPage p = new MimeRo.icPage(iDetailID, iBatchID, iDocumentID, iPageNo, iDocPage, strFileName, strFormat);
                    p.SetPageType(sts);

                    int iImageIndex = 2;
                    // Status "D" marks a discarded page. It is detached from its document, forced
                    // under Uncategorized, and shown with image 5.
                    if (sts == "D")
                    {
                        p.SetDiscard(true);
                        p.SetDocument(0);
                        iDocumentID = -1;
                        docName = "";
                        iImageIndex = 5;
                    }

                    System.Windows.Forms.TreeNode docNode;
                    if (iDocumentID <= 0)
                        docNode = unNode;
                    else
                        docNode = GetDocumentNode(batchNode, iDocumentID, iDocTypeID);
                    if (docNode == null) docNode = unNode;

                    MimeRo.icDocument d = (MimeRo.icDocument)docNode.Tag;
                    // A node that still has a placeholder ID (0 or less) takes the row's
                    // DocumentId. On the Uncategorized node this stores the 0 or -1 from the row.
                    if (d.GetDocID() <= 0) d.SetDocID(iDocumentID);
                    if (docName.Length > 0)
                    {
                        // The name is added only when it differs, so later pages of the same
                        // document do not add it again. For example, "Invoice" with DocName
                        // "Inv-001" becomes "Invoice (Inv-001)" and switches to image 4.
                        if (d.GetDocName() != docName)
                        {
                            docNode.Text = docNode.Text + " (" + docName + ")";
                            d.SetDocName(docName);
                            docNode.ImageIndex = 4;
                            docNode.SelectedImageIndex = 4;
                        }
                    }

                    // Pages inside a document show their page number within the document. Pages
                    // under Uncategorized show their batch page number. For example, detail 17
                    // that is page 2 of a document reads "ID 17, Page 2", and the same detail with
                    // PageNo 9 under Uncategorized reads "ID 17, Page 9".
                    int pno = iDocPage;
                    if (iDocumentID <= 0) pno = iPageNo;
                    System.Windows.Forms.TreeNode pgNode = new System.Windows.Forms.TreeNode("ID " + iDetailID + ", Page " + pno, iImageIndex, iImageIndex);
                    pgNode.Tag = p;

                    docNode.Nodes.Add(pgNode);
                    // The page count is reset to the node's child count after each add, so the
                    // last row sets the final count.
                    d.SetPageCount(docNode.Nodes.Count);

                }

                logManager.Info("Exit Fill Document detail list");
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.FillDocumentDetailList(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error filling the document details.");
            }
        }

        

    }
}

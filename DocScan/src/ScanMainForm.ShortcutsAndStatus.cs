/*
 * Handles batch import and batch scan, the report menu items, the toolbar status label and
 * progress bar, keyboard shortcuts in the document tree and batch list, moving pages between
 * documents, and form disposal. Import and scan follow the same path: settle unsaved changes on
 * the current batch, gather documents, pass them to dbManager.IdentifyBatches with the toolbar
 * progress bar, then refresh the batch list. InitializeProgressBar saves the cursor and
 * CloseProgressBar restores it, so the two are meant to be called as a pair. A pinned document is
 * marked in the tree with image 6, and its previous image index is kept in _pinnedIndex so it can
 * be put back.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MimeRo;
using log4net;
using ZalveTor;

namespace DocScan
{
	public partial class ScanMainForm : System.Windows.Forms.Form
	{
      /// <summary>
      /// Imports documents into new batches, after first offering to save unsaved changes in the
      /// batch that is open.
      /// </summary>
      private void BatchImport_Click(object sender, System.EventArgs e)
      {
         try
         {
            logManager.Info("Create New Batch");
            if (_currentBatch != null)
            {
               if (_currentBatch.IsDirty())
               {
                  bool bResult = ICUtil.QuestionMessageBox("The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?");
                  if (bResult)
					  {
                        SaveBatchChanges();
					  }
					  else
					  {
						  // Declining clears the dirty flag without saving, so the batch stops
						  // reporting unsaved changes.
						  _currentBatch.MarkClean();
					  }
				  }
			  }
            // Lets pending window messages, such as repainting after the message box closes, run
            // before document gathering starts.
            System.Windows.Forms.Application.DoEvents();
            ArrayList inputDocuments = BatchImportDocuments();

            // A null or empty list ends the import quietly: no status text is shown and the batch
            // list is not refreshed.
            if ((inputDocuments != null) && (inputDocuments.Count > 0))
            {
               // IdentifyBatches drives the bar itself; InitializeProgressBar sets Maximum 100 and
               // Step 1.
               InitializeProgressBar(100);
               ShowStatusText("Batch import in progress.");
               ArrayList newBatchIDs = new ArrayList();
               dbManager.IdentifyBatches(inputDocuments, _mObjTypeList, _mIDDefList,
                  this._strBatchRootFolder, this._strTempFolder, this._strTemplatesFolder,
                  this.TBProgressBar.ProgressBar, _iStationID, _strDefaultBatchPrefix,
                  _iDefaultBatchType, ref newBatchIDs);
               CloseProgressBar();
               ShowStatusText("Batches imported.");
               FillBatchList(0);
            }

         }
         catch (Exception ce)
         {
            // Any failure, including one inside IdentifyBatches, is logged with its stack trace
            // and the user is sent to the log.
            ShowStatusText("Batch import failed.");
            CloseProgressBar();
            logManager.Error("Exception in ScanMainForm.BatchImport(). Message: " + ce.Message + ce.StackTrace);
            ICUtil.ErrorMessageBox("Error while doing batch import. Please check the log for details");
         }
      }

		/// <summary>
		/// Same flow as BatchImport_Click, but documents come from the scanner, and status is shown
		/// before scanning begins.
		/// </summary>
		private void BatchScan_Click(object sender, System.EventArgs e)
		{
         try
         {
            logManager.Info("Create New Batch");
            if (_currentBatch != null)
            {
               if (_currentBatch.IsDirty())
               {
                  bool bResult = ICUtil.QuestionMessageBox("The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?");
                  if (bResult)
					  {
                        SaveBatchChanges();
					  }
					  else
					  {
						  _currentBatch.MarkClean();
					  }
				  }
			  }
			  ShowStatusText("Batch scan in progress.");
                    System.Windows.Forms.Application.DoEvents();
            ArrayList scanDocuments = BatchScanDocuments();

            // The result is not tested for null here; a null list raises an exception that the
            // catch below reports as a failed scan.
            if (scanDocuments.Count > 0)
            {
               InitializeProgressBar(100);
               ArrayList newBatchIDs = new ArrayList();
               dbManager.IdentifyBatches(scanDocuments, _mObjTypeList, _mIDDefList,
                  this._strBatchRootFolder, this._strTempFolder, this._strTemplatesFolder,
                  this.TBProgressBar.ProgressBar, _iStationID, _strDefaultBatchPrefix,
                  _iDefaultBatchType, ref newBatchIDs);
               CloseProgressBar();
            }
			  // Runs even when nothing was scanned, so the list is refreshed after every scan that
			  // does not throw.
			  ShowStatusText("Batches scanned.");
				FillBatchList(0);
			}
			catch (Exception ce)
			{
                CloseProgressBar();
				ShowStatusText("Batch Scan Failed.");
            logManager.Error("Exception in ScanMainForm.BatchScan(). Message: " + ce.Message + ce.StackTrace);
            ICUtil.ErrorMessageBox("Error while doing batch scan. Please check the log for details");
			}
		}

		/// <summary>
		/// Each report item opens the statistics parameter window owned by this form, with a
		/// different report constant selected.
		/// </summary>
		private void batchStatusToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MimeRo.Reporting.StatisticsParameters report = new MimeRo.Reporting.StatisticsParameters();
			report.report = MimeRo.Reporting.StatisticsParameters.REPORT_ICAPTURE_BATCH;
			report.Show(this);
		}

		private void productivityToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MimeRo.Reporting.StatisticsParameters report = new MimeRo.Reporting.StatisticsParameters();
			report.report = MimeRo.Reporting.StatisticsParameters.REPORT_ICAPTURE_PRODUCTIVITY;
			report.Show(this);
		}

		private void scanCountToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MimeRo.Reporting.StatisticsParameters report = new MimeRo.Reporting.StatisticsParameters();
			report.report = MimeRo.Reporting.StatisticsParameters.REPORT_ICAPTURE_SCAN;
			report.Show(this);
		}
		/// <summary>
		/// Stopping and restarting the timer restarts the countdown, so each new message gets the
		/// full interval before StatusTimer_Tick hides it.
		/// </summary>
		private void ShowStatusText(String strText)
		{
			StatusTimer.Stop();
			TBLabel.Text = strText;
			TBLabel.Visible = true;
			TBLabel.Invalidate();
			StatusTimer.Start();
		}

		/// <summary>
		/// Stops itself on the first tick, so the timer acts as a one-shot hide for the last
		/// message.
		/// </summary>
		private void StatusTimer_Tick(object sender, System.EventArgs e)
		{
			StatusTimer.Stop();
			TBLabel.Visible = false;
			TBLabel.Text = "";
			TBLabel.Invalidate();
		}
		/// <summary>
		/// Resets the bar to 0 of nMax and switches to the wait cursor; the cursor in use is saved
		/// for CloseProgressBar.
		/// </summary>
		private void InitializeProgressBar(int nMax)
		{
			this.TBProgressBar.Value = 0;
			this.TBProgressBar.Maximum = nMax;
			this.TBProgressBar.Visible = true;
			this.TBProgressBar.Step = 1;

			this._defaultCursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
		}
		/// <summary>
		/// Hides and zeroes the bar and restores the cursor saved by InitializeProgressBar.
		/// </summary>
		private void CloseProgressBar()
		{
			this.TBProgressBar.Value = 0;
			this.TBProgressBar.Visible = false;
			System.Windows.Forms.Cursor.Current = this._defaultCursor;
		}
		/// <summary>
		/// Advances by Step, which InitializeProgressBar sets to 1.
		/// </summary>
		private void IncrementProgressBar()
		{
			this.TBProgressBar.PerformStep();
		}
		private void DisplayBatchLockedMessage()
		{
			ICUtil.WarningMessageBox("This batch is locked by another user session. Cannot proceed with this operation. ");
			FillBatchList(0);
		}
		#region TreeView Methods
		/// <summary>
		/// The role comes from the clientAction selection, or from _userType when nothing is
		/// selected; index users get no shortcuts. F1 and F6 are not handled here.
		/// </summary>
		private void DocTreeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			String userType;
			if (this.clientAction.SelectedItem != null)
				userType = (String)this.clientAction.SelectedItem;
			else
				userType = _userType;
			if (userType == UserType_Index)
				return;

			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.F2:
					ScanDocumentsToBatch();
					break;
				case System.Windows.Forms.Keys.F3:
					CreateDocumentWithPages();
					break;
				case System.Windows.Forms.Keys.F4:
					MovePageToPinnedDocument();
					break;
				case System.Windows.Forms.Keys.F5:
					PinTreeDocument();
					break;
				case System.Windows.Forms.Keys.F7:
					DeletePage();
					break;
				case System.Windows.Forms.Keys.F8:
					DeleteDocument();
					break;
				case System.Windows.Forms.Keys.F9:
					SendBatchToNextStep();
					break;
				case System.Windows.Forms.Keys.F10:
					SaveTreeBatch();
					break;
      }
		}

		/// <summary>
		/// Only document nodes ("D") can be pinned; pressing F5 on the node that is already pinned
		/// unpins it.
		/// </summary>
		private void PinTreeDocument()
		{
			TreeNode selNode = DocTreeView.SelectedNode;
			if (selNode == null)
				return;
			icObject selTag = (icObject)selNode.Tag;
			if (selTag.GetObjType() != "D")
				return;
			if (_pinnedNode == selNode)
				PinDocument(null);
			else
				PinDocument(selNode);

		}

		/// <summary>
		/// Before the pin moves, the old pinned node gets its saved image back. An out-of-range
		/// saved index falls back to 1. Example: pin a node showing image 2, and _pinnedIndex
		/// becomes 2 while the node shows 6; pinning another node puts image 2 back on the first.
		/// </summary>
		private void PinDocument(TreeNode docNode)
		{
			if (_pinnedNode != null)
			{
				if ((_pinnedIndex < 0) || (_pinnedIndex >= TreeImageList.Images.Count))
					_pinnedIndex = 1;
				_pinnedNode.ImageIndex = _pinnedIndex;
				_pinnedNode.SelectedImageIndex = _pinnedIndex;
			}
			_pinnedNode = docNode;
			_pinnedIndex = 1;
			if (_pinnedNode != null)
			{
				_pinnedIndex = _pinnedNode.ImageIndex;
				_pinnedNode.ImageIndex = 6;
				_pinnedNode.SelectedImageIndex = 6;
			}
		}
		/// <summary>
		/// Returns the sibling after selNode, or null for the last page. Any exception, such as a
		/// node with no parent, is swallowed and also gives null.
		/// </summary>
		private TreeNode GetNextPageNode(TreeNode selNode)
		{
			try
			{
				if ((selNode.Index + 1) < (selNode.Parent.Nodes.Count))
					return (selNode.Parent.Nodes[selNode.Index + 1]);
			}
			catch (Exception)
			{
			}
			return null;
		}
		/// <summary>
		/// Works only on a page node while a document is pinned. The next page is found before the
		/// move, so the selection moves on to it.
		/// </summary>
		private void MovePageToPinnedDocument()
		{
			TreeNode selNode = DocTreeView.SelectedNode;
			if (selNode == null)
				return;
			icObject selTag = (icObject)selNode.Tag;
			if (selTag.GetObjType() != "P")
				return;
			if (_pinnedNode == null)
				return;
			TreeNode nextPageNode = GetNextPageNode(selNode);
			MovePageToDocument(selNode, _pinnedNode, nextPageNode);
		}

		/// <summary>
		/// Inserts a new document right after the page's current document, moves the page into it
		/// and pins it, so later F4 presses add pages to the same new document.
		/// </summary>
		private void CreateDocumentWithPages()
		{
			TreeNode selNode = DocTreeView.SelectedNode;
			if (selNode == null)
				return;
			icObject selTag = (icObject)selNode.Tag;
			if (selTag.GetObjType() != "P")
				return;
			TreeNode newDocNode = CreateNewDocument(selNode.Parent.Index + 1);
			if (newDocNode == null)
				return;
			TreeNode nextPageNode = GetNextPageNode(selNode);
			MovePageToDocument(selNode, newDocNode, nextPageNode);
			PinDocument(newDocNode);
		}

		/// <summary>
		/// selNode is the node to select after the move; when it is null, the target document is
		/// selected.
		/// </summary>
		private void MovePageToDocument(TreeNode pageNode, TreeNode targetNode, TreeNode selNode)
		{
			TreeNode sourceDocNode = pageNode.Parent;
			icDocument sourceDoc = (icDocument)sourceDocNode.Tag;
			icDocument targetDoc = (icDocument)targetNode.Tag;
			if (targetDoc == null)
				return;
			// A move happens when the documents have different IDs, or when the target is unsaved
			// (ID 0) and its type differs from the source's. Example: both with ID 0, target type
			// 0 and source type 3, so the page moves; both with ID 0 and type 0, so nothing
			// happens.
			bool isDiff = false;
			if (sourceDoc.GetDocID() != targetDoc.GetDocID())
				isDiff = true;
			if (targetDoc.GetDocID() == 0)
			{
				if (targetDoc.GetDocType() == 0)
				{
					if (sourceDoc.GetDocType() != 0)
					{
						isDiff = true;
					}
				}
				else
				{
					if (sourceDoc.GetDocType() != targetDoc.GetDocType())
						isDiff = true;
				}
			}
			if (isDiff)
			{
				// Removing and re-adding puts the page at the end of the target's pages.
				pageNode.Remove();
				targetNode.Nodes.Add(pageNode);
				// Both documents are renumbered, because the source has lost a page and the target
				// has gained one.
				RecalculatePageNumbers(sourceDocNode);
				RecalculatePageNumbers(targetNode);
				sourceDoc.MarkDirty();
				targetDoc.MarkDirty();
				if (_currentBatch != null)
				{
					_currentBatch.MarkDirty();
				}

				ReloadDocument(targetNode);
				if (selNode == null)
					DocTreeView.SelectedNode = targetNode;
				else
					DocTreeView.SelectedNode = selNode;
				targetNode.Expand();

				// Once the batch is dirty, saving is enabled and page delete and move are
				// disabled.
				if ((_currentBatch != null) && (_currentBatch.IsDirty()))
				{
					this.SaveBatch.Enabled = true;
					this.PageDelete.Enabled = false;
					this.MovePage.Enabled = false;
				}
			}
		}

		#endregion treeview methods
		/// <summary>
		/// Applies the same role check as the tree; F1 creates a new batch.
		/// </summary>
		private void BatchListView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			String userType;
			if (this.clientAction.SelectedItem != null)
				userType = (String)this.clientAction.SelectedItem;
			else
				userType = _userType;
			if (userType == UserType_Index)
				return;

			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.F1:
					CreateNewBatch();
					break;
			}
		}
		/// <summary>
		/// Rescan works only on a page node; the viewer is refreshed afterwards to show the new
		/// pages.
		/// </summary>
		private void ReScan_Click(object sender, System.EventArgs e)
		{
			TreeNode selNode = DocTreeView.SelectedNode;
			if (selNode == null)
				return;
			icObject selTag = (icObject)selNode.Tag;
			if (selTag.GetObjType() == "P")
			{
				ReScanDocumentsToBatch();
				UpdateViewerPages();
			}
			else
			{
				MessageBox.Show("Please select the page to rescan");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The timer is stopped first so a tick cannot reach the label during teardown; the
			// session and the single-instance mutex are released only on explicit disposal.
			if (disposing)
			{
				this.StatusTimer.Stop();
				ReleaseSession();
			}
			if (disposing && _singleInstanceMutex != null)
			{
				_singleInstanceMutex.ReleaseMutex();
			}
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}

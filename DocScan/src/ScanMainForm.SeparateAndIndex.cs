/*
 * Handles the document tree edits, document separation, auto indexing, manual indexing and batch
 * completion for the main scanning form, along with what happens when a rectangle is drawn in the
 * image viewer. Most actions follow the same order: stop if another session holds the batch lock,
 * take the lock with LockBatch, change the tree or call dbManager, then mark the batch dirty or
 * unlock it. Tree nodes carry icObject values in their Tag, and GetObjType ("D" for documents, "P"
 * for pages) decides which actions apply to the selected node. The batch indexer is built on first
 * use by CreateBatchIndexer and cached on the batch, and indexing, validation and completion all
 * reuse it. Completion validates each selected batch against the step it is moving to before
 * moving and logging it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using DocScan;
using MimeRo;
using GdPicture;
using GdPictureImaging = GdPicture.GdPictureImaging;
using log4net;

namespace DocScan
{
	public partial class ScanMainForm : System.Windows.Forms.Form
	{	
		#region Handle Delete
		/// <summary>
		/// Takes the selected document out of the tree and records its ID on the batch, marking the
		/// batch dirty and enabling SaveBatch so the change can be saved with the batch.
		/// </summary>
		private void DeleteDocument()
		{
			try{
				// A lock held by another session stops the delete, while a lock already held by
				// this session lets it go on.
				if(_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()){
					DisplayBatchLockedMessage();
					return;
				}

				TreeNode nodeSel = DocTreeView.SelectedNode;
				// Only document nodes ("D") are deleted here, so batch and page nodes are ignored.
				icObject obj = (icObject)nodeSel.Tag;
				if(obj.GetObjType() != "D")
					return;

				if(!ICUtil.QuestionMessageBox("Do you want to delete the selected document?"))
					return;

				icDocument doc = (icDocument)obj;
				TreeNode batchNode = nodeSel.Parent;
				// The lock is taken only after the user confirms, so answering no leaves the lock
				// state unchanged.
				if(!_currentBatch.LockBatch())
				{
					ICUtil.WarningMessageBox("This batch cannot be locked for updation. Cannot proceed with this operation. ");
					return;
				}
				// The document ID is only queued on the batch here, and nothing is removed through
				// dbManager in this method.
				_currentBatch.AddToDeleteDocList(doc.GetDocID());

				// The next document node has to be found while the selected node is still in the
				// tree; once it is removed, the neighbour can no longer be reached from it.
				TreeNode nextDocNode = GetNextPageNode(nodeSel);
				nodeSel.Remove();
				_currentBatch.MarkDirty();
				SaveBatch.Enabled = true;
				// With no following document, selection falls back to the batch node, so the tree
				// always keeps a selected node after the delete.
				if(nextDocNode == null)
					DocTreeView.SelectedNode = batchNode;
				else
				{
					// The next document is reloaded before it is selected, and UpdateViewerPages
					// then refreshes the page display for it.
					ReloadDocument(nextDocNode);
					DocTreeView.SelectedNode = nextDocNode;
					
					UpdateViewerPages();
				}
				// Puts keyboard focus back on the tree after the selection change.
				DocTreeView.Select();

			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.PageDelete_Click(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error deleting page.");
			}
		}
		#endregion

		#region Handle Rename
		/// <summary>
		/// Moves the selected page to a batch picked in the MoveToBatch dialog. Both the current
		/// batch and the target batch must be lockable by this session, and the move itself is
		/// queued on the current batch with AddToMoveList.
		/// </summary>
		private void MovePage_Click(object sender, System.EventArgs e)
		{
			try{

				if(_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()){
					DisplayBatchLockedMessage();
					return;
				}

				TreeNode nodeSel = DocTreeView.SelectedNode;

                icObject obj = (icObject)nodeSel.Tag;

				// Only page nodes ("P") can be moved, so the method returns for any other node.
				if(obj.GetObjType() != "P")
					return;

				icPage page = (icPage)obj;

				TreeNode docNode = nodeSel.Parent;
				icDocument doc = (icDocument)docNode.Tag;

                int batchId = 0;
                // The dialog is given the current batch ID; a cancelled dialog returns before any
                // lock is taken.
                using (MoveToBatch moveForm = new MoveToBatch(this._userType, this._iCurrentStep))
                {
                    moveForm._currentBatch = _currentBatch.GetBatchID();
                    if (moveForm.ShowDialog(this) == DialogResult.OK)
                    {
                        batchId = moveForm._selectedBatch;		
                    } else
                    {
                        return;
                    }
                }

                // A selected batch ID of zero or less is rejected.
                if (batchId <= 0)
                {
                    ICUtil.WarningMessageBox("Invalid batch selection. Cannot move page");
                    return;
                }

                if (!_currentBatch.LockBatch())
                {
                    ICUtil.WarningMessageBox("This batch cannot be locked for updation. Cannot proceed with this operation. ");
                    return;
                }

                // A new icBatch is built for the target ID so its lock state can be read and
                // taken; its other constructor arguments are empty strings or zero.
                icBatch newBatch = new icBatch(batchId, "", 0, "", this._strSessionID, this._iCurrentStep);

                // The || stops at the first true test: a lock held by another session shows the
                // message without calling LockBatch, otherwise LockBatch must succeed.
                if ((newBatch.IsBatchLocked() && !newBatch.IsSelfLocked()) || !newBatch.LockBatch())
                {
                    DisplayBatchLockedMessage();
                    return;
                }

                _currentBatch.AddToMoveList(page.GetPageID(), batchId);
                nodeSel.Remove();

                // The page node is removed first, so RecalculatePageNumbers only sees the pages
                // left under the document.
                RecalculatePageNumbers(docNode);

                DocTreeView.SelectedNode = docNode;
                doc.MarkDirty();
                _currentBatch.MarkDirty();

                // The page count comes from the child nodes left after the removal, so a document
                // with 4 pages is set to 3.
                doc.SetPageCount(docNode.Nodes.Count);

                SaveBatch.Enabled = true;
                // MovePage is disabled because the selection is now the document node.
                MovePage.Enabled = false;
            } catch (Exception exc){
				logManager.Error("Exception in ScanMainForm.MovePage_Click(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error moving page to another batch.");
			}
		}
		#endregion

		#region Separate and Index Methods
		/// <summary>
		/// Separates the batch selected in the batch list into documents. A batch whose type is
		/// still 0 is identified first, then documents are identified with the toolbar progress
		/// bar, and the batch becomes _currentBatch and fills the document tree.
		/// </summary>
		private void DocSepTB_Click(object sender, System.EventArgs e)
		{
			try{
                logManager.Debug("Start Doc Separation");

				ListViewItem item = GetSelectedBatchItem();
				if(item == null)
					return;

				if((_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()) || !_currentBatch.LockBatch())
				{
					DisplayBatchLockedMessage();
					return;
				}

				// Pending window messages are processed here so the form can repaint before the
				// long database calls start.
				Application.DoEvents();
				icBatch selBatch = (icBatch)(item.Tag);
				ShowStatusText("Document separation in progress.");
				// Type 0 marks a batch whose type has not been identified; IdentifyBatch returns
				// the type and its name is looked up in _mObjTypeList.
				if(selBatch.GetBatchType() == 0){
                    logManager.Debug("Start identify batches");
					int nBatchType = this.dbManager.IdentifyBatch(selBatch.GetBatchID(), this._mObjTypeList, this._mIDDefList, this._strBatchRootFolder, this._strTempFolder);
                    logManager.Debug("End identify batches");

					selBatch.SetBatchType(nBatchType, this._mObjTypeList.GetBatchTypeName(nBatchType));
				}
				// When identification still gives 0, document identification and the tree refresh
				// are skipped, though the status text still reports completion.
				if(selBatch.GetBatchType() != 0){
					
					InitializeProgressBar(100);
					// The second column of the list item shows the batch type name.
					item.SubItems[1].Text = selBatch.GetBatchTypeName();
					logManager.Debug("Start identify documents");

                    // The progress bar control is passed in so dbManager can advance it;
                    // InitializeProgressBar(100) set its range just before.
                    this.dbManager.IdentifyDocumentsInBatch(selBatch.GetBatchID(), 
                                                            selBatch.GetBatchType(), 
                                                            this._mIDDefList,
                                                            this._strBatchRootFolder, 
                                                            this._strTempFolder, 
                                                            this._strTemplatesFolder, 
                                                            TBProgressBar.ProgressBar);
                    logManager.Debug("End identify documents");
					
					CloseProgressBar();

					// The selected batch becomes current only after documents have been
					// identified.
					this._currentBatch = selBatch;
					FillDocumentTree(_currentBatch);
                    ManageIndexTabDisplay();
                }
				ShowStatusText("Document separation completed.");
				// The lock is released here, and by the catch block when an exception occurs.
				_currentBatch.UnlockBatch();
			}
			catch(Exception exc)
			{
				CloseProgressBar();
				// The guard covers a catch reached while _currentBatch is still null, for example
				// from the lock check above.
				if(_currentBatch != null)
					_currentBatch.UnlockBatch();
				ShowStatusText("Document separation failed.");
				logManager.Error("Exception in ScanMainForm.DocSepTB_Click(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error separating documents.");
			}
		}

		/// <summary>
		/// Runs OCR auto indexing on the current batch, then drops the cached indexer and builds a
		/// new one whose controls fill IndexerPanel. The reset is needed because CreateBatchIndexer
		/// returns a cached indexer when the batch already has one.
		/// </summary>
		private void IndexTB_Click(object sender, System.EventArgs e)
		{
			try{
				if((_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()) || !_currentBatch.LockBatch())
				{
					DisplayBatchLockedMessage();
					return;
				}
				OCRUtil ocrUtil = new OCRUtil();
				this.ShowStatusText("Auto indexing in progress.");
				InitializeProgressBar(100);

				try
				{
					// Exceptions from AutoIndexBatch are caught and dropped here, so the method
					// goes on to rebuild the indexer whether or not auto indexing finished.
					ocrUtil.AutoIndexBatch(_currentBatch.GetBatchID(), this._strDocumentFolder, this._strBatchRootFolder, TBProgressBar.ProgressBar);
				} 
				catch (Exception){
				}
				CloseProgressBar();
				// The lock is released before the indexer is rebuilt.
				_currentBatch.UnlockBatch();

				// reset all metadata
				_currentBatch.ResetBatchIndexer();
				// With the cached indexer cleared, this call builds a fresh BatchIndexer for the
				// batch.
				BatchIndexer batchIndexer = CreateBatchIndexer();
				if(batchIndexer == null)
				{
					ICUtil.WarningMessageBox("Unable to render batch indexer!");
					return;
				}
				batchIndexer.SetImageViewer(_currentViewer);
				// The indexer builds its controls in IndexerPanel and is handed the SaveIndex and
				// SaveComplete buttons.
				batchIndexer.CreateControls(IndexerPanel, SaveIndex, SaveComplete);
				SaveIndex.Enabled = true;
				SaveComplete.Enabled = true;
				ShowStatusText("Auto indexing completed.");
			}
			catch(Exception exc)
			{
				CloseProgressBar();
				_currentBatch.UnlockBatch();
				ShowStatusText("Auto indexing failed.");
				logManager.Error("Exception in AutoIndex. Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error AutoIndexing documents.");
			}
		}

		private void CompleteTB_Click(object sender, System.EventArgs e)
		{
			this.SendBatchToNextStep();
		}

		/// <summary>
		/// Moves every selected batch in the list to _iNextStep after confirmation. For each batch
		/// it skips one locked by another session, saves unsaved changes, picks an exception step
		/// when needed, validates, locks, moves, unlocks, writes a log row and deletes the batch's
		/// exception record. A batch that fails a check is skipped with continue, which also skips
		/// IncrementProgressBar.
		/// </summary>
		private void SendBatchToNextStep()
		{
			try{
                logManager.Info("Send Batches To Next Step");
                logManager.Debug("Current Step - " + this._iCurrentStep);
                logManager.Debug("Next Step - " + this._iNextStep);

                if (!ICUtil.QuestionMessageBox("Do you want to complete processing selected batches?"))
					return;

				if(BatchListView.SelectedItems.Count > 0)
				{
                    ShowStatusText("Processing batches.");
                    InitializeProgressBar(BatchListView.SelectedItems.Count);

                    foreach(ListViewItem item in BatchListView.SelectedItems)
					{
						// Each item's batch is made current because SaveBatchChanges and
						// CreateBatchIndexer (through ValidateBatch) work on _currentBatch.
						this._currentBatch = (icBatch)(item.Tag);

                        int batchId = this._currentBatch.GetBatchID();
                        logManager.Debug("Batch - " + batchId);

                        if ((this._currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked())){
							logManager.Info("The batch "+this._currentBatch.GetBatchName()+ " is locked by another user session. Cannot proceed with this operation. ");
							continue;
						}						
						if(_currentBatch.IsDirty())
						{
							this.SaveBatchChanges(); // forcefully save batch changes
						}

                        // An exception user, or a "Desktop" user whose client action is set to the
                        // exception type, gets the target step from the database; this overwrites
                        // the _iNextStep field, which keeps that value for the following batches.
                        if (this._userType.Equals(UserType_Exception) || (this._userType.Equals("Desktop") && ((string)this.clientAction.SelectedItem).Equals(UserType_Exception)))
                            this._iNextStep = this.dbManager.GetExceptionStepForBatch(_currentBatch.GetBatchID());

						// The checks applied depend on the step number the batch is moving to.
						if(!this.ValidateBatch(this._currentBatch, this._iNextStep)){
							continue;
						}

						if(!this._currentBatch.LockBatch()){
							ICUtil.WarningMessageBox("The batch "+this._currentBatch.GetBatchName()+ " cannot be locked for updation. Cannot proceed with this operation. ");
							continue;
						}

						// The lock is held only for the move and released right after it.
						this.dbManager.MoveBatchToStep(this._currentBatch.GetBatchID(), this._iNextStep, this._iCurrentStep, "COMPLETED");
						_currentBatch.UnlockBatch();
						// The log row gets document and page counts read from the database after
						// the move, the current time, the station and the step the batch is
						// leaving.
						this.dbManager.InsertBatchLog(this._currentBatch.GetBatchID(),this._currentBatch.GetBatchName(),
							this.dbManager.GetDocumentCountForBatch(this._currentBatch.GetBatchID()),
							this.dbManager.GetPageCountForBatch(this._currentBatch.GetBatchID()),
							this._currentBatch.GetBatchTypeName(),
							DateTime.Now, this._iStationID, this._iCurrentStep);

						this.dbManager.DeleteException(this._currentBatch.GetBatchID());
						// _currentBatch is cleared after each moved batch, so none of them stays
						// current.
						this._currentBatch = null;

                        IncrementProgressBar();
                    }
                    CloseProgressBar();
                    ShowStatusText("Processing batches completed.");
                    // The batch list is refilled after the loop so it shows the state after the
                    // moves.
                    FillBatchList(0);

				}
                else
				{
					ICUtil.WarningMessageBox("Please select atleast 1 batch to complete processing.");
				}
			}
			catch(Exception exc)
			{
                CloseProgressBar();
                ShowStatusText("Processing batches failed.");
                logManager.Error("Exception in ScanMainForm.SendBatchToNextStep(). Message: " + exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error completing the batch operations.");
			}
		}

        /// <summary>
        /// Returns what dbManager reports about documents existing for the batch; a null batch or
        /// any exception gives false.
        /// </summary>
        private bool IsIndexReady(icBatch selBatch)
        {
            try
            {
                if (selBatch == null)
                    return false;

                int batchId = selBatch.GetBatchID();
                return dbManager.IsDocumentExistForBatch(batchId);
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in ScanMainForm.IsIndexReady(). Message: " + exc.Message + exc.StackTrace);
                return false;
            }
        }

		/// <summary>
		/// Prepares the index tab and returns true only when the indexer controls were created.
		/// Unsaved changes must be saved first (declining returns false), the batch must already
		/// have separated documents and must be lockable by this session.
		/// </summary>
		private bool IndexClicked()
		{
			try{
                logManager.Info("Index Clicked");
                if (this._currentBatch != null)
                {
                    if (this._currentBatch.IsDirty())
                    {
                        if (ICUtil.QuestionMessageBox("The batch " + this._currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?"))
                        {
                            this.SaveBatchChanges();
                            // The tree is refilled after saving so it shows the saved state of the
                            // batch.
                            this.FillDocumentTree(this._currentBatch);
                        }
                        else
                            return false;
                    }
                }

                // A null _currentBatch also lands here, because IsIndexReady returns false for
                // null.
                if (!IsIndexReady(this._currentBatch))
                {
                    // Index 1 is the tab that iCaptureTabs_SelectedIndexChanged treats as the
                    // index tab, and it is removed when the batch cannot be indexed.
                    this.iCaptureTabs.TabPages.RemoveAt(1);
                    ICUtil.WarningMessageBox("The documents are not separated. Cannot index the batch before documents are separated!");
                    return false;
                }

                if ((this._currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()) || !_currentBatch.LockBatch())
				{
					DisplayBatchLockedMessage();
					return false;
				}

				BatchIndexer batchIndexer = this.CreateBatchIndexer();
                if(batchIndexer == null)
                {
					ICUtil.WarningMessageBox("Unable to render batch indexer!");
					return false;
				}

				batchIndexer.SetImageViewer(_currentViewer);
				batchIndexer.CreateControls(IndexerPanel, SaveIndex, SaveComplete);
				this.SaveIndex.Enabled = true;
				this.SaveComplete.Enabled = true;
            } catch(Exception exc)
            {
				logManager.Error("Exception in ScanMainForm.IndexClicked(). Message: "+exc.Message + exc.StackTrace);
				return false;
			}
            return true;
		}
		#endregion

		#region Separation-Indexing Support Methods
		/// <summary>
		/// Returns the indexer cached on the current batch, or builds one from the batch ID, batch
		/// type, document folder and batch root folder and stores it on the batch with
		/// SetBatchIndexer. Errors are logged and give null, which the callers check.
		/// </summary>
		private BatchIndexer CreateBatchIndexer()
		{
			try{
                logManager.Info("Create Batch Indexer");

				BatchIndexer batchIdx = _currentBatch.GetBatchIndexer();
                if(batchIdx != null)
					return batchIdx;

                logManager.Debug("Batch - " + this._currentBatch.GetBatchName());

                batchIdx = new BatchIndexer (_currentBatch.GetBatchID(), 
                                             _currentBatch.GetBatchType (), 
                                             this._strDocumentFolder, 
                                             this._strBatchRootFolder,
                                             false, 
                                             false);

                _currentBatch.SetBatchIndexer(batchIdx, true);
				return batchIdx;
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.CreateBatchIndexer(). Message: "+exc.Message + exc.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Looks only at the direct children of the first root node and returns the icDocument
		/// whose ID matches, or null when none match or an error occurs.
		/// </summary>
		private icDocument GetDocumentObject(int nDocID)
		{
			try{
                logManager.Info("Get Document Object");
                logManager.Debug("Doc Id - " + nDocID);

                TreeNode batchNode = DocTreeView.Nodes[0];
				if(batchNode != null)
				{
                    // nCount keeps the child count taken before the loop, so the loop walks each
                    // document node once.
                    for (int nCount = batchNode.Nodes.Count, i = 0; i < nCount; i++)
                    {
                        TreeNode docNode = batchNode.Nodes[i];
						icDocument doc = (icDocument)docNode.Tag;
						if(doc.GetDocID() == nDocID)
							return doc;
					}
				}
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.GetDocumentObject(). Message: "+exc.Message + exc.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Errors from SaveIndexData are logged here, since it shows an error box and then rethrows
		/// them.
		/// </summary>
		private void SaveIndex_Click(object sender, System.EventArgs e)
		{
			try{
				SaveIndexData();
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.SaveIndex_Click(). Message: "+exc.Message + exc.StackTrace);
			}
		}

		/// <summary>
		/// Saves with validation, and the selected batches are sent on only when the save result is
		/// SAVE_SUCCESS.
		/// </summary>
		private void SaveComplete_Click(object sender, System.EventArgs e)
		{
			try{
                if (this.SaveIndexData(true))
                    this.SendBatchToNextStep();
            } catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.SaveComplete_Click(). Message: "+exc.Message + exc.StackTrace);
			}
		}

		/// <summary>
		/// Saves the index values of the current batch's indexer after taking the lock. A batch
		/// with no indexer has nothing to save and gives true. Exceptions are shown to the user and
		/// rethrown to the click handlers.
		/// </summary>
		private bool SaveIndexData(bool bValidate = false)
		{
			try{
				if(_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()){
					DisplayBatchLockedMessage();
					return false;
				}

				BatchIndexer batchIndexer = _currentBatch.GetBatchIndexer();
				if(batchIndexer != null)
				{
					if(!_currentBatch.LockBatch())
					{
						ICUtil.WarningMessageBox("This batch cannot be locked for updation. Cannot proceed with this operation. ");
						return false;
					}
                    // The flag is inverted: the default call (bValidate false) passes true, while
                    // SaveComplete_Click passes bValidate true and so passes false.
                    BatchSaveStatus svStatus = batchIndexer.SaveIndexData(!bValidate);
					if(svStatus == BatchSaveStatus.SAVE_SUCCESS)
					{
						ShowStatusText("Index data saved successfully");
                        return true;
                    } else
					{
						ShowStatusText("Index data saved but there are errors");
                        return false;
                    }
				}
                return true;
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.SaveIndexData(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error saving the index values.");
				// The rethrown exception is caught and logged by SaveIndex_Click or
				// SaveComplete_Click.
				throw (exc);
			}
		}
		#endregion

		// when selected item is changed, change over to the image of corresponding document
		private void PageCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Outside the index tab and with a tree node selected, the combo index picks a page
			// node under the document, and selecting that node changes the page; on the index tab,
			// or with no selection, the page is shown in the viewer by index. For example, index 2
			// selects the third page node of the document.
			try{
				int iPageIndex = PageCombo.SelectedIndex;
				TreeNode selNode = DocTreeView.SelectedNode;

				bool bIndexTab = iCaptureTabs.SelectedIndex == 1;
                if (selNode != null && !bIndexTab)
                {
					icObject obj = (icObject)selNode.Tag;
					TreeNode pageNode;
					// For a selected page the parent document holds the page nodes; for a selected
					// document it holds them itself, and any other node type returns.
					if(obj.GetObjType() == "P"){
						pageNode = selNode.Parent; 
					}else if(obj.GetObjType() == "D"){
						pageNode = selNode;
					}else
						return;

					// The combo index is used as a child index, so the combo entries are expected
					// to follow the order of the page nodes.
					selNode = pageNode.Nodes[iPageIndex];
					DocTreeView.SelectedNode = selNode;
				}else{
					_currentViewer.ViewPage(iPageIndex, -4, 0);
				}
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.PageCombo_SelectedIndexChanged(). Message: "+exc.Message + exc.StackTrace);
			}
		}

		private void PrevPage_Click(object sender, System.EventArgs e)
		{
			_currentViewer.ViewPreviousPage();
		}

		private void NextPage_Click(object sender, System.EventArgs e)
		{
			_currentViewer.ViewNextPage();
		}

        /// <summary>
        /// Selecting tab 1 runs IndexClicked, whose result is not checked here; other tabs
        /// redisplay the page with the current rotation. Some image buttons are re-enabled only
        /// when the index tab is not selected.
        /// </summary>
        private void iCaptureTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iTabIndex = iCaptureTabs.SelectedIndex;
            if (iTabIndex == 1)
            {
                IndexClicked();
            } else
            {
                _currentViewer.ViewPage(-1, -3, _iCurrentRotation);
            }

            this.ReEnableSomeImageButtons(iTabIndex != 1);

        }

		/// <summary>
		/// Checks a batch before it moves to iNextStep. Steps 2 and 3 need at least one page in the
		/// database; steps 4 and 5 need an indexer with documents; any other step also needs the
		/// batch to be indexed when an index step is active. Each failed check, and any exception,
		/// shows a message and gives false.
		/// </summary>
		private bool ValidateBatch(icBatch curBatch, int iNextStep)
		{
			try{
                logManager.Info("Validate Batch");
                BatchIndexer batchIndexer = null;

				switch(iNextStep){
					case 2:
					case 3:
                        TreeNode batchNode = null;
                        if(DocTreeView.Nodes.Count > 0)
							batchNode = DocTreeView.Nodes[0];

                        // A maximum page number of 0 is taken to mean that the batch has no pages.
                        int nPageMax = this.dbManager.GetMaxPageNumberForBatch(curBatch.GetBatchID());
                        if (nPageMax == 0)
                        {
                            ICUtil.WarningMessageBox("There are no pages added to batch " + curBatch.GetBatchName() + " !");
							return false;
						}

                        break;
                    case 4:
                    case 5:
                        batchIndexer = curBatch.GetBatchIndexer();
                        if(batchIndexer == null)
                            batchIndexer = this.CreateBatchIndexer();
						if(batchIndexer == null){
							ICUtil.ErrorMessageBox("Critical Error! Cannot proceed with the operation");
							return false;
						}
                        if (batchIndexer.GetDocumentCount() == 0)
                        {
							ICUtil.WarningMessageBox("The batch "+curBatch.GetBatchName()+ " has no documents! Please separate the documents first");
							return false;
                        }
						break;
                    default:
                        batchIndexer = curBatch.GetBatchIndexer();
                        if (batchIndexer == null)
                            batchIndexer = this.CreateBatchIndexer();

						if(batchIndexer == null){
							ICUtil.ErrorMessageBox("Critical Error! Cannot proceed with the operation");
							return false;
						}
                        if (batchIndexer.GetDocumentCount() == 0)
                        {
							ICUtil.WarningMessageBox("The batch "+curBatch.GetBatchName()+ " has no documents! Please separate the documents first");
							return false;
                        }

                        // The indexed check applies only when the database reports a positive
                        // value for the step named by UserType_Index.
                        if(dbManager.GetActiveStepByName(UserType_Index) > 0){
							if(!batchIndexer.IsIndexed())
							{
								ICUtil.WarningMessageBox("The batch "+curBatch.GetBatchName()+ " is not indexed! Please index the batch first");
								return false;
							}
						}
					break;
				}
				return true;
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.ValidateBatch(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error validating the batch " + curBatch.GetBatchName());
				return false;
			}
		}

		private void licenseInformationToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ICUtil.ShowLicenseDialog((int)LicenseDialogMode.LIC_DISPLAY);
		}

		private void separateDocumentsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.DocSepTB_Click(sender,e);
		}

		private void indexDocumentsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			IndexTB_Click(sender,e);
		}

		private void completeProcessingToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			CompleteTB_Click(sender,e);
		}

		private void AddDoc_Click(object sender, System.EventArgs e)
		{
			CreateNewDocument(-1);
		}

		private void ScanDoc_Click(object sender, System.EventArgs e)
		{
			ScanDocumentsToBatch();
		}

		// create new document in batch
		private TreeNode CreateNewDocument(int nPositionIndex)
		{
			try{
				if((_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()) || !_currentBatch.LockBatch())
				{
					DisplayBatchLockedMessage();
					return null;
				}

                using (NewDocument newDoc = new NewDocument(this._currentBatch.GetBatchType()))
				{
					if(newDoc.ShowDialog(this) == DialogResult.OK)
					{
						String strName = newDoc._strDocName;
						int iType = newDoc._iDocType;
						String strTypeName = newDoc._strDocType;
						// The field is decremented before use, so each new document gets the next
						// lower ID; if it holds -1, the new document gets -2.
						int iDocID = --this._iShellDocID;
						TreeNode batchNode = this.DocTreeView.Nodes[0];
						if(batchNode != null)
						{
							icDocument doc = new icDocument (iDocID, 
															 strName, 
															 this._currentBatch.GetBatchID(), 
															 iType,
															 strTypeName,
															 false);

							doc.MarkDirty();

							// The node text is the type name followed by the document name in
							// parentheses, using image index 1.
							TreeNode docNode = new TreeNode(strTypeName+" ("+strName+")",1,1);
							docNode.Tag = doc;

							// The insert position is the last node whose text is "Uncategorized",
							// found by counting down from the end. With 5 document nodes and that
							// node at index 3, the new node goes to 3; an nPositionIndex of 2
							// moves it to 2, while -1 or 4 keep 3. With no such node the index
							// becomes 0 and the new node goes first.
							int nTotalDocs = batchNode.Nodes.Count;
							int nUnknownIndex = nTotalDocs - 1 ;

							for(; nUnknownIndex >= 0; nUnknownIndex--)
							{
								TreeNode aNode = batchNode.Nodes[nUnknownIndex];
								if(aNode.Text == "Uncategorized") {
									break;
								}
							}
							if(nUnknownIndex < 0)
								nUnknownIndex = 0;

							if(nPositionIndex > 0 && nPositionIndex < nUnknownIndex)
								nUnknownIndex = nPositionIndex;

							batchNode.Nodes.Insert(nUnknownIndex, docNode);
							docNode.Expand();
							return docNode;
						}
					}
				}
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.AddDoc_Click(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error adding new document.");
			}
			return null;
		}

		/// <summary>
		/// Copies the image file of the selected page to a path the user picks, overwriting any
		/// file already there. The suggested name is batch ID, page ID and the lower-case format,
		/// so batch 12, page 7 in format "TIF" suggests "12.7.tif".
		/// </summary>
		private void SaveToDisk_Click(object sender, System.EventArgs e)
		{
			try
			{
                TreeNode nodeSel = DocTreeView.SelectedNode;
                icObject obj = (icObject)nodeSel.Tag;
				if(obj.GetObjType() != "P")
					return;

				icImageInfo imgInfo = _currentViewer.GetCurrentImage();
				string strFileName = imgInfo.GetImageFile();

				FileInfo fInfo = new FileInfo(strFileName);
				// Nothing is offered when the viewer's current image file is not on disk.
				if(!fInfo.Exists)
					return;

				icPage page = (icPage)obj;
				string strLabel = page.GetFileName();
				string strFormat = page.GetFormat();

				SaveFileDialog fileDlg = new SaveFileDialog();
				fileDlg.FileName = page.GetBatchID().ToString()+"."+page.GetPageID().ToString()+"."+strFormat.ToLower();
				fileDlg.Title = "Please select the destination file";
				fileDlg.Filter = "Image files|*."+strFormat.ToLower();
				
				if(fileDlg.ShowDialog() != DialogResult.OK) 
					return;
				string strPath = fileDlg.FileName;
				
				string extn = ICUtil.GetFileExtension(strPath);
				// When the extension reported by ICUtil differs from the page format, the format
				// is appended, so "scan.png" for a "TIF" page becomes "scan.png.tif".
				if(extn != strFormat.ToLower())
					strPath = strPath + "."+strFormat.ToLower();

				fInfo.CopyTo(strPath, true);

			}
			catch(Exception exc ){
				logManager.Error("Exception in ScanMainForm.SaveToDisk_Click(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error saving file to folder.");
			}
		}

		private void DocTreeView_Leave(object sender, System.EventArgs e)
		{
			DisablePageButtons();
		}

		/// <summary>
		/// Runs when the tree loses focus and turns off the buttons that act on a selected page.
		/// </summary>
		private void DisablePageButtons()
		{
			PageDelete.Enabled = false;
			MovePage.Enabled = false;
			SaveToDisk.Enabled = false;
		}

		private void BatchScanTB_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Acts only when a rectangle has been drawn: on the index tab its text is read by OCR into
		/// the transfer text, and on other tabs the area is cropped and shown in a dialog. Both
		/// paths clear the rectangle and switch the viewer back to pan mode.
		/// </summary>
		private void GDPictureViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            try{
                bool bIndexTab = iCaptureTabs.SelectedIndex == 1;
                if (bIndexTab)
                {
                    if(GDPictureViewer.IsRect())
                    {
                        int nLeft = 0;
                        int nTop = 0;
                        int nWidth = 0;
                        int nHeight = 0;

                        GDPictureViewer.GetRectCoordinatesOnDocument(ref nLeft, ref nTop, ref nWidth, ref nHeight);
                        GDPictureViewer.ClearRect();
                        GDPictureViewer.MouseMode = GdPicture.ViewerMouseMode.MouseModePan;

                        // A copy is scaled and read, so the shown page keeps the size that the next
                        // selection's coordinates refer to.
                        int nCurImageID = this.oGdImaging.CreateClonedGdPictureImage(this._currentViewer.GetLoadedImageID());

                        // The copy is scaled to 150 percent, so the selection is multiplied by
                        // 1.5; a 100 by 40 selection at (200, 300) becomes a region 150 by 60 at
                        // (300, 450).
                        this.oGdImaging.Scale(nCurImageID, 150, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
                        this.oGdImaging.SetROI((int)(nLeft * 1.5), (int)(nTop * 1.5), (int)(nWidth * 1.5), (int)(nHeight * 1.5));

                        // Tesseract OCR runs through GdPicture with the configured dictionary, and
                        // the text goes to ICUtil.AssignXferText.
                        string strOut = oGdImaging.OCRTesseractDoOCR(nCurImageID, GDUtil.GetConfiguredDictionary(), GDUtil.GetDictionaryPath(), "");
                        oGdImaging.ReleaseGdPictureImage(nCurImageID);
                        ICUtil.AssignXferText(strOut);
                        // GetBatchIndexer is expected to be non-null on the index tab, since
                        // IndexClicked creates the indexer when that tab opens.
                        _currentBatch.GetBatchIndexer().SetOCRSelection(true);
                        logManager.Debug("OCR " + strOut);

                    }
                } else
                {

                    if (GDPictureViewer.IsRect())
                    {
	                    int nLeft = 0;
	                    int nTop = 0;
	                    int nWidth = 0;
	                    int nHeight = 0;

	                    GDPictureViewer.GetRectCoordinatesOnDocument(ref nLeft, ref nTop, ref nWidth, ref nHeight);
	                    GDPictureViewer.ClearRect();
	                    GDPictureViewer.MouseMode = GdPicture.ViewerMouseMode.MouseModePan;

	                    int nCurImageID = this._currentViewer.GetLoadedImageID();
	                    // Nothing is cropped when the viewer reports image ID 0.
	                    if(nCurImageID != 0){
	                        int nNewImageID = oGdImaging.CreateClonedGdPictureImage(nCurImageID);
	                        oGdImaging.Crop(nNewImageID, nLeft, nTop, nWidth, nHeight);
	                        this.DisplayCroppedImage(nNewImageID);
	                        // The cropped copy is released only after the dialog and any save in
	                        // DisplayCroppedImage have finished with it.
	                        oGdImaging.ReleaseGdPictureImage(nNewImageID);
                        }
                    }
				}
                // The batch is unlocked after a mouse-up, including one that made no selection,
                // unless it is being indexed or holds unsaved changes.
                if (!bIndexTab && !_currentBatch.IsDirty())
                    _currentBatch.UnlockBatch();
            } catch(Exception exc)
            {
                logManager.Error("Exception in ScanMainForm.GDPictureViewer_MouseUp(). Message: " + exc.Message + exc.StackTrace);
            }
		}

		/// <summary>
		/// Shows a cropped image and acts on the dialog result. Yes saves it as a new file in the
		/// batch folder, adds a batch detail row and updates the tree; No saves it to a path the
		/// user picks; Retry overwrites the current page's image file and refreshes the viewer. Any
		/// other result does nothing.
		/// </summary>
		private void DisplayCroppedImage(int nImageID)
		{
			try{
				icImageInfo imgInfo = this._currentViewer.GetCurrentImage();
                string strFormat = imgInfo.GetFormat();

				// A new GUID makes the saved file name distinct from the other files in the batch
				// folder.
				Guid uniqueFileName = Guid.NewGuid();
				string strLabel = uniqueFileName.ToString() +"."+strFormat;
                using (CroppedImage croppedImg = new CroppedImage())
                {
                    croppedImg._strFormat = strFormat;
                    croppedImg._nImageID = nImageID;
                    DialogResult nAction = croppedImg.ShowDialog(this);

                    if (nAction == DialogResult.Yes)
                    {
                        int nBatchID = _currentBatch.GetBatchID();

                        // The batch folder is the root folder followed by the batch ID and a
                        // backslash, so the root folder is expected to end with a separator.
                        string strBatchFolder = this._strBatchRootFolder + nBatchID.ToString() + "\\";

                        string strFilePath = strBatchFolder + strLabel;

                        if (!Directory.Exists(strBatchFolder))
                        {
                            Directory.CreateDirectory(strBatchFolder);
                        }
                        GDUtil.SaveImageToFile(nImageID, strFormat, strFilePath);

                        this.dbManager.AddNewBatchDetail(nBatchID, strFormat, strLabel);
                        this.UpdateDocumentTree(_currentBatch);
                    } else if (nAction == DialogResult.No)
                    {
                        SaveFileDialog fileDlg = new SaveFileDialog();
                        fileDlg.Title = "Please select the destination file";
                        // The filter lists several image types, but the file is written in the
                        // current image's format whatever extension is chosen.
                        fileDlg.Filter = "Image files|*.tif;*.tiff;*.bmp;*.jpg;*.jpeg;*.png";
                        if (fileDlg.ShowDialog() != DialogResult.OK)
                            return;
                        GDUtil.SaveImageToFile(nImageID, strFormat, fileDlg.FileName);
                    } else if (nAction == DialogResult.Retry)
                    {
                        int nBatchID = _currentBatch.GetBatchID();

                        string strBatchFolder = this._strBatchRootFolder + nBatchID.ToString() + "\\";

                        string strOrigImage = imgInfo.GetImageFile();

                        if (!Directory.Exists(strBatchFolder))
                        {
                            Directory.CreateDirectory(strBatchFolder);
                        }
                        GDUtil.SaveImageToFile(nImageID, strFormat, strOrigImage);
                        this.UpdateViewerPages();
                    }
                }
            }
            catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.DisplayCroppedImage(). Message: "+exc.Message + exc.StackTrace);
				ICUtil.ErrorMessageBox("Error saving the cropped file.");
			}
		}

		// retrieve document array for given batch type
		protected ArrayList GetBatchDocList(int nBatchType)
		{
			try{
                logManager.Info("GetBatchDocList");

                if (_mDocListCache.ContainsKey(nBatchType))
                    return (ArrayList)_mDocListCache[nBatchType];

                ArrayList objList = new ArrayList();
                DataTable dt = dbManager.SelectDocumentObjectsByBatchType(nBatchType);
                DataRowCollection drc = dt.Rows;

                foreach (DataRow row in drc)
                {
                    string strID = row["Id"].ToString();
                    string strName = row["Name"].ToString();
                    int nID = ICUtil.StringToInteger(strID);
					ObjectType objType = new ObjectType(nID, "D", strName);
					objList.Add(objType);
				}
				_mDocListCache.Add(nBatchType, objList);
				return objList;
			}catch(Exception exc){
				logManager.Error("Exception in ScanMainForm.GetBatchDocList(). Message: "+exc.Message + exc.StackTrace);
				return null;
			}
		}

		// counlumn click to sort the list
		private void BatchListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Clicking the sorted column again reverses the order, and clicking another column
			// sorts by it ascending; the list is then refilled.
			if(e.Column == _nSortOrder)
				_bAscending = !(_bAscending);
			else
			{
				_nSortOrder = e.Column;
				_bAscending = true;
			}
			FillBatchList(0);
		}

		private void scanToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Choosing scan also rebuilds the steps, while choosing index only changes the user
			// type.
			this._userType = ScanMainForm.UserType_Scan;
			InitializeSteps();
		}

		private void indexToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this._userType = ScanMainForm.UserType_Index;
		}

		/// <summary>
		/// Changing the client action drops the current batch, rebuilds steps and controls for the
		/// selected action and refills the batch list.
		/// </summary>
		private void clientAction_SelectedIndexChanged(object sender, EventArgs e)
		{
			this._currentBatch = null;
			InitializeSteps();
			InitializeControls((string)this.clientAction.SelectedItem);
			FillBatchList(0);
		}

		/// <summary>
		/// When the current batch has unsaved changes the user may save them; declining marks the
		/// batch clean, so later dirty checks do not ask about these changes again.
		/// </summary>
		private void clientAction_Click(object sender, EventArgs e)
		{
			if(_currentBatch != null)
			{
				if(_currentBatch.IsDirty())
				{
					if(ICUtil.QuestionMessageBox("The batch " + _currentBatch.GetBatchName()+ " has unsaved changes. Do you want to save the changes?"))
					{
                        this.SaveBatchChanges();
					} else
					{
						_currentBatch.MarkClean();
                    }
                }
            }
            ShowStatusText("");
        }
    }
}

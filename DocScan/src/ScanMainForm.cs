/*
 * Shows one scanned batch as a tree and lets the user rearrange, delete and save its pages. The
 * tree has a single batch node; its children are document nodes, including an "Uncategorized"
 * node, and their children are page nodes. Each node's Tag holds an icBatch, icDocument or icPage,
 * and GetObjType returns "B", "D" or "P" for them. Rows from dbManager are merged into the tree;
 * drags and deletes change only the in-memory nodes, renumber pages and mark documents and the
 * batch dirty. SaveTreeBatch locks the batch, runs the queued deletes and moves, writes each dirty
 * document, unlocks, and rebuilds the tree from the database.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using log4net;
using MimeRo;
using ZalveTor;


namespace DocScan
{
	public partial class ScanMainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Adds a node for each stored document of _currentBatch that the tree under batchNode
		/// lacks. New nodes get image index 4 and the stored document name in brackets after the
		/// type description.
		/// </summary>
		private void UpdateExistingDocumentsInTree(TreeNode batchNode)
		{
			TreeNode docNode;
			string strTemp;
			int nDocID;
			int nDocTypeID;
			bool bFound;

			try
			{
				DataTable tblDocuments = dbManager.GetDocumentsForBatch(_currentBatch.GetBatchID());
				foreach(DataRow row in tblDocuments.Rows)
				{
					strTemp = row["ID"].ToString();
					nDocID = ICUtil.StringToInteger(strTemp);
					// Rows whose ID or type does not parse to a positive number are skipped, so
					// only stored, typed documents get nodes.
					if(nDocID <= 0)
						continue;

					strTemp = row["DocTypeId"].ToString();
					nDocTypeID = ICUtil.StringToInteger(strTemp);
					if(nDocTypeID <= 0)
						continue;

					strTemp = row["DocName"].ToString();

					bFound = false;
					int nCnt = batchNode.Nodes.Count;
					// A match needs the same type and the same positive ID. Unsaved nodes of that
					// type (ID <= 0) are passed over, so a stored document is never folded into
					// one of them.
					for(int i=0; i<nCnt; i++)
					{
						docNode = batchNode.Nodes[i];
						icDocument doc = (icDocument)docNode.Tag;
						if(nDocTypeID == doc.GetDocType())
						{
							if(doc.GetDocID() <= 0)
								continue;
							if(doc.GetDocID() == nDocID)
							{
								bFound = true;
								break;
							}
						}
					}
					if(!bFound)
					{
						 // InsertDocNode creates the icDocument with ID 0, so the stored ID has to
						 // be set here afterwards.
						 docNode = InsertDocNode(batchNode, nDocID, _currentBatch.GetBatchID(), nDocTypeID);
						if(docNode != null)
						{
							docNode.ImageIndex = 4;
							docNode.SelectedImageIndex = 4;
							icDocument doc = (icDocument)docNode.Tag;
							doc.SetDocID(nDocID);
							docNode.Text = docNode.Text + " (" + strTemp + ")";
						}
					}
				}
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.UpdateExistingDocumentsInTree(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error updating the existing documents in the tree view.");
			}
		}

		/// <summary>
		/// Finds the node a page of the given document belongs to. For nDocID &lt;= 0 this is the
		/// last "Uncategorized" node, or null if there is none. Otherwise it is the first node of
		/// the same type that is either unsaved or carries the same ID, and a new node is inserted
		/// when nothing matches.
		/// </summary>
		private TreeNode GetDocumentNode(TreeNode batchNode, int nDocID, int nDocType)
		{
			TreeNode docNode;
			icDocument doc;
			int nCnt;
			int i;

			try
			{
				logManager.Info("Get Document Node");
				logManager.Debug("Doc Id - " + nDocID);
				logManager.Debug("Doc Type Id - " + nDocType);

				if(nDocID <= 0)
				{
					nCnt = batchNode.Nodes.Count;
					for(i=nCnt-1; i>=0; i--)
					{
						docNode = batchNode.Nodes[i];
						if(docNode.Text == "Uncategorized")
							return docNode;
					}
					return null;
				}

				nCnt = batchNode.Nodes.Count;
				for(i=0; i<nCnt; i++)
				{
					docNode = batchNode.Nodes[i];
					doc = (icDocument)docNode.Tag;
					if(nDocType == doc.GetDocType())
					{
						if(doc.GetDocID() <= 0)
							return docNode;
						if(doc.GetDocID() == nDocID)
							return docNode;
					}
				}

				return InsertDocNode(batchNode, nDocID, _currentBatch.GetBatchID(), nDocType);
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.GetDocumentNode(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error getting the document node.");
				return null;
			}
		}


		/// <summary>
		/// Creates an unsaved document node and keeps "Uncategorized" after it. Example: for [A, B,
		/// Uncategorized] the backward scan stops at i = 2, giving [A, B, new, Uncategorized].
		/// Without an "Uncategorized" node the scan ends at -1, which is clamped to 0, so the new
		/// node goes first. Errors are shown to the user and return null.
		/// </summary>
		private TreeNode InsertDocNode(TreeNode batchTn, int nDocID, int nBatchID, int iDocType)
		{
			try
			{
				logManager.Info("Insert Document Node");
				logManager.Debug("Doc Id - " + nDocID);
				logManager.Debug("Batch Id - " + nBatchID);
				logManager.Debug("Doc Type Id - " + iDocType);

				string strDesc = dbManager.GetObjectTypeNameFromID(iDocType);
				// ID 0 marks the document as not yet stored. SaveBatchDocument creates the
				// database record for such a document when it is saved with pages and a nonzero
				// type.
				icDocument doc = new icDocument(0, "", nBatchID, iDocType, strDesc, false);

				TreeNode uncatNode;
				int nCnt = batchTn.Nodes.Count;

				TreeNode newNode = new TreeNode(strDesc, 1, 1);
				newNode.Tag = doc;
				int i=nCnt-1;
				for(; i>=0; i--)
				{
					uncatNode = batchTn.Nodes[i];
					if(uncatNode.Text == "Uncategorized")
						break;
				}
				if(i < 0)
					i = 0;
				batchTn.Nodes.Insert(i, newNode);
				newNode.Expand();
				return newNode;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.InsertDocNode(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error adding new document node to the batch tree.");
				return null;
			}
		}

		/// <summary>
		/// Checks only the document and page levels under batchNode, comparing page IDs with the
		/// batch detail ID. A null batchNode or an exception gives false.
		/// </summary>
		private bool DoesPageExistInTree(int iDetailID, TreeNode batchNode)
		{
			icPage page;

			try
			{
				if(batchNode == null)
					return false;

				foreach(TreeNode docNode in batchNode.Nodes)
				{
					foreach(TreeNode pageNode in docNode.Nodes)
					{
						page = (icPage)pageNode.Tag;
						if(page == null)
							continue;
						if(page.GetPageID() == iDetailID)
							return true;
					}
				}

				return false;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DoesPageExistInTree(). Message: " + excp.Message + excp.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// The inner loop returns on its first pass, so this is true as soon as any document node
		/// has at least one page node.
		/// </summary>
		private bool DoesAnyPageExistInTree(TreeNode batchNode)
		{
			try
			{
				if(batchNode == null)
					return false;

				foreach(TreeNode docNode in batchNode.Nodes)
				{
					foreach(TreeNode pageNode in docNode.Nodes)
					{
						return true;
					}
				}

				return false;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DoesAnyPageExistInTree(). Message: " + excp.Message + excp.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Searches from the front and compares the node text exactly. GetDocumentNode and
		/// InsertDocNode search from the back instead.
		/// </summary>
		private TreeNode GetUncategorizedNode(TreeNode batchNode)
		{
			try
			{
				foreach(TreeNode docNode in batchNode.Nodes)
				{
					if(docNode.Text == "Uncategorized")
						return docNode;
				}

				return null;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.GetUncategorizedNode(). Message: " + excp.Message + excp.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Turns the selection into a document node: a page gives its parent and a document gives
		/// itself. A batch node, no selection or an exception falls back to the "Uncategorized"
		/// node, which may itself be null.
		/// </summary>
		private TreeNode GetSelectedDocumentNode(TreeNode batchNode)
		{
			TreeNode selNode = DocTreeView.SelectedNode;
			TreeNode docNode = null;
			string strType;

			try
			{
				if(selNode != null)
				{
					icObject obj = (icObject)selNode.Tag;
					strType = obj.GetObjType();
					if(strType == "P")
						docNode = selNode.Parent;
					else if(strType == "D")
						docNode = selNode;
				}

				if(docNode == null)
					return GetUncategorizedNode(batchNode); 

				return docNode;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.GetSelectedDocumentNode(). Message: " + excp.Message + excp.StackTrace);
				return GetUncategorizedNode(batchNode);  
			}
		}

		/// <summary>
		/// For "B", pages are summed over all document nodes and one child is left out of the
		/// document count, clamped at 0. Example: children with 2, 0 and 5 pages give "Name : 7
		/// Pages, 2 Documents". For "B" the root node is used rather than curNode. Any other type
		/// leaves the text empty, so the status line is cleared.
		/// </summary>
		private void UpdateNodeCount(TreeNode curNode, string strType)
		{
			string strTemp = "";

			if(strType == "B")
			{
				int nPageCnt = 0;
				int nDocCnt;
				TreeNode batchNode = DocTreeView.Nodes[0];
				nDocCnt = batchNode.Nodes.Count - 1;
				if(nDocCnt < 0)
					nDocCnt = 0;
				foreach(TreeNode docNode in batchNode.Nodes)
				{
					nPageCnt = nPageCnt + docNode.Nodes.Count;
				}
				strTemp = batchNode.Text + " : " + nPageCnt.ToString() + " Pages, " + nDocCnt.ToString() + " Documents";
				
			}
			else if(strType == "D")
			{
				strTemp = curNode.Text + " : " + curNode.Nodes.Count.ToString() + " Pages";
			}

			ShowStatusText(strTemp);
		}

		/// <summary>
		/// Adds newly stored pages without rebuilding the tree. It falls back to FillDocumentTree
		/// when the tree is empty, when the root belongs to a different batch, or when no document
		/// node can be resolved. Otherwise new detail rows go under the selected document, or under
		/// "Uncategorized" when discarded.
		/// </summary>
		private void UpdateDocumentTree(icBatch curBatch)
		{
			TreeNode batchNode;
			TreeNode docNode;
			TreeNode pageNode;
			icBatch dbBatch;
			icDocument doc;
			icPage page;

			int nBatchID;
			int nDetailID;
			int nPageNo;
			string strTemp;
			string strFormat;
			string strFileName;
			int nDocID;
			int nDocPageNo;
			string strStatus;
			int iDocType;
			string strDocName;
			DataTable tblBatchDetails;


			try
			{
				logManager.Info("Update Document Tree");

				if(DocTreeView.Nodes.Count <= 0)
				{
					FillDocumentTree(curBatch);
					return;
				}

				batchNode = DocTreeView.Nodes[0];
				dbBatch = (icBatch)batchNode.Tag;
				if(dbBatch.GetBatchID() != curBatch.GetBatchID())
				{
					FillDocumentTree(curBatch);
					return;
				}
						
				docNode  = GetSelectedDocumentNode(batchNode);
				if(docNode == null)
				{
					FillDocumentTree(curBatch);
					return;
				}
      
				nBatchID = curBatch.GetBatchID();
				doc = (icDocument)docNode.Tag;
				tblBatchDetails = dbManager.SelectBatchDetailWithDocTypeForBatch(nBatchID);
				InitializeProgressBar(tblBatchDetails.Rows.Count);
				foreach(DataRow row in tblBatchDetails.Rows)
				{
					TreeNode parentNode;
					parentNode = docNode;

					strTemp = row["Id"].ToString();
					nDetailID = ICUtil.StringToInteger(strTemp);

					// Rows already in the tree are skipped, so calling this again only appends
					// pages added since the last call.
					if(DoesPageExistInTree(nDetailID, batchNode))
						continue;

					strTemp = row["PageNo"].ToString();
					nPageNo = ICUtil.StringToInteger(strTemp);
					strFormat = row["Format"].ToString();
					strFileName = row["FileName"].ToString();
					strTemp = row["DocumentId"].ToString();
					nDocID = ICUtil.StringToInteger(strTemp);
					strTemp = row["DocPage"].ToString();
					nDocPageNo = ICUtil.StringToInteger(strTemp);
					strStatus = row["Status"].ToString();
					iDocType = 0;
					strTemp = row["DocTypeId"].ToString();
					// An empty DocTypeId keeps the type at 0 instead of being parsed.
					if(strTemp.Length > 0)
						iDocType = ICUtil.StringToInteger(strTemp);
					strDocName = row["DocName"].ToString();
					page = new icPage(nDetailID, nBatchID, nDocID, nPageNo, nDocPageNo, strFileName, strFormat);
					page.SetPageType(strStatus);
					// Status "D" detaches the page from any document and files it under
					// "Uncategorized". nDocID = -1 makes the label below use the batch page
					// number.
					if(strStatus == "D")
					{
						page.SetDiscard(true);
						page.SetDocument(0);
						nDocID = -1;
						strDocName = "";
						parentNode = GetUncategorizedNode(batchNode);
					}

					// Example: DocumentId 7, DocPage 2 and PageNo 15 give "Page 2", while
					// DocumentId 0 gives "Page 15". RecalculatePageNumbers later rewrites these
					// labels with positions.
					int nPNo = nDocPageNo;
					if(nDocID <= 0)
						nPNo = nPageNo;

					pageNode = new TreeNode("ID " + nDetailID + ", Page " + nPNo, 2, 2);

					pageNode.Tag = page;
					parentNode.Nodes.Add(pageNode);
					// The selected document is marked dirty and its count is refreshed from
					// docNode for every added row, even when the page went under "Uncategorized".
					doc.MarkDirty();
					doc.SetPageCount(docNode.Nodes.Count);
					IncrementProgressBar();
				}
				CloseProgressBar();
				// Renumbering comes before the reload so page positions and labels are final when
				// the viewer is filled.
				RecalculatePageNumbers(docNode);
				ReloadDocument(docNode);
				docNode.Expand();
			}
			catch(Exception excp)
			{
				CloseProgressBar();
				logManager.Error("Exception in ScanMainForm.UpdateDocumentTree(). Message: " + excp.Message + excp.StackTrace);
				FillDocumentTree(curBatch);  // This may result in another exception - but until we find the root cause we continue with it.
			}
		}

		/// <summary>
		/// The steps run in a set order: queued page deletes, page moves and document deletes
		/// first, then each document node is written. Each helper catches its own errors, so one
		/// failure does not stop the steps after it. The root node's batch is saved, but
		/// _currentBatch is what gets marked clean.
		/// </summary>
		private void SaveBatchChanges()
		{
			TreeNode batchNode;
			TreeNode docNode;

			try
			{
				logManager.Info("Save Batch Changes");
				batchNode = DocTreeView.Nodes[0];
				if(batchNode != null)
				{
					icBatch batch = (icBatch)batchNode.Tag;
					logManager.Debug("Batch - " + batch.GetBatchName());

					DeleteMarkedPages(batch);
					MoveMarkedPages(batch);
					DeleteMarkedDocuments(batch);
          
					int i;
					int nCnt = batchNode.Nodes.Count;
					// One extra step is added, and the loop never fills it.
					InitializeProgressBar(nCnt+1);
					for(i=0; i<nCnt; i++)
					{
						docNode = batchNode.Nodes[i];
						logManager.Debug("Batch Document - " + docNode.Text);
						SaveBatchDocument(docNode, batch.GetBatchID());
						IncrementProgressBar();
					}
					CloseProgressBar();
				}
				if(_currentBatch != null)
				{
					_currentBatch.MarkClean();
					_currentBatch.ResetBatchIndexer();
				}
				SaveBatch.Enabled = false;

			}
			catch(Exception excp)
			{
				CloseProgressBar();
				logManager.Error("Exception in ScanMainForm.SaveBatchChanges(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error saving the batch changes.");
			}
		}

		/// <summary>
		/// Page files are removed under _strBatchRootFolder. The list is reset only if every delete
		/// succeeds, so a failure leaves the IDs queued for the next save.
		/// </summary>
		private void DeleteMarkedPages(icBatch curBatch)
		{
			try
			{
				logManager.Info("Delete Marked Pages");
				ArrayList deleteList = curBatch.GetDeleteList();
				foreach(int nDetailID in deleteList)
				{
					BatchUtil.DeleteBatchPage(curBatch.GetBatchID(), nDetailID, _strBatchRootFolder);
				}
				curBatch.ResetDeleteList();
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DeleteMarkedPages(). Message: " + excp.Message + excp.StackTrace);
			}
		}


		private void DeleteMarkedDocuments(icBatch curBatch)
		{
			try
			{
				logManager.Info("Delete Marked Documents");
				ArrayList deleteDocList = curBatch.GetDeleteDocList();
				foreach(int nDocID in deleteDocList)
				{
					BatchUtil.DeleteBatchDocument(curBatch.GetBatchID(), nDocID, _strBatchRootFolder, _strDocumentFolder);
				}
				curBatch.ResetDeleteDocList();
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DeleteMarkedDocuments(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		/// <summary>
		/// moveList maps a batch detail ID to its destination batch ID. After all pages are moved,
		/// each destination is unlocked if this session holds its lock. An empty map returns before
		/// the reset.
		/// </summary>
		private void MoveMarkedPages(icBatch curBatch)
		{
			try
			{
				logManager.Info("Move Marked Pages");
				Hashtable moveList = curBatch.GetMoveList();
				if(moveList.Count <= 0)
					return;

				foreach(int nDetailID in moveList.Keys)
				{
					int nDestBatchID = (int)moveList[nDetailID];
					BatchUtil.MoveBatchPage(curBatch.GetBatchID(), nDetailID, nDestBatchID, _strBatchRootFolder);
				}
				foreach(int nDestBatchID in moveList.Values)
				{
					// A destination that appears for several pages is checked once per page.
					icBatch destBatch = new icBatch(nDestBatchID, "", 0, "", _strSessionID, _iCurrentStep);
					if(destBatch.IsBatchLocked() && destBatch.IsSelfLocked())
						destBatch.UnlockBatch();
				}
				curBatch.ResetMoveList();
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.MoveMarkedPages(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		/// <summary>
		/// Writes one document node only when it is dirty. An unsaved node with no pages is just
		/// marked clean. An unsaved node of type 0 has its pages detached and their changed batch
		/// page numbers stored. Any other unsaved node gets a new record with all its pages
		/// attached. A stored node with no pages has its record deleted. A stored node with pages
		/// has only its changed pages updated.
		/// </summary>
		private void SaveBatchDocument(TreeNode docTn, int iBatchID)
		{
			TreeNode pageNode;
			icDocument doc;
			icPage page;
			int i;
			int nDocID;
			int nDocType;
			int nNodeCount;

			try
			{
				logManager.Info("Save Batch Document");
				logManager.Debug("Batch Id - " + iBatchID);

				doc = (icDocument)docTn.Tag;
				logManager.Debug("Document - " + doc.GetDocName());
				if(!doc.IsDirty())
					return;
				nDocID = doc.GetDocID();
				nDocType = doc.GetDocType();
				nNodeCount = docTn.Nodes.Count;
				if(nDocID <= 0)
				{
					if(nNodeCount <= 0)
					{
						doc.MarkClean();
						return;
					}

					if(nDocType == 0)
					{
						for(i=0; i<nNodeCount; i++)
						{
							pageNode = docTn.Nodes[i];
							page = (icPage)pageNode.Tag;
							// A page that still points at a stored document is detached, with its
							// document and document page number set to 0.
							if(page.GetDocID() > 0)
							{
								dbManager.UpdateDocumentDetail(page.GetPageID(), 0, 0);
								page.SetDocument(0);
								page.SetDBDocPageNo(0);
							}
							if(page.GetPageNo() != page.GetDBPageNo())
							{
								dbManager.UpdateBatchDetail(page.GetPageID(), 0, page.GetPageNo(), "", "");
								page.SetDBPageNo(page.GetPageNo());
							}
						}
					}
					else
					{
						// The new ID is written back to both the pages and the document, so a
						// second save takes the stored-document branch.
						nDocID = dbManager.CreateNewDocument(iBatchID, nDocType, doc.GetDocName());
						for(i=0; i<nNodeCount; i++)
						{
							pageNode = docTn.Nodes[i];
							page = (icPage)pageNode.Tag;
							dbManager.UpdateDocumentDetail(page.GetPageID(),  nDocID, page.GetDocPageNo());
							page.SetDocument(nDocID);
						}
						doc.SetDocID(nDocID);
					}
	  
					doc.MarkClean();
				}
				else
				{
					if(nNodeCount <= 0)
					{
						dbManager.DeleteDocument(nDocID, false);
						// Resetting the ID to 0 makes the node count as unsaved afterwards.
						doc.SetDocID(0);
					}
					else
					{
						for(i=0; i<nNodeCount; i++)
						{
							pageNode = docTn.Nodes[i];
							page = (icPage)pageNode.Tag;
							// Example: a page stored as document page 3 that now sits first has
							// GetDocPageNo 1, which differs from 3, so the row is updated and the
							// stored values are synced.
							if(page.GetDocID() != nDocID || page.GetDBPageNo() != page.GetPageNo() || page.GetDBDocPageNo() != page.GetDocPageNo())
							{
								dbManager.UpdateDocumentDetail(page.GetPageID(),  nDocID, page.GetDocPageNo());
								page.SetDocument(nDocID);
								page.SetDBPageNo(page.GetPageNo());
								page.SetDBDocPageNo(page.GetDocPageNo());
							}
						}
					}
					doc.MarkClean();
				}
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.SaveBatchDocument(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error saving the document.");
			}
		}

		private void SaveBatch_Click(object sender, System.EventArgs e)
		{
			SaveTreeBatch();
		}

		/// <summary>
		/// The save is refused if another session holds the lock or if LockBatch fails. After
		/// saving, the lock is released and FillDocumentTree rebuilds the tree from the database,
		/// which replaces every in-memory node.
		/// </summary>
		private void SaveTreeBatch()
		{
			try
			{

				if((_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()) || !_currentBatch.LockBatch())
				{
					DisplayBatchLockedMessage();
					return;
				}
    			
				SaveBatchChanges();

				_currentBatch.UnlockBatch();

				FillDocumentTree(_currentBatch);
				ManageIndexTabDisplay();
				ShowStatusText("Batch changes saved");
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.SaveBatch_Click(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error saving the batch.");
			}
		}

		private ListViewItem GetSelectedBatchItem()
		{
			try
			{
				logManager.Info("Get Selected Batch Item");
				ListViewItem item = null;

				// With several items selected, only the first one is used.
				if(BatchListView.SelectedItems.Count > 0)
					item = BatchListView.SelectedItems[0];

				if(item != null)
					logManager.Debug("Batch Item - " + item.Text);

				return item;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.GetSelectedItem(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error displaying the selected batch.");
				return null;
			}
		}

		/// <summary>
		/// Refills the viewer with one image per page, in tree order. Paths are built as root +
		/// batch ID + "\" + file name, for example root "C:\B\", batch 12 and "p.tif" give
		/// "C:\B\12\p.tif", so the root must end with a separator. A document with no pages leaves
		/// the viewer's document at -1.
		/// </summary>
		private void ReloadDocument(TreeNode docNode)
		{
			int i;
			int nCnt;
			int nDocID;
			string strFileName;
			string strPath;
			icPage page;
			TreeNode pageNode;

			try
			{
				logManager.Info("Reload Document");
				_currentViewer.ClearImages();
				_currentViewer.SetDocument(-1);
				icDocument doc = (icDocument)docNode.Tag;
				logManager.Debug("Doc - " + doc.GetDocName());
				nDocID = doc.GetDocID();
				nCnt = docNode.Nodes.Count;
				for(i=0; i<nCnt; i++)
				{
					pageNode = docNode.Nodes[i];
					page = (icPage)pageNode.Tag;
					strFileName = page.GetFileName();
					strPath = _strBatchRootFolder + page.GetBatchID() + "\\" + strFileName;
					_currentViewer.AddSingleImage(strPath, page.GetFormat());
					_currentViewer.SetDocument(nDocID);
				}
				// PageCombo.Tag keeps the node whose pages are now in the viewer.
				PageCombo.Tag = docNode;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.ReloadDocument(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error reloading the document.");
			}
		}


		private void DocTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			UpdateViewerPages();			
		}
		
		/// <summary>
		/// For a page node, the viewer is reloaded only when the page's document ID differs from
		/// the viewer's. The page is then shown by its index within its parent. Any other node
		/// resets the viewer, disables the page buttons and shows the counts.
		/// </summary>
		private void UpdateViewerPages()
		{
			TreeNode parentNode;
			icPage page;

			try
			{
				logManager.Info("Update View Pages");
				TreeNode selNode = DocTreeView.SelectedNode;
				logManager.Debug("Selected Node - " + selNode.Text);
				icObject obj = (icObject)selNode.Tag;
				if(obj.GetObjType() == "P")
				{
					int index = selNode.Index;
					page = (icPage)obj;
					int docID = page.GetDocID();
					if(docID != _currentViewer.GetDocumentID())
					{
						parentNode = selNode.Parent;
						ReloadDocument(parentNode);
					}
					_currentViewer.ViewPage(index, -4, 0);

					PageDelete.Enabled = true;
					if(_currentBatch != null)
						MovePage.Enabled = !_currentBatch.IsDirty();
					SaveToDisk.Enabled = true;
					EnableImageButtons(true);
					ShowStatusText("");
				}
				else
				{
					_currentViewer.Reset();
					PageDelete.Enabled = false;
					MovePage.Enabled = false;
					SaveToDisk.Enabled = false;
					EnableImageButtons(false);
					UpdateNodeCount(selNode, obj.GetObjType());
				}
				logManager.Info("Exit Update View Pages");
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.UpdateViewerPages(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error displaying the selected page.");
			}

		}

		/// <summary>
		/// Only page nodes that are not discarded can be dragged. _sourceNode keeps the dragged
		/// node for DragDrop, and the node text is sent as the data that DragEnter tests for.
		/// </summary>
		private void DocTreeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			icPage page;

			try
			{
				TreeNode pageNode = (TreeNode) e.Item;
				icObject obj = (icObject)pageNode.Tag;
				if(obj.GetObjType() == "P")
				{
					page = (icPage)obj;
					if(page.IsDiscarded())
					{
						_sourceNode = null;
						return;
					}

					//Set the drag node and initiate the DragDrop
					_sourceNode = pageNode;
					DocTreeView.DoDragDrop(pageNode.Text, DragDropEffects.Move);
				}
				else
					_sourceNode = null;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DocTreeView_ItemDrag(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		private void DocTreeView_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				if(e.Data.GetDataPresent(DataFormats.Text))
					e.Effect = DragDropEffects.Move;
				else
					e.Effect = DragDropEffects.None;
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DocTreeView_DragEnter(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		/// <summary>
		/// Restores the colours of the previously highlighted node and highlights the node under
		/// the cursor.
		/// </summary>
		private void DocTreeView_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				if(_prevNode != null)
				{
					_prevNode.ForeColor = _nodeForeColor;
					_prevNode.BackColor = _nodeBackColor;
				}

				//set the drop effect to move the treenode to a new location in the tree
				e.Effect = DragDropEffects.Move;

				//get the mouse position
				Point pt = DocTreeView.PointToClient(new Point(e.X, e.Y));

				//get the node at the mouse position
				TreeNode targetNode = DocTreeView.GetNodeAt(pt);

				if(targetNode != null)
				{
					_prevNode = targetNode;
					_prevNode.BackColor = System.Drawing.Color.DarkBlue;
					_prevNode.ForeColor = System.Drawing.Color.White;
				}

				TreeView tView = sender as TreeView;
				Point formP = tView.PointToClient(new Point(e.X,e.Y));
				// visibleLen is the distance from the cursor to the bottom edge. With a height of
				// 200, Y = 150 gives 50, which is under 100, so the view scrolls down. Y = 30
				// gives 170, so it scrolls up. At exactly Y = 100 neither branch runs.
				int visibleLen = tView.Height - formP.Y;

				//if near to bottom, scroll down
				if((visibleLen < tView.Height/2) && (visibleLen > 0))
				{
					TreeNode targetNode1 = tView.GetNodeAt(formP.X,formP.Y);
					if(targetNode1.NextVisibleNode != null)
						targetNode1.NextVisibleNode.EnsureVisible();
				}

				//if near to top, scroll up
				if((visibleLen > tView.Height/2) && (visibleLen < tView.Height))
				{
					TreeNode targetNode1 = tView.GetNodeAt(formP.X,formP.Y);
					if(targetNode1.PrevVisibleNode != null)
						targetNode1.PrevVisibleNode.EnsureVisible();
				}
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DocTreeView_DragOver(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		/// <summary>
		/// A drop on the batch node is ignored, and any other drop needs the batch lock. A drop on
		/// a page inserts the page at that position in the target's document. A drop on a document
		/// node appends the page only when bReload is set.
		/// </summary>
		private void DocTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			try
			{
				Point pt = DocTreeView.PointToClient(new Point(e.X, e.Y));
				TreeNode targetNode = DocTreeView.GetNodeAt(pt);

				// Set the correct colors of nodes in case of drag over
				if(_prevNode != null)
				{
					_prevNode.ForeColor = _nodeForeColor;
					_prevNode.BackColor = _nodeBackColor;
					_prevNode = null;
				}

				if(_sourceNode == null)
					return;

				if(targetNode != null)		
				{   
					// A new node is built because the original is removed from the tree
					// afterwards. Both nodes share the same page object.
					TreeNode sourceNode = new TreeNode(_sourceNode.Text, _sourceNode.ImageIndex, _sourceNode.SelectedImageIndex);
					sourceNode.Tag = _sourceNode.Tag;
					icObject obj = (icObject)targetNode.Tag;
					if(obj.GetObjType() == "B")
					{
						_sourceNode = null;
						return;
					}

					if((_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked()) || !_currentBatch.LockBatch())
					{
						DisplayBatchLockedMessage();
						return;
					}

					if(obj.GetObjType()== "P")
					{
						TreeNode oldDocNode;
						icDocument oldDoc;
						oldDocNode = _sourceNode.Parent;
						oldDoc = (icDocument)oldDocNode.Tag;
						int nNodeIndex;
						TreeNode newDocNode;
						icDocument newDoc;

						nNodeIndex = targetNode.Index;
						newDocNode = targetNode.Parent;
						newDoc = (icDocument)newDocNode.Tag;
						newDocNode.Nodes.Insert(nNodeIndex, sourceNode);
						_sourceNode.Remove();
						RecalculatePageNumbers(newDocNode);
						oldDoc.MarkDirty();
						newDoc.MarkDirty();

						// bReload is set when the document IDs differ, or when the target is
						// unsaved and its type differs from the source's, or when the target is
						// unsaved with type 0 and the source's type is nonzero. Example: two
						// unsaved documents of type 3 give false.
						bool bReload = false;
						if(oldDoc.GetDocID() != newDoc.GetDocID())
							bReload = true;
						if(newDoc.GetDocID() == 0)
						{
							if(newDoc.GetDocType() == 0)
							{
								if(oldDoc.GetDocType() != 0)
								{
									bReload = true;
								}
							}
							else
							{
								if(oldDoc.GetDocType() != newDoc.GetDocType())
									bReload = true;
							}
						}
						if(bReload)
						{
							// The source document is renumbered only when bReload is set. The
							// target document was already renumbered above.
							RecalculatePageNumbers(oldDocNode);
						}
						if(_currentBatch != null)
						{
							_currentBatch.MarkDirty();
						}
						ReloadDocument(newDocNode);
					}
					else if(obj.GetObjType() == "D")
					{
						TreeNode oldDocNode;
						icDocument oldDoc;
						oldDocNode = _sourceNode.Parent;
						oldDoc = (icDocument)oldDocNode.Tag;

						icDocument newDoc = (icDocument)obj;

						bool bReload = false;
						if(oldDoc.GetDocID() != newDoc.GetDocID())
							bReload = true;
						if(newDoc.GetDocID() == 0)
						{
							if(newDoc.GetDocType() == 0)
							{
								if(oldDoc.GetDocType() != 0)
								{
									bReload = true;
								}
							}
							else
							{
								if(oldDoc.GetDocType() != newDoc.GetDocType())
									bReload = true;
							}
						}
						// When bReload is false, nothing moves. The batch may then stay clean even
						// though the lock was taken.
						if(bReload)
						{
							targetNode.Nodes.Add(sourceNode);
							_sourceNode.Remove();
							RecalculatePageNumbers(oldDocNode);
							RecalculatePageNumbers(targetNode);
							oldDoc.MarkDirty();
							newDoc.MarkDirty();
							if(_currentBatch != null)
							{
								_currentBatch.MarkDirty();
							}
							ReloadDocument(targetNode);
						}
					}

				}

				// Set the drag node to null
				_sourceNode = null;

				// A dirty batch enables Save and disables delete and move until it is saved.
				if(_currentBatch != null && _currentBatch.IsDirty())
				{
					SaveBatch.Enabled = true;         
					PageDelete.Enabled = false;
					MovePage.Enabled = false;
				}
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.DocTreeView_DragDrop(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		/// <summary>
		/// Sets page numbers to the 1-based positions of the pages and relabels their nodes. Pages
		/// under "Uncategorized" get batch page numbers; pages in other documents get document page
		/// numbers. Non-document nodes are ignored.
		/// </summary>
		private void RecalculatePageNumbers(TreeNode docTn)
		{
			icObject obj;
			bool bUncat;
			int i;
			int nCnt;
			TreeNode pageNode;
			icPage page;

			try
			{
				logManager.Info("Recalculate Page Numbers");
				obj = (icObject)docTn.Tag;
				logManager.Debug("Node - " + docTn.Text);
				if(obj.GetObjType() != "D")
					return;

				bUncat = false;
				if(docTn.Text == "Uncategorized")
					bUncat = true;
				nCnt = docTn.Nodes.Count;
				InitializeProgressBar(nCnt);
				for(i=0; i<nCnt; i++)
				{
					pageNode = docTn.Nodes[i];
					page = (icPage)pageNode.Tag;
					if(bUncat)
						page.SetPageNo(i+1);
					else
						page.SetDocPageNo(i+1);
					pageNode.Text = "ID " + page.GetPageID() + ", Page " + (i+1);
					IncrementProgressBar();
				}
				CloseProgressBar();
			}
			catch(Exception excp)
			{
				CloseProgressBar();
				logManager.Error("Exception in ScanMainForm.RecalculatePageNumbers(). Message: " + excp.Message + excp.StackTrace);
			}
		}

		private void PageDelete_Click(object sender, System.EventArgs e)
		{
			DeletePage();
		}
		
		/// <summary>
		/// Removes the selected page from the tree and queues its ID; the file and record are only
		/// deleted when the batch is saved. The user must confirm and the batch must be lockable.
		/// </summary>
		private void DeletePage()
		{
			TreeNode pageNode;
			TreeNode docNode;
			icObject obj;
			icPage page;
			icDocument doc;
			TreeNode nextNode;

			try
			{
				if(_currentBatch.IsBatchLocked() && !_currentBatch.IsSelfLocked())
				{
					DisplayBatchLockedMessage();
					return;
				}

				pageNode = DocTreeView.SelectedNode;
				obj = (icObject)pageNode.Tag;
				if(obj.GetObjType() != "P")
					return;
				if(!ICUtil.QuestionMessageBox("Do you want to delete the selected page?"))
				{
					return;
				}

				page = (icPage)obj;
				docNode = pageNode.Parent;

				if(!_currentBatch.LockBatch())
				{
					ICUtil.WarningMessageBox("This batch cannot be locked for updation. Cannot proceed with this operation. ");
					return;
				}

				_currentBatch.AddToDeleteList(page.GetPageID());

				// The next page node is looked up before the removal, while pageNode still has its
				// position in the tree.
				nextNode = GetNextPageNode(pageNode);
				pageNode.Remove();
				RecalculatePageNumbers(docNode);
				doc = (icDocument)docNode.Tag;
				doc.MarkDirty();
				_currentBatch.MarkDirty();
				doc.SetPageCount(docNode.Nodes.Count);
				SaveBatch.Enabled = true;
				// When no later page exists, the document node is selected. Otherwise the viewer
				// is reloaded without the deleted page and the next page is shown.
				if(nextNode == null)
					DocTreeView.SelectedNode = docNode;
				else
				{
					ReloadDocument(docNode);
					DocTreeView.SelectedNode = nextNode;
					UpdateViewerPages();
				}
				DocTreeView.Select();
			}
			catch(Exception excp)
			{
				logManager.Error("Exception in ScanMainForm.PageDelete_Click(). Message: " + excp.Message + excp.StackTrace);
				ICUtil.ErrorMessageBox("Error deleting page.");
			}
		}
	}
}

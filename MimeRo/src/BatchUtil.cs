using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;

namespace MimeRo
{
	/// <summary>
	/// Summary description for BatchUtil.
	/// </summary>
	public class BatchUtil
	{
        protected static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Builds one output file per document in the batch. Documents whose stored file name
		/// already exists in their folder are skipped, so running this twice does not rebuild them.
		/// Any exception stops the whole loop and shows a message box.
		/// </summary>
		public static void CreateMultiPageDocuments( int inBatchID, string strDocumentRootFolder, string strBatchRootFolder )
		{
			try
			{
                logManager.Info("Create MultPageDocuments");
                logManager.Debug("Batch - " + inBatchID);
				
				// check params
				if ( inBatchID <= 0 )
				{
					return;
				}

				// get objects etc
				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );
				
				// get all the documents for this batch
				string strFormat = "TIF";
				DataTable dtAllDocs = da.GetDocumentsForBatch( inBatchID );
				foreach ( DataRow dr in dtAllDocs.Rows )
				{
					// get the delta, id and create the id folder if it doesnt exist
					string strID = dr[0].ToString();
					// Rows whose first column does not convert to a positive ID are skipped.
					int nDocID = ICUtil.StringToInteger( strID );
					if ( nDocID <= 0 )
					{
						continue;
					}

					// delta
					int nDelta = nDocID / 100;

                    // check document folder
					string strFolder = strDocumentRootFolder + nDelta + @"\";
                    if ( !Directory.Exists(strFolder) )
				    {
					    Directory.CreateDirectory( strFolder );
				    }

                    // document name
                    string strDocFile = dr["FileName"].ToString().Trim();
                    if ( strDocFile.Length > 0)
                    {
                        string strExistingFile = strFolder + strDocFile;
                        if ( File.Exists( strExistingFile) )
                        {
                            continue;
                        }
                    }

					// create random filename
					Guid guid = Guid.NewGuid(  );
					// The file is created without an extension here. The extension is added from
					// the format once that format is known.
					string strFilePath = strFolder + guid;			
					string strDBFile = guid + ""; 
					
					// image pages default to tiff
					strFormat = "TIF";

					// create the document file, returns the format too which we may not know if its a dbfile
					bool bRes = CreateDocumentMultiPageFile( inBatchID, nDocID, strFilePath, strBatchRootFolder, ref strFormat);	
					// The database row is only updated when a file was written. A document with no
					// active pages keeps no file name and is tried again on the next run.
					if ( bRes )
					{
						// update the fields in the db
						strDBFile = strDBFile + "." + strFormat.ToLower(  );
						da.UpdateDocumentFile( nDocID, strDBFile, strFormat );
					}
				}
			}
			catch ( Exception eBTOA )
			{
                logManager.Error("Exception in BatchUtil.CreateMultiPageDocuments(). Message: " + eBTOA.Message + eBTOA.StackTrace);
                ICUtil.ErrorMessageBox("Error creating multipage documents in the batch.");
			}
		}

		/// <summary>
		/// Returns true once a file has been written at strFilePath plus an extension. strFormat
		/// stays as passed in for images and is replaced by the page's format for a copied file.
		/// The first page that is not an image is copied on its own and ends the method, so image
		/// pages before or after it are not included.
		/// </summary>
		public static bool CreateDocumentMultiPageFile( int nBatchID, int nDocID, string strFilePath , string strBatchRootFolder, ref string strFormat )
		{
			try
			{
                logManager.Info("Create MultiPage File");
                logManager.Debug("Batch - " + nBatchID);
                logManager.Debug("Doc - " + nDocID);
                logManager.Debug("File - " + strFilePath);
                // check params
                if (nDocID <= 0)
                {
                    return false;
                }

				// get objects etc
				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );

				// get all the pages for this document
				string strPageFile = "";
				string strPageFormat = "";
				string strFiles = "";
				strFiles += strFilePath;
                // Only pages with status "A" are used.
                DataTable dtAllPages = da.SelectBatchDetailsByDocumentAndStatus(nDocID, "A");
				ArrayList arrPageFiles = new ArrayList(  );
				foreach ( DataRow dr in dtAllPages.Rows )
				{
					// get the page file
					strPageFile = dr[ "FileName" ].ToString(  );
					
					// get the page format
					strPageFormat = dr[ "Format" ].ToString(  ).Trim().ToUpper(  );
					
					// path
					string strPath =  strBatchRootFolder + nBatchID + @"\" + strPageFile ;
					
					// check format
					if ( strPageFormat == "BMP" || strPageFormat == "TIF" || strPageFormat == "PNG" || strPageFormat == "GIF" || strPageFormat == "JPG")
					{
						arrPageFiles.Add( strPath );
					}
					else
					{
						// must be just a file copy
						strFormat = strPageFormat;
						// For example, a page format of "PDF" produces "<guid>.pdf".
						string strFile = strFilePath + "." + strFormat.ToLower(  );
					
						// copy to doc folder
						ICUtil.SafeCopyFile( strPath, strFile );

						// done
						return true;
					}
				}		
			
				// check size of file array
				if ( arrPageFiles.Count > 0 )
				{
					// file name
					string strFile = strFilePath + "." + strFormat.ToLower(  );
					
					// create
					GDUtil.CreateMultiPageTiff( strFile, arrPageFiles );

					// done
					return true;
				}
			}
			catch ( Exception eBNF )
			{
                logManager.Error("Exception in BatchUtil.CreateDocumentMultiPageFile(). Message: " + eBNF.Message + eBNF.StackTrace);
                ICUtil.ErrorMessageBox("Error creating multipage document file.");
			}

			// Also reached when there are no pages and when nDocID is not positive.
			return false;
		}

		/// <summary>
		/// The database row is deleted before the file. If deleting the file fails, the row is
		/// already gone and the error is only logged.
		/// </summary>
		public static void DeleteBatchPage( int iBatchID, int iDetailID, string strBatchFolder )
		{
			try
			{
                logManager.Info("Delete Batch Page");
                logManager.Debug("Page - " + iDetailID);

                // check params
                if (iDetailID <= 0)
                {
                    return;
                }

				// get objects etc
				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );
				
				// get the page folder details
				string strFile = da.GetBatchPageFile( iDetailID ); // page id based
				string strPageFilePath = strBatchFolder + iBatchID + @"\" + strFile; 

				// delete the batch detail record
                da.DeleteBatchDetail( iDetailID );

				// delete the page file
				System.IO.FileInfo file = new System.IO.FileInfo( strPageFilePath );
				if ( file.Exists )
					file.Delete(  );
			}
			catch ( Exception eBDBP )
			{
                logManager.Error("Exception in BatchUtil.DeleteBatchPage(). Message: " + eBDBP.Message + eBDBP.StackTrace);
			}
		}

		/// <summary>
		/// Deletes document files, then document rows, then detail rows, then the batch row, then
		/// the page folder. The batch row goes only after its child rows. Errors are logged only,
		/// so a failure partway leaves a partial delete.
		/// </summary>
		public static void DeleteBatch( int inBatchID, string strRootFolder, string strDocFolder )
		{
			try
			{
                logManager.Info("Delete Batch");
                logManager.Debug("Batch ID - " + inBatchID);

                // check params
                if ( inBatchID <= 0 )
				{
					return;
				}
				
				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );

				// delete the document pages
				DataTable dtAllDocs = da.GetDocumentsForBatch( inBatchID );
				foreach ( DataRow dr in dtAllDocs.Rows )
				{
					// get the number and delta
					string strDocID = dr["ID"].ToString(  );
					int nDocID = ICUtil.StringToInteger( strDocID );
					// This must use the same grouping into folders of 100 as
					// CreateMultiPageDocuments, or the files are not found.
					int nDoc = nDocID / 100;

					// delete
					string strName = dr[ "FileName" ].ToString(  ); 
					if ( strName.Length > 0 )
					{
						// don't care if it worked or not
						string strFile = strDocFolder + nDoc + "\\" + strName;
						ICUtil.SafeDeleteFile( strFile );
					}
				}

				// delete the document rows for the batch first
				da.DeleteAllBatchDocuments( inBatchID );

				// delete the batch detail rows
				da.DeleteAllBatchDetailRows( inBatchID );

				// file delta
				string strPDFolder = strRootFolder + inBatchID;

				// delete the batch
				da.DeleteBatch( inBatchID );
                
                // delete the batch page folder
                ICUtil.SafeDeleteFolder( strPDFolder );
			}
			catch ( Exception eDB )
			{
                logManager.Error("Exception in BatchUtil.DeleteBatch(). Message: " + eDB.Message + eDB.StackTrace);
			}
		}
        
        // Function to delete all Batch Data, TIFF images and Documents folders. Batch itself  
        // will remain untouched. 
        public static void DeleteBatchContent( int inBatchID, string strRootFolder, string strDocFolder )
        {
            try
            {
                logManager.Info("Delete Batch Content");
                logManager.Debug("Batch ID - " + inBatchID);

                // check params
                if ( inBatchID <= 0 )
                {
                    return;
                } 

                ControlManager cm = ControlManager.Instance;
                DataAccess da = cm.GetDBManager();

                // delete the document pages
                DataTable dtAllDocs = da.GetDocumentsForBatch( inBatchID );
                foreach ( DataRow dr in dtAllDocs.Rows )
                {
                    // get the number and delta
                    string strDocID = dr["ID"].ToString();
                    int nDocID = ICUtil.StringToInteger( strDocID );
                    int nDoc = nDocID / 100;

                    // delete
                    string strName = dr[ "FileName" ].ToString(  );
                    if ( strName.Length > 0 )
                    {
                        // don't care if it worked or not
                        string strFile = strDocFolder + nDoc + "\\" + strName;
                        ICUtil.SafeDeleteFile( strFile );
                    }
                }

                // file delta
                string strPDFolder = strRootFolder + inBatchID;

                // delete the batch page folder
                ICUtil.SafeDeleteFolder(strPDFolder);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in BatchUtil.DeleteBatch(). Message: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends the page after the highest page number in the target batch, then renumbers the
        /// source batch. Database rows are updated before the file is moved. The file moves only if
        /// it exists and the target folder validates, so a failed move leaves the row pointing at
        /// the new batch.
        /// </summary>
        public static void MoveBatchPage(int iBatchID, int iDetailID, int iMoveBatch, string strBatchFolder)
        {
            try
            {
                logManager.Info("Move Batch Page");
                logManager.Debug("Batch ID - " + iBatchID);
                logManager.Debug("Page ID - " + iDetailID);
                logManager.Debug("Move To Batch ID - " + iMoveBatch);

                // check params
                if (iBatchID <= 0 || iDetailID <= 0)
                {
                    return;
                }
                if (iMoveBatch <= 0)
                {
                    return;
                }

				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );
				
				// get the page folder details
				string strFile = da.GetBatchPageFile( iDetailID );

				// get the last page number in the move batch
				int nPageNumber = da.GetMaxPageNumberForBatch( iMoveBatch );
                
                // increment the page number
                nPageNumber++;

                // update the batch detail
                da.UpdateBatchDetail( iDetailID, iMoveBatch, nPageNumber , "", "");

                // fix the page numbers in the original batch
				da.UpdateBatchDetailPageNumbers( iBatchID );
				
                // paths
				string strPageFilePath =   strBatchFolder + iBatchID + @"\" + strFile; 
				string strPageFilePathDest = strBatchFolder + iMoveBatch + @"\" + strFile; 
				string strBatchFolderPath = strBatchFolder + iMoveBatch;
                
                // move the page file
				System.IO.FileInfo file = new System.IO.FileInfo( strPageFilePath );
				if ( file.Exists )
				{
					if ( ICUtil.ValidateFolder( strBatchFolderPath ) )
					{
						file.MoveTo( strPageFilePathDest );
					}
				}
			}
			catch ( Exception eBMPP )
			{
                logManager.Error("Exception in BatchUtil.MoveBatch(). Message: " + eBMPP.Message + eBMPP.StackTrace);
			}
		}

		/// <summary>
		/// Sets curStep to the ID of the first active step whose name matches, ignoring case and
		/// outer spaces. nextStep is set to the step in the row after it. If the match is in the
		/// last row, nextStep stays 0. Both are 0 when the name is empty or not found.
		/// </summary>
		public static void GetBatchStepsByName( string strStepName, ref int curStep, ref int nextStep )
		{
			try
			{
				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );
				
				curStep = 0;
				nextStep = 0;
				string strName = strStepName.ToUpper().Trim();
				// An empty name returns before any steps are read.
				if ( strName.Length <= 0 )
				{
					return;
				}

				DataTable dtAllSteps = da.GetActiveSteps();	
				foreach ( DataRow dr in dtAllSteps.Rows )
				{	
					// cur set, so set nenxt and leave
					if ( curStep > 0 )
					{
						nextStep = ICUtil.StringToInteger( dr["ID"].ToString(  ) );
						return;
					}
				
					// compare
					string strStep = dr["StepName"].ToString(  ).Trim().ToUpper();
					if ( strStep == strName )
					{
						curStep = ICUtil.StringToInteger( dr["ID"].ToString(  ) );
					}
				}
			}
			catch ( Exception eBGSN )
			{
                logManager.Error("Exception in BatchUtil.GetBatchStepsByName(). Message: " + eBGSN.Message + eBGSN.StackTrace);
			}
		}


		/// <summary>
		/// Each batch is deleted through DeleteBatch, which catches its own errors, so one failed
		/// batch does not stop the rest.
		/// </summary>
		public static void DeleteBatchesOfType( int iBatchTypeID, string strRootFolder, string strDocFolder )
		{
			try
			{
                logManager.Info("Delete Batches of Type");
                logManager.Debug("Batch Type ID - " + iBatchTypeID);

                // check params
                if (iBatchTypeID <= 0)
                {
                    return;
                }

                ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );

				// loop them all and call the delete batch
				DataTable dt = da.SelectBatchesByType(iBatchTypeID);
				foreach ( DataRow dr in dt.Rows )
				{
					string strBatchID = dr[ "ID" ].ToString(  );
					int nBatchID = ICUtil.StringToInteger( strBatchID );
					DeleteBatch( nBatchID, strRootFolder, strDocFolder );
				}
			}
			catch ( Exception eDBFT )
			{
                logManager.Error("Exception in BatchUtil.DeleteBatchesOfType(). Message: " + eDBFT.Message + eDBFT.StackTrace);
			}
		}

		public static void DeleteAllBatches( string strRootFolder, string strDocFolder )
		{
			try
			{
                logManager.Info("Delete All Batches");

				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );

				// loop them all and call the delete batch
				DataTable dt = da.SelectAllBatches(  );
				foreach ( DataRow dr in dt.Rows )
				{
					string strBatchID = dr[ "ID" ].ToString(  );
					int nBatchID = ICUtil.StringToInteger( strBatchID );
					DeleteBatch( nBatchID, strRootFolder, strDocFolder );
				}
			}
			catch ( Exception eDBFT )
			{
                logManager.Error("Exception in BatchUtil.DeleteBatchesOfType(). Message: " + eDBFT.Message + eDBFT.StackTrace);
			}
		}

		/// <summary>
		/// Deletes the batch document files and then the document
		/// </summary>
		/// <param name="iBatchID"></param>
		/// <param name="iDocID"></param>
		/// <param name="strBatchFolder"></param>
		public static void DeleteBatchDocument( int iBatchID, int iDocID, string strBatchFolder, string strDocFolder )
		{
			try
			{
                logManager.Info("Delete Batch Document");
                logManager.Debug("Document - " + iDocID);

                // check params
                if (iDocID <= 0)
                {
                    return;
                }

				ControlManager cm = ControlManager.Instance;
				DataAccess da = cm.GetDBManager(  );
				
				// delete the pages
				List<string> alDeleteFiles = da.GetBatchPageFilesForDocument( iBatchID, iDocID );
				foreach ( string strFile in alDeleteFiles )
				{
					string filePath = strBatchFolder + iBatchID + @"\" + strFile;
					System.IO.FileInfo file = new System.IO.FileInfo(filePath);
					if (file.Exists)
                        file.Delete();
				}

				// delete the detail rows for these pages
				da.DeleteBatchDetailForDocument( iBatchID, iDocID );

				// delete the document
				da.DeleteDocument( iDocID );
			}
			catch ( Exception eDBF )
			{
                logManager.Error("Exception in BatchUtil.DeleteBatchDocument(). Message: " + eDBF.Message + eDBF.StackTrace);
			}
		}
	}
}

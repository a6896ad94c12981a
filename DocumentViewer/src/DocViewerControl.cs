/*
 * Hosts a GdPicture viewer above a scrolling strip of page thumbnails, and keeps one page list
 * that can mix pages from several files. AddFile loads a file into the viewer, then LoadThumbnails
 * makes one thumbnail per page and appends it to m_ThumbnailArray. The order of that array,
 * mirrored in each thumbnail's Position, is the document order. Selecting, dragging and deleting
 * all go through m_CurrentPage, a one-based index into that array, and through LoadFile, which
 * reloads the viewer only when a thumbnail's file differs from m_LoadedFile. SaveFile walks the
 * thumbnails in order and writes their pages into one multi-page TIFF.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GdPicture;

namespace DocumentViewer
{
	/// <summary>
	/// Summary description for DocViewerControl.
	/// </summary>
	public class DocViewerControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel ThumbnailPanel;
		private System.Windows.Forms.Panel ViewerControlPanel;
		private System.Windows.Forms.Panel ImageViewerBackground;
    private GdViewer PictureViewer;
		private System.ComponentModel.IContainer components = null;

    #region Variables
    /// <summary>
    /// Used here only to write the TIFF in SaveFile, and licensed in DocViewerControl_Load.
    /// </summary>
    GdPictureImaging m_Gdp = new GdPictureImaging();
    /// <summary>
    /// One-based, and reset to 1 even when no thumbnails exist, so code that indexes with it needs
    /// at least one thumbnail.
    /// </summary>
    private int m_CurrentPage = 1;
    /// <summary>
    /// Thumbnails in document order; ReOrderThumbnails and DeleteFile keep each Position equal to
    /// its index.
    /// </summary>
    private ArrayList m_ThumbnailArray = new ArrayList();
    /// <summary>
    /// Added file names; CanAddFile only checks whether this list is empty.
    /// </summary>
    private ArrayList m_FileArray = new ArrayList();
    /// <summary>
    /// Recomputed from the panel height in InitializeThumbnails.
    /// </summary>
    private int m_ThumbnailSize = 80;
    private int m_Thumbnail_XOffset = 10;
    private int m_Thumbnail_YOffset = 5;
    private int m_Thumbnail_ImageOffset = 4;
    /// <summary>
    /// Empty means nothing is loaded; LoadFile compares against this to skip reloading the same
    /// file.
    /// </summary>
    private string m_LoadedFile = "";
    #endregion

    #region Third Party Import
    public delegate ArrayList ImportFiles(ArrayList originalFiles);
    public ImportFiles ImportFunction = null;
    #endregion

    /// <summary>
    /// Set by both SelectThumbnail overloads and cleared by ResetThumbnails; it is what
    /// DeleteSelectedFile removes.
    /// </summary>
    private icThumbnail m_SelectedThumbnail = null;

		public DocViewerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Also disposes every thumbnail held in m_ThumbnailArray.
				ResetThumbnails();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.ThumbnailPanel = new System.Windows.Forms.Panel();
      this.ViewerControlPanel = new System.Windows.Forms.Panel();
      this.ImageViewerBackground = new System.Windows.Forms.Panel();
      this.PictureViewer = new GdPicture.GdViewer();
      this.ViewerControlPanel.SuspendLayout();
      this.ImageViewerBackground.SuspendLayout();
      this.SuspendLayout();
      // 
      // ThumbnailPanel
      // 
      this.ThumbnailPanel.AllowDrop = true;
      this.ThumbnailPanel.AutoScroll = true;
      this.ThumbnailPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.ThumbnailPanel.Location = new System.Drawing.Point(0, 282);
      this.ThumbnailPanel.Name = "ThumbnailPanel";
      this.ThumbnailPanel.Size = new System.Drawing.Size(569, 125);
      this.ThumbnailPanel.TabIndex = 0;
      this.ThumbnailPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.ThumbnailPanel_DragDrop);
      this.ThumbnailPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ThumbnailPanel_MouseUp);
      this.ThumbnailPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.ThumbnailPanel_DragEnter);
      // 
      // ViewerControlPanel
      // 
      this.ViewerControlPanel.BackColor = System.Drawing.Color.Transparent;
      this.ViewerControlPanel.Controls.Add(this.ImageViewerBackground);
      this.ViewerControlPanel.Controls.Add(this.ThumbnailPanel);
      this.ViewerControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ViewerControlPanel.Location = new System.Drawing.Point(0, 0);
      this.ViewerControlPanel.Name = "ViewerControlPanel";
      this.ViewerControlPanel.Size = new System.Drawing.Size(569, 407);
      this.ViewerControlPanel.TabIndex = 1;
      // 
      // ImageViewerBackground
      // 
      this.ImageViewerBackground.Controls.Add(this.PictureViewer);
      this.ImageViewerBackground.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ImageViewerBackground.Location = new System.Drawing.Point(0, 0);
      this.ImageViewerBackground.Name = "ImageViewerBackground";
      this.ImageViewerBackground.Size = new System.Drawing.Size(569, 282);
      this.ImageViewerBackground.TabIndex = 1;
      // 
      // PictureViewer
      // 
      this.PictureViewer.AnimateGIF = false;
      this.PictureViewer.BackColor = System.Drawing.Color.Transparent;
      this.PictureViewer.BackgroundImage = null;
      this.PictureViewer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.PictureViewer.ContinuousViewMode = true;
      this.PictureViewer.Cursor = System.Windows.Forms.Cursors.Default;
      this.PictureViewer.DisplayQuality = GdPicture.DisplayQuality.Quality;
      this.PictureViewer.DisplayQualityAuto = false;
      this.PictureViewer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.PictureViewer.DocumentAlignment = GdPicture.ViewerDocumentAlignment.CenterCenter;
      this.PictureViewer.DocumentPosition = GdPicture.ViewerDocumentPosition.CenterCenter;
      this.PictureViewer.EnableMenu = true;
      this.PictureViewer.EnableMouseWheel = false;
      this.PictureViewer.ForceScrollBars = false;
      this.PictureViewer.ForceTemporaryModeForImage = false;
      this.PictureViewer.ForceTemporaryModeForPDF = false;
      this.PictureViewer.ForeColor = System.Drawing.Color.Black;
      this.PictureViewer.Gamma = 1F;
      this.PictureViewer.IgnoreDocumentResolution = false;
      this.PictureViewer.KeepDocumentPosition = false;
      this.PictureViewer.Location = new System.Drawing.Point(0, 0);
      this.PictureViewer.LockViewer = false;
      this.PictureViewer.MouseButtonForMouseMode = GdPicture.MouseButton.LeftButton;
      this.PictureViewer.MouseMode = GdPicture.ViewerMouseMode.MouseModeAreaZooming;
      this.PictureViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.Default;
      this.PictureViewer.Name = "PictureViewer";
      this.PictureViewer.OptimizeDrawingSpeed = false;
      this.PictureViewer.PdfDisplayFormField = true;
      this.PictureViewer.PDFShowDialogForPassword = true;
      this.PictureViewer.RectBorderColor = System.Drawing.Color.Black;
      this.PictureViewer.RectBorderSize = 1;
      this.PictureViewer.RectIsEditable = true;
      this.PictureViewer.RegionsAreEditable = true;
      this.PictureViewer.ScrollBars = true;
      this.PictureViewer.ScrollLargeChange = ((short)(50));
      this.PictureViewer.ScrollSmallChange = ((short)(1));
      this.PictureViewer.SilentMode = true;
      this.PictureViewer.Size = new System.Drawing.Size(569, 282);
      this.PictureViewer.TabIndex = 1;
      this.PictureViewer.Zoom = 0.001D;
      this.PictureViewer.ZoomCenterAtMousePosition = false;
      this.PictureViewer.ZoomMode = GdPicture.ViewerZoomMode.ZoomModeFitToViewer;
      this.PictureViewer.ZoomStep = 25;
      // 
      // DocViewerControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.ViewerControlPanel);
      this.Name = "DocViewerControl";
      this.Size = new System.Drawing.Size(569, 407);
      this.Load += new System.EventHandler(this.DocViewerControl_Load);
      this.ViewerControlPanel.ResumeLayout(false);
      this.ImageViewerBackground.ResumeLayout(false);
      this.ResumeLayout(false);

		}
		#endregion

    #region Picture Viewer Functions
    private void RemoveViewerContextMenuItems(GdViewer gdv)
    {
			gdv.RemoveItemMenu(1);
			gdv.RemoveItemMenu(6);
			gdv.RemoveItemMenu(7);
			gdv.RemoveItemMenu(8);
			gdv.RemoveItemMenu(16);
			gdv.RemoveItemMenu(27);
			gdv.RemoveItemMenu(32);
    }

    private void DocViewerControl_Load(object sender, System.EventArgs e)
    {
      // The imaging object and the viewer are separate GdPicture objects, and each gets the key.
      m_Gdp.SetLicenseNumber(GDHelper.GetGDLicenseKey());
			PictureViewer.SetLicenseNumber( GDHelper.GetGDLicenseKey());
			// Thumbnail size is derived from ThumbnailPanel.Height, which InitializeComponent has
			// set by now.
			InitializeThumbnails();

      RemoveViewerContextMenuItems(PictureViewer);

      PictureViewer.ZoomMode = GdPicture.ViewerZoomMode.ZoomModeFitToViewer;
    }

    private void LoadFile(string strFile)
    {
      // if the file is the same as the loaded file then just return
      if (strFile == m_LoadedFile) return;

      // The viewer and m_LoadedFile are cleared first, so a failed load leaves no file marked as
      // loaded; the exception is caught only by AddFile.
      PictureViewer.Clear();
      m_LoadedFile = "";
      PictureViewer.ZoomMode = GdPicture.ViewerZoomMode.ZoomModeFitToViewer;
      GdPicture.GdPictureStatus status = PictureViewer.DisplayFromFile(strFile);
      if (status != GdPicture.GdPictureStatus.OK)
        throw new Exception( status.ToString());
      m_LoadedFile = strFile;
    }

    public void SaveFile(string strFile)
    {
      // An empty path returns without writing anything.
      if (strFile.Length <= 0) return;

      int pimgTemp = 0;

      // The page of each thumbnail, in the thumbnails' order, is rendered at 200 into a new image.
      // The first image creates the file and is kept as its handle, while later pages are appended
      // and released at once. With zero pages no file is written.
      for (int nCurPage = 1; nCurPage <= m_ThumbnailArray.Count; nCurPage++)
      {
        icThumbnail thumb = (icThumbnail)m_ThumbnailArray[nCurPage - 1];
        LoadFile(thumb.FileName);
        int imgNewPage = PictureViewer.PdfRenderPageToGdPictureImage(200, thumb.FilePageNo);
        if (pimgTemp == 0)
        {
          // The first image's handle serves as the handle of the open multi-page file for the
          // later appends.
          m_Gdp.TiffSaveAsMultiPageFile(imgNewPage, strFile, TiffCompression.CompressionLZW);
          pimgTemp = imgNewPage;
        }
        else
        {
          m_Gdp.TiffAddToMultiPageFile(pimgTemp, imgNewPage);
          PictureViewer.ReleaseGdPictureImage(imgNewPage);
        }
      }

      if (pimgTemp > 0)
      {
        // Call this method to close the TIFF file.
        m_Gdp.TiffCloseMultiPageFile(pimgTemp);
        // The first image stays alive until after the file is closed, because it is the file's
        // handle.
        m_Gdp.ReleaseGdPictureImage(pimgTemp);
      }

      // The loop loaded each file into the viewer, so the selected page is shown again.
      if (m_ThumbnailArray.Count > 0) SelectThumbnail(m_CurrentPage);
    }
    #endregion

    #region File Functions
    private bool CanAddFile(string strFile)
    {
      // The first file is always accepted, even a PDF; once the document has a file, a PDF is
      // refused.
      if (m_FileArray.Count <=0 ) return true;

      // a PDF file cannot be added to an existing document
      string strExtension = GetExtension(strFile);
      if ( strExtension == "PDF")
      {
        MessageBox.Show( "Cannot add a PDF file to the existing document");
        return false;
      }

      return true;
    }

    private string GetExtension(string strFile)
    {
      try
      {
        // Example: "scan.pdf" gives "PDF". With no dot, LastIndexOf returns -1, so the whole name
        // is uppercased. A null name throws and yields an empty string.
        return strFile.Substring(strFile.LastIndexOf('.') + 1).ToUpper().Trim();
      }
      catch (Exception)
      {
        return string.Empty;
      }
    }

    public void Reset()
    {
      m_FileArray.Clear();
      ResetThumbnails();
    }

    public void AddFile(string strFile, bool bNew)
    {
      try
      {
        // When bNew is true, the new file replaces the whole document instead of being appended.
        if (bNew)
        {
          m_FileArray.Clear();
          ResetThumbnails();
        }

        // if the new file cannot be added then return
        if (!CanAddFile(strFile)) return;

        // LoadFile must come first, because LoadThumbnails reads pages from the viewer's current
        // document.
        LoadFile(strFile);
        LoadThumbnails(strFile);
        m_FileArray.Add(strFile);

        // change the drag drop to false if the file being added is a pdf
        if (GetExtension(strFile) == "PDF") icThumbnail.AllowDragDrop = false;
        else icThumbnail.AllowDragDrop = true;
      }
      catch (Exception )
      {
        // Catches load failures from LoadFile as well as any error while building thumbnails.
        MessageBox.Show("Cannot add this file to the document");
      }
    }

    public string GetLoadedFile()
    {
      return m_LoadedFile;
    }

    public ArrayList GetFileArray()
    {
      // One entry per thumbnail in display order, so a file with several pages appears several
      // times.
      ArrayList retVal = new ArrayList();
      foreach (icThumbnail thumb in m_ThumbnailArray)
      {
        retVal.Add(thumb.FileName);
      }

      return retVal;
    }
    #endregion

    #region Thumbnail Functions
    private void InitializeThumbnails()
    {
      icThumbnail.X_Offset = m_Thumbnail_XOffset;
      icThumbnail.Y_Offset = m_Thumbnail_YOffset;
      // Example: a panel height of 125 with a 17-pixel scroll bar gives 125 - 10 - 4 - 17 = 94,
      // and icThumbnail.ThumbnailSize becomes 98.
      m_ThumbnailSize = ThumbnailPanel.Height - m_Thumbnail_YOffset * 2 - m_Thumbnail_ImageOffset - SystemInformation.HorizontalScrollBarHeight;
      icThumbnail.ThumbnailSize = m_ThumbnailSize + m_Thumbnail_ImageOffset;
    }

    private void ResetThumbnails()
    {
      m_SelectedThumbnail = null;
      // Controls are removed from the panel before the thumbnails are disposed.
      ThumbnailPanel.Controls.Clear();

      foreach (icThumbnail thumb in m_ThumbnailArray)
        thumb.Dispose();

      m_ThumbnailArray.Clear();
      m_CurrentPage = 1;
    }

    public ArrayList GetThumbnailArray()
    {
      // Returns the live list, so a caller's changes alter the document order directly.
      return m_ThumbnailArray;
    }

    public int GetFileCount()
    {
      // Counts pages, not files.
      return m_ThumbnailArray.Count;
    }

    private void LoadThumbnails(string strFile)
    {
      // New pages go after the existing ones: with 3 existing thumbnails, a 2-page file gets
      // positions 3 and 4.
      int iPosition = m_ThumbnailArray.Count;

      for (int i = 1; i <= PictureViewer.PageCount; i++)
      {
        // PageCount and page numbers refer to the document in the viewer, which is why LoadFile
        // must run first.
        int imgBitmap = PictureViewer.GetPageThumbnail(m_ThumbnailSize, m_ThumbnailSize, i, Color.AliceBlue);
        icThumbnail thumb = new icThumbnail(this, imgBitmap, iPosition + i - 1, strFile, i);
        m_ThumbnailArray.Add(thumb);
        thumb.Show(ThumbnailPanel);
        // Selecting the new file's first page also displays it; the old selection index is still
        // valid because thumbnails were only appended.
        if (i == 1) SelectThumbnail(thumb);
      }
    }

    private void ShowAllThumbnails()
    {
      // The panel is rebuilt from the array after a reorder or delete, so the strip matches the
      // new order.
      ThumbnailPanel.Controls.Clear();

      foreach(icThumbnail thumb in m_ThumbnailArray)
        thumb.Show( ThumbnailPanel );
    }

    public void SelectThumbnail(icThumbnail selThumb)
    {
      // The previous selection is found by m_CurrentPage, which must index an existing thumbnail.
      int nPosition = m_CurrentPage - 1;

      icThumbnail currentSel = (icThumbnail)m_ThumbnailArray[nPosition];
      currentSel.DeSelect();

      m_CurrentPage = selThumb.Position + 1;
      selThumb.Select();

      LoadFile(selThumb.FileName);
      PictureViewer.DisplayPage(selThumb.FilePageNo);

      m_SelectedThumbnail = selThumb;
    }

    public void SelectThumbnail( int nCurrent)
    {
      // Same steps as the other overload, but by one-based index; an index outside 1..Count
      // throws.
      icThumbnail selThumb = (icThumbnail)m_ThumbnailArray[nCurrent - 1];

      // get the existing thumb and de-select if
      int nPosition = m_CurrentPage - 1;

      icThumbnail currentSel = (icThumbnail)m_ThumbnailArray[nPosition];
      currentSel.DeSelect();

      // now show the new selected thumb nail
      m_CurrentPage = selThumb.Position + 1;
      selThumb.Select();

      LoadFile(selThumb.FileName);
      PictureViewer.DisplayPage(selThumb.FilePageNo);

      m_SelectedThumbnail = selThumb;
    }
    #endregion

    #region Drag Drop Functions
    private void ThumbnailPanel_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
      // Only drags carrying System.Int32 data are accepted, as a move.
      if (e.Data.GetDataPresent("System.Int32"))
      {
        e.Effect = DragDropEffects.Move;
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void ThumbnailPanel_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
      // release the image before dragging and reordering
      icThumbnail.ReleaseDrag();

      if (e.Data.GetDataPresent("System.Int32"))
      {
        // The mouse locations are relative to the screen, so they must be
        // converted to client coordinates.
        int nViewerCoordinates = this.ThumbnailPanel.PointToClient(new Point(e.X, e.Y)).X;

        // take into account the scroll value
        nViewerCoordinates = nViewerCoordinates - this.ThumbnailPanel.AutoScrollPosition.X;

        // The result is treated as a one-based slot and clamped to 1..Count.
        int iPosition = icThumbnail.GetPosition(nViewerCoordinates);

        if (iPosition < 1) iPosition = 1;
        if (iPosition > m_ThumbnailArray.Count) iPosition = m_ThumbnailArray.Count;

        // Dropping onto the current slot changes nothing.
        if (m_CurrentPage == iPosition) return;

        // The drop always moves the selected thumbnail; the dragged Int32 value is not read.
        icThumbnail selThumb = (icThumbnail)m_ThumbnailArray[m_CurrentPage - 1];
        ReOrderThumbnails(selThumb, iPosition - 1);
        // Example: 5 thumbnails, current page 2, drop at slot 4. The thumbnail is removed from
        // index 1 and inserted at index 3, so m_CurrentPage becomes 4.
        m_CurrentPage = selThumb.Position + 1;
        ShowAllThumbnails();
      }
    }

    private void ReOrderThumbnails(icThumbnail selThumb, int iPosition)
    {
      m_ThumbnailArray.Remove(selThumb);
      // The insert index counts positions after the removal.
      m_ThumbnailArray.Insert(iPosition, selThumb);

      // re-set the positions
      int nPosition = 0;
      foreach (icThumbnail thumb in m_ThumbnailArray)
      {
        thumb.Position = nPosition;
        nPosition++;
      }
    }

    private void ThumbnailPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // release the image before dragging and reordering
      icThumbnail.ReleaseDrag();
    }
    #endregion

    #region Delete File From Document
    private void DeleteFile(icThumbnail selThumb)
    {
      // remove the selected thumb nail
      m_ThumbnailArray.Remove(selThumb);

      // set the current page to the thumb that took its place
      m_CurrentPage = selThumb.Position + 1;

      if (m_CurrentPage > m_ThumbnailArray.Count)
        m_CurrentPage = m_ThumbnailArray.Count;

      // Keeps the index at 1 when the last thumbnail is deleted.
      if (m_CurrentPage < 1) m_CurrentPage = 1;

      // re-set the positions
      int nPosition = 0;
      foreach (icThumbnail thumb in m_ThumbnailArray)
      {
        thumb.Position = nPosition;
        nPosition++;
      }

      // re-set the file array
      foreach (string strFile in m_FileArray)
      {
        if (strFile == selThumb.FileName)
        {
          m_FileArray.Remove(strFile);
          // Break leaves the loop at once, since enumerating the list again after Remove would
          // throw.
          break;
        }
      }

      ShowAllThumbnails();
      // Disposed only after the panel has been rebuilt without it.
      selThumb.Dispose();
      // When no thumbnails remain, clearing m_LoadedFile lets a later LoadFile of the same file
      // load it again.
      if (m_ThumbnailArray.Count == 0)
      {
        PictureViewer.Clear();
        m_LoadedFile = "";
      }
      else SelectThumbnail(m_CurrentPage);
    }

    public void DeleteSelectedFile()
    {
      if (m_SelectedThumbnail != null)
      {
        DeleteFile(m_SelectedThumbnail);
        // Cleared so that a second call does nothing until another thumbnail is selected.
        m_SelectedThumbnail = null;
      }
    }
    #endregion
  }
}

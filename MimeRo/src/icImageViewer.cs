/*
 * Displays a list of pages in a GdPicture GdViewer and keeps its zoom, fit and page-navigation
 * controls in step. Callers fill the page list with one of the Add methods, then call ViewPage.
 * ViewPage loads a non-PDF page into a GdPicture image handle (the base) and shows a PDF page
 * straight from its file. Rotation and zone highlighting work on a clone of the base, held in
 * _iCurrentImageID, so the base stays unchanged until SaveModifiedImage writes the clone and makes
 * it the new base. Reset frees both handles and clears everything. ViewPage and Reset expect
 * SetNavigationControls to have supplied the page combo.
 */
using System;
using System.Windows.Forms;
using GdPicture;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Collections;

namespace MimeRo
{
    public class icImageViewer
    {
        protected static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Index into _mImageList of the page shown. EnableNavigationButtons clamps it to 0 through
        /// count-1, which makes it -1 when the list is empty.
        /// </summary>
        private int _iCurPage = 0;
        /// <summary>
        /// -1 means no document. The value is only stored and returned here, and Reset puts it back
        /// to -1.
        /// </summary>
        private int _iDocumentID = -1;
        /// <summary>
        /// Last zoom code passed to ViewPage: 0 is full size, -1 fit width, -2 fit height, -3 fit
        /// to viewer, -4 keep the viewer's zoom, and 1 to 150 a percentage. It starts at -1.
        /// DrawZone uses it to restore the zoom after clearing a zone.
        /// </summary>
        private int _curZoomPct = -1;
        /// <summary>
        /// Rotation in degrees applied to the page shown, kept so that ViewPage can reapply it when
        /// called with rotation -1.
        /// </summary>
        private int _curRotation = 0;
        private string _strCurrentImageFile = "";
        /// <summary>
        /// GdPicture handle of the image displayed. It equals the base handle when nothing is
        /// modified; otherwise it is a clone (rotated, or with a zone drawn) that is released
        /// before it is replaced. 0 means none.
        /// </summary>
        private int _iCurrentImageID = 0;
        /// <summary>
        /// Handle of the page as loaded from file, never rotated or drawn on. SaveModifiedImage
        /// replaces it with the saved clone.
        /// </summary>
        private int _iCurrentBaseImageID = 0;
        /// <summary>
        /// icImageInfo entries, one per viewable page. Page combo item n-1 holds the text n.
        /// </summary>
        private ArrayList _mImageList = new ArrayList();
        private Control _PrevPage = null;
        private Control _NextPage = null;
        private ComboBox _PageCombo = null;
        public GdPicture.GdViewer _gdViewer = null;

        private Control _FitWidth = null;
        private Control _FitHeight = null;
        private Control _FitSize = null;
        private Control _ActualSize = null;
        private Control _ZoomSlider = null;
        private Control _ZoomLabel = null;

        /// <summary>
        /// Set only at the end of the constructor. Before then, ViewPage does nothing and returns
        /// false.
        /// </summary>
        private bool _bViewerInit = false;

        /// <summary>
        /// Disables the zoom and fit controls and clears the zoom label before any page is loaded.
        /// If one of these controls is null, EnableImageViewerButtons logs the exception and leaves
        /// the controls after it unchanged.
        /// </summary>
        public icImageViewer(GdPicture.GdViewer gdv, Control ZoomSlider, Control ZoomLabel, Control FitWidth, Control FitHeight, Control FitSize, Control ActualSize)
        {
            _gdViewer = gdv;
            _ZoomSlider = ZoomSlider;
            _ZoomLabel = ZoomLabel;
            _FitWidth = FitWidth;
            _FitHeight = FitHeight;
            _FitSize = FitSize;
            _ActualSize = ActualSize;
            EnableImageViewerButtons(false, -1);
            _bViewerInit = true;
        }

        public int GetLoadedImageID()
        {
            return _iCurrentImageID;
        }

        public int GetLoadedBaseImageID()
        {
            return _iCurrentBaseImageID;
        }

        /// <summary>
        /// Empties the page list and combo, but keeps the image handles and whatever is displayed.
        /// </summary>
        public void ClearImages()
        {
            _mImageList.Clear();
            if (_PageCombo != null) _PageCombo.Items.Clear();
        }
		
		/// <summary>
		/// Appends one page (page index 0 of the file) without clearing the list, so repeated calls
		/// build a list of single-page files. The combo gets the new 1-based position.
		/// </summary>
		public void AddSingleImage(string strImageFile, string strFormat)
        {
            try
            {
                icImageInfo imageInfo = new icImageInfo(strImageFile, strFormat, 0);
                _mImageList.Add(imageInfo);
                if (_PageCombo != null) _PageCombo.Items.Add((_mImageList.Count).ToString());
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.AddSingleImage(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the list with one entry per TIFF page, pages 0 to count-1 of the same file. If
        /// counting the pages throws, the list stays empty.
        /// </summary>
        public void AddMultiPageTiff(string strImageFile)
        {
            try
            {
                _mImageList.Clear();
                if (_PageCombo != null) _PageCombo.Items.Clear();
                int iPageCount = GDUtil.GetTiffPageCount(strImageFile);
                for (int i = 0; i < iPageCount; i++)
                {
                    icImageInfo imageInfo = new icImageInfo(strImageFile, "TIF", i);
                    _mImageList.Add(imageInfo);
                    if (_PageCombo != null) _PageCombo.Items.Add((_mImageList.Count).ToString());
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.AddMultiPageTiff(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Replaces the list with the caller's entries in order. An entry that is not an
        /// icImageInfo throws and is logged, leaving the entries copied so far. Null entries are
        /// kept, and ViewPage returns false for them.
        /// </summary>
        public void AddImageList(ArrayList imageList)
        {
            try
            {
                _mImageList.Clear();
                if (_PageCombo != null) _PageCombo.Items.Clear();
                int iCount = imageList.Count;
                for (int i = 0; i < iCount; i++)
                {
                    icImageInfo imageInfo = (icImageInfo)imageList[i];
                    _mImageList.Add(imageInfo);
                    if (_PageCombo != null) _PageCombo.Items.Add((_mImageList.Count).ToString());
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.AddImageList(). Message: " + ex.StackTrace);
            }
        }

        public void SetDocument(int iDoc)
        {
            _iDocumentID = iDoc;
        }

        public int GetDocumentID()
        {
            return _iDocumentID;
        }

        /// <summary>
        /// Both buttons start disabled. prevPage and nextPage are dereferenced here, so they must
        /// not be null.
        /// </summary>
        public void SetNavigationControls(Control prevPage, Control nextPage, ComboBox pageCombo)
        {
            _PrevPage = prevPage;
            _NextPage = nextPage;
            _PageCombo = pageCombo;
            _PrevPage.Enabled = false;
            _NextPage.Enabled = false;
        }

        /// <summary>
        /// Fills the out parameters for the current page and returns its index. They are set to ""
        /// first, so they stay empty on failure. A null entry returns -1; an out-of-range index is
        /// logged and _iCurPage is still returned.
        /// </summary>
        public int GetCurrentPageInfo(ref string strFileName, ref string strFormat)
        {
            try
            {
                strFileName = "";
                strFormat = "";
                icImageInfo imageInfo = (icImageInfo)_mImageList[_iCurPage];
                if (imageInfo == null) return -1;
                strFileName = imageInfo.GetImageFile();
                strFormat = imageInfo.GetFormat();
            }
            catch(Exception ex)
            {
                logManager.Error("Exception in icImageViewer.GetCurrentPageInfo(). Message: " + ex.StackTrace);
            }
            return _iCurPage;
        }

        /// <summary>
        /// EnableNavigationButtons clamps the index at the last page before ViewPage runs, so
        /// calling this on the last page redisplays it. Zoom is kept (-4), but rotation 0 drops any
        /// rotation.
        /// </summary>
        public void ViewNextPage()
        {
            _iCurPage += 1;
            EnableNavigationButtons();
            ViewPage(_iCurPage, -4, 0);
        }

        /// <summary>
        /// Mirror of ViewNextPage: clamped at page 0, zoom kept, rotation reset.
        /// </summary>
        public void ViewPreviousPage()
        {
            _iCurPage -= 1;
            EnableNavigationButtons();
            ViewPage(_iCurPage, -4, 0);
        }

        /// <summary>
        /// Returns null instead of throwing when the index is out of range, such as -1 on an empty
        /// list.
        /// </summary>
        public icImageInfo GetCurrentImage()
        {
            try
            {
                return (icImageInfo)_mImageList[_iCurPage];
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the whole file into the viewer to read its page count, which replaces what the
        /// viewer shows without touching the image handles. Any failure returns 0.
        /// </summary>
        public int GetPDFPageCount(string strDocFile)
        {
            try
            {
                _gdViewer.DisplayFromFile(strDocFile);
                return _gdViewer.PageCount;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// iPagePos below 0 means the current page. zoomPct uses the codes noted at _curZoomPct, or
        /// 1 to 150 percent; values outside -4 to 150 become 0 (full size). rotation -1 keeps the
        /// current rotation, and any other value is taken modulo 360.
        /// </summary>
        public bool ViewPage(int iPagePos, int zoomPct, int rotation)
        {
            try
            {
                if (!_bViewerInit) return false; 
                int pageCount = _mImageList.Count;
                // With an empty list the zoom controls are disabled and nothing is displayed.
                if (pageCount <= 0) 
                {
                    EnableImageViewerButtons(false, 0);
                    return false;
                }
                if (iPagePos < 0) iPagePos = _iCurPage;
                // An index past the end makes ArrayList throw ArgumentOutOfRangeException. It is
                // logged below and ViewPage returns false, with nothing changed.
                icImageInfo imageInfo = (icImageInfo)_mImageList[iPagePos];
                if (imageInfo == null)
                {
                    EnableImageViewerButtons(false, 0);
                    return false;
                }

                string strImageFile = imageInfo.GetImageFile();
                string strFormat = imageInfo.GetFormat();
                int iPageNo = imageInfo.GetPageNo() + 1; // GD page numbers start at 1
    
                if (strImageFile.Length == 0)
                {
                    EnableImageViewerButtons(false, 0);
                    return false;
                }

                // Non-PDF pages go through GdPicture image handles so they can be rotated and
                // drawn on. PDFs are shown straight from the file and get no rotation.
                if (strFormat != "PDF")
                {
                    GdPictureImaging gdImage = new GdPictureImaging();
                    gdImage.SetLicenseNumber(GDUtil.GetGDLicenseKey());
                    FileInfo fileInfo = new FileInfo(strImageFile);
                    // When the file is missing, the previous handles stay loaded and displayed.
                    if (!fileInfo.Exists)
                    {
                        EnableImageViewerButtons(false, 0);
                        return false;
                    }
                    _strCurrentImageFile = strImageFile;
                    // Frees the clone, if any, and then the base, so the old page's handles do not
                    // outlive the reload.
                    if (_iCurrentImageID != 0)
                    {
                        //release current clone
                        if (_iCurrentBaseImageID != _iCurrentImageID)
                        {
                            gdImage.ReleaseGdPictureImage(_iCurrentBaseImageID);
                            _iCurrentBaseImageID = 0;
                        }
                        gdImage.ReleaseGdPictureImage(_iCurrentImageID);
                        _iCurrentImageID = 0;
                    }
                    _iCurrentImageID = gdImage.CreateGdPictureImageFromFile(_strCurrentImageFile); //This is the base image that we show
                    _iCurrentBaseImageID = _iCurrentImageID;
                    // A multi-page TIFF loads at its first page, so this moves to the page the
                    // entry names; for example, entry page 2 selects GD page 3.
                    if (gdImage.GetImageFormat(_iCurrentImageID) == DocumentFormat.DocumentFormatTIFF) gdImage.TiffSelectPage(_iCurrentImageID, iPageNo);
                    _gdViewer.DisplayFromGdPictureImage(_iCurrentImageID);
                    // -1 reapplies the previous rotation. % 360 then reduces the angle, so 450
                    // becomes 90, while a negative angle keeps its sign (-90 stays -90).
                    if (rotation == -1) rotation = _curRotation;
                    _curRotation = 0; // the image has just been reloaded unrotated
                    rotation = rotation % 360;
                    if (rotation == 0)
                    {
                        if (_curRotation != 0) //need to reset the image
                        {
                            if (_iCurrentImageID != _iCurrentBaseImageID) gdImage.ReleaseGdPictureImage(_iCurrentImageID);
                            _iCurrentImageID = _iCurrentBaseImageID;
                            _gdViewer.DisplayFromGdPictureImage(_iCurrentImageID);
                        }
                    }
                    else
                    {
                        if (_curRotation != rotation) //need to do rotation
                        {
                            if (_iCurrentImageID != _iCurrentBaseImageID) gdImage.ReleaseGdPictureImage(_iCurrentImageID);
                            // Rotating a clone leaves the base unrotated, so each rotation starts
                            // from the file image instead of adding to an earlier one.
                            _iCurrentImageID = gdImage.CreateClonedGdPictureImage(_iCurrentBaseImageID);
                            gdImage.RotateAngle(_iCurrentImageID, rotation);
                            _gdViewer.DisplayFromGdPictureImage(_iCurrentImageID);
                        }
                    }
                }
                else //PDF
                {
                    _gdViewer.DisplayFromFile(strImageFile);
                    _gdViewer.DisplayPage(iPageNo);
                }
                // For example, 75 sets the zoom to 0.75 and the label shows "75%".
                if (zoomPct < -4 || zoomPct > 150) zoomPct = 0;
                switch (zoomPct)
                {
                    case 0:
                        _gdViewer.SetZoom100();
                        break;
                    case -1:
                        _gdViewer.SetZoomWidthViewer();
                        break;
                    case -2:
                        _gdViewer.SetZoomHeightViewer();
                        break;
                    case -3:
                        _gdViewer.SetZoomFitViewer();
                        break;
                    // -4 reaches this case and, being non-positive, leaves the viewer's zoom
                    // unchanged.
                    default:
                        if (zoomPct > 0) _gdViewer.Zoom = zoomPct / 100.0;
                        break;
                }
                // Page, zoom code and rotation are recorded only after the display succeeded. An
                // exception earlier leaves the previous values in place.
                _iCurPage = iPagePos;
                EnableImageViewerButtons(true, zoomPct);
                EnableNavigationButtons();
                _PageCombo.SelectedIndex = iPagePos;
                _curZoomPct = zoomPct;
                _curRotation = rotation;
                // The slider is clamped to 20 through 200: a fit giving zoom 0.15 yields 15 and
                // sets 20, and 2.5 yields 250 and sets 200.
                if (_ZoomSlider != null)
                {
                    TrackBar viewerSlider = (TrackBar)_ZoomSlider;
                    int zoomValue = (int)(_gdViewer.Zoom * 100);
                    if (zoomValue < 20) viewerSlider.Value = 20;
                    else if (zoomValue > 200) viewerSlider.Value = 200;
                    else viewerSlider.Value = zoomValue;
                }
                return true;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.ViewPage(). Message: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Enables or disables all zoom controls together. When enabling, it writes the label from
        /// the zoom code: 75 gives "75%", 0 "Full Size" and -3 "Fit Image", while -4 keeps the
        /// existing label. Disabling clears the label.
        /// </summary>
        private void EnableImageViewerButtons(bool bEnable, int zoompct)
        {
            try
            {
                _ZoomSlider.Enabled = bEnable;
                _ZoomLabel.Enabled = bEnable;
                _FitWidth.Enabled = bEnable;
                _FitHeight.Enabled = bEnable;
                _FitSize.Enabled = bEnable;
                _ActualSize.Enabled = bEnable;
                if (!bEnable) _ZoomLabel.Text = "";
                else
                {
                    string strZoom = zoompct.ToString() + "%";
                    if (zoompct == 0 || zoompct > 150) strZoom = "Full Size";
                    if (zoompct == -1) strZoom = "Fit Width";
                    if (zoompct == -2) strZoom = "Fit Height";
                    if (zoompct == -3) strZoom = "Fit Image";
                    if (zoompct != -4) _ZoomLabel.Text = strZoom;
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.EnableImageViewerButtons(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// With bClear false it reloads the zone's page at rotation 0, keeping the zoom, and draws
        /// a half-transparent aqua rectangle on a clone of the base. It then zooms to the zone.
        /// With bClear true it shows the base again and restores the saved zoom code.
        /// </summary>
        public void DrawZone(icZone imzone, bool bClear)
        {
            logManager.Debug("Enter DrawZone");
            try
            {
                GdPictureImaging gdImage = new GdPictureImaging();
                gdImage.SetLicenseNumber(GDUtil.GetGDLicenseKey());
                // Any current clone, rotated or carrying an earlier zone, is freed here in both
                // modes.
                if (_iCurrentImageID != _iCurrentBaseImageID) gdImage.ReleaseGdPictureImage(_iCurrentImageID);
                if (bClear)
                {
                    // Nothing modified is shown, so there is nothing to clear.
                    if (_iCurrentImageID == _iCurrentBaseImageID) return;  
                    _iCurrentImageID = _iCurrentBaseImageID;
                    // A base handle of 0 means no page is loaded, so there is nothing to display.
                    if (_iCurrentImageID <= 0) return;
                }
                else
                {
                    // ViewPage reloads the file and frees the base handle (the clone was freed
                    // above), so the rectangle is drawn on a clone of the newly loaded base.
                    _iCurrentImageID = _iCurrentBaseImageID;
                    ViewPage(imzone._PageNo, -4, 0);
                    // The rectangle is drawn into the clone's pixels, so a later SaveModifiedImage
                    // writes it into the file.
                    _iCurrentImageID = gdImage.CreateClonedGdPictureImage(_iCurrentBaseImageID);
                    logManager.Debug("Is Mulitpage - " + gdImage.TiffIsMultiPage(_iCurrentImageID).ToString());
                    logManager.Debug("Zone Name-" + imzone._Name + ", Page-" + imzone._PageNo);
                    icZone zoneCl = AdjustZoneResolution(imzone, gdImage.GetHorizontalResolution(_iCurrentImageID), gdImage.GetVerticalResolution(_iCurrentImageID));
                    gdImage.DrawFilledRectangle(_iCurrentImageID, zoneCl._Left, zoneCl._Top, zoneCl.GetWidth(), zoneCl.GetHeight(), Color.FromArgb(128, Color.Aqua), true);
                }
                _gdViewer.DisplayFromGdPictureImage(_iCurrentImageID);
                // ZoomArea uses the same scaled rectangle, so the view fits the highlighted zone.
                if (!bClear)
                {
                    icZone imageZone = AdjustZoneResolution(imzone, gdImage.GetHorizontalResolution(_iCurrentImageID), gdImage.GetVerticalResolution(_iCurrentImageID));
                    int left = imageZone._Left;
                    int top = imageZone._Top;
                    int width = imageZone.GetWidth();
                    int height = imageZone.GetHeight();
                    _gdViewer.ZoomArea(left, top, width, height);
                }
                else
                {
                    // -4 and the initial -1 have no stored percentage, so they end up at fit
                    // width.
                    switch (_curZoomPct)
                    {
                        case 0:
                            _gdViewer.SetZoom100();
                            break;
                        case -1:
                            _gdViewer.SetZoomWidthViewer();
                            break;
                        case -2:
                            _gdViewer.SetZoomHeightViewer();
                            break;
                        case -3:
                            _gdViewer.SetZoomFitViewer();
                            break;
                        default:
                            if (_curZoomPct > 0) _gdViewer.Zoom = _curZoomPct / 100.0;
                            else _gdViewer.SetZoomWidthViewer();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.DrawZone(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Zone coordinates are taken as 300 dpi and scaled to the image's resolution, truncating
        /// the results. At 200 dpi, left 600 and top 450 become 400 and 300. On failure the
        /// unscaled zone is returned.
        /// </summary>
        private icZone AdjustZoneResolution(icZone inZone, float hRes, float vRes)
        {
            try
            {
                float baseRes = 300;
                float hadj = hRes / baseRes;
                float vadj = vRes / baseRes;
                return new icZone((int)(inZone._Left * hadj), (int)(inZone._Top * vadj), (int)(inZone._Right * hadj), (int)(inZone._Bottom * vadj));
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.AdjustZoneResolution(). Message: " + ex.StackTrace);
                return inZone;
            }
        }
        
        /// <summary>
        /// Clamps _iCurPage into 0 through count-1 and enables each button only when a page exists
        /// in that direction. With an empty list both checks fire and the index ends at -1. With
        /// one page it ends at 0 and both buttons are disabled.
        /// </summary>
        private void EnableNavigationButtons()
        {
            try
            {
                int iSize = _mImageList.Count;
                if (_iCurPage <= 0) 
                {
                    _iCurPage = 0;
                    if (_PrevPage != null) _PrevPage.Enabled = false;
                }
                else
                {
                    if (_PrevPage != null) _PrevPage.Enabled = true;
                }

                if (_iCurPage >= iSize - 1) 
                {
                    _iCurPage = iSize - 1;
                    if (_NextPage != null) _NextPage.Enabled = false;
                }
                else
                {
                    if (_NextPage != null) _NextPage.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.EnableNavigationButtons(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Frees the clone and the base, clears the viewer, list and combo, forgets the document
        /// and disables all controls. It then shows a 1x1 bitmap so no image remains visible.
        /// </summary>
        public void Reset()
        {
            try
            {
                if (_iCurrentBaseImageID != 0)
                {
                    GdPictureImaging gdImage = new GdPictureImaging();
                    gdImage.SetLicenseNumber(GDUtil.GetGDLicenseKey());
                    // The clone is freed only when it differs from the base, so the same handle is
                    // never released twice here.
                    if (_iCurrentImageID != _iCurrentBaseImageID && _iCurrentImageID != 0)
                    {
                        gdImage.ReleaseGdPictureImage(_iCurrentImageID);
                        _iCurrentImageID = 0;
                    }
                    gdImage.ReleaseGdPictureImage(_iCurrentBaseImageID);
                    _iCurrentBaseImageID = 0;
                    _iCurrentImageID = 0;
                    _gdViewer.Clear();
                }
                _mImageList.Clear();
                _PageCombo.Items.Clear();
                _iDocumentID = -1;
                _iCurPage = 0;
                EnableImageViewerButtons(false, -1);
                // With the list now empty, this leaves _iCurPage at -1.
                EnableNavigationButtons();
                //Clear viewer by displaying a 1 x 1 bitmap
                Bitmap bitmap = new Bitmap(1,1);
                _gdViewer.DisplayFromBitmap(bitmap);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.Reset(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Saves only when a clone is shown, after a rotation or a drawn zone. It writes the clone
        /// over the current page's file in that page's format, frees the old base and makes the
        /// clone the new base. A second call then does nothing until the image is modified again.
        /// </summary>
        public void SaveModifiedImage()
        {
            try
            {
                icImageInfo imageInfo = GetCurrentImage();
                if (imageInfo != null)
                {
                    string strImagePath = imageInfo.GetImageFile();
                    string strFormat = imageInfo.GetFormat();
                    if (_iCurrentImageID == _iCurrentBaseImageID) return;
                    if (_iCurrentImageID == 0) return;
                    GdPictureImaging gdImage = new GdPictureImaging();
                    gdImage.SetLicenseNumber(GDUtil.GetGDLicenseKey());
                    GDUtil.SaveImageToFile(_iCurrentImageID, strFormat, strImagePath);
                    gdImage.ReleaseGdPictureImage(_iCurrentBaseImageID);
                    _iCurrentBaseImageID = _iCurrentImageID;
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in icImageViewer.SaveModifiedImage(). Message: " + ex.StackTrace);
            }
        }
    }
}

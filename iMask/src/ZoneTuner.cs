/*
 * A form that shows one page of an image file, cropped to the bounds of a given zone, and lets the
 * user mark character sub-rectangles inside it. On load the crop is made and the character zones
 * stored for the zone are listed. Dragging a rectangle in the viewer adds a new list entry, Delete
 * removes one, and Save writes the whole list back in list order. Two GdPicture image ids are
 * shared by all methods: the cropped base image, and the displayed image, which is either the base
 * or a highlighted clone of it. Both are released when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MimeRo;
using MimeRo.Configuration;
using log4net;
using GdPicture;

namespace iMask
{
	public class ZoneTuner : System.Windows.Forms.Form
	{
		// logging manager
		protected static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private IConfigurationHandler objConfiguration;
		private ControlManager controlManager;
		private DataAccess dbManager;

		private System.Windows.Forms.Panel panel1;
		private GdPicture.GdViewer GDPictureViewer;
		private System.Windows.Forms.Panel PicturePanel;
		private System.Windows.Forms.ListView CharZoneList;
		private System.Windows.Forms.Button SizeLeftTop;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Button SizeRightTop;
		private System.Windows.Forms.Button SizeTop;
		private System.Windows.Forms.Button SizeRight;
		private System.Windows.Forms.Button SizeLeft;
		private System.Windows.Forms.Button SizeRightBottom;
		private System.Windows.Forms.Button SizeBottom;
		private System.Windows.Forms.Button SizeLeftBottom;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Button PositionRightBottom;
		private System.Windows.Forms.Button PositionBottom;
		private System.Windows.Forms.Button PositionRight;
		private System.Windows.Forms.Button PositionLeftBottom;
		private System.Windows.Forms.Button PositionRightTop;
		private System.Windows.Forms.Button PositionLeft;
		private System.Windows.Forms.Button PositionTop;
		private System.Windows.Forms.Button PositionLeftTop;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox DataType;
		private System.Windows.Forms.Button DeleteZone;
		private System.Windows.Forms.Button SaveButton;
		private System.Windows.Forms.ColumnHeader CharacterZone;

		/// <summary>
		/// Its rectangle bounds the crop, and its _ZoneID owns every character zone loaded, added
		/// and saved here.
		/// </summary>
		icZone _currentZone				= null;
		string _strImageFile			= "";
		/// <summary>
		/// Zero-based page index; TiffSelectPage is one-based, so page 0 selects TIFF page 1.
		/// </summary>
		int _ImagePage					= 0;

		/// <summary>
		/// Zero means no image is held; otherwise it equals _BaseImageID or names a clone of it.
		/// </summary>
		int _CurrentImageID				= 0;
		int _BaseImageID				= 0;
		
		private System.ComponentModel.IContainer components = null;
		
		public ZoneTuner(icZone inZone, string strImageFile, int nPage,
						 string strFormat, string strSamples, string strTemp)
		{
			InitializeComponent();

			_currentZone		= inZone;
			_strImageFile		= strImageFile;
			_ImagePage			= nPage;

			// The shared ControlManager supplies the data access object that Delete and Save use.
			controlManager		= ControlManager.Instance;
			objConfiguration	= controlManager.GetBaseConfigurationObj;
			dbManager			= controlManager.GetDBManager();
		}


		private void ZoneTuner_Load(object sender, System.EventArgs e)
		{
			// The list is still empty here, so the DataType change handler finds no item to
			// update.
			DataType.SelectedIndex = 0;
			GDUtil.RemoveViewerContextMenuItems(GDPictureViewer);

			// The crop must exist before the zones load, because selecting the first zone redraws
			// it on the base image.
			LoadCroppedFile();
			LoadExistingZones();
		}
		#region ImageBox-Loading/Unloading

		/// <summary>
		/// When both ids are equal the image is released only once, through the second check.
		/// </summary>
		private void ReleaseImageIDs()
		{
			GdPictureImaging imaging = new GdPictureImaging();
			imaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());

			if (_BaseImageID != _CurrentImageID) {
	
				imaging.ReleaseGdPictureImage(_BaseImageID);
				_BaseImageID = 0;
			}

			if (_CurrentImageID != 0)
			{
				imaging.ReleaseGdPictureImage(_CurrentImageID);
				_CurrentImageID = 0;
			}
		}
		
		private void LoadCroppedFile()
		{
			// Releasing first keeps a reload from leaving the earlier images allocated.
			ReleaseImageIDs();
			GdPictureImaging imaging = new GdPictureImaging();
			imaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());

			_BaseImageID		= imaging.CreateGdPictureImageFromFile(_strImageFile);
			_CurrentImageID		= _BaseImageID;

			// Only TIFF files are paged; other formats keep whatever page they open on.
			if (imaging.GetImageFormat(_CurrentImageID) == DocumentFormat.DocumentFormatTIFF)
				imaging.TiffSelectPage(_CurrentImageID, (_ImagePage + 1));

			// The crop replaces the base image's content, so every character zone coordinate is
			// relative to the zone's top-left corner.
			imaging.Crop(_CurrentImageID, _currentZone._Left, _currentZone._Top, _currentZone.GetWidth(), _currentZone.GetHeight());
			GDPictureViewer.DisplayFromGdPictureImage(_CurrentImageID);
		}

		private void LoadExistingZones()
		{
			CharZoneList.Items.Clear();
			int iZoneID				= _currentZone._ZoneID;
			icCharacterZoneList list = new icCharacterZoneList(iZoneID);
			list.Load();

			foreach (icCharacterZone cz in list)
			{
				ListViewItem newCZoneItem = new ListViewItem();
				// For left 10, top 5, right 30 and bottom 25 the label reads "Character (10, 5,
				// 30, 25)".
				newCZoneItem.Text = "Character (" + cz._Left + ", " + cz._Top + ", " + cz._Right + ", " + cz._Bottom + ")";
				newCZoneItem.Tag = cz;

				CharZoneList.Items.Add(newCZoneItem);
			}

			// Selecting the item raises SelectedIndexChanged, which draws its highlight.
			if (CharZoneList.Items.Count > 0)
				CharZoneList.Items[0].Selected = true;
		}
		
		private void ZoneTuner_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			ReleaseImageIDs();
		}
		#endregion


		void AddCharacterZone(int iLeft, int iTop, int iRight, int iBottom)
		{
			// A list position, not a database id; with three items the new zone gets 3.
			int id								= CharZoneList.Items.Count;
			string dataType						= DataType.Text;
			string ocrType						= "I";

			ocrType = "O";

			// add the item
			icCharacterZone cz					= new icCharacterZone(_currentZone._ZoneID, 
				id, iLeft, iTop, iRight, iBottom, ocrType, dataType);
			ListViewItem newCZoneItem			= new ListViewItem();
			newCZoneItem.Text					= "Character (" + cz._Left + ", " + cz._Top + ", "
				+ cz._Right + ", " + cz._Bottom + ")";
			newCZoneItem.Tag					= cz;

			CharZoneList.Items.Add(newCZoneItem);
			// Selecting the new last item raises SelectedIndexChanged, so its highlight replaces
			// any earlier one.
			if (CharZoneList.Items.Count > 0)
				CharZoneList.Items[CharZoneList.Items.Count-1].Selected = true;
		}


		void DrawZone(ListViewItem lvt, bool bClear)
		{
			// if we are clearing, we'll just pick a (0, 0) rectangle that's 2 pixels
			if (bClear) {

				// With bClear set the five-argument overload ignores the rectangle and shows the
				// base image.
				DrawZone(0, 0, 2, 2, true);
			} else {

				icCharacterZone cz				= (icCharacterZone)lvt.Tag;
				DrawZone(cz._Left, cz._Top, cz.GetWidth(), cz.GetHeight(), false);
			}
		}

		/// <summary>
		/// Falls back to the focused item when nothing is selected, and returns null when neither
		/// exists.
		/// </summary>
		ListViewItem GetSelectedItem()
		{
			ListViewItem item = null;
			if (CharZoneList.SelectedItems.Count > 0)
				item = CharZoneList.SelectedItems[0];

			if (item == null)
			{
				item = CharZoneList.FocusedItem;
			}
			
			return item;
		}

		private void CharZoneList_SelectedIndexChanged(object sender, System.EventArgs e)
		{		
			ListViewItem item = GetSelectedItem();
			
			if(item != null)			
			{
				// pull the character zone
				DrawZone(item, false);
				icCharacterZone cz	= (icCharacterZone)item.Tag;

				// set the flags
				DataType.Text	    = cz._DataType;
			} else {
				// With no item the highlight is removed and the data type returns to the first
				// entry, "Any".
				DrawZone(null, true);
				DataType.SelectedIndex		= 0;
			}
		}

		private void DeleteZone_Click(object sender, System.EventArgs e)
		{
			ListViewItem item = GetSelectedItem();
			if (item == null) return;

			// get the character zone
			icCharacterZone cz			= (icCharacterZone)item.Tag;
			// The list entry goes first; storage is touched only for zones that already carry a
			// stored id above zero.
			CharZoneList.Items.Remove(item);	
			
			// if the character zone has not yet been saved, return
			if (cz._CharZoneID <= 0) return;

			// otherwise, remove it
			dbManager.DeleteCharacterZone(cz._CharZoneID);
		}	
		
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			// Numbers follow list order, so after deleting the middle one of four zones the
			// remaining three are saved as 1, 2 and 3.
			int nChar						= 1;

			// save or update each character zone
			foreach (ListViewItem item in CharZoneList.Items) {

				icCharacterZone cz			= (icCharacterZone)item.Tag;
				if (cz._CharZoneID <= 0) {

					dbManager.InsertCharacterZone(cz._ZoneID, nChar, cz._Left, cz._Top, cz._Right, cz._Bottom, cz._DataType, cz._OCRType == "O");
				} else {

					dbManager.UpdateCharacterZone(cz._CharZoneID, cz._ZoneID, nChar, cz._Left, cz._Top, cz._Right,
						cz._Bottom, cz._DataType, cz._OCRType == "O");
				}
				
				nChar++;
			}

			// Reloading rebuilds the list from storage so it matches what was just written.
			LoadExistingZones();
		}

		private void OCRType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListViewItem item = GetSelectedItem();
			if (item == null) return;

			// get the character zone
			icCharacterZone cz			= (icCharacterZone)item.Tag;
			cz._OCRType					= "O";
		}

		private void DataType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListViewItem item = GetSelectedItem();
			if (item != null) {

				icCharacterZone cz		= (icCharacterZone)item.Tag;
				// The change stays in memory on the list item until Save writes it.
				cz._DataType			= DataType.Text;
			}
		}

		private void GDPictureViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (GDPictureViewer.IsRect())
            {
				int x = 0;
				int y = 0;
				int w = 0;
				int h = 0;

				// Coordinates are on the document, the cropped image, rather than the screen.
				GDPictureViewer.GetRectCoordinatesOnDocument(ref x, ref y, ref w, ref h);
				GDPictureViewer.ClearRect();

				DrawZone(x, y, w, h, false);
				// Right and bottom are derived from the size: x 10 and width 20 give right 30.
				AddCharacterZone(x, y, (x + w), (y + h));
            }
		}

		/// <summary>
		/// The base image is never released here, so it can be cloned again for the next highlight;
		/// only a previous clone is released. Clearing shows the base itself; otherwise a fresh
		/// clone gets a half-transparent (alpha 128) aqua rectangle.
		/// </summary>
		public void DrawZone(int iLeft, int iTop, int iWidth, int iHeight, bool bClear)
		{
			try
			{
				GdPictureImaging gdPictureImaging1 = new GdPictureImaging();
				gdPictureImaging1.SetLicenseNumber(GDUtil.GetGDLicenseKey());

				// If we release on the base image, we'll have to reload the base image so set as '_CurrentImageID' instead
				// as this is cloned if changes are made.
				if (_CurrentImageID != _BaseImageID) 
					gdPictureImaging1.ReleaseGdPictureImage(_CurrentImageID);

				if (bClear)
					_CurrentImageID	= _BaseImageID;
				else
				{
					_CurrentImageID = gdPictureImaging1.CreateClonedGdPictureImage(_BaseImageID);
					gdPictureImaging1.DrawFilledRectangle(_CurrentImageID, iLeft, iTop, iWidth, iHeight, Color.FromArgb(128, Color.Aqua), true);
				}

				// Scroll positions are saved and restored because redisplaying the image would
				// otherwise move the view.
				int nHPosition = GDPictureViewer.GetHScrollBarPosition();
				int nVPosition = GDPictureViewer.GetVScrollBarPosition();
				
				GDPictureViewer.DisplayFromGdPictureImage(_CurrentImageID);
				GDPictureViewer.SetHScrollBarPosition(nHPosition);
				GDPictureViewer.SetVScrollBarPosition(nVPosition);
			}
			catch (Exception exc)
			{
				// Failures are logged and not rethrown, leaving the previous display in place.
				logManager.Error("Exception in ZoneTuner.DrawZone(). Message: " + exc.Message);
			}
		}


		#region Windows Form Designer generated code


		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The viewer's area-selection mouse mode on the left button is what makes IsRect true in
		/// the MouseUp handler after a drag.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.PicturePanel = new System.Windows.Forms.Panel();
			this.GDPictureViewer = new GdPicture.GdViewer();
			this.CharZoneList = new System.Windows.Forms.ListView();
			this.CharacterZone = new System.Windows.Forms.ColumnHeader();
			this.SizeLeftTop = new System.Windows.Forms.Button();
			this.panel3 = new System.Windows.Forms.Panel();
			this.SizeRightBottom = new System.Windows.Forms.Button();
			this.SizeBottom = new System.Windows.Forms.Button();
			this.SizeRight = new System.Windows.Forms.Button();
			this.SizeLeftBottom = new System.Windows.Forms.Button();
			this.SizeRightTop = new System.Windows.Forms.Button();
			this.SizeLeft = new System.Windows.Forms.Button();
			this.SizeTop = new System.Windows.Forms.Button();
			this.panel4 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.PositionRightBottom = new System.Windows.Forms.Button();
			this.PositionBottom = new System.Windows.Forms.Button();
			this.PositionRight = new System.Windows.Forms.Button();
			this.PositionLeftBottom = new System.Windows.Forms.Button();
			this.PositionRightTop = new System.Windows.Forms.Button();
			this.PositionLeft = new System.Windows.Forms.Button();
			this.PositionTop = new System.Windows.Forms.Button();
			this.PositionLeftTop = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.DataType = new System.Windows.Forms.ComboBox();
			this.DeleteZone = new System.Windows.Forms.Button();
			this.SaveButton = new System.Windows.Forms.Button();
			this.PicturePanel.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(6, 6);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(684, 58);
			this.panel1.TabIndex = 0;
			// 
			// PicturePanel
			// 
			this.PicturePanel.Controls.Add(this.GDPictureViewer);
			this.PicturePanel.Location = new System.Drawing.Point(6, 68);
			this.PicturePanel.Margin = new System.Windows.Forms.Padding(0);
			this.PicturePanel.Name = "PicturePanel";
			this.PicturePanel.Size = new System.Drawing.Size(684, 313);
			this.PicturePanel.TabIndex = 1;
			// 
			// GDPictureViewer
			// 
			this.GDPictureViewer.AllowDrop = true;
			this.GDPictureViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.GDPictureViewer.AnimateGIF = false;
			this.GDPictureViewer.BackColor = System.Drawing.SystemColors.Control;
			this.GDPictureViewer.BackgroundImage = null;
			this.GDPictureViewer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.GDPictureViewer.ContinuousViewMode = true;
			this.GDPictureViewer.Cursor = System.Windows.Forms.Cursors.Default;
			this.GDPictureViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityHighQualityBicubic;
			this.GDPictureViewer.DisplayQualityAuto = false;
			this.GDPictureViewer.DocumentAlignment = GdPicture.ViewerDocumentAlignment.DocumentAlignmentMiddleCenter;
			this.GDPictureViewer.DocumentPosition = GdPicture.ViewerDocumentPosition.DocumentPositionMiddleCenter;
			this.GDPictureViewer.EnableMenu = true;
			this.GDPictureViewer.EnableMouseWheel = true;
			this.GDPictureViewer.ForceScrollBars = false;
			this.GDPictureViewer.ForceTemporaryModeForImage = false;
			this.GDPictureViewer.ForceTemporaryModeForPDF = false;
			this.GDPictureViewer.ForeColor = System.Drawing.Color.Black;
			this.GDPictureViewer.Gamma = 1F;
			this.GDPictureViewer.IgnoreDocumentResolution = false;
			this.GDPictureViewer.KeepDocumentPosition = false;
			this.GDPictureViewer.Location = new System.Drawing.Point(3, 3);
			this.GDPictureViewer.LockViewer = false;
			this.GDPictureViewer.MouseButtonForMouseMode = GdPicture.MouseButton.MouseButtonLeft;
			this.GDPictureViewer.MouseMode = GdPicture.ViewerMouseMode.MouseModeAreaSelection;
			this.GDPictureViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.MouseWheelModeZoom;
			this.GDPictureViewer.Name = "GDPictureViewer";
			this.GDPictureViewer.OptimizeDrawingSpeed = false;
			this.GDPictureViewer.PdfDisplayFormField = true;
			this.GDPictureViewer.PDFShowDialogForPassword = true;
			this.GDPictureViewer.RectBorderColor = System.Drawing.Color.Black;
			this.GDPictureViewer.RectBorderSize = 1;
			this.GDPictureViewer.RectIsEditable = true;
			this.GDPictureViewer.ScrollBars = true;
			this.GDPictureViewer.ScrollLargeChange = ((short)(50));
			this.GDPictureViewer.ScrollSmallChange = ((short)(1));
			this.GDPictureViewer.SilentMode = false;
			this.GDPictureViewer.Size = new System.Drawing.Size(678, 305);
			this.GDPictureViewer.TabIndex = 0;
			this.GDPictureViewer.Zoom = 1D;
			this.GDPictureViewer.ZoomCenterAtMousePosition = false;
			this.GDPictureViewer.ZoomMode = GdPicture.ViewerZoomMode.ZoomMode100;
			this.GDPictureViewer.ZoomStep = 25;
			this.GDPictureViewer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GDPictureViewer_MouseUp);
			// 
			// CharZoneList
			// 
			this.CharZoneList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CharacterZone});
			this.CharZoneList.GridLines = true;
			this.CharZoneList.HideSelection = false;
			this.CharZoneList.Location = new System.Drawing.Point(698, 6);
			this.CharZoneList.MultiSelect = false;
			this.CharZoneList.Name = "CharZoneList";
			this.CharZoneList.Size = new System.Drawing.Size(131, 375);
			this.CharZoneList.TabIndex = 2;
			this.CharZoneList.UseCompatibleStateImageBehavior = false;
			this.CharZoneList.View = System.Windows.Forms.View.Details;
			this.CharZoneList.SelectedIndexChanged += new System.EventHandler(this.CharZoneList_SelectedIndexChanged);
			// 
			// CharacterZone
			// 
			this.CharacterZone.Text = "  Character Zone";
			this.CharacterZone.Width = 125;
			// 
			// SizeLeftTop
			// 
			this.SizeLeftTop.Location = new System.Drawing.Point(0, 0);
			this.SizeLeftTop.Name = "SizeLeftTop";
			this.SizeLeftTop.Size = new System.Drawing.Size(30, 30);
			this.SizeLeftTop.TabIndex = 3;
			this.SizeLeftTop.UseVisualStyleBackColor = true;
			// 
			// panel3
			// 
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Controls.Add(this.SizeRightBottom);
			this.panel3.Controls.Add(this.SizeBottom);
			this.panel3.Controls.Add(this.SizeRight);
			this.panel3.Controls.Add(this.SizeLeftBottom);
			this.panel3.Controls.Add(this.SizeRightTop);
			this.panel3.Controls.Add(this.SizeLeft);
			this.panel3.Controls.Add(this.SizeTop);
			this.panel3.Controls.Add(this.SizeLeftTop);
			this.panel3.Location = new System.Drawing.Point(6, 388);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(94, 110);
			this.panel3.TabIndex = 4;
			// 
			// SizeRightBottom
			// 
			this.SizeRightBottom.Location = new System.Drawing.Point(60, 58);
			this.SizeRightBottom.Name = "SizeRightBottom";
			this.SizeRightBottom.Size = new System.Drawing.Size(30, 30);
			this.SizeRightBottom.TabIndex = 9;
			this.SizeRightBottom.UseVisualStyleBackColor = true;
			// 
			// SizeBottom
			// 
			this.SizeBottom.Location = new System.Drawing.Point(30, 58);
			this.SizeBottom.Name = "SizeBottom";
			this.SizeBottom.Size = new System.Drawing.Size(30, 30);
			this.SizeBottom.TabIndex = 8;
			this.SizeBottom.UseVisualStyleBackColor = true;
			// 
			// SizeRight
			// 
			this.SizeRight.Location = new System.Drawing.Point(60, 29);
			this.SizeRight.Name = "SizeRight";
			this.SizeRight.Size = new System.Drawing.Size(30, 30);
			this.SizeRight.TabIndex = 9;
			this.SizeRight.UseVisualStyleBackColor = true;
			// 
			// SizeLeftBottom
			// 
			this.SizeLeftBottom.Location = new System.Drawing.Point(0, 58);
			this.SizeLeftBottom.Name = "SizeLeftBottom";
			this.SizeLeftBottom.Size = new System.Drawing.Size(30, 30);
			this.SizeLeftBottom.TabIndex = 7;
			this.SizeLeftBottom.UseVisualStyleBackColor = true;
			// 
			// SizeRightTop
			// 
			this.SizeRightTop.Location = new System.Drawing.Point(60, 0);
			this.SizeRightTop.Name = "SizeRightTop";
			this.SizeRightTop.Size = new System.Drawing.Size(30, 30);
			this.SizeRightTop.TabIndex = 6;
			this.SizeRightTop.UseVisualStyleBackColor = true;
			// 
			// SizeLeft
			// 
			this.SizeLeft.Location = new System.Drawing.Point(0, 29);
			this.SizeLeft.Name = "SizeLeft";
			this.SizeLeft.Size = new System.Drawing.Size(30, 30);
			this.SizeLeft.TabIndex = 7;
			this.SizeLeft.UseVisualStyleBackColor = true;
			// 
			// SizeTop
			// 
			this.SizeTop.Location = new System.Drawing.Point(30, 0);
			this.SizeTop.Name = "SizeTop";
			this.SizeTop.Size = new System.Drawing.Size(30, 30);
			this.SizeTop.TabIndex = 5;
			this.SizeTop.UseVisualStyleBackColor = true;
			// 
			// panel4
			// 
			this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel4.Controls.Add(this.label2);
			this.panel4.Controls.Add(this.PositionRightBottom);
			this.panel4.Controls.Add(this.PositionBottom);
			this.panel4.Controls.Add(this.PositionRight);
			this.panel4.Controls.Add(this.PositionLeftBottom);
			this.panel4.Controls.Add(this.PositionRightTop);
			this.panel4.Controls.Add(this.PositionLeft);
			this.panel4.Controls.Add(this.PositionTop);
			this.panel4.Controls.Add(this.PositionLeftTop);
			this.panel4.Location = new System.Drawing.Point(113, 388);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(94, 110);
			this.panel4.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(20, 91);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 13);
			this.label2.TabIndex = 8;
			this.label2.Text = "Position";
			// 
			// PositionRightBottom
			// 
			this.PositionRightBottom.Location = new System.Drawing.Point(60, 58);
			this.PositionRightBottom.Name = "PositionRightBottom";
			this.PositionRightBottom.Size = new System.Drawing.Size(30, 30);
			this.PositionRightBottom.TabIndex = 9;
			this.PositionRightBottom.UseVisualStyleBackColor = true;
			// 
			// PositionBottom
			// 
			this.PositionBottom.Location = new System.Drawing.Point(30, 58);
			this.PositionBottom.Name = "PositionBottom";
			this.PositionBottom.Size = new System.Drawing.Size(30, 30);
			this.PositionBottom.TabIndex = 8;
			this.PositionBottom.UseVisualStyleBackColor = true;
			// 
			// PositionRight
			// 
			this.PositionRight.Location = new System.Drawing.Point(60, 29);
			this.PositionRight.Name = "PositionRight";
			this.PositionRight.Size = new System.Drawing.Size(30, 30);
			this.PositionRight.TabIndex = 9;
			this.PositionRight.UseVisualStyleBackColor = true;
			// 
			// PositionLeftBottom
			// 
			this.PositionLeftBottom.Location = new System.Drawing.Point(0, 58);
			this.PositionLeftBottom.Name = "PositionLeftBottom";
			this.PositionLeftBottom.Size = new System.Drawing.Size(30, 30);
			this.PositionLeftBottom.TabIndex = 7;
			this.PositionLeftBottom.UseVisualStyleBackColor = true;
			// 
			// PositionRightTop
			// 
			this.PositionRightTop.Location = new System.Drawing.Point(60, 0);
			this.PositionRightTop.Name = "PositionRightTop";
			this.PositionRightTop.Size = new System.Drawing.Size(30, 30);
			this.PositionRightTop.TabIndex = 6;
			this.PositionRightTop.UseVisualStyleBackColor = true;
			// 
			// PositionLeft
			// 
			this.PositionLeft.Location = new System.Drawing.Point(0, 29);
			this.PositionLeft.Name = "PositionLeft";
			this.PositionLeft.Size = new System.Drawing.Size(30, 30);
			this.PositionLeft.TabIndex = 7;
			this.PositionLeft.UseVisualStyleBackColor = true;
			// 
			// PositionTop
			// 
			this.PositionTop.Location = new System.Drawing.Point(30, 0);
			this.PositionTop.Name = "PositionTop";
			this.PositionTop.Size = new System.Drawing.Size(30, 30);
			this.PositionTop.TabIndex = 5;
			this.PositionTop.UseVisualStyleBackColor = true;
			// 
			// PositionLeftTop
			// 
			this.PositionLeftTop.Location = new System.Drawing.Point(0, 0);
			this.PositionLeftTop.Name = "PositionLeftTop";
			this.PositionLeftTop.Size = new System.Drawing.Size(30, 30);
			this.PositionLeftTop.TabIndex = 3;
			this.PositionLeftTop.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(35, 480);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(31, 13);
			this.label1.TabIndex = 7;
			this.label1.Text = "Size";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(270, 448);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(94, 13);
			this.label4.TabIndex = 11;
			this.label4.Text = "Character Type";
			this.label4.Visible = false;
			// 
			// DataType
			// 
			this.DataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DataType.FormattingEnabled = true;
			this.DataType.Items.AddRange(new object[] {
            "Any",
            "Lower Case Alphas",
            "Upper Case Alphas",
            "All Alphas",
            "All Alphas and Digits",
            "Digits",
            "Punctuation",
            "Currency",
            "CurrencySymbols",
            "Arithmetic",
            "ArithmeticSymbols"});
			this.DataType.Location = new System.Drawing.Point(273, 473);
			this.DataType.Name = "DataType";
			this.DataType.Size = new System.Drawing.Size(163, 21);
			this.DataType.TabIndex = 10;
			this.DataType.Visible = false;
			this.DataType.SelectedIndexChanged += new System.EventHandler(this.DataType_SelectedIndexChanged);
			// 
			// DeleteZone
			// 
			this.DeleteZone.Location = new System.Drawing.Point(715, 392);
			this.DeleteZone.Name = "DeleteZone";
			this.DeleteZone.Size = new System.Drawing.Size(103, 28);
			this.DeleteZone.TabIndex = 12;
			this.DeleteZone.Text = "Delete";
			this.DeleteZone.UseVisualStyleBackColor = true;
			this.DeleteZone.Click += new System.EventHandler(this.DeleteZone_Click);
			// 
			// SaveButton
			// 
			this.SaveButton.Location = new System.Drawing.Point(715, 448);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Size = new System.Drawing.Size(103, 62);
			this.SaveButton.TabIndex = 13;
			this.SaveButton.Text = "Save";
			this.SaveButton.UseVisualStyleBackColor = true;
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// ZoneTuner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(837, 539);
			this.Controls.Add(this.SaveButton);
			this.Controls.Add(this.DeleteZone);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.DataType);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.CharZoneList);
			this.Controls.Add(this.PicturePanel);
			this.Controls.Add(this.panel1);
			this.Name = "ZoneTuner";
			this.Text = "ZoneTuner";
			this.Load += new System.EventHandler(this.ZoneTuner_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ZoneTuner_FormClosed);
			this.PicturePanel.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

/*
 * Lets a user pick a document type, lists the zones its properties point to, and shows the type's
 * sample image with those zones painted over it, then opens ZoneTuner on a chosen zone. The
 * constructor loads the configuration through frmConfiguration and closes the form if that fails.
 * Load reads all zones once into _allZones and builds _docDefinitions in the same order as the
 * items of DocTypeCombo, so a combo index finds its definition. Changing the type refills
 * ZoneList, with each item tagged with a ZoneDefinition, and redraws page 0; choosing a zone
 * redraws that zone's page. At most one GdPicture image is held, its id kept in _ImageID, and it
 * is released before the next one is loaded and when the form closes.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MimeRo;
using MimeRo.Configuration;
using log4net;
using GdPicture;

// log4net reads its settings from the <log4net> section of iMask.exe.config.
[assembly: log4net.Config.XmlConfigurator(Watch = false)]

namespace iMask
{
	/// <summary>
	/// Main window: choose a document type, see its sample image with the zones of its
	/// properties, and open ZoneTuner on one zone to draw its character boxes.
	/// </summary>
	public class iMaskMainForm : System.Windows.Forms.Form
	{
		// logging manager
		protected static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private IConfigurationHandler baseObjConfiguration;
		private ControlManager controlManager;
		private DataAccess dbManager;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox DocTypeCombo;
		private System.Windows.Forms.ListView ZoneList;
		private System.Windows.Forms.ColumnHeader ZoneColumn;
		private System.Windows.Forms.Button TuneZone;
		private GdPicture.GdViewer GDPictureViewer;

		// One DocumentDefinition per DocTypeCombo item, in the same order.
		ArrayList _docDefinitions		= new ArrayList();
		/// <summary>
		/// Every zone is loaded once in Load; each property's zone is then looked up here by its
		/// zone id.
		/// </summary>
		icZoneList _allZones			= null;
		/// <summary>
		/// Id of the GdPicture image now shown, 0 when none; ShowSample and
		/// iMaskMainForm_FormClosed release it.
		/// </summary>
		int _ImageID					= 0;

		public iMaskMainForm()
		{
			try
			{
				InitializeComponent();

				// On a configuration error the configuration form is shown and this form closes
				// (Main then does not run it), as in iExim.
				controlManager = ControlManager.Instance;
				if (!frmConfiguration.LoadConfigurationOrEdit(this))
				{
					this.Close();
					return;
				}

				baseObjConfiguration = controlManager.GetBaseConfigurationObj;
				dbManager = controlManager.GetDBManager();
			}
			catch (Exception ex)
			{
				// The exception is only logged. Fields left null then make Load throw, show its
				// error box and close the form.
				logManager.Error("Exception in iMaskMainForm.iMaskMainForm(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
			}
		}

		private void iMaskMainForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				GDUtil.RemoveViewerContextMenuItems(GDPictureViewer);

				_allZones = new icZoneList();
				// Zones are loaded before the types because selecting index 0 below already looks
				// zones up.
				_allZones.Load();
				LoadDocumentTypes();

				// Setting SelectedIndex fires DocTypeCombo_SelectedIndexChanged, which fills the
				// zone list and shows the first sample.
				if (DocTypeCombo.Items.Count > 0)
					DocTypeCombo.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				logManager.Error("Exception in iMaskMainForm.iMaskMainForm_Load(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
				ICUtil.ErrorMessageBox("Error loading application. ");
				this.Close();
			}
		}

		private void LoadDocumentTypes()
		{
			// Ordering by Name then ID sorts the combo alphabetically; two types with the same
			// name both appear, lower ID first.
			DataRowCollection drc = dbManager.FillList("ObjectTypes", "SELECT ID, Name FROM ObjectTypes WHERE Type = 'D' ORDER BY Name, ID");
			foreach (DataRow dr in drc)
			{
				int iDocType = ICUtil.StringToInteger(dr["ID"].ToString());

				ArrayList props = new ArrayList();
				foreach (DataRow drProp in dbManager.SelectDocProperties(iDocType).Rows)
				{
					props.Add(new PropertyDefinition(ICUtil.StringToInteger(drProp["PropertyId"].ToString()),
						drProp["PropertyName"].ToString(), ICUtil.StringToInteger(drProp["ZoneId"].ToString())));
				}

				// Each definition is added together with its combo item, which keeps the two lists
				// index-aligned for GetSelectedDocument.
				_docDefinitions.Add(new DocumentDefinition(iDocType, dr["Name"].ToString(), GetSampleFile(iDocType),
					(PropertyDefinition[])props.ToArray(typeof(PropertyDefinition))));
				DocTypeCombo.Items.Add(dr["Name"].ToString());
			}
		}

		/// <summary>
		/// The sample of a document type is the file named after its ID in the samples folder
		/// (&lt;Samples Folder&gt;&lt;ID&gt;.&lt;ext&gt;, the files DeleteObjectType removes with
		/// the type); "" when there is none.
		/// </summary>
		private string GetSampleFile(int iDocType)
		{
			string strFolder = baseObjConfiguration.SamplesFolder;
			// Without the folder, every type gets "" and has no sample: the viewer is cleared and
			// TuneZone_Click warns.
			if (!Directory.Exists(strFolder))
				return "";

			// A pattern such as "12.*" needs the dot right after the id, so 12.tif matches and
			// 120.tif does not; when several files match, the first one returned is used.
			string[] files = Directory.GetFiles(strFolder, iDocType + ".*");
			return (files.Length > 0 ? files[0] : "");
		}

		DocumentDefinition GetSelectedDocument()
		{
			// SelectedIndex is -1 when nothing is selected, for example when no document types
			// were found.
			if (DocTypeCombo.SelectedIndex < 0)
				return null;
			return (DocumentDefinition)_docDefinitions[DocTypeCombo.SelectedIndex];
		}

		private void DocTypeCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DocumentDefinition doc = GetSelectedDocument();
			if (doc == null) return;

			// The zones offered are those of the type's properties; a property without a zone
			// has zone id 0, which no zone has.
			ZoneList.Items.Clear();
			foreach (PropertyDefinition prop in doc.props)
			{
				icZone zone = _allZones.GetZone(prop._zoneId);
				if (zone == null) continue;

				ZoneDefinition zoneDef = new ZoneDefinition();
				zoneDef._icZone = zone;
				zoneDef._prop = prop;

				ListViewItem item = new ListViewItem(prop._strName + " (" + zone._Name + ")");
				item.Tag = zoneDef;
				ZoneList.Items.Add(item);
			}

			// Page 0 with no selected zone: every zone on the first page is drawn in aqua.
			ShowSample(doc, 0, null);
		}

		private void ZoneList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DocumentDefinition doc = GetSelectedDocument();
			if (doc == null || ZoneList.SelectedItems.Count == 0) return;

			// The Tag is the ZoneDefinition set when the type was selected.
			icZone zone = ((ZoneDefinition)ZoneList.SelectedItems[0].Tag)._icZone;
			// _PageNo counts from 0: ShowSample passes nPage + 1 to TiffSelectPage, so zone page 0
			// is TIFF page 1.
			ShowSample(doc, zone._PageNo, zone);
		}

		/// <summary>
		/// Shows one page of the sample with the zones on that page in aqua, the selected zone in
		/// orange.
		/// </summary>
		private void ShowSample(DocumentDefinition doc, int nPage, icZone selectedZone)
		{
			try
			{
				GdPictureImaging imaging = new GdPictureImaging();
				imaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());

				// The previous image is freed before the next is loaded, so only one is ever held.
				if (_ImageID != 0)
				{
					imaging.ReleaseGdPictureImage(_ImageID);
					_ImageID = 0;
				}

				// With no sample the viewer is emptied and _ImageID stays 0.
				if (doc._strSampleFile == "")
				{
					GDPictureViewer.Clear();
					return;
				}

				_ImageID = imaging.CreateGdPictureImageFromFile(doc._strSampleFile);
				// Other formats show their one image for any nPage, but only zones whose _PageNo
				// equals nPage are drawn.
				if (imaging.GetImageFormat(_ImageID) == DocumentFormat.DocumentFormatTIFF)
					imaging.TiffSelectPage(_ImageID, (nPage + 1));

				foreach (ListViewItem item in ZoneList.Items)
				{
					icZone zone = ((ZoneDefinition)item.Tag)._icZone;
					if (zone._PageNo != nPage) continue;

					// This is a reference comparison; selectedZone is the same icZone object held
					// in an item's Tag, so it matches.
					Color color = (zone == selectedZone ? Color.Orange : Color.Aqua);
					// The zones are painted onto the loaded image, not onto the file; an alpha of
					// 128 of 255 lets the page show through.
					imaging.DrawFilledRectangle(_ImageID, zone._Left, zone._Top, zone.GetWidth(), zone.GetHeight(), Color.FromArgb(128, color), true);
				}

				GDPictureViewer.DisplayFromGdPictureImage(_ImageID);
			}
			catch (Exception ex)
			{
				// Errors are only logged; the viewer keeps whatever it showed before.
				logManager.Error("Exception in iMaskMainForm.ShowSample(). Message: " + ex.Message);
			}
		}

		private void TuneZone_Click(object sender, System.EventArgs e)
		{
			DocumentDefinition doc = GetSelectedDocument();
			if (doc == null || ZoneList.SelectedItems.Count == 0) return;

			// ZoneTuner works on the sample file, so there is nothing to tune without one.
			if (doc._strSampleFile == "")
			{
				ICUtil.WarningMessageBox("There is no sample image for " + doc._strName + " in " + baseObjConfiguration.SamplesFolder);
				return;
			}

			icZone zone = ((ZoneDefinition)ZoneList.SelectedItems[0].Tag)._icZone;
			ZoneTuner tuner = new ZoneTuner(zone, doc._strSampleFile, zone._PageNo, ICUtil.GetFileExtension(doc._strSampleFile),
				baseObjConfiguration.SamplesFolder, baseObjConfiguration.TempFolder);
			tuner.ShowDialog(this);
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
			tuner.Dispose();
		}

		private void iMaskMainForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			// Frees the image still on display when the form goes away.
			if (_ImageID != 0)
			{
				GdPictureImaging imaging = new GdPictureImaging();
				imaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());
				imaging.ReleaseGdPictureImage(_ImageID);
				_ImageID = 0;
			}
		}

		/// <summary>
		/// Double-clicking a zone in ZoneList runs the same handler as the TuneZone button.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.DocTypeCombo = new System.Windows.Forms.ComboBox();
			this.ZoneList = new System.Windows.Forms.ListView();
			this.ZoneColumn = new System.Windows.Forms.ColumnHeader();
			this.TuneZone = new System.Windows.Forms.Button();
			this.GDPictureViewer = new GdPicture.GdViewer();
			this.SuspendLayout();

			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Text = "Document type";

			this.DocTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.DocTypeCombo.Location = new System.Drawing.Point(8, 30);
			this.DocTypeCombo.Name = "DocTypeCombo";
			this.DocTypeCombo.Size = new System.Drawing.Size(220, 21);
			this.DocTypeCombo.SelectedIndexChanged += new System.EventHandler(this.DocTypeCombo_SelectedIndexChanged);

			this.ZoneColumn.Text = "Zone";
			this.ZoneColumn.Width = 210;
			this.ZoneList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)));
			this.ZoneList.Columns.Add(this.ZoneColumn);
			this.ZoneList.FullRowSelect = true;
			this.ZoneList.HideSelection = false;
			this.ZoneList.Location = new System.Drawing.Point(8, 60);
			this.ZoneList.MultiSelect = false;
			this.ZoneList.Name = "ZoneList";
			this.ZoneList.Size = new System.Drawing.Size(220, 460);
			this.ZoneList.View = System.Windows.Forms.View.Details;
			this.ZoneList.SelectedIndexChanged += new System.EventHandler(this.ZoneList_SelectedIndexChanged);
			this.ZoneList.DoubleClick += new System.EventHandler(this.TuneZone_Click);

			this.TuneZone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.TuneZone.Location = new System.Drawing.Point(8, 528);
			this.TuneZone.Name = "TuneZone";
			this.TuneZone.Size = new System.Drawing.Size(220, 30);
			this.TuneZone.Text = "Character boxes...";
			this.TuneZone.Click += new System.EventHandler(this.TuneZone_Click);

			this.GDPictureViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.GDPictureViewer.Location = new System.Drawing.Point(236, 8);
			this.GDPictureViewer.Name = "GDPictureViewer";
			this.GDPictureViewer.Size = new System.Drawing.Size(548, 550);
			this.GDPictureViewer.ZoomMode = GdPicture.ViewerZoomMode.ZoomModeFitToViewer;

			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.DocTypeCombo);
			this.Controls.Add(this.ZoneList);
			this.Controls.Add(this.TuneZone);
			this.Controls.Add(this.GDPictureViewer);
			this.Name = "iMaskMainForm";
			this.Text = "iMask";
			this.Load += new System.EventHandler(this.iMaskMainForm_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.iMaskMainForm_FormClosed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

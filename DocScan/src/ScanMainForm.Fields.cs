/*
 * Holds the main window's controls and state and runs its startup. The constructor refuses to
 * start while another instance holds a named mutex, loads or edits the configuration, and copies
 * its folders and options into fields. It also creates a session id for batch locks and prepares
 * the imaging objects, the type lists and the default scan profile. Load then fixes the role,
 * which sets the current and next workflow steps, the enabled controls and the batch list.
 * Choosing a batch makes it current, offering to save a dirty previous batch, rebuilds the
 * document tree and shows or hides the Index tab. The remaining handlers drive the viewer's zoom,
 * rotation and area selection, and save, pick and reload scan profiles from the ScanProfiles
 * table.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using log4net;
using MimeRo;
using MimeRo.Configuration;
using GdPicture;

namespace DocScan
{
    public partial class ScanMainForm : System.Windows.Forms.Form
    {
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The roles a user works in; each is also the name of a row in the Steps table, which
        /// InitializeSteps looks up. A "Desktop" user picks one of them in clientAction.
        /// </summary>
        public const string UserType_Scan = "Scan";
        public const string UserType_Separate = "Separate";
        public const string UserType_Index = "Index";
        public const string UserType_Exception = "Exception";
        /// <summary>
        /// The "Edition" configuration value under which a region drawn on the Index tab is read
        /// by OCR.
        /// </summary>
        public const string Edition_Advantage = "Advantage";

        #region Designer controls
        private System.Windows.Forms.Panel LeftPanel;
        private System.Windows.Forms.ListView BatchListView;
        private System.Windows.Forms.ColumnHeader BatchName;
        private System.Windows.Forms.ColumnHeader BatchType;
        private System.Windows.Forms.ColumnHeader CreatedOn;
        private System.Windows.Forms.ImageList ListImageList;
        private System.Windows.Forms.MenuStrip MainMenu;
        private System.Windows.Forms.ToolStripMenuItem batchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createNewBatchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scanDocumentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importDocumentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteBatchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DocToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem separateDocumentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexDocumentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem completeProcessingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem licenseInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem batchStatusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem productivityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scanCountToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gettingStartedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutInstaCaptureToolStripMenuItem;
        private System.Windows.Forms.Panel controlspanel;
        private System.Windows.Forms.ComboBox PageCombo;
        private System.Windows.Forms.Button NextPage;
        private System.Windows.Forms.Button PrevPage;
        private System.Windows.Forms.Button SaveImage;
        private System.Windows.Forms.Button RotateLeft;
        private System.Windows.Forms.Button RotateRight;
        private System.Windows.Forms.Button FullSize;
        private System.Windows.Forms.Button FitImage;
        private System.Windows.Forms.Button CutImage;
        private System.Windows.Forms.Button FitHeight;
        private System.Windows.Forms.Button FitWidth;
        private System.Windows.Forms.TrackBar ZoomSlider;
        private System.Windows.Forms.Label SliderValue;
        private System.Windows.Forms.ComboBox ColorList;
        private System.Windows.Forms.Label FormatLabel;
        private System.Windows.Forms.Label ColorLabel;
        private System.Windows.Forms.ComboBox FormatList;
        private System.Windows.Forms.Label ResolutionLabel;
        private System.Windows.Forms.ComboBox ResolutionList;
        private System.Windows.Forms.Label SizeLabel;
        private System.Windows.Forms.ComboBox SizeList;
        private System.Windows.Forms.Label BrightnessLabel;
        private System.Windows.Forms.Label ContrastLabel;
        private System.Windows.Forms.TextBox ProfileNameBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox BPRemoveCheck;
        private System.Windows.Forms.CheckBox ScannerUICheck;
        private System.Windows.Forms.CheckBox UseADFCheck;
        private System.Windows.Forms.ToolStrip MainToolBar;
        private System.Windows.Forms.ToolStripButton NewBatchTB;
        private System.Windows.Forms.ToolStripButton EditBatchTB;
        private System.Windows.Forms.ToolStripButton DeleteBatchTB;
        private System.Windows.Forms.ToolStripButton RefreshBatchListTB;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton ScanTB;
        private System.Windows.Forms.ToolStripButton ReScan;
        private System.Windows.Forms.ToolStripButton ImportTB;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton DocSepTB;
        private System.Windows.Forms.ToolStripButton IndexTB;
        private System.Windows.Forms.ToolStripButton CompleteTB;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton Configuration;
        private System.Windows.Forms.ToolStripButton Help;
        private System.Windows.Forms.ToolStripButton Exit;
        private System.Windows.Forms.ToolStripComboBox clientAction;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripProgressBar TBProgressBar;
        private System.Windows.Forms.ToolStripLabel TBLabel;
        private System.Windows.Forms.ToolTip ICTooltip;
        private System.Windows.Forms.TabPage IndexPage;
        private System.Windows.Forms.Panel IndexerPanel;
        private System.Windows.Forms.Button SaveComplete;
        private System.Windows.Forms.Button SaveIndex;
        private System.Windows.Forms.TabPage ScanPage;
        private System.Windows.Forms.Button ScanDoc;
        private System.Windows.Forms.Button SaveToDisk;
        private System.Windows.Forms.Button AddDoc;
        private System.Windows.Forms.Button SaveBatch;
        private System.Windows.Forms.TreeView DocTreeView;
        private System.Windows.Forms.ImageList TreeImageList;
        private System.Windows.Forms.Panel ProfilePanel;
        private System.Windows.Forms.CheckBox DeskewCheck;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox DuplexScanCheck;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox ScannerBox;
        private System.Windows.Forms.Button SaveNewProfile;
        private System.Windows.Forms.Button SaveProfile;
        private System.Windows.Forms.Button SelectProfile;
        private System.Windows.Forms.Button PageDelete;
        private System.Windows.Forms.Button MovePage;
        private System.Windows.Forms.TabControl iCaptureTabs;
        private System.Windows.Forms.Panel BackPanel;
        private System.Windows.Forms.Timer StatusTimer;
        private GdPicture.GdViewer GDPictureViewer;
        private System.Windows.Forms.Panel PicturePanel;
        private ZalveTor.NumericTextBox ThresholdBox;
        private ZalveTor.NumericTextBox ContrastBox;
        private ZalveTor.NumericTextBox BrightnessBox;
        #endregion

        /// <summary>
        /// Stays null if the constructor stops before reading the configuration; ReleaseSession
        /// checks for that.
        /// </summary>
        private DataAccess dbManager;
        private IConfigurationHandler baseObjConfiguration;
        /// <summary>
        /// Licensed in the constructor right after it is created, before any other use.
        /// </summary>
        private GdPictureImaging oGdImaging;

        /// <summary>
        /// Null until a batch is chosen in the list; ManageIndexTabDisplay passes it to
        /// IsIndexReady as it is.
        /// </summary>
        private icBatch _currentBatch = null;
        /// <summary>
        /// Wraps GDPictureViewer together with the zoom, fit and page navigation controls, so that
        /// ViewPage can keep them in step with the page shown.
        /// </summary>
        private icImageViewer _currentViewer;
        /// <summary>
        /// The default profile from the configuration, the one picked in SelectProfile, or the one
        /// last saved as new.
        /// </summary>
        private ScanProfile _curScanProfile;
        private ObjectTypeList _mObjTypeList;
        private IDDefinitionList _mIDDefList;
        /// <summary>
        /// Document types of each batch type, keyed by batch type (GetBatchDocList).
        /// </summary>
        private Hashtable _mDocListCache = new Hashtable();
        private Cursor _defaultCursor = Cursors.Default;
        /// <summary>
        /// Held for the life of the window once WaitOne succeeds; null when another instance
        /// already held it.
        /// </summary>
        private Mutex _singleInstanceMutex = null;

        private TreeNode _pinnedNode = null;
        private TreeNode _prevNode = null;
        private TreeNode _sourceNode = null;
        private Color _nodeBackColor;
        private Color _nodeForeColor;

        private bool _bAscending = true;
        private bool _bDoNotShowWindow = false;
        private int _iBatchesToDisplay = 0;
        /// <summary>
        /// Kept at 0, 90, 180 or 270 by the rotate handlers, and reset to 0 once the rotated image
        /// is saved.
        /// </summary>
        private int _iCurrentRotation = 0;
        /// <summary>
        /// _iCurrentStep and _iNextStep are filled together through ref by InitializeSteps.
        /// </summary>
        private int _iCurrentStep = 0;
        private int _iDefaultBatchType = 0;
        private int _iNextStep = 0;
        private int _iShellDocID = -1;
        /// <summary>
        /// Goes into batch names and scan profiles; no configuration value sets it.
        /// </summary>
        private int _iStationID = 0;
        private int _nSortOrder = 0;
        private int _pinnedIndex = 1;

        private string _strAppFolder = "";
        private string _strBatchRootFolder = "";
        private string _strDefaultBatchPrefix = "";
        private string _strDocumentFolder = "";
        /// <summary>
        /// The owner name of the batch locks this window takes (BATCHLOCK rows).
        /// </summary>
        private string _strSessionID = "";
        private string _strTempFolder = "";
        private string _strTemplatesFolder = "";
        /// <summary>
        /// Either "Desktop", which lets the user pick a role in clientAction, or a role name used
        /// directly.
        /// </summary>
        private string _userType = "";

        /// <summary>
        /// On a configuration error the configuration form is shown and this form closes before
        /// anything else is set; Program.Main then does not run it.
        /// </summary>
        public ScanMainForm()
        {
            try
            {
                // Must run first, since ShowTextForMissingImages walks the controls it creates and
                // reads their tooltips.
                InitializeComponent();
                ShowTextForMissingImages(this);

                // One window per machine. A second start finds the mutex held and closes.
                _singleInstanceMutex = new Mutex(false, "DocScan");
                // A zero timeout returns at once; true means this instance now owns the mutex.
                if (!_singleInstanceMutex.WaitOne(0, false))
                {
                    // Closing the handle without owning it, then nulling the field, leaves nothing
                    // held by this instance.
                    _singleInstanceMutex.Close();
                    _singleInstanceMutex = null;
                    ICUtil.WarningMessageBox("The program is already running.");
                    this.Close();
                    return;
                }

                ControlManager controlManager = ControlManager.Instance;
                if (!frmConfiguration.LoadConfigurationOrEdit(this))
                {
                    this.Close();
                    return;
                }

                // These values are copied once, here; the fields below keep them for the rest of
                // the session.
                baseObjConfiguration = controlManager.GetBaseConfigurationObj;
                dbManager = controlManager.GetDBManager();

                _strBatchRootFolder = baseObjConfiguration.BatchFolder;
                _strDocumentFolder = baseObjConfiguration.DocFolder;
                _strTempFolder = baseObjConfiguration.TempFolder;
                _strTemplatesFolder = baseObjConfiguration.TemplatesFolder;
                _strAppFolder = ICUtil.GetApplicationDirectory();
                _strDefaultBatchPrefix = baseObjConfiguration.BatchPrefix;
                _iDefaultBatchType = baseObjConfiguration.DefaultBatchType;
                _bDoNotShowWindow = baseObjConfiguration.DoNotShowWindow;
                _iBatchesToDisplay = baseObjConfiguration.BatchesDisplayed;
                _userType = baseObjConfiguration.UserType;

                // Every lock this window takes carries this id; ReleaseSession frees them all.
                _strSessionID = Guid.NewGuid().ToString();

                // Created and licensed before the viewer and profile steps that follow.
                oGdImaging = new GdPictureImaging();
                oGdImaging.SetLicenseNumber(GDUtil.GetGDLicenseKey());
                // The viewer gets the zoom slider, its label and the fit buttons so it can update
                // them as it changes the view.
                _currentViewer = new icImageViewer(GDPictureViewer, ZoomSlider, SliderValue, FitWidth, FitHeight, FitImage, FullSize);
                _currentViewer.SetNavigationControls(PrevPage, NextPage, PageCombo);

                // All object types and ID definitions are read once at startup, not per batch.
                _mObjTypeList = new ObjectTypeList();
                _mObjTypeList.ReadAllObjectTypes();
                _mIDDefList = new IDDefinitionList();
                _mIDDefList.ReadAllDefinitions();

                _curScanProfile = new ScanProfile();
                _curScanProfile.ReadProfile(baseObjConfiguration.DefaultProfile);
                // Fills the profile controls on the screen from the default profile just read.
                LoadProfile(_curScanProfile);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.ScanMainForm(). Message: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// A "Desktop" user starts in the first role of clientAction, whose change handler sets
        /// the steps and fills the list; any other user works in the role of the configuration.
        /// </summary>
        private void ScanMainForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (_userType.Equals("Desktop"))
                {
                    clientAction.SelectedIndex = 0;
                }
                else
                {
                    // A fixed role has nothing to choose, so the role list is hidden and the steps
                    // are set up directly.
                    clientAction.Visible = false;
                    InitializeSteps();
                    InitializeControls(_userType);
                    FillBatchList(0);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.ScanMainForm_Load(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error loading the batches.");
            }
        }

        /// <summary>
        /// The current step is the Steps row named after the role, the next step the active row
        /// after it.
        /// </summary>
        private void InitializeSteps()
        {
            string strRole = GetCurrentRole();
            // Both step numbers come back through ref in a single lookup.
            BatchUtil.GetBatchStepsByName(strRole, ref _iCurrentStep, ref _iNextStep);
            logManager.Debug("Role - " + strRole + ", Step - " + _iCurrentStep + ", Next Step - " + _iNextStep);
        }

        /// <summary>
        /// New batches start at the first step, so only the Scan role creates them.
        /// </summary>
        private void InitializeControls(string strUserType)
        {
            bool bScan = (strUserType == UserType_Scan);
            NewBatchTB.Enabled = bScan;
            createNewBatchToolStripMenuItem.Enabled = bScan;
            // Both index save buttons start disabled, whatever the role.
            SaveIndex.Enabled = false;
            SaveComplete.Enabled = false;
            ManageIndexTabDisplay();
        }

        /// <summary>
        /// The Index tab is there only when the role may index and the current batch has
        /// documents; IndexClicked removes it for a batch without documents.
        /// </summary>
        private void ManageIndexTabDisplay()
        {
            // Example: in the Scan role the tab is always hidden; in the Index role it shows only
            // when IsIndexReady accepts the current batch.
            bool bShow = (GetCurrentRole() != UserType_Scan) && IsIndexReady(_currentBatch);
            // The Contains checks keep the tab from being added twice or removed when absent.
            if (bShow && !iCaptureTabs.TabPages.Contains(IndexPage))
                iCaptureTabs.TabPages.Add(IndexPage);
            else if (!bShow && iCaptureTabs.TabPages.Contains(IndexPage))
                iCaptureTabs.TabPages.Remove(IndexPage);
        }

        private string GetCurrentRole()
        {
            // A Desktop user with nothing selected gets "Desktop" back, which is not one of the
            // role names.
            if (_userType.Equals("Desktop") && (clientAction.SelectedItem != null))
                return (string)clientAction.SelectedItem;
            return _userType;
        }

        /// <summary>
        /// Frees every batch lock held under this window's session id.
        /// </summary>
        private void ReleaseSession()
        {
            // Construction can stop before dbManager or the session id is set, after the mutex or
            // configuration check; there is then nothing to free.
            if (dbManager == null || _strSessionID.Length == 0)
                return;
            BatchLock.UnLockAllBatches(_strSessionID);
        }

        #region Designer-wired handlers
        private void BatchListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns null while the selection is empty, as happens when one item is deselected
            // before the next is selected.
            ListViewItem item = GetSelectedBatchItem();
            if (item == null)
                return;
            // Each list item carries its icBatch in Tag.
            icBatch selBatch = (icBatch)item.Tag;
            // Choosing the same batch again, or having no current batch, asks nothing.
            if ((_currentBatch != null) && (_currentBatch != selBatch) && _currentBatch.IsDirty())
            {
                // Yes saves the batch; No only clears its dirty flag, so it is not asked about
                // again.
                if (ICUtil.QuestionMessageBox("The batch " + _currentBatch.GetBatchName() + " has unsaved changes. Do you want to save the changes?"))
                    SaveBatchChanges();
                else
                    _currentBatch.MarkClean();
            }
            _currentBatch = selBatch;
            // The tree is rebuilt before the tab check, because IsIndexReady looks at this batch.
            FillDocumentTree(_currentBatch);
            ManageIndexTabDisplay();
            // At the Index step a chosen batch opens on the Index tab; a tab already showing is
            // built again for the new batch.
            if (iCaptureTabs.TabPages.Contains(IndexPage))
            {
                if (iCaptureTabs.SelectedTab == IndexPage)
                    IndexClicked();
                else if (_iCurrentStep == 5)
                    iCaptureTabs.SelectedTab = IndexPage;
            }
        }

        /// <summary>
        /// The resources hold no button images: such buttons show their tooltip as text instead.
        /// The toolbar keeps its blank buttons (their text is shown on hover), so that the role
        /// list still fits on it.
        /// </summary>
        private void ShowTextForMissingImages(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // Only buttons with neither text nor image are changed; a button that already has
                // text keeps it.
                if ((c is Button) && (c.Text.Length == 0) && (((Button)c).Image == null))
                    c.Text = ICTooltip.GetToolTip(c);
                // Recurses into every child, so buttons inside panels and tab pages are covered
                // too.
                ShowTextForMissingImages(c);
            }
        }

        private void createNewBatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateNewBatch();
        }

        private void scanDocumentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScanDocumentsToBatch();
        }

        private void importDocumentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportDocumentsToBatch();
        }

        private void deleteBatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteBatch();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closes the form just as the window's close box does.
            this.Close();
        }

        private void editConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationConfiguration();
        }

        private void gettingStartedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ApplicationHelp();
        }

        private void aboutInstaCaptureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutInstaCapture();
        }

        private void Configuration_Click(object sender, EventArgs e)
        {
            ApplicationConfiguration();
        }

        private void Help_Click(object sender, EventArgs e)
        {
            ApplicationHelp();
        }

        private void Exit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Saving writes the rotated image over the page file, which then shows unrotated.
        /// </summary>
        private void SaveImage_Click(object sender, EventArgs e)
        {
            // Writes the image as it is now shown, rotation included, over the page file.
            _currentViewer.SaveModifiedImage();
            _iCurrentRotation = 0;
            // Reloaded with rotation 0, because the rotation is now part of the saved file.
            _currentViewer.ViewPage(-1, -4, 0);
        }

        private void RotateLeft_Click(object sender, EventArgs e)
        {
            // Adding 270 instead of subtracting 90 keeps the value non-negative: 0 becomes 270,
            // and 270 becomes 180.
            _iCurrentRotation = (_iCurrentRotation + 270) % 360;
            _currentViewer.ViewPage(-1, -4, _iCurrentRotation);
            // The shown page now differs from the file, so saving is offered.
            SaveImage.Enabled = true;
        }

        private void RotateRight_Click(object sender, EventArgs e)
        {
            // Example: 270 + 90 gives 360, and % 360 brings it back to 0.
            _iCurrentRotation = (_iCurrentRotation + 90) % 360;
            _currentViewer.ViewPage(-1, -4, _iCurrentRotation);
            SaveImage.Enabled = true;
        }

        private void FullSize_Click(object sender, EventArgs e)
        {
            // The zoom buttons pass the current rotation, so changing the zoom does not undo an
            // unsaved rotation.
            _currentViewer.ViewPage(-1, 0, _iCurrentRotation);
        }

        private void FitImage_Click(object sender, EventArgs e)
        {
            _currentViewer.ViewPage(-1, -3, _iCurrentRotation);
        }

        private void FitHeight_Click(object sender, EventArgs e)
        {
            _currentViewer.ViewPage(-1, -2, _iCurrentRotation);
        }

        private void FitWidth_Click(object sender, EventArgs e)
        {
            _currentViewer.ViewPage(-1, -1, _iCurrentRotation);
        }

        /// <summary>
        /// The next rectangle drawn on the page is cropped, or read by OCR on the Index tab
        /// (GDPictureViewer_MouseUp).
        /// </summary>
        private void CutImage_Click(object sender, EventArgs e)
        {
            GDPictureViewer.MouseMode = ViewerMouseMode.MouseModeAreaSelection;
        }

        private void ZoomSlider_Scroll(object sender, EventArgs e)
        {
            // Dividing by 100.0 keeps the fraction: a slider value of 150 gives a zoom of 1.5 and
            // the label "150%"; integer division would give 1.
            GDPictureViewer.Zoom = ZoomSlider.Value / 100.0;
            SliderValue.Text = ZoomSlider.Value.ToString() + "%";
        }

        /// <summary>
        /// The profile of the screen is stored as a new ScanProfiles row.
        /// </summary>
        private void SaveNewProfile_Click(object sender, EventArgs e)
        {
            ScanProfile sp = new ScanProfile();
            // Copies the screen's profile settings into the new object.
            AssignProfile(ref sp);
            // Checked before the save. For a new name this is 0, and after the save it is the new
            // row's ID.
            bool bTaken = GetProfileID(sp.GetProfileName()) > 0;
            sp.SaveProfile();
            // SaveProfile leaves a new row's ID at 0: the row is read back so that Save updates it.
            // A name taken before is refused, so that other profile is not read back.
            int iID = GetProfileID(sp.GetProfileName());
            if (!bTaken && iID > 0 && sp.ReadProfile(iID))
                _curScanProfile = sp;
        }

        private void SaveProfile_Click(object sender, EventArgs e)
        {
            // Writes the screen's settings into whichever profile is current and saves that same
            // object.
            AssignProfile(ref _curScanProfile);
            _curScanProfile.SaveProfile();
        }

        /// <summary>
        /// Lists the saved profiles; the one picked is loaded into the screen.
        /// </summary>
        private void SelectProfile_Click(object sender, EventArgs e)
        {
            try
            {
                DataRowCollection rows = SelectScanProfiles();
                // An empty result ends here, before an empty chooser could open.
                if (rows.Count == 0)
                {
                    ICUtil.InformationMessageBox("There are no saved scan profiles.");
                    return;
                }
                // The using block disposes the chooser and its controls however the method leaves.
                using (Form chooser = new Form())
                {
                    ListBox profileList = new ListBox();
                    profileList.Dock = DockStyle.Fill;
                    foreach (DataRow dr in rows)
                        profileList.Items.Add(dr["Name"].ToString());
                    // The first profile is preselected, so OK always has a selection to read.
                    profileList.SelectedIndex = 0;
                    profileList.DoubleClick += delegate { chooser.DialogResult = DialogResult.OK; };
                    Button select = new Button();
                    select.Text = "Select";
                    select.Dock = DockStyle.Bottom;
                    // A button with a DialogResult closes the modal form by itself; closing with
                    // the title bar's close box gives Cancel.
                    select.DialogResult = DialogResult.OK;
                    chooser.Controls.Add(profileList);
                    chooser.Controls.Add(select);
                    chooser.AcceptButton = select;
                    chooser.Text = "Select Profile";
                    chooser.Size = new Size(260, 300);
                    chooser.StartPosition = FormStartPosition.CenterParent;
                    if (chooser.ShowDialog(this) != DialogResult.OK)
                        return;

                    ScanProfile sp = new ScanProfile();
                    // List items were added in row order, so SelectedIndex also indexes rows. If
                    // ReadProfile fails, the current profile and the screen stay as they were.
                    if (sp.ReadProfile(ICUtil.StringToInteger(rows[profileList.SelectedIndex]["ID"].ToString())))
                    {
                        _curScanProfile = sp;
                        LoadProfile(_curScanProfile);
                    }
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ScanMainForm.SelectProfile_Click(). Message: " + ex.Message + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error selecting the scan profile.");
            }
        }

        /// <summary>
        /// The saved (active) profiles by name: ID, Name.
        /// </summary>
        private DataRowCollection SelectScanProfiles()
        {
            // Only rows with Status 'A' are listed, ordered by name.
            return dbManager.FillList("ScanProfiles", "SELECT ID, Name FROM ScanProfiles WHERE Status = 'A' ORDER BY Name");
        }

        private int GetProfileID(string strName)
        {
            // The first row whose name matches exactly, case included, wins. Example: "Color" with
            // ID 4 gives 4.
            foreach (DataRow dr in SelectScanProfiles())
                if (dr["Name"].ToString() == strName)
                    return ICUtil.StringToInteger(dr["ID"].ToString());
            // 0 means not found, and SaveNewProfile depends on it: a result above 0 marks a name
            // as taken.
            return 0;
        }
        #endregion
    }
}

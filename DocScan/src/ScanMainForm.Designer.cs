namespace DocScan
{
    partial class ScanMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanMainForm));
            this.LeftPanel = new System.Windows.Forms.Panel();
            this.BatchListView = new System.Windows.Forms.ListView();
            this.BatchName = new System.Windows.Forms.ColumnHeader();
            this.BatchType = new System.Windows.Forms.ColumnHeader();
            this.CreatedOn = new System.Windows.Forms.ColumnHeader();
            this.ListImageList = new System.Windows.Forms.ImageList(this.components);
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.batchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createNewBatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteBatchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DocToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.separateDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.completeProcessingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.productivityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scanCountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gettingStartedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutInstaCaptureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlspanel = new System.Windows.Forms.Panel();
            this.PageCombo = new System.Windows.Forms.ComboBox();
            this.NextPage = new System.Windows.Forms.Button();
            this.PrevPage = new System.Windows.Forms.Button();
            this.SaveImage = new System.Windows.Forms.Button();
            this.RotateLeft = new System.Windows.Forms.Button();
            this.RotateRight = new System.Windows.Forms.Button();
            this.FullSize = new System.Windows.Forms.Button();
            this.FitImage = new System.Windows.Forms.Button();
            this.CutImage = new System.Windows.Forms.Button();
            this.FitHeight = new System.Windows.Forms.Button();
            this.FitWidth = new System.Windows.Forms.Button();
            this.ZoomSlider = new System.Windows.Forms.TrackBar();
            this.SliderValue = new System.Windows.Forms.Label();
            this.ColorList = new System.Windows.Forms.ComboBox();
            this.FormatLabel = new System.Windows.Forms.Label();
            this.ColorLabel = new System.Windows.Forms.Label();
            this.FormatList = new System.Windows.Forms.ComboBox();
            this.ResolutionLabel = new System.Windows.Forms.Label();
            this.ResolutionList = new System.Windows.Forms.ComboBox();
            this.SizeLabel = new System.Windows.Forms.Label();
            this.SizeList = new System.Windows.Forms.ComboBox();
            this.BrightnessLabel = new System.Windows.Forms.Label();
            this.ContrastLabel = new System.Windows.Forms.Label();
            this.ProfileNameBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.BPRemoveCheck = new System.Windows.Forms.CheckBox();
            this.ScannerUICheck = new System.Windows.Forms.CheckBox();
            this.UseADFCheck = new System.Windows.Forms.CheckBox();
            this.MainToolBar = new System.Windows.Forms.ToolStrip();
            this.NewBatchTB = new System.Windows.Forms.ToolStripButton();
            this.EditBatchTB = new System.Windows.Forms.ToolStripButton();
            this.DeleteBatchTB = new System.Windows.Forms.ToolStripButton();
            this.RefreshBatchListTB = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ScanTB = new System.Windows.Forms.ToolStripButton();
            this.ReScan = new System.Windows.Forms.ToolStripButton();
            this.ImportTB = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.DocSepTB = new System.Windows.Forms.ToolStripButton();
            this.IndexTB = new System.Windows.Forms.ToolStripButton();
            this.CompleteTB = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.Configuration = new System.Windows.Forms.ToolStripButton();
            this.Help = new System.Windows.Forms.ToolStripButton();
            this.Exit = new System.Windows.Forms.ToolStripButton();
            this.clientAction = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.TBProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.TBLabel = new System.Windows.Forms.ToolStripLabel();
            this.ICTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.IndexPage = new System.Windows.Forms.TabPage();
            this.IndexerPanel = new System.Windows.Forms.Panel();
            this.SaveComplete = new System.Windows.Forms.Button();
            this.SaveIndex = new System.Windows.Forms.Button();
            this.ScanPage = new System.Windows.Forms.TabPage();
            this.ScanDoc = new System.Windows.Forms.Button();
            this.SaveToDisk = new System.Windows.Forms.Button();
            this.AddDoc = new System.Windows.Forms.Button();
            this.SaveBatch = new System.Windows.Forms.Button();
            this.DocTreeView = new System.Windows.Forms.TreeView();
            this.TreeImageList = new System.Windows.Forms.ImageList(this.components);
            this.ProfilePanel = new System.Windows.Forms.Panel();
            this.DeskewCheck = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.DuplexScanCheck = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ScannerBox = new System.Windows.Forms.ComboBox();
            this.SaveNewProfile = new System.Windows.Forms.Button();
            this.SaveProfile = new System.Windows.Forms.Button();
            this.SelectProfile = new System.Windows.Forms.Button();
            this.PageDelete = new System.Windows.Forms.Button();
            this.MovePage = new System.Windows.Forms.Button();
            this.iCaptureTabs = new System.Windows.Forms.TabControl();
            this.BackPanel = new System.Windows.Forms.Panel();
            this.StatusTimer = new System.Windows.Forms.Timer(this.components);
            this.GDPictureViewer = new GdPicture.GdViewer();
            this.PicturePanel = new System.Windows.Forms.Panel();
            this.ThresholdBox = new ZalveTor.NumericTextBox();
            this.ContrastBox = new ZalveTor.NumericTextBox();
            this.BrightnessBox = new ZalveTor.NumericTextBox();
            this.LeftPanel.SuspendLayout();
            this.MainMenu.SuspendLayout();
            this.controlspanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZoomSlider)).BeginInit();
            this.MainToolBar.SuspendLayout();
            this.IndexPage.SuspendLayout();
            this.IndexerPanel.SuspendLayout();
            this.ScanPage.SuspendLayout();
            this.ProfilePanel.SuspendLayout();
            this.iCaptureTabs.SuspendLayout();
            this.BackPanel.SuspendLayout();
            this.PicturePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // LeftPanel
            // 
            this.LeftPanel.Controls.Add(this.BatchListView);
            this.LeftPanel.Location = new System.Drawing.Point(3, 64);
            this.LeftPanel.Name = "LeftPanel";
            this.LeftPanel.Size = new System.Drawing.Size(437, 162);
            this.LeftPanel.TabIndex = 6;
            // 
            // BatchListView
            // 
            this.BatchListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.BatchName,
            this.BatchType,
            this.CreatedOn});
            this.BatchListView.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.BatchListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BatchListView.FullRowSelect = true;
            this.BatchListView.GridLines = true;
            this.BatchListView.HideSelection = false;
            this.BatchListView.LargeImageList = this.ListImageList;
            this.BatchListView.Location = new System.Drawing.Point(4, 5);
            this.BatchListView.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.BatchListView.Name = "BatchListView";
            this.BatchListView.Size = new System.Drawing.Size(428, 151);
            this.BatchListView.SmallImageList = this.ListImageList;
            this.BatchListView.TabIndex = 0;
            this.BatchListView.UseCompatibleStateImageBehavior = false;
            this.BatchListView.View = System.Windows.Forms.View.Details;
            this.BatchListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.BatchListView_ColumnClick);
            this.BatchListView.SelectedIndexChanged += new System.EventHandler(this.BatchListView_SelectedIndexChanged);
            this.BatchListView.DoubleClick += new System.EventHandler(this.BatchListView_DoubleClick);
            this.BatchListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.BatchListView_KeyDown);
            // 
            // BatchName
            // 
            this.BatchName.Text = "      Name     ";
            this.BatchName.Width = 101;
            // 
            // BatchType
            // 
            this.BatchType.Text = "    Type ";
            this.BatchType.Width = 90;
            // 
            // CreatedOn
            // 
            this.CreatedOn.Text = "  Created On  ";
            this.CreatedOn.Width = 93;
            // 
            // ListImageList
            // 
            this.ListImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ListImageList.ImageStream")));
            this.ListImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.ListImageList.Images.SetKeyName(0, "Locker.png");
            this.ListImageList.Images.SetKeyName(1, "Blank16.png");
            // 
            // MainMenu
            // 
            this.MainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.batchToolStripMenuItem,
            this.DocToolStripMenuItem,
            this.configureToolStripMenuItem,
            this.reportsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(1188, 24);
            this.MainMenu.TabIndex = 7;
            this.MainMenu.Text = "menuStrip1";
            // 
            // batchToolStripMenuItem
            // 
            this.batchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createNewBatchToolStripMenuItem,
            this.scanDocumentsToolStripMenuItem,
            this.importDocumentsToolStripMenuItem,
            this.deleteBatchToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.batchToolStripMenuItem.Name = "batchToolStripMenuItem";
            this.batchToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.batchToolStripMenuItem.Text = "Batch";
            // 
            // createNewBatchToolStripMenuItem
            // 
            this.createNewBatchToolStripMenuItem.Name = "createNewBatchToolStripMenuItem";
            this.createNewBatchToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.createNewBatchToolStripMenuItem.Text = "Create New Batch";
            this.createNewBatchToolStripMenuItem.Click += new System.EventHandler(this.createNewBatchToolStripMenuItem_Click);
            // 
            // scanDocumentsToolStripMenuItem
            // 
            this.scanDocumentsToolStripMenuItem.Name = "scanDocumentsToolStripMenuItem";
            this.scanDocumentsToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.scanDocumentsToolStripMenuItem.Text = "Scan Documents";
            this.scanDocumentsToolStripMenuItem.Click += new System.EventHandler(this.scanDocumentsToolStripMenuItem_Click);
            // 
            // importDocumentsToolStripMenuItem
            // 
            this.importDocumentsToolStripMenuItem.Name = "importDocumentsToolStripMenuItem";
            this.importDocumentsToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.importDocumentsToolStripMenuItem.Text = "Import Documents";
            this.importDocumentsToolStripMenuItem.Click += new System.EventHandler(this.importDocumentsToolStripMenuItem_Click);
            // 
            // deleteBatchToolStripMenuItem
            // 
            this.deleteBatchToolStripMenuItem.Name = "deleteBatchToolStripMenuItem";
            this.deleteBatchToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.deleteBatchToolStripMenuItem.Text = "Delete Batch";
            this.deleteBatchToolStripMenuItem.Click += new System.EventHandler(this.deleteBatchToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // DocToolStripMenuItem
            // 
            this.DocToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.separateDocumentsToolStripMenuItem,
            this.indexDocumentsToolStripMenuItem,
            this.completeProcessingToolStripMenuItem});
            this.DocToolStripMenuItem.Name = "DocToolStripMenuItem";
            this.DocToolStripMenuItem.Size = new System.Drawing.Size(75, 20);
            this.DocToolStripMenuItem.Text = "Document";
            // 
            // separateDocumentsToolStripMenuItem
            // 
            this.separateDocumentsToolStripMenuItem.Name = "separateDocumentsToolStripMenuItem";
            this.separateDocumentsToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.separateDocumentsToolStripMenuItem.Text = "Separate Documents";
            this.separateDocumentsToolStripMenuItem.Click += new System.EventHandler(this.separateDocumentsToolStripMenuItem_Click);
            // 
            // indexDocumentsToolStripMenuItem
            // 
            this.indexDocumentsToolStripMenuItem.Name = "indexDocumentsToolStripMenuItem";
            this.indexDocumentsToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.indexDocumentsToolStripMenuItem.Text = "Index Documents";
            this.indexDocumentsToolStripMenuItem.Click += new System.EventHandler(this.indexDocumentsToolStripMenuItem_Click);
            // 
            // completeProcessingToolStripMenuItem
            // 
            this.completeProcessingToolStripMenuItem.Name = "completeProcessingToolStripMenuItem";
            this.completeProcessingToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.completeProcessingToolStripMenuItem.Text = "Complete Processing";
            this.completeProcessingToolStripMenuItem.Click += new System.EventHandler(this.completeProcessingToolStripMenuItem_Click);
            // 
            // configureToolStripMenuItem
            // 
            this.configureToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editConfigurationToolStripMenuItem,
            this.licenseInformationToolStripMenuItem});
            this.configureToolStripMenuItem.Name = "configureToolStripMenuItem";
            this.configureToolStripMenuItem.Size = new System.Drawing.Size(72, 20);
            this.configureToolStripMenuItem.Text = "Configure";
            // 
            // editConfigurationToolStripMenuItem
            // 
            this.editConfigurationToolStripMenuItem.Name = "editConfigurationToolStripMenuItem";
            this.editConfigurationToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.editConfigurationToolStripMenuItem.Text = "Application Configuration";
            this.editConfigurationToolStripMenuItem.Click += new System.EventHandler(this.editConfigurationToolStripMenuItem_Click);
            // 
            // licenseInformationToolStripMenuItem
            // 
            this.licenseInformationToolStripMenuItem.Name = "licenseInformationToolStripMenuItem";
            this.licenseInformationToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.licenseInformationToolStripMenuItem.Text = "License Information";
            this.licenseInformationToolStripMenuItem.Click += new System.EventHandler(this.licenseInformationToolStripMenuItem_Click);
            // 
            // reportsToolStripMenuItem
            // 
            this.reportsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.batchStatusToolStripMenuItem,
            this.productivityToolStripMenuItem,
            this.scanCountToolStripMenuItem});
            this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
            this.reportsToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.reportsToolStripMenuItem.Text = "Reports";
            // 
            // batchStatusToolStripMenuItem
            // 
            this.batchStatusToolStripMenuItem.Name = "batchStatusToolStripMenuItem";
            this.batchStatusToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.batchStatusToolStripMenuItem.Text = "Batch Status";
            this.batchStatusToolStripMenuItem.Click += new System.EventHandler(this.batchStatusToolStripMenuItem_Click);
            // 
            // productivityToolStripMenuItem
            // 
            this.productivityToolStripMenuItem.Name = "productivityToolStripMenuItem";
            this.productivityToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.productivityToolStripMenuItem.Text = "Productivity";
            this.productivityToolStripMenuItem.Click += new System.EventHandler(this.productivityToolStripMenuItem_Click);
            // 
            // scanCountToolStripMenuItem
            // 
            this.scanCountToolStripMenuItem.Name = "scanCountToolStripMenuItem";
            this.scanCountToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
            this.scanCountToolStripMenuItem.Text = "Batch Scan";
            this.scanCountToolStripMenuItem.Click += new System.EventHandler(this.scanCountToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gettingStartedToolStripMenuItem,
            this.aboutInstaCaptureToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // gettingStartedToolStripMenuItem
            // 
            this.gettingStartedToolStripMenuItem.Name = "gettingStartedToolStripMenuItem";
            this.gettingStartedToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.gettingStartedToolStripMenuItem.Text = "Getting Started";
            this.gettingStartedToolStripMenuItem.Click += new System.EventHandler(this.gettingStartedToolStripMenuItem_Click);
            // 
            // aboutInstaCaptureToolStripMenuItem
            // 
            this.aboutInstaCaptureToolStripMenuItem.Name = "aboutInstaCaptureToolStripMenuItem";
            this.aboutInstaCaptureToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.aboutInstaCaptureToolStripMenuItem.Text = "About Evrinia.Lite";
            this.aboutInstaCaptureToolStripMenuItem.Click += new System.EventHandler(this.aboutInstaCaptureToolStripMenuItem_Click);
            // 
            // controlspanel
            // 
            this.controlspanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.controlspanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.controlspanel.Controls.Add(this.PageCombo);
            this.controlspanel.Controls.Add(this.NextPage);
            this.controlspanel.Controls.Add(this.PrevPage);
            this.controlspanel.Controls.Add(this.SaveImage);
            this.controlspanel.Controls.Add(this.RotateLeft);
            this.controlspanel.Controls.Add(this.RotateRight);
            this.controlspanel.Controls.Add(this.FullSize);
            this.controlspanel.Controls.Add(this.FitImage);
            this.controlspanel.Controls.Add(this.CutImage);
            this.controlspanel.Controls.Add(this.FitHeight);
            this.controlspanel.Controls.Add(this.FitWidth);
            this.controlspanel.Controls.Add(this.ZoomSlider);
            this.controlspanel.Controls.Add(this.SliderValue);
            this.controlspanel.Location = new System.Drawing.Point(1123, 64);
            this.controlspanel.Name = "controlspanel";
            this.controlspanel.Size = new System.Drawing.Size(60, 676);
            this.controlspanel.TabIndex = 100;
            // 
            // PageCombo
            // 
            this.PageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PageCombo.FormattingEnabled = true;
            this.PageCombo.Location = new System.Drawing.Point(4, 52);
            this.PageCombo.Name = "PageCombo";
            this.PageCombo.Size = new System.Drawing.Size(48, 21);
            this.PageCombo.TabIndex = 31;
            this.PageCombo.SelectedIndexChanged += new System.EventHandler(this.PageCombo_SelectedIndexChanged);
            // 
            // NextPage
            // 
            this.NextPage.Enabled = false;
            this.NextPage.Image = ((System.Drawing.Image)(resources.GetObject("NextPage.Image")));
            this.NextPage.Location = new System.Drawing.Point(4, 75);
            this.NextPage.Name = "NextPage";
            this.NextPage.Size = new System.Drawing.Size(48, 48);
            this.NextPage.TabIndex = 32;
            this.ICTooltip.SetToolTip(this.NextPage, "Next Page");
            this.NextPage.UseVisualStyleBackColor = true;
            this.NextPage.Click += new System.EventHandler(this.NextPage_Click);
            // 
            // PrevPage
            // 
            this.PrevPage.Enabled = false;
            this.PrevPage.Image = ((System.Drawing.Image)(resources.GetObject("PrevPage.Image")));
            this.PrevPage.Location = new System.Drawing.Point(4, 2);
            this.PrevPage.Name = "PrevPage";
            this.PrevPage.Size = new System.Drawing.Size(48, 48);
            this.PrevPage.TabIndex = 30;
            this.ICTooltip.SetToolTip(this.PrevPage, "Previous Page");
            this.PrevPage.UseVisualStyleBackColor = true;
            this.PrevPage.Click += new System.EventHandler(this.PrevPage_Click);
            // 
            // SaveImage
            // 
            this.SaveImage.Enabled = false;
            this.SaveImage.Image = ((System.Drawing.Image)(resources.GetObject("SaveImage.Image")));
            this.SaveImage.Location = new System.Drawing.Point(4, 572);
            this.SaveImage.Name = "SaveImage";
            this.SaveImage.Size = new System.Drawing.Size(48, 48);
            this.SaveImage.TabIndex = 41;
            this.ICTooltip.SetToolTip(this.SaveImage, "Save changes");
            this.SaveImage.UseVisualStyleBackColor = true;
            this.SaveImage.Click += new System.EventHandler(this.SaveImage_Click);
            // 
            // RotateLeft
            // 
            this.RotateLeft.Enabled = false;
            this.RotateLeft.Image = ((System.Drawing.Image)(resources.GetObject("RotateLeft.Image")));
            this.RotateLeft.Location = new System.Drawing.Point(4, 523);
            this.RotateLeft.Name = "RotateLeft";
            this.RotateLeft.Size = new System.Drawing.Size(48, 48);
            this.RotateLeft.TabIndex = 40;
            this.ICTooltip.SetToolTip(this.RotateLeft, "Rotate left");
            this.RotateLeft.UseVisualStyleBackColor = true;
            this.RotateLeft.Click += new System.EventHandler(this.RotateLeft_Click);
            // 
            // RotateRight
            // 
            this.RotateRight.Enabled = false;
            this.RotateRight.Image = ((System.Drawing.Image)(resources.GetObject("RotateRight.Image")));
            this.RotateRight.Location = new System.Drawing.Point(4, 473);
            this.RotateRight.Name = "RotateRight";
            this.RotateRight.Size = new System.Drawing.Size(48, 48);
            this.RotateRight.TabIndex = 39;
            this.ICTooltip.SetToolTip(this.RotateRight, "Rotate right");
            this.RotateRight.UseVisualStyleBackColor = true;
            this.RotateRight.Click += new System.EventHandler(this.RotateRight_Click);
            // 
            // FullSize
            // 
            this.FullSize.Enabled = false;
            this.FullSize.Image = ((System.Drawing.Image)(resources.GetObject("FullSize.Image")));
            this.FullSize.Location = new System.Drawing.Point(4, 423);
            this.FullSize.Name = "FullSize";
            this.FullSize.Size = new System.Drawing.Size(48, 48);
            this.FullSize.TabIndex = 38;
            this.ICTooltip.SetToolTip(this.FullSize, "Actual size");
            this.FullSize.UseVisualStyleBackColor = true;
            this.FullSize.Click += new System.EventHandler(this.FullSize_Click);
            // 
            // FitImage
            // 
            this.FitImage.Enabled = false;
            this.FitImage.Image = ((System.Drawing.Image)(resources.GetObject("FitImage.Image")));
            this.FitImage.Location = new System.Drawing.Point(4, 373);
            this.FitImage.Name = "FitImage";
            this.FitImage.Size = new System.Drawing.Size(48, 48);
            this.FitImage.TabIndex = 37;
            this.ICTooltip.SetToolTip(this.FitImage, "Fit image");
            this.FitImage.UseVisualStyleBackColor = true;
            this.FitImage.Click += new System.EventHandler(this.FitImage_Click);
            // 
            // CutImage
            // 
            this.CutImage.Enabled = false;
            this.CutImage.Image = ((System.Drawing.Image)(resources.GetObject("CutImage.Image")));
            this.CutImage.Location = new System.Drawing.Point(4, 621);
            this.CutImage.Name = "CutImage";
            this.CutImage.Size = new System.Drawing.Size(48, 48);
            this.CutImage.TabIndex = 42;
            this.ICTooltip.SetToolTip(this.CutImage, "Crop image");
            this.CutImage.UseVisualStyleBackColor = true;
            this.CutImage.Click += new System.EventHandler(this.CutImage_Click);
            // 
            // FitHeight
            // 
            this.FitHeight.Enabled = false;
            this.FitHeight.Image = ((System.Drawing.Image)(resources.GetObject("FitHeight.Image")));
            this.FitHeight.Location = new System.Drawing.Point(4, 322);
            this.FitHeight.Name = "FitHeight";
            this.FitHeight.Size = new System.Drawing.Size(48, 48);
            this.FitHeight.TabIndex = 36;
            this.ICTooltip.SetToolTip(this.FitHeight, "Fit height");
            this.FitHeight.UseVisualStyleBackColor = true;
            this.FitHeight.Click += new System.EventHandler(this.FitHeight_Click);
            // 
            // FitWidth
            // 
            this.FitWidth.Enabled = false;
            this.FitWidth.Image = ((System.Drawing.Image)(resources.GetObject("FitWidth.Image")));
            this.FitWidth.Location = new System.Drawing.Point(4, 272);
            this.FitWidth.Name = "FitWidth";
            this.FitWidth.Size = new System.Drawing.Size(48, 48);
            this.FitWidth.TabIndex = 35;
            this.ICTooltip.SetToolTip(this.FitWidth, "Fit width");
            this.FitWidth.UseVisualStyleBackColor = true;
            this.FitWidth.Click += new System.EventHandler(this.FitWidth_Click);
            // 
            // ZoomSlider
            // 
            this.ZoomSlider.Enabled = false;
            this.ZoomSlider.LargeChange = 20;
            this.ZoomSlider.Location = new System.Drawing.Point(6, 124);
            this.ZoomSlider.Maximum = 200;
            this.ZoomSlider.Minimum = 20;
            this.ZoomSlider.Name = "ZoomSlider";
            this.ZoomSlider.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.ZoomSlider.Size = new System.Drawing.Size(45, 130);
            this.ZoomSlider.TabIndex = 33;
            this.ZoomSlider.TickFrequency = 10;
            this.ZoomSlider.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.ICTooltip.SetToolTip(this.ZoomSlider, "Zoom image");
            this.ZoomSlider.Value = 20;
            this.ZoomSlider.Scroll += new System.EventHandler(this.ZoomSlider_Scroll);
            // 
            // SliderValue
            // 
            this.SliderValue.AutoSize = true;
            this.SliderValue.Location = new System.Drawing.Point(4, 256);
            this.SliderValue.Name = "SliderValue";
            this.SliderValue.Size = new System.Drawing.Size(49, 13);
            this.SliderValue.TabIndex = 27;
            this.SliderValue.Text = "Fit Width";
            this.SliderValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ColorList
            // 
            this.ColorList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ColorList.FormattingEnabled = true;
            this.ColorList.Items.AddRange(new object[] {
            "Black&White",
            "Color",
            "Grayscale"});
            this.ColorList.Location = new System.Drawing.Point(181, 59);
            this.ColorList.Name = "ColorList";
            this.ColorList.Size = new System.Drawing.Size(86, 21);
            this.ColorList.TabIndex = 16;
            // 
            // FormatLabel
            // 
            this.FormatLabel.AutoSize = true;
            this.FormatLabel.Location = new System.Drawing.Point(6, 63);
            this.FormatLabel.Name = "FormatLabel";
            this.FormatLabel.Size = new System.Drawing.Size(39, 13);
            this.FormatLabel.TabIndex = 12;
            this.FormatLabel.Text = "Format";
            // 
            // ColorLabel
            // 
            this.ColorLabel.AutoSize = true;
            this.ColorLabel.Location = new System.Drawing.Point(147, 63);
            this.ColorLabel.Name = "ColorLabel";
            this.ColorLabel.Size = new System.Drawing.Size(31, 13);
            this.ColorLabel.TabIndex = 14;
            this.ColorLabel.Text = "Color";
            // 
            // FormatList
            // 
            this.FormatList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FormatList.FormattingEnabled = true;
            this.FormatList.Items.AddRange(new object[] {
            "TIF",
            "JPG",
            "PNG",
            "BMP"});
            this.FormatList.Location = new System.Drawing.Point(50, 59);
            this.FormatList.Name = "FormatList";
            this.FormatList.Size = new System.Drawing.Size(86, 21);
            this.FormatList.TabIndex = 15;
            // 
            // ResolutionLabel
            // 
            this.ResolutionLabel.AutoSize = true;
            this.ResolutionLabel.Location = new System.Drawing.Point(6, 90);
            this.ResolutionLabel.Name = "ResolutionLabel";
            this.ResolutionLabel.Size = new System.Drawing.Size(25, 13);
            this.ResolutionLabel.TabIndex = 16;
            this.ResolutionLabel.Text = "DPI";
            // 
            // ResolutionList
            // 
            this.ResolutionList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResolutionList.FormattingEnabled = true;
            this.ResolutionList.Items.AddRange(new object[] {
            "200",
            "300",
            "100",
            "150",
            "400",
            "70"});
            this.ResolutionList.Location = new System.Drawing.Point(50, 86);
            this.ResolutionList.Name = "ResolutionList";
            this.ResolutionList.Size = new System.Drawing.Size(86, 21);
            this.ResolutionList.TabIndex = 18;
            // 
            // SizeLabel
            // 
            this.SizeLabel.AutoSize = true;
            this.SizeLabel.Location = new System.Drawing.Point(274, 63);
            this.SizeLabel.Name = "SizeLabel";
            this.SizeLabel.Size = new System.Drawing.Size(58, 13);
            this.SizeLabel.TabIndex = 18;
            this.SizeLabel.Text = "Paper Size";
            // 
            // SizeList
            // 
            this.SizeList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SizeList.FormattingEnabled = true;
            this.SizeList.Items.AddRange(new object[] {
            "None",
            "A4",
            "Legal",
            "Letter",
            "A3",
            "Envelope",
            "Photo"});
            this.SizeList.Location = new System.Drawing.Point(330, 59);
            this.SizeList.Name = "SizeList";
            this.SizeList.Size = new System.Drawing.Size(86, 21);
            this.SizeList.TabIndex = 17;
            // 
            // BrightnessLabel
            // 
            this.BrightnessLabel.AutoSize = true;
            this.BrightnessLabel.Location = new System.Drawing.Point(286, 90);
            this.BrightnessLabel.Name = "BrightnessLabel";
            this.BrightnessLabel.Size = new System.Drawing.Size(56, 13);
            this.BrightnessLabel.TabIndex = 21;
            this.BrightnessLabel.Text = "Brightness";
            // 
            // ContrastLabel
            // 
            this.ContrastLabel.AutoSize = true;
            this.ContrastLabel.Location = new System.Drawing.Point(296, 116);
            this.ContrastLabel.Name = "ContrastLabel";
            this.ContrastLabel.Size = new System.Drawing.Size(46, 13);
            this.ContrastLabel.TabIndex = 23;
            this.ContrastLabel.Text = "Contrast";
            // 
            // ProfileNameBox
            // 
            this.ProfileNameBox.Location = new System.Drawing.Point(86, 3);
            this.ProfileNameBox.Name = "ProfileNameBox";
            this.ProfileNameBox.Size = new System.Drawing.Size(179, 20);
            this.ProfileNameBox.TabIndex = 13;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 25;
            this.label1.Text = "Profile Name";
            // 
            // BPRemoveCheck
            // 
            this.BPRemoveCheck.AutoSize = true;
            this.BPRemoveCheck.Checked = true;
            this.BPRemoveCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.BPRemoveCheck.Location = new System.Drawing.Point(89, 140);
            this.BPRemoveCheck.Name = "BPRemoveCheck";
            this.BPRemoveCheck.Size = new System.Drawing.Size(135, 17);
            this.BPRemoveCheck.TabIndex = 26;
            this.BPRemoveCheck.Text = "Remove Blank Pages?";
            this.BPRemoveCheck.UseVisualStyleBackColor = true;
            // 
            // ScannerUICheck
            // 
            this.ScannerUICheck.AutoSize = true;
            this.ScannerUICheck.Location = new System.Drawing.Point(9, 114);
            this.ScannerUICheck.Name = "ScannerUICheck";
            this.ScannerUICheck.Size = new System.Drawing.Size(73, 17);
            this.ScannerUICheck.TabIndex = 22;
            this.ScannerUICheck.Text = "Show UI?";
            this.ScannerUICheck.UseVisualStyleBackColor = true;
            // 
            // UseADFCheck
            // 
            this.UseADFCheck.AutoSize = true;
            this.UseADFCheck.Checked = true;
            this.UseADFCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UseADFCheck.Location = new System.Drawing.Point(89, 114);
            this.UseADFCheck.Name = "UseADFCheck";
            this.UseADFCheck.Size = new System.Drawing.Size(81, 17);
            this.UseADFCheck.TabIndex = 23;
            this.UseADFCheck.Text = "Use Feeder";
            this.UseADFCheck.UseVisualStyleBackColor = true;
            // 
            // MainToolBar
            // 
            this.MainToolBar.AutoSize = false;
            this.MainToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewBatchTB,
            this.EditBatchTB,
            this.DeleteBatchTB,
            this.RefreshBatchListTB,
            this.toolStripSeparator1,
            this.ScanTB,
            this.ReScan,
            this.ImportTB,
            this.toolStripSeparator2,
            this.DocSepTB,
            this.IndexTB,
            this.CompleteTB,
            this.toolStripSeparator3,
            this.Configuration,
            this.Help,
            this.Exit,
            this.clientAction,
            this.toolStripSeparator4,
            this.TBProgressBar,
            this.TBLabel});
            this.MainToolBar.Location = new System.Drawing.Point(0, 24);
            this.MainToolBar.Name = "MainToolBar";
            this.MainToolBar.Size = new System.Drawing.Size(1188, 36);
            this.MainToolBar.TabIndex = 2;
            this.MainToolBar.Text = "Toolbar";
            // 
            // NewBatchTB
            // 
            this.NewBatchTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.NewBatchTB.Image = ((System.Drawing.Image)(resources.GetObject("NewBatchTB.Image")));
            this.NewBatchTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.NewBatchTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.NewBatchTB.Name = "NewBatchTB";
            this.NewBatchTB.Size = new System.Drawing.Size(36, 33);
            this.NewBatchTB.Text = "New Batch";
            this.NewBatchTB.Click += new System.EventHandler(this.NewBatchTB_Click);
            // 
            // EditBatchTB
            // 
            this.EditBatchTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EditBatchTB.Image = ((System.Drawing.Image)(resources.GetObject("EditBatchTB.Image")));
            this.EditBatchTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.EditBatchTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EditBatchTB.Name = "EditBatchTB";
            this.EditBatchTB.Size = new System.Drawing.Size(36, 33);
            this.EditBatchTB.Text = "Edit Batch";
            this.EditBatchTB.Click += new System.EventHandler(this.EditBatchTB_Click);
            // 
            // DeleteBatchTB
            // 
            this.DeleteBatchTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DeleteBatchTB.Image = ((System.Drawing.Image)(resources.GetObject("DeleteBatchTB.Image")));
            this.DeleteBatchTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.DeleteBatchTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DeleteBatchTB.Name = "DeleteBatchTB";
            this.DeleteBatchTB.Size = new System.Drawing.Size(36, 33);
            this.DeleteBatchTB.Text = "Delete Batch";
            this.DeleteBatchTB.Click += new System.EventHandler(this.DeleteBatchTB_Click);
            // 
            // RefreshBatchListTB
            // 
            this.RefreshBatchListTB.AutoSize = false;
            this.RefreshBatchListTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RefreshBatchListTB.Image = ((System.Drawing.Image)(resources.GetObject("RefreshBatchListTB.Image")));
            this.RefreshBatchListTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.RefreshBatchListTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RefreshBatchListTB.Name = "RefreshBatchListTB";
            this.RefreshBatchListTB.Size = new System.Drawing.Size(36, 36);
            this.RefreshBatchListTB.ToolTipText = "Refresh Batch List";
            this.RefreshBatchListTB.Click += new System.EventHandler(this.RefreshBatchListTB_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 36);
            // 
            // ScanTB
            // 
            this.ScanTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ScanTB.Image = ((System.Drawing.Image)(resources.GetObject("ScanTB.Image")));
            this.ScanTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ScanTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ScanTB.Name = "ScanTB";
            this.ScanTB.Size = new System.Drawing.Size(36, 33);
            this.ScanTB.Text = "Scan Pages";
            this.ScanTB.Click += new System.EventHandler(this.ScanTB_Click);
            // 
            // ReScan
            // 
            this.ReScan.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ReScan.Image = ((System.Drawing.Image)(resources.GetObject("ReScan.Image")));
            this.ReScan.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ReScan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ReScan.Name = "ReScan";
            this.ReScan.Size = new System.Drawing.Size(36, 33);
            this.ReScan.Text = "Rescan Image";
            this.ReScan.ToolTipText = "Rescan ";
            this.ReScan.Click += new System.EventHandler(this.ReScan_Click);
            // 
            // ImportTB
            // 
            this.ImportTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ImportTB.Image = ((System.Drawing.Image)(resources.GetObject("ImportTB.Image")));
            this.ImportTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ImportTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ImportTB.Name = "ImportTB";
            this.ImportTB.Size = new System.Drawing.Size(36, 33);
            this.ImportTB.Text = "Import Images";
            this.ImportTB.Click += new System.EventHandler(this.ImportTB_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 36);
            // 
            // DocSepTB
            // 
            this.DocSepTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DocSepTB.Image = ((System.Drawing.Image)(resources.GetObject("DocSepTB.Image")));
            this.DocSepTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.DocSepTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DocSepTB.Name = "DocSepTB";
            this.DocSepTB.Size = new System.Drawing.Size(36, 33);
            this.DocSepTB.Text = "Separate Documents";
            this.DocSepTB.Click += new System.EventHandler(this.DocSepTB_Click);
            // 
            // IndexTB
            // 
            this.IndexTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.IndexTB.Image = ((System.Drawing.Image)(resources.GetObject("IndexTB.Image")));
            this.IndexTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.IndexTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.IndexTB.Name = "IndexTB";
            this.IndexTB.Size = new System.Drawing.Size(28, 33);
            this.IndexTB.Text = "Auto Index Batch";
            this.IndexTB.ToolTipText = "Index Batch";
            this.IndexTB.Click += new System.EventHandler(this.IndexTB_Click);
            // 
            // CompleteTB
            // 
            this.CompleteTB.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CompleteTB.Image = ((System.Drawing.Image)(resources.GetObject("CompleteTB.Image")));
            this.CompleteTB.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.CompleteTB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CompleteTB.Name = "CompleteTB";
            this.CompleteTB.Size = new System.Drawing.Size(36, 33);
            this.CompleteTB.Text = "Complete Processing";
            this.CompleteTB.Click += new System.EventHandler(this.CompleteTB_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 36);
            // 
            // Configuration
            // 
            this.Configuration.AutoSize = false;
            this.Configuration.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Configuration.Image = ((System.Drawing.Image)(resources.GetObject("Configuration.Image")));
            this.Configuration.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Configuration.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Configuration.Name = "Configuration";
            this.Configuration.Size = new System.Drawing.Size(36, 36);
            this.Configuration.Text = "Application Configuration";
            this.Configuration.Click += new System.EventHandler(this.Configuration_Click);
            // 
            // Help
            // 
            this.Help.AutoSize = false;
            this.Help.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Help.Image = ((System.Drawing.Image)(resources.GetObject("Help.Image")));
            this.Help.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Help.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Help.Name = "Help";
            this.Help.Size = new System.Drawing.Size(36, 36);
            this.Help.Text = "Help";
            this.Help.Visible = false;
            this.Help.Click += new System.EventHandler(this.Help_Click);
            // 
            // Exit
            // 
            this.Exit.AutoSize = false;
            this.Exit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Exit.Image = ((System.Drawing.Image)(resources.GetObject("Exit.Image")));
            this.Exit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.Exit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Exit.Name = "Exit";
            this.Exit.Size = new System.Drawing.Size(36, 36);
            this.Exit.Text = "Exit";
            this.Exit.Click += new System.EventHandler(this.Exit_Click);
            // 
            // clientAction
            // 
            this.clientAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.clientAction.Items.AddRange(new object[] {
            UserType_Scan,
            UserType_Separate,
            UserType_Index,
            UserType_Exception});
            this.clientAction.Name = "clientAction";
            this.clientAction.Size = new System.Drawing.Size(75, 36);
            this.clientAction.SelectedIndexChanged += new System.EventHandler(this.clientAction_SelectedIndexChanged);
            this.clientAction.Click += new System.EventHandler(this.clientAction_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 36);
            // 
            // TBProgressBar
            // 
            this.TBProgressBar.Margin = new System.Windows.Forms.Padding(1, 7, 1, 7);
            this.TBProgressBar.Name = "TBProgressBar";
            this.TBProgressBar.Size = new System.Drawing.Size(200, 22);
            this.TBProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.TBProgressBar.Visible = false;
            // 
            // TBLabel
            // 
            this.TBLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.TBLabel.Name = "TBLabel";
            this.TBLabel.Size = new System.Drawing.Size(48, 33);
            this.TBLabel.Text = "Status : ";
            // 
            // ICTooltip
            // 
            this.ICTooltip.AutomaticDelay = 100;
            // 
            // IndexPage
            // 
            this.IndexPage.BackColor = System.Drawing.SystemColors.Control;
            this.IndexPage.Controls.Add(this.IndexerPanel);
            this.IndexPage.Location = new System.Drawing.Point(4, 22);
            this.IndexPage.Margin = new System.Windows.Forms.Padding(1);
            this.IndexPage.Name = "IndexPage";
            this.IndexPage.Padding = new System.Windows.Forms.Padding(1);
            this.IndexPage.Size = new System.Drawing.Size(425, 480);
            this.IndexPage.TabIndex = 1;
            this.IndexPage.Text = "       Index       ";
            this.ICTooltip.SetToolTip(this.IndexPage, "Index Documents");
            // 
            // IndexerPanel
            // 
            this.IndexerPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.IndexerPanel.AutoScroll = true;
            this.IndexerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.IndexerPanel.Controls.Add(this.SaveComplete);
            this.IndexerPanel.Controls.Add(this.SaveIndex);
            this.IndexerPanel.Location = new System.Drawing.Point(3, 7);
            this.IndexerPanel.Name = "IndexerPanel";
            this.IndexerPanel.Size = new System.Drawing.Size(418, 470);
            this.IndexerPanel.TabIndex = 102;
            // 
            // SaveComplete
            // 
            this.SaveComplete.Enabled = false;
            this.SaveComplete.Image = ((System.Drawing.Image)(resources.GetObject("SaveComplete.Image")));
            this.SaveComplete.Location = new System.Drawing.Point(230, 411);
            this.SaveComplete.Name = "SaveComplete";
            this.SaveComplete.Size = new System.Drawing.Size(48, 48);
            this.SaveComplete.TabIndex = 105;
            this.SaveComplete.UseVisualStyleBackColor = true;
            this.SaveComplete.Click += new System.EventHandler(this.SaveComplete_Click);
            // 
            // SaveIndex
            // 
            this.SaveIndex.Enabled = false;
            this.SaveIndex.Image = ((System.Drawing.Image)(resources.GetObject("SaveIndex.Image")));
            this.SaveIndex.Location = new System.Drawing.Point(176, 411);
            this.SaveIndex.Name = "SaveIndex";
            this.SaveIndex.Size = new System.Drawing.Size(48, 48);
            this.SaveIndex.TabIndex = 104;
            this.SaveIndex.UseVisualStyleBackColor = true;
            this.SaveIndex.Click += new System.EventHandler(this.SaveIndex_Click);
            // 
            // ScanPage
            // 
            this.ScanPage.BackColor = System.Drawing.SystemColors.Control;
            this.ScanPage.Controls.Add(this.ScanDoc);
            this.ScanPage.Controls.Add(this.SaveToDisk);
            this.ScanPage.Controls.Add(this.AddDoc);
            this.ScanPage.Controls.Add(this.SaveBatch);
            this.ScanPage.Controls.Add(this.DocTreeView);
            this.ScanPage.Controls.Add(this.ProfilePanel);
            this.ScanPage.Controls.Add(this.PageDelete);
            this.ScanPage.Controls.Add(this.MovePage);
            this.ScanPage.Location = new System.Drawing.Point(4, 22);
            this.ScanPage.Margin = new System.Windows.Forms.Padding(1);
            this.ScanPage.Name = "ScanPage";
            this.ScanPage.Padding = new System.Windows.Forms.Padding(1);
            this.ScanPage.Size = new System.Drawing.Size(425, 480);
            this.ScanPage.TabIndex = 0;
            this.ScanPage.Text = "         Scan         ";
            this.ICTooltip.SetToolTip(this.ScanPage, "Scan Batches");
            // 
            // ScanDoc
            // 
            this.ScanDoc.Enabled = false;
            this.ScanDoc.Image = ((System.Drawing.Image)(resources.GetObject("ScanDoc.Image")));
            this.ScanDoc.Location = new System.Drawing.Point(373, 4);
            this.ScanDoc.Name = "ScanDoc";
            this.ScanDoc.Size = new System.Drawing.Size(48, 48);
            this.ScanDoc.TabIndex = 4;
            this.ICTooltip.SetToolTip(this.ScanDoc, "Scan Pages");
            this.ScanDoc.UseVisualStyleBackColor = true;
            this.ScanDoc.Click += new System.EventHandler(this.ScanDoc_Click);
            // 
            // SaveToDisk
            // 
            this.SaveToDisk.Enabled = false;
            this.SaveToDisk.Image = ((System.Drawing.Image)(resources.GetObject("SaveToDisk.Image")));
            this.SaveToDisk.Location = new System.Drawing.Point(373, 259);
            this.SaveToDisk.Name = "SaveToDisk";
            this.SaveToDisk.Size = new System.Drawing.Size(48, 48);
            this.SaveToDisk.TabIndex = 9;
            this.ICTooltip.SetToolTip(this.SaveToDisk, "Save page to folder");
            this.SaveToDisk.UseVisualStyleBackColor = true;
            this.SaveToDisk.Click += new System.EventHandler(this.SaveToDisk_Click);
            // 
            // AddDoc
            // 
            this.AddDoc.Image = ((System.Drawing.Image)(resources.GetObject("AddDoc.Image")));
            this.AddDoc.Location = new System.Drawing.Point(373, 55);
            this.AddDoc.Margin = new System.Windows.Forms.Padding(0);
            this.AddDoc.Name = "AddDoc";
            this.AddDoc.Size = new System.Drawing.Size(48, 48);
            this.AddDoc.TabIndex = 5;
            this.ICTooltip.SetToolTip(this.AddDoc, "Add a new document");
            this.AddDoc.UseVisualStyleBackColor = true;
            this.AddDoc.Click += new System.EventHandler(this.AddDoc_Click);
            // 
            // SaveBatch
            // 
            this.SaveBatch.Enabled = false;
            this.SaveBatch.Image = ((System.Drawing.Image)(resources.GetObject("SaveBatch.Image")));
            this.SaveBatch.Location = new System.Drawing.Point(373, 106);
            this.SaveBatch.Margin = new System.Windows.Forms.Padding(0);
            this.SaveBatch.Name = "SaveBatch";
            this.SaveBatch.Size = new System.Drawing.Size(48, 48);
            this.SaveBatch.TabIndex = 6;
            this.ICTooltip.SetToolTip(this.SaveBatch, "Save Batch");
            this.SaveBatch.UseVisualStyleBackColor = true;
            this.SaveBatch.Click += new System.EventHandler(this.SaveBatch_Click);
            // 
            // DocTreeView
            // 
            this.DocTreeView.AllowDrop = true;
            this.DocTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.DocTreeView.FullRowSelect = true;
            this.DocTreeView.ImageIndex = 0;
            this.DocTreeView.ImageList = this.TreeImageList;
            this.DocTreeView.ItemHeight = 18;
            this.DocTreeView.Location = new System.Drawing.Point(4, 4);
            this.DocTreeView.Name = "DocTreeView";
            this.DocTreeView.SelectedImageIndex = 0;
            this.DocTreeView.Size = new System.Drawing.Size(364, 308);
            this.DocTreeView.TabIndex = 1;
            this.DocTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.DocTreeView_ItemDrag);
            this.DocTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.DocTreeView_AfterSelect);
            this.DocTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.DocTreeView_DragDrop);
            this.DocTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.DocTreeView_DragEnter);
            this.DocTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.DocTreeView_DragOver);
            this.DocTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DocTreeView_KeyDown);
            // 
            // TreeImageList
            // 
            this.TreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeImageList.ImageStream")));
            this.TreeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.TreeImageList.Images.SetKeyName(0, "Batch16.PNG");
            this.TreeImageList.Images.SetKeyName(1, "docscat16.png");
            this.TreeImageList.Images.SetKeyName(2, "DocDef16.png");
            this.TreeImageList.Images.SetKeyName(3, "docsuncat16.png");
            this.TreeImageList.Images.SetKeyName(4, "saveddoc16.png");
            this.TreeImageList.Images.SetKeyName(5, "DisabledDocDef16.png");
            this.TreeImageList.Images.SetKeyName(6, "docsel16.png");
            // 
            // ProfilePanel
            // 
            this.ProfilePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ProfilePanel.Controls.Add(this.DeskewCheck);
            this.ProfilePanel.Controls.Add(this.ThresholdBox);
            this.ProfilePanel.Controls.Add(this.label4);
            this.ProfilePanel.Controls.Add(this.DuplexScanCheck);
            this.ProfilePanel.Controls.Add(this.SizeList);
            this.ProfilePanel.Controls.Add(this.UseADFCheck);
            this.ProfilePanel.Controls.Add(this.label3);
            this.ProfilePanel.Controls.Add(this.ScannerUICheck);
            this.ProfilePanel.Controls.Add(this.ScannerBox);
            this.ProfilePanel.Controls.Add(this.ContrastBox);
            this.ProfilePanel.Controls.Add(this.BrightnessBox);
            this.ProfilePanel.Controls.Add(this.SaveNewProfile);
            this.ProfilePanel.Controls.Add(this.SaveProfile);
            this.ProfilePanel.Controls.Add(this.SelectProfile);
            this.ProfilePanel.Controls.Add(this.BPRemoveCheck);
            this.ProfilePanel.Controls.Add(this.label1);
            this.ProfilePanel.Controls.Add(this.ProfileNameBox);
            this.ProfilePanel.Controls.Add(this.ContrastLabel);
            this.ProfilePanel.Controls.Add(this.BrightnessLabel);
            this.ProfilePanel.Controls.Add(this.SizeLabel);
            this.ProfilePanel.Controls.Add(this.ResolutionLabel);
            this.ProfilePanel.Controls.Add(this.ResolutionList);
            this.ProfilePanel.Controls.Add(this.ColorLabel);
            this.ProfilePanel.Controls.Add(this.FormatList);
            this.ProfilePanel.Controls.Add(this.FormatLabel);
            this.ProfilePanel.Controls.Add(this.ColorList);
            this.ProfilePanel.Location = new System.Drawing.Point(1, 315);
            this.ProfilePanel.Name = "ProfilePanel";
            this.ProfilePanel.Size = new System.Drawing.Size(424, 164);
            this.ProfilePanel.TabIndex = 103;
            // 
            // DeskewCheck
            // 
            this.DeskewCheck.AutoSize = true;
            this.DeskewCheck.Location = new System.Drawing.Point(9, 140);
            this.DeskewCheck.Name = "DeskewCheck";
            this.DeskewCheck.Size = new System.Drawing.Size(71, 17);
            this.DeskewCheck.TabIndex = 25;
            this.DeskewCheck.Text = "Deskew?";
            this.DeskewCheck.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(141, 90);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(54, 13);
            this.label4.TabIndex = 105;
            this.label4.Text = "Threshold";
            // 
            // DuplexScanCheck
            // 
            this.DuplexScanCheck.AutoSize = true;
            this.DuplexScanCheck.Checked = true;
            this.DuplexScanCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DuplexScanCheck.Location = new System.Drawing.Point(183, 114);
            this.DuplexScanCheck.Name = "DuplexScanCheck";
            this.DuplexScanCheck.Size = new System.Drawing.Size(87, 17);
            this.DuplexScanCheck.TabIndex = 24;
            this.DuplexScanCheck.Text = "Scan Duplex";
            this.DuplexScanCheck.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 102;
            this.label3.Text = "Scanner";
            // 
            // ScannerBox
            // 
            this.ScannerBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScannerBox.FormattingEnabled = true;
            this.ScannerBox.Items.AddRange(new object[] {
            "TIF",
            "JPG",
            "PNG",
            "BMP"});
            this.ScannerBox.Location = new System.Drawing.Point(86, 30);
            this.ScannerBox.Name = "ScannerBox";
            this.ScannerBox.Size = new System.Drawing.Size(179, 21);
            this.ScannerBox.TabIndex = 14;
            // 
            // SaveNewProfile
            // 
            this.SaveNewProfile.Image = ((System.Drawing.Image)(resources.GetObject("SaveNewProfile.Image")));
            this.SaveNewProfile.Location = new System.Drawing.Point(369, 2);
            this.SaveNewProfile.Name = "SaveNewProfile";
            this.SaveNewProfile.Size = new System.Drawing.Size(48, 48);
            this.SaveNewProfile.TabIndex = 12;
            this.ICTooltip.SetToolTip(this.SaveNewProfile, "Save as new profile");
            this.SaveNewProfile.UseVisualStyleBackColor = true;
            this.SaveNewProfile.Click += new System.EventHandler(this.SaveNewProfile_Click);
            // 
            // SaveProfile
            // 
            this.SaveProfile.Image = ((System.Drawing.Image)(resources.GetObject("SaveProfile.Image")));
            this.SaveProfile.Location = new System.Drawing.Point(319, 2);
            this.SaveProfile.Name = "SaveProfile";
            this.SaveProfile.Size = new System.Drawing.Size(48, 48);
            this.SaveProfile.TabIndex = 11;
            this.ICTooltip.SetToolTip(this.SaveProfile, "Save current profile");
            this.SaveProfile.UseVisualStyleBackColor = true;
            this.SaveProfile.Click += new System.EventHandler(this.SaveProfile_Click);
            // 
            // SelectProfile
            // 
            this.SelectProfile.Image = ((System.Drawing.Image)(resources.GetObject("SelectProfile.Image")));
            this.SelectProfile.Location = new System.Drawing.Point(269, 2);
            this.SelectProfile.Name = "SelectProfile";
            this.SelectProfile.Size = new System.Drawing.Size(48, 48);
            this.SelectProfile.TabIndex = 10;
            this.ICTooltip.SetToolTip(this.SelectProfile, "Select and load a profile");
            this.SelectProfile.UseVisualStyleBackColor = true;
            this.SelectProfile.Click += new System.EventHandler(this.SelectProfile_Click);
            // 
            // PageDelete
            // 
            this.PageDelete.Enabled = false;
            this.PageDelete.Image = ((System.Drawing.Image)(resources.GetObject("PageDelete.Image")));
            this.PageDelete.Location = new System.Drawing.Point(373, 157);
            this.PageDelete.Margin = new System.Windows.Forms.Padding(0);
            this.PageDelete.Name = "PageDelete";
            this.PageDelete.Size = new System.Drawing.Size(48, 48);
            this.PageDelete.TabIndex = 7;
            this.ICTooltip.SetToolTip(this.PageDelete, "Delete page");
            this.PageDelete.UseVisualStyleBackColor = true;
            this.PageDelete.Click += new System.EventHandler(this.PageDelete_Click);
            // 
            // MovePage
            // 
            this.MovePage.Enabled = false;
            this.MovePage.Image = ((System.Drawing.Image)(resources.GetObject("MovePage.Image")));
            this.MovePage.Location = new System.Drawing.Point(373, 208);
            this.MovePage.Name = "MovePage";
            this.MovePage.Size = new System.Drawing.Size(48, 48);
            this.MovePage.TabIndex = 8;
            this.ICTooltip.SetToolTip(this.MovePage, "Move page to another batch");
            this.MovePage.UseVisualStyleBackColor = true;
            this.MovePage.Click += new System.EventHandler(this.MovePage_Click);
            // 
            // iCaptureTabs
            // 
            this.iCaptureTabs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.iCaptureTabs.Controls.Add(this.ScanPage);
            this.iCaptureTabs.Controls.Add(this.IndexPage);
            this.iCaptureTabs.Location = new System.Drawing.Point(3, 3);
            this.iCaptureTabs.Margin = new System.Windows.Forms.Padding(1);
            this.iCaptureTabs.Name = "iCaptureTabs";
            this.iCaptureTabs.SelectedIndex = 0;
            this.iCaptureTabs.ShowToolTips = true;
            this.iCaptureTabs.Size = new System.Drawing.Size(433, 506);
            this.iCaptureTabs.TabIndex = 5;
            this.iCaptureTabs.SelectedIndexChanged += new System.EventHandler(this.iCaptureTabs_SelectedIndexChanged);
            // 
            // BackPanel
            // 
            this.BackPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.BackPanel.Controls.Add(this.iCaptureTabs);
            this.BackPanel.Location = new System.Drawing.Point(3, 230);
            this.BackPanel.Name = "BackPanel";
            this.BackPanel.Size = new System.Drawing.Size(437, 510);
            this.BackPanel.TabIndex = 101;
            // 
            // StatusTimer
            // 
            this.StatusTimer.Interval = 15000;
            this.StatusTimer.Tick += new System.EventHandler(this.StatusTimer_Tick);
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
            this.GDPictureViewer.DisplayQuality = GdPicture.DisplayQuality.HighQualityBilinearInterpolation;
            this.GDPictureViewer.DisplayQualityAuto = false;
            this.GDPictureViewer.DocumentAlignment = GdPicture.ViewerDocumentAlignment.MiddleAndCenter;
            this.GDPictureViewer.DocumentPosition = GdPicture.ViewerDocumentPosition.TopAndLeft;
            this.GDPictureViewer.EnableMenu = true;
            this.GDPictureViewer.EnableMouseWheel = true;
            this.GDPictureViewer.ForceScrollBars = false;
            this.GDPictureViewer.ForceTemporaryModeForImage = false;
            this.GDPictureViewer.ForceTemporaryModeForPDF = false;
            this.GDPictureViewer.ForeColor = System.Drawing.SystemColors.Control;
            this.GDPictureViewer.Gamma = 1F;
            this.GDPictureViewer.IgnoreDocumentResolution = false;
            this.GDPictureViewer.KeepDocumentPosition = false;
            this.GDPictureViewer.Location = new System.Drawing.Point(3, 3);
            this.GDPictureViewer.LockViewer = false;
            this.GDPictureViewer.Margin = new System.Windows.Forms.Padding(0);
            this.GDPictureViewer.MouseButtonForMouseMode = GdPicture.MouseButton.LeftButton;
            this.GDPictureViewer.MouseMode = GdPicture.ViewerMouseMode.Zoom;
            this.GDPictureViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.Zoom;
            this.GDPictureViewer.Name = "GDPictureViewer";
            this.GDPictureViewer.OptimizeDrawingSpeed = false;
            this.GDPictureViewer.PdfDisplayFormField = true;
            this.GDPictureViewer.PDFShowDialogForPassword = true;
            this.GDPictureViewer.RectBorderColor = System.Drawing.Color.Black;
            this.GDPictureViewer.RectBorderSize = 1;
            this.GDPictureViewer.RectIsEditable = true;
            this.GDPictureViewer.RegionsAreEditable = true;
            this.GDPictureViewer.ScrollBars = true;
            this.GDPictureViewer.ScrollLargeChange = ((short)(50));
            this.GDPictureViewer.ScrollSmallChange = ((short)(1));
            this.GDPictureViewer.SilentMode = false;
            this.GDPictureViewer.Size = new System.Drawing.Size(668, 665);
            this.GDPictureViewer.TabIndex = 1;
            this.GDPictureViewer.Zoom = 0.001D;
            this.GDPictureViewer.ZoomCenterAtMousePosition = false;
            this.GDPictureViewer.ZoomMode = GdPicture.ViewerZoomMode.FitWidth;
            this.GDPictureViewer.ZoomStep = 25;
            this.GDPictureViewer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GDPictureViewer_MouseUp);
            // 
            // PicturePanel
            // 
            this.PicturePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PicturePanel.BackColor = System.Drawing.SystemColors.Control;
            this.PicturePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PicturePanel.Controls.Add(this.GDPictureViewer);
            this.PicturePanel.Location = new System.Drawing.Point(441, 64);
            this.PicturePanel.Margin = new System.Windows.Forms.Padding(0);
            this.PicturePanel.Name = "PicturePanel";
            this.PicturePanel.Size = new System.Drawing.Size(676, 673);
            this.PicturePanel.TabIndex = 0;
            // 
            // ThresholdBox
            // 
            this.ThresholdBox.AllowNegative = false;
            this.ThresholdBox.AllowOperators = false;
            this.ThresholdBox.Location = new System.Drawing.Point(198, 86);
            this.ThresholdBox.MaxDecimals = 0;
            this.ThresholdBox.MaxDigits = 50;
            this.ThresholdBox.Name = "ThresholdBox";
            this.ThresholdBox.Size = new System.Drawing.Size(69, 20);
            this.ThresholdBox.TabIndex = 19;
            // 
            // ContrastBox
            // 
            this.ContrastBox.AllowNegative = false;
            this.ContrastBox.AllowOperators = false;
            this.ContrastBox.Location = new System.Drawing.Point(347, 112);
            this.ContrastBox.MaxDecimals = 0;
            this.ContrastBox.MaxDigits = 50;
            this.ContrastBox.Name = "ContrastBox";
            this.ContrastBox.Size = new System.Drawing.Size(69, 20);
            this.ContrastBox.TabIndex = 21;
            // 
            // BrightnessBox
            // 
            this.BrightnessBox.AllowNegative = false;
            this.BrightnessBox.AllowOperators = false;
            this.BrightnessBox.Location = new System.Drawing.Point(347, 86);
            this.BrightnessBox.MaxDecimals = 0;
            this.BrightnessBox.MaxDigits = 50;
            this.BrightnessBox.Name = "BrightnessBox";
            this.BrightnessBox.Size = new System.Drawing.Size(69, 20);
            this.BrightnessBox.TabIndex = 20;
            // 
            // ScanMainForm
            // 
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1188, 741);
            this.Controls.Add(this.BackPanel);
            this.Controls.Add(this.controlspanel);
            this.Controls.Add(this.MainToolBar);
            this.Controls.Add(this.LeftPanel);
            this.Controls.Add(this.PicturePanel);
            this.Controls.Add(this.MainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MainMenu;
            this.Name = "ScanMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Evrinia.Lite";
            this.Load += new System.EventHandler(this.ScanMainForm_Load);
            this.LeftPanel.ResumeLayout(false);
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.controlspanel.ResumeLayout(false);
            this.controlspanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ZoomSlider)).EndInit();
            this.MainToolBar.ResumeLayout(false);
            this.MainToolBar.PerformLayout();
            this.IndexPage.ResumeLayout(false);
            this.IndexerPanel.ResumeLayout(false);
            this.ScanPage.ResumeLayout(false);
            this.ProfilePanel.ResumeLayout(false);
            this.ProfilePanel.PerformLayout();
            this.iCaptureTabs.ResumeLayout(false);
            this.BackPanel.ResumeLayout(false);
            this.PicturePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

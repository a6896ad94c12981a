namespace DocScan {
    partial class CroppedImage {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.AddToBatch = new System.Windows.Forms.Button();
            this.SaveToFile = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.GDPictureViewer = new GdPicture.GdViewer();
            this.Replace = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AddToBatch
            // 
            this.AddToBatch.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.AddToBatch.Location = new System.Drawing.Point(187, 394);
            this.AddToBatch.Name = "AddToBatch";
            this.AddToBatch.Size = new System.Drawing.Size(108, 38);
            this.AddToBatch.TabIndex = 2;
            this.AddToBatch.Text = "Add New";
            this.AddToBatch.UseVisualStyleBackColor = true;
            this.AddToBatch.Click += new System.EventHandler(this.AddToBatch_Click);
            // 
            // SaveToFile
            // 
            this.SaveToFile.DialogResult = System.Windows.Forms.DialogResult.No;
            this.SaveToFile.Location = new System.Drawing.Point(301, 394);
            this.SaveToFile.Name = "SaveToFile";
            this.SaveToFile.Size = new System.Drawing.Size(108, 38);
            this.SaveToFile.TabIndex = 3;
            this.SaveToFile.Text = "Save To File";
            this.SaveToFile.UseVisualStyleBackColor = true;
            this.SaveToFile.Click += new System.EventHandler(this.SaveToFile_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(415, 394);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(108, 38);
            this.Cancel.TabIndex = 4;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            // 
            // GDPictureViewer
            // 
            this.GDPictureViewer.AllowDrop = true;
            this.GDPictureViewer.AnimateGIF = false;
            this.GDPictureViewer.BackColor = System.Drawing.SystemColors.Control;
            this.GDPictureViewer.BackgroundImage = null;
            this.GDPictureViewer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.GDPictureViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.GDPictureViewer.ContinuousViewMode = true;
            this.GDPictureViewer.Cursor = System.Windows.Forms.Cursors.Default;
            this.GDPictureViewer.DisplayQuality = GdPicture.DisplayQuality.BICUBIC;
            this.GDPictureViewer.DisplayQualityAuto = false;
            this.GDPictureViewer.DocumentAlignment = GdPicture.ViewerDocumentAlignment.Center;
            this.GDPictureViewer.DocumentPosition = GdPicture.ViewerDocumentPosition.Top;
            this.GDPictureViewer.EnableMenu = true;
            this.GDPictureViewer.EnableMouseWheel = false;
            this.GDPictureViewer.ForceScrollBars = false;
            this.GDPictureViewer.ForceTemporaryModeForImage = false;
            this.GDPictureViewer.ForceTemporaryModeForPDF = false;
            this.GDPictureViewer.ForeColor = System.Drawing.Color.Black;
            this.GDPictureViewer.Gamma = 1F;
            this.GDPictureViewer.IgnoreDocumentResolution = false;
            this.GDPictureViewer.KeepDocumentPosition = false;
            this.GDPictureViewer.Location = new System.Drawing.Point(14, 15);
            this.GDPictureViewer.LockViewer = false;
            this.GDPictureViewer.MouseButtonForMouseMode = GdPicture.MouseButton.LeftButton;
            this.GDPictureViewer.MouseMode = GdPicture.ViewerMouseMode.HandTool;
            this.GDPictureViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.DefaultModifierNone;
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
            this.GDPictureViewer.Size = new System.Drawing.Size(525, 354);
            this.GDPictureViewer.TabIndex = 5;
            this.GDPictureViewer.Zoom = 0.001D;
            this.GDPictureViewer.ZoomCenterAtMousePosition = false;
            this.GDPictureViewer.ZoomMode = GdPicture.ViewerZoomMode.FitBestFit;
            this.GDPictureViewer.ZoomStep = 25;
            // 
            // Replace
            // 
            this.Replace.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.Replace.Location = new System.Drawing.Point(73, 394);
            this.Replace.Name = "Replace";
            this.Replace.Size = new System.Drawing.Size(108, 38);
            this.Replace.TabIndex = 1;
            this.Replace.Text = "Replace";
            this.Replace.UseVisualStyleBackColor = true;
            // 
            // CroppedImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 449);
            this.Controls.Add(this.Replace);
            this.Controls.Add(this.GDPictureViewer);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.SaveToFile);
            this.Controls.Add(this.AddToBatch);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CroppedImage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Save Image";
            this.Load += new System.EventHandler(this.CroppedImage_Load);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Button AddToBatch;
        private System.Windows.Forms.Button SaveToFile;
        private System.Windows.Forms.Button Cancel;
        private GdPicture.GdViewer GDPictureViewer;
        private System.Windows.Forms.Button Replace;
    }
}

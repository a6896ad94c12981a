using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using GdPicture;
using System.Reflection;

using MimeRo;
using ZalveTor;
using IspFramework;





namespace DocScan {
    public partial class CroppedImage : System.Windows.Forms.Form {

        // Logging
        // --------------------------------------------------------------------------------------
        protected static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        // --------------------------------------------------------------------------------------

        public int _nImageID = 0;
        /// <summary>
        /// Set this and _nImageID before showing the form, because Load reads them once.
        /// </summary>
        public string _strFormat = "";

        /// <summary>
        /// Buttons close the dialog with a DialogResult the caller acts on: Retry for Replace, Yes
        /// for Add New, No for Save To File, Cancel for Cancel.
        /// </summary>
        public CroppedImage() {
            InitializeComponent();
        }

        private void SaveToFile_Click(object sender, System.EventArgs e) {
        }

        private void AddToBatch_Click(object sender, System.EventArgs e) {
        }

        private void CroppedImage_Load(object sender, System.EventArgs e) {
            try {
                // Without a positive image ID or a format, the viewer stays empty and keeps its
                // full context menu.
                if (_nImageID <= 0) return;
                if (_strFormat.Length <= 0) return;

                RemoveViewerContextMenuItems();

                //  Obviously we're not saving or anything we're simply using some patched covering nastiness to view the item.
                //  If we did want to save it then we'd need to write a method to take that image as either a byte array or other
                //  image type and then write it to the DB somewhere.
                this.GDPictureViewer.DisplayFromGdPictureImage(_nImageID);
            }
            catch (Exception Ex) {
                // The exception is only logged, so the dialog still opens.
                logManager.Error("Exception in CroppedImage.CroppedImage_Load(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        private void RemoveViewerContextMenuItems() {
            this.GDPictureViewer.RemoveItemMenu(1);
            this.GDPictureViewer.RemoveItemMenu(6);
            this.GDPictureViewer.RemoveItemMenu(7);
            this.GDPictureViewer.RemoveItemMenu(8);
            this.GDPictureViewer.RemoveItemMenu(16);
            this.GDPictureViewer.RemoveItemMenu(27);
            this.GDPictureViewer.RemoveItemMenu(32);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}

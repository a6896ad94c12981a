/*
 * A modal dialog that lists the batches at one workflow step, minus the page's current batch, and
 * returns the id of the batch chosen. The constructor records the step and labels the list with
 * the role name. Load queries that step's batches and keeps their ids in the list's Tag, in item
 * order. Move, or a double-click on the list, maps the selected index back to an id and closes
 * with OK.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using MimeRo;

namespace DocScan
{
    /// <summary>
    /// Dialog that picks the batch a page moves to, among the other batches at the user's step.
    /// The caller sets _currentBatch before showing it and reads _selectedBatch after OK.
    /// </summary>
    public class MoveToBatch : System.Windows.Forms.Form
    {
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private DataAccess dbManager;
        private System.Windows.Forms.Label BLabel;
        private System.Windows.Forms.ListBox BatchList;
        private System.Windows.Forms.Button MoveButton;
        private System.Windows.Forms.Button MoveCancel;

        /// <summary>
        /// The batch the page comes from; it is left out of the list.
        /// </summary>
        public int _currentBatch = 0;
        /// <summary>
        /// Stays 0 unless Move succeeds with a selection.
        /// </summary>
        public int _selectedBatch = 0;

        private int _iStep = 0;

        public MoveToBatch(string strUserType, int iStep)
        {
            try
            {
                InitializeComponent();
                _iStep = iStep;
                BLabel.Text = "Batches at the " + strUserType + " step";
                dbManager = ControlManager.Instance.GetDBManager();
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in MoveToBatch.MoveToBatch(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Each list item is a batch name; the batch ids are kept in the same order in Tag.
        /// </summary>
        private void MoveToBatch_Load(object sender, System.EventArgs e)
        {
            try
            {
                ArrayList batchIDs = new ArrayList();
                // Rows are read by position: column 0 is the batch id, column 1 its name.
                DataTable batches = dbManager.SelectBatchesAtStep(_iStep);
                foreach (DataRow row in batches.Rows)
                {
                    int nBatchID = ICUtil.StringToInteger(row[0].ToString());
                    // Skipping the id along with the name keeps ids and names aligned in the same
                    // order.
                    if (nBatchID == _currentBatch)
                        continue;
                    BatchList.Items.Add(row[1].ToString());
                    batchIDs.Add(nBatchID);
                }
                BatchList.Tag = batchIDs;
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in MoveToBatch.MoveToBatch_Load(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        private void MoveButton_Click(object sender, System.EventArgs e)
        {
            // A double-click on an empty part of the list can reach here with no selection.
            if (BatchList.SelectedIndex < 0)
            {
                ICUtil.WarningMessageBox("Please select the batch to move the page to.");
                return;
            }
            // Example: with rows (4, A), (5, B), (6, C) and current batch 5, the list shows A and
            // C, and picking C gives 6.
            _selectedBatch = (int)((ArrayList)BatchList.Tag)[BatchList.SelectedIndex];
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.BLabel = new System.Windows.Forms.Label();
            this.BatchList = new System.Windows.Forms.ListBox();
            this.MoveButton = new System.Windows.Forms.Button();
            this.MoveCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.BLabel.AutoSize = true;
            this.BLabel.Location = new System.Drawing.Point(12, 12);
            this.BLabel.Name = "BLabel";

            this.BatchList.Location = new System.Drawing.Point(12, 32);
            this.BatchList.Name = "BatchList";
            this.BatchList.Size = new System.Drawing.Size(260, 160);
            this.BatchList.TabIndex = 0;
            this.BatchList.DoubleClick += new System.EventHandler(this.MoveButton_Click);

            this.MoveButton.Location = new System.Drawing.Point(286, 32);
            this.MoveButton.Name = "MoveButton";
            this.MoveButton.Size = new System.Drawing.Size(86, 29);
            this.MoveButton.TabIndex = 1;
            this.MoveButton.Text = "Move";
            this.MoveButton.Click += new System.EventHandler(this.MoveButton_Click);

            this.MoveCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.MoveCancel.Location = new System.Drawing.Point(286, 67);
            this.MoveCancel.Name = "MoveCancel";
            this.MoveCancel.Size = new System.Drawing.Size(86, 29);
            this.MoveCancel.TabIndex = 2;
            this.MoveCancel.Text = "Cancel";

            this.AcceptButton = this.MoveButton;
            this.CancelButton = this.MoveCancel;
            this.ClientSize = new System.Drawing.Size(386, 206);
            this.Controls.Add(this.MoveCancel);
            this.Controls.Add(this.MoveButton);
            this.Controls.Add(this.BatchList);
            this.Controls.Add(this.BLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MoveToBatch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Move Page To Batch";
            this.Load += new System.EventHandler(this.MoveToBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

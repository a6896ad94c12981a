/*
 * A modal dialog that edits a batch's name and type. The constructor stores the current values.
 * Load fills the type list from the committed batch-type rows and keeps their ids in the combo
 * box's Tag, in item order. Save copies the trimmed name and the chosen type into the public
 * fields and closes with OK. Cancel closes without touching the fields.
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
    /// Dialog that renames a batch or gives it another batch type. After it closes with OK, the
    /// caller reads the results from the public fields; the caller writes them to the database.
    /// </summary>
    public class EditBatch : System.Windows.Forms.Form
    {
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private DataAccess dbManager;
        private System.Windows.Forms.TextBox BatchName;
        private System.Windows.Forms.Label BNLabel;
        private System.Windows.Forms.ComboBox BatchType;
        private System.Windows.Forms.Label BTLabel;
        private System.Windows.Forms.Button BatchSave;
        private System.Windows.Forms.Button BatchCancel;

        public string _strBatchName = "";
        public int _iBatchType = 0;
        public string _strBatchType = "";

        /// <summary>
        /// An exception here is only logged. If GetDBManager fails, dbManager stays null, and
        /// Load's query then throws into Load's own catch, leaving only the &lt;Unknown&gt; entry.
        /// </summary>
        public EditBatch(int iBatchID, int iBatchType, string strBatchName)
        {
            try
            {
                InitializeComponent();
                _iBatchType = iBatchType;
                _strBatchName = strBatchName;
                dbManager = ControlManager.Instance.GetDBManager();
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in EditBatch.EditBatch(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Lists the committed batch types after a "&lt;Unknown&gt;" entry of type 0, as the new
        /// batch window does, and selects the batch's own type.
        /// </summary>
        private void EditBatch_Load(object sender, System.EventArgs e)
        {
            try
            {
                BatchName.Text = _strBatchName;

                ArrayList BatchTypeValues = new ArrayList();
                // The <Unknown> item and its id 0 go in first, so item and id indexes line up from
                // the start.
                BatchType.Items.Add("<Unknown>");
                BatchTypeValues.Add(0);
                DataTable BatchTypesTable = dbManager.SelectCommittedObjectTypesByType("B");
                foreach (DataRow BatchTypeRow in BatchTypesTable.Rows)
                {
                    BatchType.Items.Add(BatchTypeRow["Name"].ToString());
                    BatchTypeValues.Add(ICUtil.StringToInteger(BatchTypeRow["Id"].ToString()));
                }
                // Items and ids are appended together, so item i's id is Tag[i]. With types 3 and
                // 7, Tag holds [0, 3, 7].
                BatchType.Tag = BatchTypeValues;
                // IndexOf compares boxed ints by value. Batch type 7 selects index 2; a type not
                // in the list gives -1, which leaves nothing selected.
                BatchType.SelectedIndex = BatchTypeValues.IndexOf(_iBatchType);
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in EditBatch.EditBatch_Load(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        /// <summary>
        /// A blank name keeps the dialog open. Without a selected type the batch keeps its type.
        /// </summary>
        private void BatchSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Trimming makes a name of only spaces count as blank; MaxLength already limits
                // input to 30 characters.
                string strName = BatchName.Text.Trim();
                if (strName.Length <= 0)
                {
                    ICUtil.WarningMessageBox("Please enter a batch name.");
                    return;
                }
                _strBatchName = strName;
                // _strBatchType is set only here, so it stays empty when nothing is selected.
                if (BatchType.SelectedIndex >= 0)
                {
                    _iBatchType = (int)((ArrayList)BatchType.Tag)[BatchType.SelectedIndex];
                    _strBatchType = BatchType.Text;
                }
                // Setting DialogResult closes the modal dialog, and ShowDialog returns OK to the
                // caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in EditBatch.BatchSave_Click(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        private void InitializeComponent()
        {
            this.BatchName = new System.Windows.Forms.TextBox();
            this.BNLabel = new System.Windows.Forms.Label();
            this.BatchType = new System.Windows.Forms.ComboBox();
            this.BTLabel = new System.Windows.Forms.Label();
            this.BatchSave = new System.Windows.Forms.Button();
            this.BatchCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.BNLabel.AutoSize = true;
            this.BNLabel.Location = new System.Drawing.Point(34, 33);
            this.BNLabel.Name = "BNLabel";
            this.BNLabel.Text = "Batch Name";

            this.BatchName.Location = new System.Drawing.Point(155, 30);
            this.BatchName.MaxLength = 30;
            this.BatchName.Name = "BatchName";
            this.BatchName.Size = new System.Drawing.Size(163, 20);
            this.BatchName.TabIndex = 0;

            this.BTLabel.AutoSize = true;
            this.BTLabel.Location = new System.Drawing.Point(34, 69);
            this.BTLabel.Name = "BTLabel";
            this.BTLabel.Text = "Batch Type";

            this.BatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BatchType.Location = new System.Drawing.Point(155, 66);
            this.BatchType.Name = "BatchType";
            this.BatchType.Size = new System.Drawing.Size(163, 21);
            this.BatchType.TabIndex = 1;

            this.BatchSave.Location = new System.Drawing.Point(336, 30);
            this.BatchSave.Name = "BatchSave";
            this.BatchSave.Size = new System.Drawing.Size(86, 29);
            this.BatchSave.TabIndex = 2;
            this.BatchSave.Text = "Save";
            this.BatchSave.Click += new System.EventHandler(this.BatchSave_Click);

            this.BatchCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BatchCancel.Location = new System.Drawing.Point(336, 65);
            this.BatchCancel.Name = "BatchCancel";
            this.BatchCancel.Size = new System.Drawing.Size(86, 29);
            this.BatchCancel.TabIndex = 3;
            this.BatchCancel.Text = "Cancel";

            this.AcceptButton = this.BatchSave;
            this.CancelButton = this.BatchCancel;
            this.ClientSize = new System.Drawing.Size(446, 115);
            this.Controls.Add(this.BatchCancel);
            this.Controls.Add(this.BatchSave);
            this.Controls.Add(this.BTLabel);
            this.Controls.Add(this.BatchType);
            this.Controls.Add(this.BNLabel);
            this.Controls.Add(this.BatchName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditBatch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Batch";
            this.Load += new System.EventHandler(this.EditBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

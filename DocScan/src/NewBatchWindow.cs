/*
 * Modal dialog that collects a name, a batch type and a do-not-show-again flag for a new batch.
 * The constructor takes a preset type and a station. Load fills the name box with a suggested name
 * and the combo box with committed batch types. The click and selection handlers copy the user's
 * choices into the public fields, which the caller reads after the form closes. The combo box Tag
 * holds a list of type ids kept index-for-index with the combo items, and each handler that reads
 * a type goes through that list.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using IspFramework;
using MimeRo;
using ZalveTor;
using log4net;
using System.Drawing;

namespace DocScan
{
    public class NewBatchWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// One logger shared by all instances and named after this class; the handlers log caught
        /// exceptions here instead of rethrowing them.
        /// </summary>
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ControlManager controlManager;
        private DataAccess dbManager;
        private System.Windows.Forms.TextBox BatchName;
        private System.Windows.Forms.Label BNLabel;
        private System.Windows.Forms.ComboBox BatchType;
        private System.Windows.Forms.Label BTLabel;
        private System.Windows.Forms.Button BatchCreate;
        private System.Windows.Forms.Button BatchCancel;
        private System.Windows.Forms.CheckBox ShowBatchWindow;
        private System.Windows.Forms.Panel IndexerPanel;

        /// <summary>
        /// These keep their defaults unless Create runs without error, except iBatchType, which
        /// also changes on each selection and so holds the last chosen type even after Cancel.
        /// </summary>
        public string strBatchName = "Batch ";
        public int iBatchType = 0;
        public bool bNotShow = false;

        /// <summary>
        /// Station passed to ResolveBatchName when the suggested name is built.
        /// </summary>
        private int iStationID = 0;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public NewBatchWindow(int nBatchType, int iStation)
        {
            try
            {
                // If anything here throws, the error is only logged, so dbManager can stay null
                // and Load then fails on its first call and logs that too.
                InitializeComponent();
                iBatchType = nBatchType;
                iStationID = iStation;
                controlManager = ControlManager.Instance;
                dbManager = controlManager.GetDBManager();
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in NewBatchWindow.NewBatchWindow(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        private void NewBatch_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The suggested name is the resolved prefix, a dot, and one past the highest batch
                // number; with a highest number of 41 it ends in ".42".
                int nLastBatchCounter = dbManager.GetMaxBatchNumber();
                nLastBatchCounter++;

                string strBatchPrefix = dbManager.GetDefaultBatchPrefix();
                string suggestedBatchName = dbManager.ResolveBatchName(strBatchPrefix, iStationID) + "." + nLastBatchCounter;
                BatchName.Text = suggestedBatchName;
                
                ArrayList BatchTypeValues = new ArrayList();
                DataTable BatchTypesTable = dbManager.SelectCommittedObjectTypesByType("B");
                string BatchTypeName = "<Unknown>";
                // Index 0 is the placeholder with type id 0, so each table row lands at its row
                // index plus one in both the combo box and BatchTypeValues.
                BatchType.Items.Add(BatchTypeName);
                BatchTypeValues.Add(0);
                if (BatchTypesTable.Rows.Count > 0)
                {
                    foreach (DataRow BatchTypeRow in BatchTypesTable.Rows)
                    {
                        BatchTypeName = BatchTypeRow["Id"].ToString();
                        int nObjectType = ICUtil.StringToInteger(BatchTypeName);
                        BatchTypeName = BatchTypeRow["Name"].ToString();

                        BatchType.Items.Add(BatchTypeName);
                        BatchTypeValues.Add(nObjectType);
                    }
                }
                // The Tag has to be set before SelectedIndex is assigned below, because each
                // assignment raises SelectedIndexChanged, whose handler reads this list.
                BatchType.Tag = BatchTypeValues;    // Map combo box item to BatchTypeValues Array item

                // With no preset type, a single committed type is chosen for the user; with none
                // or several, the placeholder is selected and the selection handler sets
                // iBatchType to 0.
                if (iBatchType <= 0)
                {
                    if (BatchTypesTable.Rows.Count == 1)    // We have only one committed batch type
                        BatchType.SelectedIndex = 1;
                    else    // We have more than one committed batch types
                        BatchType.SelectedIndex = 0;
                }
                else
                {
                    // Linear search for the preset id; if no item carries it, nothing is selected,
                    // SelectedIndex stays -1, and the list lookups in the handlers throw and are
                    // logged.
                    int nItem=0;
                    foreach ( int nValue in BatchTypeValues)
                    {
                        if (nValue == iBatchType)
                        {
                            BatchType.SelectedIndex = nItem;
                            break;
                        }
                        nItem++;   
                    }
                }
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in NewBatchWindow.NewBatch_Load(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        private void BatchCreate_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The button's DialogResult is OK, so the form closes after this handler and the
                // caller reads the public fields; after a failure below it does not close with OK.
                strBatchName = BatchName.Text;
                int nSelectedIndex = BatchType.SelectedIndex ;
                ArrayList BatchTypeValues = (ArrayList ) BatchType.Tag;
                iBatchType = (int) BatchTypeValues[nSelectedIndex];
                bNotShow = ShowBatchWindow.Checked;
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in NewBatchWindow.BatchCreate_Click(). Message: " + Ex.Message + Ex.StackTrace);
                this.DialogResult = System.Windows.Forms.DialogResult.None;
            }
            
        }

        private void BatchCancel_Click(object sender, System.EventArgs e)
        {
            
        }

        /// <summary>
        /// Keeps iBatchType in step with the combo box on every change, including the selections
        /// made from Load.
        /// </summary>
        private void BatchType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                int nSelectedIndex = BatchType.SelectedIndex ;
                ArrayList BatchTypeValues = (ArrayList ) BatchType.Tag;
                iBatchType = (int) BatchTypeValues[nSelectedIndex];
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in NewBatchWindow.BatchType_SelectedIndexChanged(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit Dispose, not when called from
            // the finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BatchName = new System.Windows.Forms.TextBox();
            this.BNLabel = new System.Windows.Forms.Label();
            this.BatchType = new System.Windows.Forms.ComboBox();
            this.BTLabel = new System.Windows.Forms.Label();
            this.BatchCreate = new System.Windows.Forms.Button();
            this.BatchCancel = new System.Windows.Forms.Button();
            this.ShowBatchWindow = new System.Windows.Forms.CheckBox();
            this.IndexerPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // BatchName
            // 
            this.BatchName.Location = new System.Drawing.Point(155, 30);
            this.BatchName.MaxLength = 30;
            this.BatchName.Name = "BatchName";
            this.BatchName.Size = new System.Drawing.Size(163, 20);
            this.BatchName.TabIndex = 0;
            // 
            // BNLabel
            // 
            this.BNLabel.AutoSize = true;
            this.BNLabel.Location = new System.Drawing.Point(34, 33);
            this.BNLabel.Name = "BNLabel";
            this.BNLabel.Size = new System.Drawing.Size(66, 13);
            this.BNLabel.TabIndex = 11;
            this.BNLabel.Text = "Batch Name";
            // 
            // BatchType
            // 
            this.BatchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BatchType.FormattingEnabled = true;
            this.BatchType.Location = new System.Drawing.Point(155, 66);
            this.BatchType.Name = "BatchType";
            this.BatchType.Size = new System.Drawing.Size(163, 21);
            this.BatchType.TabIndex = 1;
            this.BatchType.SelectedIndexChanged += new System.EventHandler(this.BatchType_SelectedIndexChanged);
            // 
            // BTLabel
            // 
            this.BTLabel.AutoSize = true;
            this.BTLabel.Location = new System.Drawing.Point(34, 69);
            this.BTLabel.Name = "BTLabel";
            this.BTLabel.Size = new System.Drawing.Size(62, 13);
            this.BTLabel.TabIndex = 10;
            this.BTLabel.Text = "Batch Type";
            // 
            // BatchCreate
            // 
            this.BatchCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BatchCreate.Location = new System.Drawing.Point(336, 30);
            this.BatchCreate.Name = "BatchCreate";
            this.BatchCreate.Size = new System.Drawing.Size(86, 29);
            this.BatchCreate.TabIndex = 3;
            this.BatchCreate.Text = "Create Batch";
            this.BatchCreate.UseVisualStyleBackColor = true;
            this.BatchCreate.Click += new System.EventHandler(this.BatchCreate_Click);
            // 
            // BatchCancel
            // 
            this.BatchCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BatchCancel.Location = new System.Drawing.Point(336, 65);
            this.BatchCancel.Name = "BatchCancel";
            this.BatchCancel.Size = new System.Drawing.Size(86, 29);
            this.BatchCancel.TabIndex = 4;
            this.BatchCancel.Text = "Cancel";
            this.BatchCancel.UseVisualStyleBackColor = true;
            this.BatchCancel.Click += new System.EventHandler(this.BatchCancel_Click);
            // 
            // ShowBatchWindow
            // 
            this.ShowBatchWindow.AutoSize = true;
            this.ShowBatchWindow.Location = new System.Drawing.Point(37, 102);
            this.ShowBatchWindow.Name = "ShowBatchWindow";
            this.ShowBatchWindow.Size = new System.Drawing.Size(189, 17);
            this.ShowBatchWindow.TabIndex = 2;
            this.ShowBatchWindow.Text = "Do not show this window next time";
            this.ShowBatchWindow.UseVisualStyleBackColor = true;
            // 
            // IndexerPanel
            // 
            this.IndexerPanel.AutoSize = true;
            this.IndexerPanel.Location = new System.Drawing.Point(37, 130);
            this.IndexerPanel.Name = "IndexerPanel";
            this.IndexerPanel.Size = new System.Drawing.Size(385, 10);
            this.IndexerPanel.TabIndex = 12;
            // 
            // NewBatchWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(446, 157);
            this.Controls.Add(this.IndexerPanel);
            this.Controls.Add(this.ShowBatchWindow);
            this.Controls.Add(this.BatchCancel);
            this.Controls.Add(this.BatchCreate);
            this.Controls.Add(this.BTLabel);
            this.Controls.Add(this.BatchType);
            this.Controls.Add(this.BNLabel);
            this.Controls.Add(this.BatchName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewBatchWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create A New Batch";
            this.Load += new System.EventHandler(this.NewBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

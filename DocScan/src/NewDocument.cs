/*
 * Dialog that asks for the type and name of a new document within a batch of a given type. Load
 * fills the type combo box with the document types allowed for that batch type and keeps their ids
 * in a parallel list stored in the combo box Tag. It also suggests a numbered name that holds a
 * "[Type Name]" placeholder. When only one type exists, Load fills the result fields itself and
 * closes with OK; otherwise the Create handler fills them from the user's entries. Two static
 * counters shared by all instances keep successive suggestions distinct.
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

namespace DocScan
{
	public class NewDocument : System.Windows.Forms.Form
	{
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ControlManager controlManager;
        private DataAccess dbManager;
        private System.Windows.Forms.Button DocCancel;
		private System.Windows.Forms.Button DocCreate;
		private System.Windows.Forms.Label BTLabel;
		private System.Windows.Forms.ComboBox DocType;
		private System.Windows.Forms.Label BNLabel;
		private System.Windows.Forms.TextBox DocName;

        private int _iBatchType = 0;
        /// <summary>
        /// Static, so they persist across dialogs: _iMaxDocID is the last next-number seen from the
        /// table, and _iDocSuffix is the last number handed out since that value changed.
        /// </summary>
        private static int _iMaxDocID = 0;
        private static int _iDocSuffix= 0;

		/// <summary>
		/// Results read by the caller once the dialog closes with OK; the name defaults to the bare
		/// placeholder.
		/// </summary>
		public string _strDocName = "[Type Name]";
		public int _iDocType = 0;
		public string _strDocType = "";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public NewDocument(int iBatchType)
        {
            try
            {
                _iBatchType = iBatchType;
                InitializeComponent();
                controlManager = ControlManager.Instance;
                // If this throws, the error is only logged and dbManager may remain null, so Load
                // then fails and logs as well.
                dbManager = controlManager.GetDBManager();
            }
            catch (Exception Ex)
            {
                logManager.Error("Exception in NewDocument.NewDocument(). Message: " + Ex.Message + Ex.StackTrace);
            }
        }

		private void NewDocument_Load(object sender, System.EventArgs e)
		{
            try
            {
                ArrayList _DocTypeValues = new ArrayList();
                DataTable _DocTypeTable = dbManager.SelectDocumentObjectsByBatchType(_iBatchType);

                DataRowCollection DocTypeRows = _DocTypeTable.Rows;

                // Row i of the table lands at index i in both the combo box and _DocTypeValues,
                // with no placeholder entry in front.
                if (DocTypeRows.Count > 0)
                {
                    foreach (DataRow DocTypeRow in DocTypeRows)
                    {
                        String strDocTypeName = DocTypeRow["Id"].ToString();
                        int nDocTypeID = ICUtil.StringToInteger(strDocTypeName);
                        strDocTypeName = DocTypeRow["Name"].ToString();
                        DocType.Items.Add(strDocTypeName);
                        _DocTypeValues.Add(nDocTypeID);
                    }
                }
                DocType.Tag = _DocTypeValues;
                // With no types, nothing is selected and SelectedIndex stays -1, so the Create
                // handler's list lookup throws.
                if (DocType.Items.Count > 0) DocType.SelectedIndex = 0;
                int nDocIndex = dbManager.GetMaxDocumentNumber();
                nDocIndex++;
                // Suppose the highest document number is 41. The first open suggests 42. Opening
                // again with no new document gives 43, then 44, from _iDocSuffix. When the highest
                // number changes, the fresh number is used and the suffix counts on from it.
                if (_iMaxDocID != nDocIndex)  // the table has updated
                {
                    _iMaxDocID = nDocIndex;
                    _iDocSuffix = 0;
                }
                else
                {
                    // Zero means no suffix has been handed out since the last change, so counting
                    // starts one past _iMaxDocID.
                    if (_iDocSuffix <= 0) _iDocSuffix = _iMaxDocID + 1 ;
                    else _iDocSuffix++;
                    nDocIndex = _iDocSuffix;
                }
                string suggestedDocName = "[Type Name]" + nDocIndex;
                DocName.Text = suggestedDocName;
                // If there is one item only in the combo box then proceed ...
                if (DocType.Items.Count == 1)
                {
                    // With one type there is nothing to choose, so the placeholder is replaced by
                    // the type name and the dialog closes with OK without waiting for input; for
                    // example, type Invoice with number 42 gives Invoice42.
                    _strDocName = suggestedDocName;
                    _strDocType = DocType.Text;
                    _strDocName = _strDocName.Replace("[Type Name]", _strDocType);
                    _iDocType = (int) _DocTypeValues[0];   
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }
            }
            catch(Exception Ex)
            {
                logManager.Error("Exception in NewDocument.NewDocument_Load(). Message: "+ Ex.Message + Ex.StackTrace);
            }
		}

		private void DocCreate_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Only the placeholder text is replaced, so "[Type Name]7" with type Letter
                // becomes "Letter7", while a name the user edited to drop the placeholder is kept
                // as typed.
                _strDocName = DocName.Text;
                _strDocType = DocType.Text;
                _strDocName = _strDocName.Replace("[Type Name]", _strDocType);

                int nIndex = DocType.SelectedIndex;
                ArrayList _DocTypeValues = (ArrayList) DocType.Tag;
                _iDocType = (int) _DocTypeValues[nIndex];
            }
            catch(Exception Ex)
            {
                logManager.Error("Exception in NewDocument.DocCreate_Click(). Message: "+ Ex.Message + Ex.StackTrace);
                // With no document type to return, the window does not close with OK.
                this.DialogResult = System.Windows.Forms.DialogResult.None;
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
            this.DocCancel = new System.Windows.Forms.Button();
            this.DocCreate = new System.Windows.Forms.Button();
            this.BTLabel = new System.Windows.Forms.Label();
            this.DocType = new System.Windows.Forms.ComboBox();
            this.BNLabel = new System.Windows.Forms.Label();
            this.DocName = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // DocCancel
            // 
            this.DocCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.DocCancel.Location = new System.Drawing.Point(161, 103);
            this.DocCancel.Name = "DocCancel";
            this.DocCancel.Size = new System.Drawing.Size(99, 29);
            this.DocCancel.TabIndex = 3;
            this.DocCancel.Text = "Cancel";
            this.DocCancel.UseVisualStyleBackColor = true;
            // 
            // DocCreate
            // 
            this.DocCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.DocCreate.Location = new System.Drawing.Point(56, 103);
            this.DocCreate.Name = "DocCreate";
            this.DocCreate.Size = new System.Drawing.Size(99, 29);
            this.DocCreate.TabIndex = 2;
            this.DocCreate.Text = "Create Document";
            this.DocCreate.UseVisualStyleBackColor = true;
            this.DocCreate.Click += new System.EventHandler(this.DocCreate_Click);
            // 
            // BTLabel
            // 
            this.BTLabel.AutoSize = true;
            this.BTLabel.Location = new System.Drawing.Point(27, 61);
            this.BTLabel.Name = "BTLabel";
            this.BTLabel.Size = new System.Drawing.Size(83, 13);
            this.BTLabel.TabIndex = 16;
            this.BTLabel.Text = "Document Type";
            // 
            // DocType
            // 
            this.DocType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DocType.FormattingEnabled = true;
            this.DocType.Location = new System.Drawing.Point(127, 58);
            this.DocType.Name = "DocType";
            this.DocType.Size = new System.Drawing.Size(163, 21);
            this.DocType.TabIndex = 1;
            // 
            // BNLabel
            // 
            this.BNLabel.AutoSize = true;
            this.BNLabel.Location = new System.Drawing.Point(27, 25);
            this.BNLabel.Name = "BNLabel";
            this.BNLabel.Size = new System.Drawing.Size(87, 13);
            this.BNLabel.TabIndex = 17;
            this.BNLabel.Text = "Document Name";
            // 
            // DocName
            // 
            this.DocName.Location = new System.Drawing.Point(127, 22);
            this.DocName.MaxLength = 30;
            this.DocName.Name = "DocName";
            this.DocName.Size = new System.Drawing.Size(163, 20);
            this.DocName.TabIndex = 0;
            // 
            // NewDocument
            // 
            this.AcceptButton = this.DocCreate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(316, 158);
            this.Controls.Add(this.DocCancel);
            this.Controls.Add(this.DocCreate);
            this.Controls.Add(this.BTLabel);
            this.Controls.Add(this.DocType);
            this.Controls.Add(this.BNLabel);
            this.Controls.Add(this.DocName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewDocument";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Document";
            this.Load += new System.EventHandler(this.NewDocument_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

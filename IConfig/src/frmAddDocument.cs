/*
 * Shows a dialog of documents in no batch and either attaches the selected ones to the batch type
 * in _iBatchTypeID or deletes them. Adding links each document and then carries the
 * batchProperties rows onto it, so the caller must set batchProperties before Add is clicked. Both
 * handlers do their database work before the button's OK or Cancel result closes the dialog.
 */
using System;
using System.Windows.Forms;
using System.Data;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

using MimeRo;

namespace IConfig
{
	/// <summary>
	/// Summary description for frmAddDocument.
	/// </summary>
	public class frmAddDocument : System.Windows.Forms.Form
	{
		public System.Data.DataTable docs;
		/// <summary>
		/// Add_Click casts PropertyId, PropertyOrder, Length and LookupId to int and IsRequired to
		/// bool, so a null or differently typed value throws InvalidCastException.
		/// </summary>
		public System.Data.DataTable batchProperties;
		private ControlManager controlManager;
		private static log4net.LogManager logManager;

		private DataAccess dbManager;
		private System.Windows.Forms.ListView DocumentListView;
		private System.Windows.Forms.ColumnHeader ID;
		private System.Windows.Forms.ColumnHeader Name_Column;
		private System.Windows.Forms.Button btnAddDoc;
		private System.Windows.Forms.Button Close;
		private System.Windows.Forms.Button btnDeleteDoc;



		public int _iBatchTypeID = 0;
		/// <summary>
		/// These two folders are passed unchanged to DeleteObjectType for each deleted document.
		/// </summary>
		public string _sampleFolder = "";
		public string _templateFolder = "";


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public frmAddDocument()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();
			controlManager = ControlManager.Instance;
			dbManager = controlManager.GetDBManager();
		}

		private void AddDocumentForm_Load(object sender, System.EventArgs e)
		{
			FillDocumentList();
		}

		private void FillDocumentList()
		{
			DocumentListView.Items.Clear();
			DataTable listTable = dbManager.SelectDocumentsNotInAnyBatch();

			DocumentListView.Columns[0].Width = -2;
			DocumentListView.Columns[1].Width = -2;
			foreach (DataRow dr in listTable.Rows)
			{
				ListViewItem item = new ListViewItem();
				item.Text = dr[0].ToString();

				for (int i = 1; i < listTable.Columns.Count; i++)
				{
					item.SubItems.Add(dr[i].ToString());
				}
				DocumentListView.Items.Add(item);
			}

			if (DocumentListView.Items.Count > 0)
			{
				DocumentListView.Focus();
			}
			else
			{
				btnAddDoc.Enabled = false;
			}
		}

		private void Add_Click(object sender, System.EventArgs e)
		{
			int iCount = DocumentListView.SelectedItems.Count;

			for (int i = 0; i < iCount; i++)
			{
				// Selected documents are handled one at a time: the relation row is written first,
				// and the property table is read after it.
				dbManager.InsertObjectRelation(_iBatchTypeID, Convert.ToInt32(DocumentListView.SelectedItems[i].Text));
				DataTable docTable = dbManager.SelectNewPropertiesForObject("DocumentDefinition", _iBatchTypeID, Convert.ToInt32(DocumentListView.SelectedItems[i].Text), false);
				foreach (DataRow dr in batchProperties.Rows)
				{
					// Deleted rows are skipped because reading the fields of a deleted DataRow
					// throws.
					if (dr.RowState != System.Data.DataRowState.Deleted)
					{
						// Matches the batch property against docTable's Id column; a PropertyId of
						// 12 gives the filter "Id=12".
						DataRow[] foundRow = docTable.Select("Id=" + dr["PropertyId"]);
						if (foundRow.Length != 0)
						{
							// A match inserts a detail row with the batch property's order,
							// required flag, length and lookup, with both flags true and 0 between
							// them.
							dbManager.InsertDocumentClassDetail(Convert.ToInt32(DocumentListView.SelectedItems[i].Text), (int)dr["PropertyId"], (int)dr["PropertyOrder"], true, (bool)dr["IsRequired"], 0, (int)dr["Length"], (int)dr["LookupId"], true);
						}
						else
						{
							// Without a match no detail row is inserted, and
							// UpdateDocumentPropertyIsBatch is called with true instead.
							dbManager.UpdateDocumentPropertyIsBatch(Convert.ToInt32(DocumentListView.SelectedItems[i].Text), (int)dr["PropertyId"], true);
						}

					}
				}
			}
		}

		private void btnDeleteDoc_Click(object sender, System.EventArgs e)
		{
			int iCount = DocumentListView.SelectedItems.Count;
			for (int i = 0; i < iCount; i++)
			{
				// Each selected document is deleted with false and the caller's folder paths.
				dbManager.DeleteObjectType(Convert.ToInt32(DocumentListView.SelectedItems[i].Text),false,_sampleFolder,_templateFolder);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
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
			this.DocumentListView = new System.Windows.Forms.ListView();
			this.ID = new System.Windows.Forms.ColumnHeader();
			this.Name_Column = new System.Windows.Forms.ColumnHeader();
			this.btnAddDoc = new System.Windows.Forms.Button();
			this.Close = new System.Windows.Forms.Button();
			this.btnDeleteDoc = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// DocumentListView
			// 
			this.DocumentListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID,
            this.Name_Column});
			this.DocumentListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DocumentListView.FullRowSelect = true;
			this.DocumentListView.GridLines = true;
			this.DocumentListView.HideSelection = false;
			this.DocumentListView.Location = new System.Drawing.Point(38, 24);
			this.DocumentListView.Name = "DocumentListView";
			this.DocumentListView.Size = new System.Drawing.Size(332, 283);
			this.DocumentListView.TabIndex = 1;
			this.DocumentListView.UseCompatibleStateImageBehavior = false;
			this.DocumentListView.View = System.Windows.Forms.View.Details;
			// 
			// ID
			// 
			this.ID.Text = "        ID       ";
			this.ID.Width = 76;
			// 
			// Name_Column
			// 
			this.Name_Column.Text = "               Name              ";
			this.Name_Column.Width = 143;
			// 
			// btnAddDoc
			// 
			this.btnAddDoc.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAddDoc.Location = new System.Drawing.Point(83, 335);
			this.btnAddDoc.Name = "btnAddDoc";
			this.btnAddDoc.Size = new System.Drawing.Size(75, 23);
			this.btnAddDoc.TabIndex = 2;
			this.btnAddDoc.Text = "Add";
			this.btnAddDoc.UseVisualStyleBackColor = true;
			this.btnAddDoc.Click += new System.EventHandler(this.Add_Click);
			// 
			// Close
			// 
			this.Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close.Location = new System.Drawing.Point(164, 335);
			this.Close.Name = "Close";
			this.Close.Size = new System.Drawing.Size(75, 23);
			this.Close.TabIndex = 4;
			this.Close.Text = "Close";
			this.Close.UseVisualStyleBackColor = true;
			// 
			// btnDeleteDoc
			// 
			this.btnDeleteDoc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnDeleteDoc.Location = new System.Drawing.Point(245, 335);
			this.btnDeleteDoc.Name = "btnDeleteDoc";
			this.btnDeleteDoc.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteDoc.TabIndex = 5;
			this.btnDeleteDoc.Text = "Delete";
			this.btnDeleteDoc.UseVisualStyleBackColor = true;
			this.btnDeleteDoc.Click += new System.EventHandler(this.btnDeleteDoc_Click);
			// 
			// AddDocumentForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(408, 399);
			this.Controls.Add(this.btnDeleteDoc);
			this.Controls.Add(this.Close);
			this.Controls.Add(this.btnAddDoc);
			this.Controls.Add(this.DocumentListView);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Document Form";
			this.Load += new System.EventHandler(this.AddDocumentForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

/*
 * Shows a dialog listing batch object types from the shared data access object and returns the one
 * the user picks. Load fills the single-select list with each row's Id and Name. Select copies the
 * chosen row into _selectedBatchType and _selectedBatchTypeName, which the caller reads after the
 * dialog closes with OK.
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
	/// Summary description for BatchTypes.
	/// </summary>
	public class BatchTypes : System.Windows.Forms.Form
	{
		private ControlManager controlManager;
		/// <summary>
		/// The logger is named after the declaring class, which is found by reflection when the
		/// type is initialized.
		/// </summary>
		protected static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private DataAccess dbManager;
		private System.Windows.Forms.ListView BatchTypeListView;
		private System.Windows.Forms.ColumnHeader ID_Column;
		private System.Windows.Forms.ColumnHeader Name_Column;
		private System.Windows.Forms.Button Select;
		private System.Windows.Forms.Button Close;

		/// <summary>
		/// These stay 0 and empty unless Select runs with a row chosen.
		/// </summary>
		public int _selectedBatchType = 0;
		public string _selectedBatchTypeName = "";
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public BatchTypes()
		{
			//
			// Required for Windows Form Designer support
			//

			InitializeComponent();
			controlManager = ControlManager.Instance;
			dbManager = controlManager.GetDBManager();
		}

		private void BatchTypes_Load(object sender, System.EventArgs e)
		{
			FillBatchTypeList();
		}

		private void FillBatchTypeList()
		{
			logManager.Info("FillBatchTypeList");
			BatchTypeListView.Items.Clear();
			// Each row must carry Id and Name columns, because a missing column makes the indexer
			// below throw.
			DataTable listTable = dbManager.SelectObjectTypesByType("B"); //Batch documents

			BatchTypeListView.Columns[0].Width = -2;
			BatchTypeListView.Columns[1].Width = -2;
			
			foreach (DataRow dr in listTable.Rows)
			{
				ListViewItem item = new ListViewItem();
				item.Text = dr["Id"].ToString();
				item.SubItems.Add(dr["Name"].ToString());
					
				BatchTypeListView.Items.Add(item);
			}

			if (BatchTypeListView.Items.Count > 0)
			{
				BatchTypeListView.Focus();
			}
			else
			{
				// With no types, Select is disabled, so only Close can end the dialog.
				Select.Enabled = false;
			}
		}

		private void Select_Click(object sender, System.EventArgs e)
		{
			// With no row chosen the click gives the dialog no result, so no batch type is shown.
			if (this.BatchTypeListView.SelectedItems.Count == 0)
			{
				// The Select button's OK result is applied before Click runs, so resetting it to
				// None keeps the dialog open for another try.
				this.DialogResult = DialogResult.None;
				return;
			}
			// MultiSelect is off, so index 0 is the only selected row.
			ListViewItem localListItem = this.BatchTypeListView.SelectedItems[0];
			string sValue = localListItem.Text;
			_selectedBatchType = ICUtil.StringToInteger(sValue);
			// Sub-item 1 is the Name column added in FillBatchTypeList.
			_selectedBatchTypeName = localListItem.SubItems[1].Text;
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
			this.BatchTypeListView = new System.Windows.Forms.ListView();
			this.ID_Column = new System.Windows.Forms.ColumnHeader();
			this.Name_Column = new System.Windows.Forms.ColumnHeader();
			this.Select = new System.Windows.Forms.Button();
			this.Close = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BatchTypeListView
			// 
			this.BatchTypeListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID_Column,
            this.Name_Column});
			this.BatchTypeListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.BatchTypeListView.FullRowSelect = true;
			this.BatchTypeListView.GridLines = true;
			this.BatchTypeListView.HideSelection = false;
			this.BatchTypeListView.Location = new System.Drawing.Point(26, 21);
			this.BatchTypeListView.MultiSelect = false;
			this.BatchTypeListView.Name = "BatchTypeListView";
			this.BatchTypeListView.Size = new System.Drawing.Size(292, 323);
			this.BatchTypeListView.TabIndex = 1;
			this.BatchTypeListView.UseCompatibleStateImageBehavior = false;
			this.BatchTypeListView.View = System.Windows.Forms.View.Details;
			// 
			// ID_Column
			// 
			this.ID_Column.Text = "        ID       ";
			this.ID_Column.Width = 76;
			// 
			// Name_Column
			// 
			this.Name_Column.Text = "                   Name                  ";
			this.Name_Column.Width = 211;
			// 
			// Select
			// 
			this.Select.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Select.Location = new System.Drawing.Point(89, 369);
			this.Select.Name = "Select";
			this.Select.Size = new System.Drawing.Size(75, 23);
			this.Select.TabIndex = 2;
			this.Select.Text = "Select";
			this.Select.UseVisualStyleBackColor = true;
			this.Select.Click += new System.EventHandler(this.Select_Click);
			// 
			// Close
			// 
			this.Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close.Location = new System.Drawing.Point(180, 369);
			this.Close.Name = "Close";
			this.Close.Size = new System.Drawing.Size(75, 23);
			this.Close.TabIndex = 3;
			this.Close.Text = "Close";
			this.Close.UseVisualStyleBackColor = true;
			// 
			// BatchTypes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(344, 420);
			this.Controls.Add(this.Close);
			this.Controls.Add(this.Select);
			this.Controls.Add(this.BatchTypeListView);
			this.Name = "BatchTypes";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Batch Types";
			this.Load += new System.EventHandler(this.BatchTypes_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}

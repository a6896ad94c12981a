/*
 * Shows a dialog listing properties for the property, batch and document type the caller sets in
 * the public fields. Load fills the list from the shared data access object. Add reads back the
 * selected IDs and loads their full rows into the public properties table, which the caller reads
 * after the dialog closes with OK. New closes it with Yes and Close with Cancel.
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
	/// Summary description for AddPropertyForm.
	/// </summary>
	public class AddPropertyForm : System.Windows.Forms.Form
	{
		private ControlManager controlManager;
		private static log4net.LogManager logManager;

		private DataAccess dbManager;
		private System.Windows.Forms.ListView PropertyListView;
		private System.Windows.Forms.ColumnHeader PropID;
		private System.Windows.Forms.ColumnHeader PropName;
		private System.Windows.Forms.ColumnHeader DataType;
		private System.Windows.Forms.Button Add;
		private System.Windows.Forms.Button Close;

		/// <summary>
		/// FillPropertyList reads these three during Load, so they must be set before the form is
		/// shown.
		/// </summary>
		public int _iDocTypeID = 0;
		public int _iBatchTypeID = 0;
		public string propertyType = "";

		/// <summary>
		/// Starts empty and is replaced only when Add runs with at least one row selected.
		/// </summary>
		public System.Data.DataTable properties = new DataTable();

		private System.Windows.Forms.Button btnNewProperty;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public AddPropertyForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Get reference to the ControlManager (Singleton).
			//
			controlManager = ControlManager.Instance;
			dbManager = controlManager.GetDBManager();
		}

		private void AddPropertyForm_Load(object sender, System.EventArgs e)
		{
			FillPropertyList();

		}

		private void FillPropertyList()
		{
			PropertyListView.Items.Clear();
			DataTable listTable = dbManager.SelectNewPropertiesForObject(propertyType, _iBatchTypeID, _iDocTypeID, true);

			// Width -2 sizes each of the first two columns to fit its header; the type column
			// keeps its designer width.
			PropertyListView.Columns[0].Width = -2;
			PropertyListView.Columns[1].Width = -2;

			foreach (DataRow dr in listTable.Rows)
			{
				ListViewItem item = new ListViewItem();
				// Column 0 must be the numeric ID that Add_Click parses, and later columns fill
				// the sub-items in query order.
				item.Text = dr[0].ToString();

				for (int i = 1; i < listTable.Columns.Count; i++)
				{
					item.SubItems.Add(dr[i].ToString());
				}
				PropertyListView.Items.Add(item);
			}

			if (PropertyListView.Items.Count > 0)
			{
				PropertyListView.Focus();
			}
			else
			{
				Add.Enabled = false;
			}
		}

		private void Add_Click(object sender, System.EventArgs e)
		{
			int iCount = PropertyListView.SelectedItems.Count;
			int[] iPropID = new int[iCount];

			for (int i = 0; i < iCount; i++)
			{
				// Selected rows with IDs 5 and 9 give {5, 9}; text that is not a number makes
				// Convert.ToInt32 throw.
				iPropID[i] = Convert.ToInt32(PropertyListView.SelectedItems[i].Text);
			}

			// An empty selection leaves properties as it was, and the button's OK result still
			// closes the dialog.
			if (iPropID.Length != 0)
				properties = dbManager.SelectPropertyByIds(iPropID);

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

        private void PropertyListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void Close_Click(object sender, System.EventArgs e)
        {

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            this.PropertyListView = new System.Windows.Forms.ListView();
            this.PropID = new System.Windows.Forms.ColumnHeader();
            this.PropName = new System.Windows.Forms.ColumnHeader();
            this.DataType = new System.Windows.Forms.ColumnHeader();
            this.Add = new System.Windows.Forms.Button();
            this.Close = new System.Windows.Forms.Button();
            this.btnNewProperty = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PropertyListView
            // 
            this.PropertyListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.PropID,
            this.PropName,
            this.DataType});
            this.PropertyListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PropertyListView.FullRowSelect = true;
            this.PropertyListView.GridLines = true;
            this.PropertyListView.HideSelection = false;
            this.PropertyListView.Location = new System.Drawing.Point(38, 24);
            this.PropertyListView.Name = "PropertyListView";
            this.PropertyListView.Size = new System.Drawing.Size(332, 283);
            this.PropertyListView.TabIndex = 1;
            this.PropertyListView.UseCompatibleStateImageBehavior = false;
            this.PropertyListView.View = System.Windows.Forms.View.Details;
            this.PropertyListView.SelectedIndexChanged += new System.EventHandler(this.PropertyListView_SelectedIndexChanged);
            // 
            // PropID
            // 
            this.PropID.Text = "        ID       ";
            this.PropID.Width = 76;
            // 
            // PropName
            // 
            this.PropName.Text = "               Name              ";
            this.PropName.Width = 143;
            // 
            // DataType
            // 
            this.DataType.Text = "        Type      ";
            this.DataType.Width = 106;
            // 
            // Add
            // 
            this.Add.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Add.Location = new System.Drawing.Point(74, 335);
            this.Add.Name = "Add";
            this.Add.Size = new System.Drawing.Size(75, 23);
            this.Add.TabIndex = 2;
            this.Add.Text = "Add";
            this.Add.UseVisualStyleBackColor = true;
            this.Add.Click += new System.EventHandler(this.Add_Click);
            // 
            // Close
            // 
            this.Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close.Location = new System.Drawing.Point(255, 335);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(75, 23);
            this.Close.TabIndex = 4;
            this.Close.Text = "Close";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // btnNewProperty
            // 
            this.btnNewProperty.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnNewProperty.Location = new System.Drawing.Point(164, 335);
            this.btnNewProperty.Name = "btnNewProperty";
            this.btnNewProperty.Size = new System.Drawing.Size(75, 23);
            this.btnNewProperty.TabIndex = 3;
            this.btnNewProperty.Text = "New";
            this.btnNewProperty.UseVisualStyleBackColor = true;
            // 
            // AddPropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(408, 399);
            this.Controls.Add(this.btnNewProperty);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.Add);
            this.Controls.Add(this.PropertyListView);
            this.Name = "AddPropertyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AddPropertyForm";
            this.Load += new System.EventHandler(this.AddPropertyForm_Load);
            this.ResumeLayout(false);

		}
		#endregion
	}
}

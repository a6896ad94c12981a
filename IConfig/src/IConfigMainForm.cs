/*
 * Hosts the main IConfig window, which edits one batch type at a time through a chain of modal
 * dialogs. The constructor loads the configuration through the shared ControlManager. It keeps the
 * data layer and settings only when that load succeeds. Choosing a batch type stores its ID, fills
 * the property list and enables the other two buttons. Adding properties or editing document types
 * then works against that ID and the property table loaded for it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using log4net;

using MimeRo;
using MimeRo.Configuration;

namespace IConfig
{
	/// <summary>
	/// Main window: pick a batch type (BatchTypes) and see its batch properties, add properties to
	/// it (AddPropertyForm, and NewPropertyForm for a property that does not exist yet), and attach
	/// or delete the document types that are in no batch (frmAddDocument).
	/// </summary>
	public class IConfigMainForm : System.Windows.Forms.Form
	{
		protected static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private IConfigurationHandler baseObjConfiguration;
		private ControlManager controlManager;
		private DataAccess dbManager;

		/// <summary>
		/// Stays 0 until a batch type is chosen; the two buttons that use it start disabled, so
		/// they cannot run with 0.
		/// </summary>
		private int _iBatchTypeID = 0;
		// The class details of the batch type (SelectBatchProperties), with the typed columns that
		// frmAddDocument reads: PropertyId, PropertyOrder, IsRequired, Length and LookupId.
		private DataTable batchProperties = new DataTable();

		private System.Windows.Forms.Label BatchTypeLabel;
		private System.Windows.Forms.ListView PropertyListView;
		private System.Windows.Forms.Button SelectBatchTypeButton;
		private System.Windows.Forms.Button AddPropertyButton;
		private System.Windows.Forms.Button DocumentTypesButton;

		public IConfigMainForm()
		{
			try
			{
				InitializeComponent();

				// The dialogs take their database from ControlManager.Instance. On a configuration
				// error the configuration form is shown and this form closes (Main then does not
				// run it), as in iExim.
				controlManager = ControlManager.Instance;
				if (!frmConfiguration.LoadConfigurationOrEdit(this))
				{
					this.Close();
					return;
				}

				baseObjConfiguration = controlManager.GetBaseConfigurationObj;
				dbManager = controlManager.GetDBManager();
			}
			catch (Exception ex)
			{
				// Any exception here is only logged, so the window still opens, but without the
				// data layer.
				logManager.Error("Exception in IConfigMainForm.IConfigMainForm(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
			}
		}

		private void SelectBatchTypeButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				BatchTypes batchTypes = new BatchTypes();
				// Only an OK result changes the shown batch type; cancelling keeps the current
				// one.
				if (batchTypes.ShowDialog(this) == DialogResult.OK)
					ShowBatchType(batchTypes._selectedBatchType, batchTypes._selectedBatchTypeName);
			}
			catch (Exception ex)
			{
				logManager.Error("Exception in IConfigMainForm.SelectBatchTypeButton_Click(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
				ICUtil.ErrorMessageBox("Error selecting the batch type.");
			}
		}

		private void ShowBatchType(int iBatchType, string strName)
		{
			// The ID has to be set before LoadBatchProperties, which queries with it.
			_iBatchTypeID = iBatchType;
			BatchTypeLabel.Text = "Batch type: " + strName;
			LoadBatchProperties();
			AddPropertyButton.Enabled = true;
			DocumentTypesButton.Enabled = true;
		}

		private void LoadBatchProperties()
		{
			// Replaces the table instead of filling it, so frmAddDocument always gets the rows of
			// the current batch type.
			batchProperties = dbManager.SelectBatchProperties(_iBatchTypeID);
			PropertyListView.Items.Clear();
			foreach (DataRow dr in batchProperties.Rows)
			{
				ListViewItem item = new ListViewItem(dr["PropertyId"].ToString());
				item.SubItems.Add(dr["PropertyName"].ToString());
				item.SubItems.Add(dr["PropertyType"].ToString());
				item.SubItems.Add(dr["Length"].ToString());
				item.SubItems.Add(dr["IsRequired"].ToString());
				PropertyListView.Items.Add(item);
			}
		}

		private void AddPropertyButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// "New" closes the list with Yes; once the new property is created the list opens
				// again and offers it.
				bool bShowList = true;
				// Examples: OK stores the picked properties and ends the loop. Yes followed by OK
				// in NewPropertyForm opens a fresh list that includes the new property. Yes
				// followed by Cancel, or Cancel alone, ends it.
				while (bShowList)
				{
					AddPropertyForm addProperty = new AddPropertyForm();
					addProperty.propertyType = "BatchDefinition";
					addProperty._iBatchTypeID = _iBatchTypeID;
					DialogResult result = addProperty.ShowDialog(this);
					if (result == DialogResult.OK)
						AddBatchProperties(addProperty.properties);
					// The && short-circuits, so NewPropertyForm opens only after a Yes.
					bShowList = result == DialogResult.Yes && new NewPropertyForm().ShowDialog(this) == DialogResult.OK;
				}
			}
			catch (Exception ex)
			{
				logManager.Error("Exception in IConfigMainForm.AddPropertyButton_Click(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
				ICUtil.ErrorMessageBox("Error adding the properties.");
			}
		}

		/// <summary>
		/// Keeps the properties that AddPropertyForm returns (SelectPropertyByIds rows) as class
		/// details of the batch type, after its last property.
		/// </summary>
		private void AddBatchProperties(DataTable properties)
		{
			foreach (DataRow dr in properties.Rows)
			{
				// One insert per row. If a conversion or insert throws, the rows already stored
				// stay stored, and the list is not reloaded.
				dbManager.AddBatchClassDetail(_iBatchTypeID, Convert.ToInt32(dr["PropertyId"]), Convert.ToBoolean(dr["IsRequired"]),
					Convert.ToBoolean(dr["IsPreIndex"]), Convert.ToInt32(dr["Length"]), Convert.ToInt32(dr["ZoneId"]), Convert.ToInt32(dr["LookupId"]));
			}
			// Reloads from the database so both the list and batchProperties show the added rows.
			LoadBatchProperties();
		}

		private void DocumentTypesButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				frmAddDocument addDocument = new frmAddDocument();
				addDocument._iBatchTypeID = _iBatchTypeID;
				// Passes the table of the batch type shown now, loaded by LoadBatchProperties.
				addDocument.batchProperties = batchProperties;
				addDocument._sampleFolder = baseObjConfiguration.SamplesFolder;
				addDocument._templateFolder = baseObjConfiguration.TemplatesFolder;
				addDocument.ShowDialog(this);
			}
			catch (Exception ex)
			{
				logManager.Error("Exception in IConfigMainForm.DocumentTypesButton_Click(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
				ICUtil.ErrorMessageBox("Error changing the document types.");
			}
		}

		private void InitializeComponent()
		{
			this.BatchTypeLabel = new System.Windows.Forms.Label();
			this.PropertyListView = new System.Windows.Forms.ListView();
			this.SelectBatchTypeButton = new System.Windows.Forms.Button();
			this.AddPropertyButton = new System.Windows.Forms.Button();
			this.DocumentTypesButton = new System.Windows.Forms.Button();

			this.BatchTypeLabel.Location = new System.Drawing.Point(12, 15);
			this.BatchTypeLabel.Size = new System.Drawing.Size(400, 20);
			this.BatchTypeLabel.Text = "Batch type: (none)";

			this.PropertyListView.Columns.Add("ID", 50);
			this.PropertyListView.Columns.Add("Name", 170);
			this.PropertyListView.Columns.Add("Type", 90);
			this.PropertyListView.Columns.Add("Length", 60);
			this.PropertyListView.Columns.Add("Required", 70);
			this.PropertyListView.FullRowSelect = true;
			this.PropertyListView.GridLines = true;
			this.PropertyListView.Location = new System.Drawing.Point(12, 40);
			this.PropertyListView.Size = new System.Drawing.Size(466, 300);
			this.PropertyListView.View = System.Windows.Forms.View.Details;

			this.SelectBatchTypeButton.Location = new System.Drawing.Point(12, 355);
			this.SelectBatchTypeButton.Size = new System.Drawing.Size(140, 25);
			this.SelectBatchTypeButton.Text = "Batch Type...";
			this.SelectBatchTypeButton.Click += new System.EventHandler(this.SelectBatchTypeButton_Click);

			this.AddPropertyButton.Enabled = false;
			this.AddPropertyButton.Location = new System.Drawing.Point(175, 355);
			this.AddPropertyButton.Size = new System.Drawing.Size(140, 25);
			this.AddPropertyButton.Text = "Add Properties...";
			this.AddPropertyButton.Click += new System.EventHandler(this.AddPropertyButton_Click);

			this.DocumentTypesButton.Enabled = false;
			this.DocumentTypesButton.Location = new System.Drawing.Point(338, 355);
			this.DocumentTypesButton.Size = new System.Drawing.Size(140, 25);
			this.DocumentTypesButton.Text = "Document Types...";
			this.DocumentTypesButton.Click += new System.EventHandler(this.DocumentTypesButton_Click);

			this.ClientSize = new System.Drawing.Size(490, 395);
			this.Controls.Add(this.BatchTypeLabel);
			this.Controls.Add(this.PropertyListView);
			this.Controls.Add(this.SelectBatchTypeButton);
			this.Controls.Add(this.AddPropertyButton);
			this.Controls.Add(this.DocumentTypesButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "IConfig";
		}
	}
}

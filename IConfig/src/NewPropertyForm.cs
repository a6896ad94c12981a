/*
 * Shows a small modal form that creates one new property in the database. Its controls are built
 * in code, with AddRow placing each label beside its input. OK stores the property through the
 * data layer taken from ControlManager. Only when that succeeds does the form close with OK, which
 * AddPropertyForm's caller reads to reopen the property list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using log4net;

using MimeRo;

namespace IConfig
{
	/// <summary>
	/// Creates a property (name, description, type, length) that every type can use, for the
	/// "New" button of AddPropertyForm. OK closes it with OK once the property is stored.
	/// </summary>
	public class NewPropertyForm : System.Windows.Forms.Form
	{
		protected static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private DataAccess dbManager;
		private System.Windows.Forms.TextBox NameBox;
		private System.Windows.Forms.TextBox DescBox;
		private System.Windows.Forms.ComboBox TypeCombo;
		private System.Windows.Forms.NumericUpDown LengthBox;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CancelButton1;

		public NewPropertyForm()
		{
			NameBox = new TextBox();
			NameBox.MaxLength = 45;
			AddRow("Name", NameBox, 12);
			DescBox = new TextBox();
			DescBox.MaxLength = 50;
			AddRow("Description", DescBox, 40);
			TypeCombo = new ComboBox();
			TypeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			// Selecting the first item makes STRING the default, so the type text is never empty.
			TypeCombo.Items.AddRange(new object[] { "STRING", "INTEGER", "DOUBLE", "DATE", "BOOLEAN" });
			TypeCombo.SelectedIndex = 0;
			AddRow("Type", TypeCombo, 68);
			LengthBox = new NumericUpDown();
			// The Minimum stays at the NumericUpDown default of 0, so the length ranges from 0 to
			// 8000 and starts at 255.
			LengthBox.Maximum = 8000;
			LengthBox.Value = 255;
			AddRow("Length", LengthBox, 96);

			OKButton = new Button();
			OKButton.Text = "OK";
			OKButton.Location = new Point(112, 132);
			// OK has no DialogResult, so the form stays open until OKButton_Click stores the
			// property. Cancel closes it directly.
			OKButton.Click += new EventHandler(OKButton_Click);
			Controls.Add(OKButton);
			CancelButton1 = new Button();
			CancelButton1.Text = "Cancel";
			CancelButton1.Location = new Point(197, 132);
			CancelButton1.DialogResult = DialogResult.Cancel;
			Controls.Add(CancelButton1);

			AcceptButton = OKButton;
			CancelButton = CancelButton1;
			ClientSize = new Size(290, 168);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "New Property";

			// Relies on the main form having loaded the configuration already, because the data
			// layer comes from the shared ControlManager.
			dbManager = ControlManager.Instance.GetDBManager();
		}

		private void AddRow(string strLabel, Control ctrl, int y)
		{
			Label label = new Label();
			label.Text = strLabel;
			// The label sits 3 pixels lower than its control so the texts line up.
			label.Location = new Point(12, y + 3);
			label.Size = new Size(80, 20);
			Controls.Add(label);
			ctrl.Location = new Point(95, y);
			ctrl.Size = new Size(180, 20);
			Controls.Add(ctrl);
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Scope 0 makes the property available to every type, as DocTypeImport does.
				dbManager.AddProperty(NameBox.Text.Trim(), DescBox.Text.Trim(), TypeCombo.Text, (int)LengthBox.Value, 0);
				// The caller needs OK here to show the property list again.
				DialogResult = DialogResult.OK;
				Close();
			}
			catch (Exception ex)
			{
				logManager.Error("Exception in NewPropertyForm.OKButton_Click(). Message: " + ex.Message + "\nStack Trace: " + ex.StackTrace);
				// On failure the form stays open, so the user can change the values or cancel.
				ICUtil.ErrorMessageBox("Error creating the property.");
			}
		}
	}
}

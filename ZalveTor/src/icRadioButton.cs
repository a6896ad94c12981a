/*
 * Presents a yes/no choice as two designer-built radio buttons, captioned from the first two Items
 * or "True" and "False". The choice is held in m_bChecked so Checked can be set before Load, and
 * TickRadioButtons selects the matching button. Reading Checked or Text takes the live state of
 * the yes button. CheckedHandler is fired only from the yes button's CheckedChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalveTor
{
	public class icRadioButton : System.Windows.Forms.UserControl
	{
		List<string> m_ItemsList = new List<string>();
		string m_strText = string.Empty;
		int m_xGap = 5;
		bool m_bChecked = false;

		public GotFocusHandler FocusHandler = null;
		public CheckedChangedHandler CheckedHandler = null;

		private System.Windows.Forms.Panel RBPanel;
		private System.Windows.Forms.RadioButton NoButton;
		private System.Windows.Forms.RadioButton YesButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public icRadioButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		public List<string> Items
		{
			get
			{
				return m_ItemsList;
			}
		}
		public int ControlSpacing
		{
			get
			{
				return m_xGap;
			}
			set
			{
				m_xGap = value;
			}
		}
		public bool Checked
		{
			get
			{
				return GetRadioButtonChecked();
			}
			set
			{
				m_bChecked = value;
				TickRadioButtons();
			}
		}
		private void LoadRadioButton()
		{
			try
			{
				int TabIndex = this.TabIndex;

				//Configured as TRUE/FALSE RADIO BUTTON...
				if(m_ItemsList.Count < 2)
				{
					m_ItemsList.Clear();
					m_ItemsList.Add("True");	//[0] = YES = TRUE
					m_ItemsList.Add("False");	//[1] = NO = FALSE
				}

				//YesButton +++
				string strButton0 = m_ItemsList[0];
				string strButton1 = m_ItemsList[1];

				this.YesButton.GotFocus += new System.EventHandler(rb_GotFocus);
				// The pair takes this control's tab index and the next one.
				this.YesButton.TabIndex = TabIndex;
				this.YesButton.Text = strButton0;
				this.YesButton.Tag = this.Tag;

				//NoButton +++
				this.NoButton.GotFocus += new System.EventHandler(rb_GotFocus);
				this.NoButton.TabIndex = TabIndex + 1;
				this.NoButton.Text = strButton1;
				this.NoButton.Tag = this.Tag;

				//Panel Size
				this.Height = this.YesButton.Height + 2;

				TickRadioButtons();
			}
			catch (Exception)
			{
			}
		}
		private void rb_GotFocus(object sender, System.EventArgs e)
		{
			if(FocusHandler != null)
				FocusHandler(sender, e);
		}
		private void TickRadioButtons()
		{
			try
			{
				//Check the selcted radio button...
				if(m_bChecked)
					this.YesButton.Checked = true;
				else
					this.NoButton.Checked = true;
			}
			catch(Exception)
			{
			}
		}
		private bool GetRadioButtonChecked()
		{
			try
			{
				// Reads the live button so Text and Checked follow the user's clicks, not just the
				// last assigned Checked.
				m_bChecked = this.YesButton.Checked;
			}
			catch (Exception)
			{
			}
			return m_bChecked;
		}
		public override string Text
		{
			get
			{
				// Returns the same "TRUE"/"FALSE" strings as icCheckBox; the setter ignores its
				// value.
				if(GetRadioButtonChecked())
					return "TRUE";
				else
					return "FALSE";
			}
			set
			{
			}
		}
		private void icRadioButton_Load_1(object sender, System.EventArgs e)
		{
			LoadRadioButton();
		}

		/// <summary>
		/// The yes button's CheckedChanged fires whenever it is selected or cleared, so this runs
		/// when either button is chosen, always with the yes button as sender.
		/// </summary>
		private void YesButton_CheckedChanged(object sender, System.EventArgs e)
		{
			if(CheckedHandler != null)
				CheckedHandler(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.RBPanel = new System.Windows.Forms.Panel();
			this.NoButton = new System.Windows.Forms.RadioButton();
			this.YesButton = new System.Windows.Forms.RadioButton();
			this.RBPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// RBPanel
			// 
			this.RBPanel.AutoSize = true;
			this.RBPanel.Controls.Add(this.NoButton);
			this.RBPanel.Controls.Add(this.YesButton);
			this.RBPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RBPanel.Location = new System.Drawing.Point(0, 0);
			this.RBPanel.Name = "RBPanel";
			this.RBPanel.Size = new System.Drawing.Size(164, 23);
			this.RBPanel.TabIndex = 0;
			// 
			// NoButton
			// 
			this.NoButton.AutoSize = true;
			this.NoButton.Location = new System.Drawing.Point(93, 3);
			this.NoButton.Name = "NoButton";
			this.NoButton.Size = new System.Drawing.Size(50, 17);
			this.NoButton.TabIndex = 1;
			this.NoButton.TabStop = true;
			this.NoButton.Text = "False";
			this.NoButton.UseVisualStyleBackColor = true;
			// 
			// YesButton
			// 
			this.YesButton.AutoSize = true;
			this.YesButton.Location = new System.Drawing.Point(0, 3);
			this.YesButton.Name = "YesButton";
			this.YesButton.Size = new System.Drawing.Size(47, 17);
			this.YesButton.TabIndex = 0;
			this.YesButton.TabStop = true;
			this.YesButton.Text = "True";
			this.YesButton.UseVisualStyleBackColor = true;
			this.YesButton.CheckedChanged += new System.EventHandler(this.YesButton_CheckedChanged);
			// 
			// icRadioButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.RBPanel);
			this.Name = "icRadioButton";
			this.Size = new System.Drawing.Size(164, 23);
			this.Load += new System.EventHandler(this.icRadioButton_Load_1);
			this.RBPanel.ResumeLayout(false);
			this.RBPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#region delegates
		public delegate void GotFocusHandler(Object sender, EventArgs e);
		public delegate void CheckedChangedHandler(Object sender, EventArgs e);
		#endregion
	}
}

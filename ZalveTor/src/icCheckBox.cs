/*
 * Wraps one caption-less CheckBox child that is created when the control loads, and exposes its
 * state as Checked and as the strings "TRUE" or "FALSE" through Text. The state lives in
 * m_bChecked so Checked can be set before Load. TickCheckBox copies that state to the child. The
 * child's CheckedChanged copies user clicks back and forwards them to CheckedHandler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalveTor
{
	public class icCheckBox : UserControl
	{
		public GotFocusHandler FocusHandler = null;
		public CheckedChanged CheckedHandler = null;

		bool m_bChecked = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public icCheckBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		public bool Checked
		{
			get
			{
				return m_bChecked;
			}
			set
			{
				m_bChecked = value;
				TickCheckBox();
			}
		}
		private void icCheckBox_Load(object sender, EventArgs e)
		{
			try
			{
				this.Controls.Clear();
				CheckBox cb = new CheckBox();
				cb.Text = string.Empty;
				cb.Location = new Point(0, 0);
				cb.Width = this.Width - 1;
				cb.GotFocus += new System.EventHandler(cb_GotFocus);
				cb.CheckedChanged += new System.EventHandler(cb_CheckedChanged);
				cb.TabStop = true;
				// The child takes the host's tab index and Tag, so tab order and the Tag on the
				// sender passed to FocusHandler and CheckedHandler match the host's.
				cb.TabIndex = this.TabIndex;
				cb.Tag = this.Tag;
				this.Controls.Add(cb);
				this.Height = cb.Height;
				TickCheckBox();
			}
			catch (Exception)
			{
			}
		}
		private void cb_GotFocus(object sender, System.EventArgs e)
		{
			if(FocusHandler != null)
				FocusHandler(sender, e);
		}
		private void TickCheckBox()
		{
			try
			{
				//Check the selcted boxes...
				foreach(Control ctrl in this.Controls)
				{
					if(ctrl.GetType() != typeof(CheckBox))
						continue;

					CheckBox cb = (CheckBox)ctrl;
					// Setting a different value raises the child's CheckedChanged, so a Checked
					// change made in code also reaches CheckedHandler.
					cb.Checked = m_bChecked;
					break;
				}
			}
			catch(Exception)
			{
			}
		}
		public override string Text
		{
			get
			{
				// Text comes only from the checked state; a value assigned to Text is ignored.
				return m_bChecked ? "TRUE" : "FALSE";
			}
			set
			{
			}
		}
		private void cb_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bChecked = ((CheckBox)sender).Checked;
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
			this.SuspendLayout();
			// 
			// icCheckBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "icCheckBox";
			this.Size = new System.Drawing.Size(95, 22);
			this.Load += new System.EventHandler(this.icCheckBox_Load);
			this.ResumeLayout(false);

		}
		#region delegates
		public delegate void GotFocusHandler(Object sender, EventArgs e);
		public delegate void CheckedChanged(Object sender, EventArgs e);
		#endregion
	}
}

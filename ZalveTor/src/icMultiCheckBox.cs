/*
 * Shows a vertical stack of check boxes, one per entry in Items, or a single text box when Items
 * is empty, built when the control loads. Its Text is a '|'-separated list of checked box
 * captions. Setting Text stores the string and ticks the boxes whose captions match. Reading Text
 * rebuilds the string from the boxes once they exist. Items, ControlSpacing and TabPosition are
 * read by the layout only during Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZalveTor
{
	public class icMultiCheckBox : UserControl
	{
		List<string> m_ItemsList = new List<string>();
		string m_strText = string.Empty;
		int m_yGap = 2;
		int m_TabIndex = 100;

		public GotFocusHandler FocusHandler = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public icMultiCheckBox()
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
				return m_yGap;
			}
			set
			{
				m_yGap = value;
			}
		}
		public int TabPosition
		{
			get
			{
				return m_TabIndex;
			}
			set
			{
				m_TabIndex = value;
			}
		}
		/// <summary>
		/// The tab index after this control's boxes: TabPosition 100 with three items gives boxes
		/// 100, 101 and 102 and returns 103; with no items the single text box takes 100 and 101 is
		/// returned.
		/// </summary>
		public int NextTabPosition
		{
			get
			{
				if(m_ItemsList.Count > 0)
					return m_TabIndex + m_ItemsList.Count;
				else
					return m_TabIndex + 1;
			}
		}
		private void LoadCheckBoxes()
		{
			try
			{
				int y = 0;
				this.Controls.Clear();

				if(m_ItemsList.Count <= 0)
				{
					TextBox tb = new TextBox();
					tb.Location = new Point(0, y);
					tb.Width = this.Width;
					this.Height = tb.Height;
					this.Controls.Add(tb);
					tb.Text = m_strText;
					tb.TabStop = true;
					tb.TabIndex = m_TabIndex;
					tb.Tag = this.Tag;
					return;
				}
				int TabIndex = m_TabIndex;
				foreach(string strValue in m_ItemsList)
				{
					// The gap goes only between boxes, so three boxes of height h with gap 2 stack
					// to 3h + 4, which becomes the control height.
					if(y > 0)
						y += m_yGap;
					CheckBox cb = new CheckBox();
					// Captions are trimmed here and matched upper-cased in TickCheckBoxes, so "
					// Red " in Items is ticked by "red" in Text.
					cb.Text = strValue.Trim();
					cb.Location = new Point(0, y);
					cb.Width = this.Width - 1;
					cb.GotFocus += new System.EventHandler(cb_GotFocus);
					y += cb.Height;
					cb.TabStop = true;
					cb.TabIndex = TabIndex++;
					cb.Tag = this.Tag;
					this.Controls.Add(cb);
				}
				// Text assigned before Load is held in m_strText and applied here once the boxes
				// exist, before the new height can have Text read.
				TickCheckBoxes();
				this.Height = y;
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
		private void TickCheckBoxes()
		{
			try
			{
				//Get the selected items...
				char[] splitter = {'|'};
				string [] items = m_strText.Split(splitter);

				// The text box takes the text whole; the boxes are cleared, so only the boxes
				// named below end up checked.
				foreach(Control ctrl in this.Controls)
				{
					if(ctrl.GetType() == typeof(TextBox))
						ctrl.Text = m_strText;
					else if(ctrl.GetType() == typeof(CheckBox))
						((CheckBox)ctrl).Checked = false;
				}

				//Check the selcted boxes...
				foreach(string strValue in items)
				{
					// Each piece is trimmed and compared case-insensitively; empty pieces, as in
					// "A||", are skipped.
					string strBox = strValue.Trim().ToUpper();
					if(strBox.Length <= 0)
						continue;

					foreach(Control ctrl in this.Controls)
					{
						if(ctrl.GetType() != typeof(CheckBox))
							continue;

						CheckBox cb = (CheckBox)ctrl;

						if(cb.Text.ToUpper() == strBox)
						{
							cb.Checked = true;
							// Only the first box whose caption matches is ticked.
							break;
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}
		private string GetCheckBoxText()
		{
			try
			{
				string strValue = string.Empty;

				// Before Load there are no boxes to read, so the assigned text stands.
				if(this.Controls.Count <= 0)
					return m_strText;
				if(m_ItemsList.Count <= 0)
				{
					foreach(Control ctrl in this.Controls)
					{
						if(ctrl.GetType() != typeof(TextBox))
							continue;

						TextBox tb = (TextBox)ctrl;
						strValue = tb.Text;
						break;
					}
				}
				else
				{
					foreach(Control ctrl in this.Controls)
					{
						if(ctrl.GetType() != typeof(CheckBox))
							continue;

						// Once any text exists, a separator is written before every later box,
						// checked or not; with boxes A, B, C and only A checked the result is
						// "A||", whose empty pieces TickCheckBoxes ignores.
						if(strValue.Length > 0)
							strValue += "|";

						CheckBox cb = (CheckBox)ctrl;
						if(cb.Checked)
							strValue += cb.Text;
					}
				}
				m_strText = strValue;
			}
			catch (Exception)
			{
			}
			return m_strText;
		}
		public override string Text
		{
			get
			{
				return GetCheckBoxText();
			}
			set
			{
				m_strText = value;
				TickCheckBoxes();
			}
		}
		private void icMultiCheckBox_Load(object sender, EventArgs e)
		{
			LoadCheckBoxes();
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
			// icMultiCheckBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "icMultiCheckBox";
			this.Size = new System.Drawing.Size(125, 35);
			this.Load += new System.EventHandler(this.icMultiCheckBox_Load);
			this.ResumeLayout(false);

		}
		#region delegates
		public delegate void GotFocusHandler(Object sender, EventArgs e);
		#endregion
	}
}

/*
 * A fixed-size About dialog that takes its label text and its title from the owner window's title
 * when it loads; OK closes it on both Enter and Escape.
 */
using System;
using System.Windows.Forms;

namespace DocScan
{
    /// <summary>
    /// Shows the program's name as the title of the window that opens it shows it.
    /// </summary>
    public class About : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label ProductLabel;
        private System.Windows.Forms.Button AboutOK;

        public About()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without an owner, the label stays blank and the title is never set.
            if (Owner != null)
            {
                ProductLabel.Text = Owner.Text;
                this.Text = "About " + Owner.Text;
            }
        }

        private void InitializeComponent()
        {
            this.ProductLabel = new System.Windows.Forms.Label();
            this.AboutOK = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.ProductLabel.Location = new System.Drawing.Point(20, 20);
            this.ProductLabel.Name = "ProductLabel";
            this.ProductLabel.Size = new System.Drawing.Size(260, 40);

            this.AboutOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.AboutOK.Location = new System.Drawing.Point(107, 72);
            this.AboutOK.Name = "AboutOK";
            this.AboutOK.Size = new System.Drawing.Size(86, 29);
            this.AboutOK.TabIndex = 0;
            this.AboutOK.Text = "OK";

            this.AcceptButton = this.AboutOK;
            this.CancelButton = this.AboutOK;
            this.ClientSize = new System.Drawing.Size(300, 115);
            this.Controls.Add(this.AboutOK);
            this.Controls.Add(this.ProductLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}

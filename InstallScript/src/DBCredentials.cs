/*
 * Shows a modal form that collects the database server, the authentication mode, an optional SQL
 * login, an operator type and a create-database flag. When OK passes its checks, the handler
 * copies these values into the public fields and closes the form, so the caller reads them after
 * ShowDialog returns. Choosing "SQL" in the authentication box enables the user and both password
 * boxes; any other choice disables them.
 */
using System;
using System.Windows.Forms;

namespace InstallScript
{
    public partial class DBCredentials : Form
    {
        /// <summary>
        /// These fields are written only by a successful OK. If the form closes any other way, they
        /// keep their defaults of null and false.
        /// </summary>
        public string server;
        public string username;
        public string password;
        public string operatorType;
        public string authentication;
        public bool createDatabase;

        public DBCredentials()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterScreen;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // This is stored before any check runs, so it is set even when a check fails and the
            // form stays open.
            authentication = cmbAuthentication.Text.Trim();

            // The passwords are compared first in both modes. With Integrated mode the boxes are
            // disabled and normally empty, so they match.
            if (txtPassword.Text != txtPasswordConfirm.Text)
            {
                MessageBox.Show("The two password entered are not the same");
                txtPasswordConfirm.Focus();
            }
            else if (txtServer.Text.Equals(""))
            {
                MessageBox.Show("Please Enter Database Server Name.");
                txtServer.Focus();
            }
            else
            {
                // Only SQL mode needs a user and a password. Integrated mode accepts empty boxes.
                if (authentication.Equals("SQL"))
                {
                    if (txtUser.Text.Equals("") || txtPassword.Text.Equals(""))
                    {
                        MessageBox.Show("Please Enter Database credentials.");
                        txtUser.Focus();
                        return;
                    }
                }
                server = txtServer.Text;
                username = txtUser.Text;
                password = txtPassword.Text;
                operatorType = cmbOperatorType.Text.Trim();
                createDatabase = chkCreateDatabase.Checked;
                Close();
            }
        }

        private void DBCredentials_Load(object sender, EventArgs e)
        {
            // This preselects "Desktop", the first item. The box also takes typed text, which is
            // why OK trims it.
            cmbOperatorType.SelectedIndex = 0;
        }

        private void chkCreateDatabase_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

        private void cmbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Text left in the boxes after switching back to Integrated is kept and is still
            // compared by OK.
            if (cmbAuthentication.Text.Trim().Equals("SQL"))
            {
                txtUser.Enabled = true;
                txtPassword.Enabled = true;
                txtPasswordConfirm.Enabled = true;
            }
            else
            {
                txtUser.Enabled = false;
                txtPassword.Enabled = false;
                txtPasswordConfirm.Enabled = false;
            }
        }
    }
}

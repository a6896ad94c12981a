/*
 * Runs the installer end to end against a local PostgreSQL server. The test copies the SQL script
 * and two copies of the test config into a fresh temp folder and drops any earlier database. It
 * then calls Install with parameters that choose the SQL path and flag one program. Two
 * Application.Idle handlers act as the user: one fills the credentials dialog, the other dismisses
 * the failure message box, and each unsubscribes when it finds its form. The written config is
 * checked in a separate AppDomain. A second install over the existing database must throw and
 * leave that config unchanged.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using InstallScript;
using MimeRo;
using Npgsql;
using Xunit;

namespace Tests
{
    public class InstallerTests
    {
        /// <summary>
        /// Gives each run a clean start. FORCE ends other sessions still connected to the database,
        /// which would otherwise block the drop. The connection goes to the postgres database
        /// because a database cannot be dropped from a connection to itself.
        /// </summary>
        static void DropInstalledDatabase()
        {
            using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Username=capture;Password=capture;Database=postgres"))
            {
                conn.Open();
                new NpgsqlCommand("DROP DATABASE IF EXISTS icapture WITH (FORCE)", conn).ExecuteNonQuery();
            }
        }

        // Install shows DBCredentials modally: once it is up, fill it as a user would and press OK.
        static void FillCredentials(object sender, EventArgs e)
        {
            // Idle fires again and again while the modal dialog's loop runs, so each pass rescans
            // the open forms and does nothing until the dialog is there.
            foreach (Form form in Application.OpenForms)
            {
                if (!(form is DBCredentials))
                    continue;
                // Unsubscribes before acting, so one subscription fills one dialog; the second
                // install below subscribes again.
                Application.Idle -= FillCredentials;
                ((ComboBox)form.Controls["cmbAuthentication"]).SelectedIndex = 1;
                ((CheckBox)form.Controls["chkCreateDatabase"]).Checked = true;
                form.Controls["txtServer"].Text = "127.0.0.1";
                form.Controls["txtUser"].Text = "capture";
                form.Controls["txtPassword"].Text = "capture";
                form.Controls["txtPasswordConfirm"].Text = "capture";
                ((ComboBox)form.Controls["cmbOperatorType"]).SelectedIndex = 3;
                ((Button)form.Controls["btnOk"]).PerformClick();
                return;
            }
        }

        // The installer shows a failure in a message box before it stops: close it as a user would.
        static void CloseMessageBox(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                // Matched by type name and only once visible, so a form not yet shown is left for
                // a later idle pass.
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible)
                    continue;
                Application.Idle -= CloseMessageBox;
                // Setting DialogResult on a modal form closes it, and the code that showed it gets
                // OK.
                form.DialogResult = DialogResult.OK;
                return;
            }
        }

        // Runs in a domain whose config file is the one the installer wrote, as the program does.
        static void LoadWrittenConfiguration()
        {
            // A failure is stored as text rather than thrown, so the test can read it with GetData
            // after DoCallBack.
            try
            {
                ControlManager.Instance.LoadConfiguration();
                // Values cross the domain boundary through SetData; the count of Steps rows shows
                // the config reaches the new database.
                AppDomain.CurrentDomain.SetData("UserType", ControlManager.Instance.GetBaseConfigurationObj.UserType);
                AppDomain.CurrentDomain.SetData("Steps", ControlManager.Instance.GetDBManager().FillList("Steps", "SELECT ID FROM Steps").Count);
                // Empties this domain's Npgsql pools so no connection to icapture outlives the
                // domain.
                NpgsqlConnection.ClearAllPools();
            }
            catch (Exception ex)
            {
                AppDomain.CurrentDomain.SetData("Error", ex.ToString());
            }
        }

        [Fact]
        public void SqlInstallCreatesTheDatabaseAndConfiguresOnlyTheFlaggedPrograms()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "install_" + Guid.NewGuid().ToString("N"));
            string config = Path.Combine(dir, "Productiviti.Config.exe.config");
            string lite = Path.Combine(dir, "Productiviti.Lite.exe.config");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(bin, "iCaptureSQL2005.sql"), Path.Combine(dir, "iCaptureSQL2005.sql"));
            File.Copy(Path.Combine(bin, "Tests.dll.config"), config);
            // Both program configs start as the same file, so an unchanged Lite copy afterwards
            // shows that ICAPTURE=0 left it alone.
            File.Copy(Path.Combine(bin, "Tests.dll.config"), lite);
            DropInstalledDatabase();

            iCaptureInstaller installer = new iCaptureInstaller();
            installer.Context = new InstallContext();
            installer.Context.Parameters["assemblypath"] = Path.Combine(dir, "InstallScript.dll");
            installer.Context.Parameters["DBTYPE"] = "SQL";
            installer.Context.Parameters["ICONFIG"] = "1";
            installer.Context.Parameters["ICAPTURE"] = "0";
            // Must be subscribed before Install, which blocks in the modal dialog until the
            // handler presses OK.
            Application.Idle += FillCredentials;
            try
            {
                IDictionary state = new Hashtable();
                installer.Install(state);
                // The password typed in the dialog must not be kept in the saved install state.
                Assert.False(state.Contains("Password"));

                Assert.Equal(File.ReadAllText(Path.Combine(bin, "Tests.dll.config")), File.ReadAllText(lite));
                // The domain reads the written file as its app config, with bin as base so the
                // program's assemblies resolve.
                AppDomain program = AppDomain.CreateDomain("IConfig", null,
                    new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = config });
                program.DoCallBack(LoadWrittenConfiguration);
                Assert.Null(program.GetData("Error"));
                Assert.Equal("Index", program.GetData("UserType"));
                Assert.Equal(5, program.GetData("Steps"));
                AppDomain.Unload(program);

                // Installing again over the installed database fails at the script's first batch:
                // the install stops there and leaves the config file as it was.
                string written = File.ReadAllText(config);
                Application.Idle += FillCredentials;
                Application.Idle += CloseMessageBox;
                Assert.Throws<InstallException>(() => installer.Install(new Hashtable()));
                Assert.Equal(written, File.ReadAllText(config));
            }
            finally
            {
                // Removing a handler that is no longer subscribed does nothing, so these also
                // cover a failure before either dialog appeared.
                Application.Idle -= FillCredentials;
                Application.Idle -= CloseMessageBox;
                DropInstalledDatabase();
                Directory.Delete(dir, true);
            }
        }
    }
}

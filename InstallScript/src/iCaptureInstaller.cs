/*
 * Runs as a setup installer class. For a SQL install it asks for server details with DBCredentials
 * and, if asked, runs a SQL script through OLE DB to create the database. For an Access install it
 * tests an ACE connection and falls back to Jet if that fails. It then rewrites each selected
 * component's .exe.config with the encrypted connection string, the provider name, the user type
 * and a log4net file path. Install fills the shared fields dirpath, connString, provider and
 * operatorType, which AddConfigurationFileDetails and UpdateConfig then read, so those two must
 * run after Install has set them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using System.Data;

using IspFramework.Misc;

namespace InstallScript
{
    [RunInstaller(true)]
    public partial class iCaptureInstaller : Installer
    {
        /// <summary>
        /// These are filled from the dialog during a SQL install. For Access, operatorType keeps
        /// "Desktop" because no dialog is shown.
        /// </summary>
        string server = null;
        string password = null;
        string user = null;
        string operatorType = "Desktop";
        bool createDb = false;
        string dbtype = null;
        string dirpath = null;
        string sqlFile = null;

        /// <summary>
        /// Each of these holds one installer context parameter. Only the exact string "1" selects
        /// that component for a config update.
        /// </summary>
        string iCapture = null;
        string inTake = null;
        string iRecognition = null;
        string iSearch = null;
        string iExtract = null;
        string iConfig = null;
        string InTake = null;
        string iSeparate = null;
        string alfresco = null;
        string sharepoint = null;
        string filesystem = null;
        string karomi = null;
        string db2cm = null;
        string eFile = null;
        string icimporter = null;
        string connString = null;
        string provider = null;
        string authentication = null;
        string drupal = null;
        string fileNet = null;
        string iIndex = null;

        /// <summary>
        /// In these formats {0} is the server, {1} the user and {2} the password. The catalog is
        /// fixed to iCapture, and the built strings are written into the application configs.
        /// </summary>
        private static string SQL_CONSTRNG_INTEGRATED = "Data Source={0};Initial Catalog=iCapture;Integrated Security=True;";
        private static string SQL_CONSTRNG_SQL_AUTHENTICATION = "Data Source={0};Initial Catalog=iCapture;User ID={1};Password={2};";

        /// <summary>
        /// |DataDirectory| is left as written, so it is resolved at run time by whatever
        /// application opens the string.
        /// </summary>
        private static string ACCESS_CONSTRNG = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=|DataDirectory|\\Quikcapture.mdb;";
        /// <summary>
        /// The script strings open master because the iCapture database may not exist yet, and they
        /// use SQLOLEDB because ExecuteSql connects through OleDbConnection.
        /// </summary>
        private static string SCRIPT_CONSTRNG_INTEGRATED = "Provider=SQLOLEDB;Data Source={0};Initial Catalog=master;Integrated Security=SSPI;";
        private static string SCRIPT_CONSTRNG_SQL_AUTHENTICATION = "Provider=SQLOLEDB;Data Source={0};Initial Catalog=master;User ID={1};Password={2};";
        private static string ACCESS_JETCONSTRNG = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|DataDirectory|\\Quikcapture.mdb;";
        /// <summary>
        /// Here {0} is the install directory. This string is used only to test whether the ACE
        /// provider can open the database file.
        /// </summary>
        private static string ACCESS_TESTCONSTRNG = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0}\\Quikcapture.mdb;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;";

        public iCaptureInstaller()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            
            // The directory of the installed assembly is the base for every config, log and script
            // path. It is saved in stateSaver under "dirpath".
            dirpath = Path.GetDirectoryName(Context.Parameters["assemblypath"]);
            stateSaver.Add("dirpath", dirpath);

            // Any value other than exactly "SQL" (the match is case-sensitive) takes the Access
            // branch.
            dbtype = Context.Parameters["DBTYPE"];

            if (dbtype.Equals("SQL"))
            {
                // The script is expected next to the installed assembly.
                sqlFile = dirpath + "\\iCaptureSQL2005.sql";
                using (DBCredentials dialog = new DBCredentials())
                {
                    // ShowDialog blocks until the form closes. The values are read inside the
                    // using block, before the form is disposed.
                    dialog.ShowDialog();
                    server = dialog.server;
                    user = dialog.username;
                    password = dialog.password;
                    operatorType = dialog.operatorType;
                    createDb = dialog.createDatabase;
                    authentication = dialog.authentication;
                }
                
                //Run Script File
                if (authentication.Equals("SQL"))
                    connString = string.Format(SCRIPT_CONSTRNG_SQL_AUTHENTICATION, server, user, password);
                else
                    connString = string.Format(SCRIPT_CONSTRNG_INTEGRATED, server);

                // Server and User are recorded in the saved state; the password is not.
                stateSaver.Add("Server", server);
                stateSaver.Add("User", user);
                // The script runs only when the checkbox was ticked. A failure there throws
                // InstallException, so the config files are not written.
                if (createDb)
                    ExecuteSql(connString, sqlFile);

                // connString is overwritten here, replacing the master/OLE DB string used for the
                // script with the iCapture string the applications use. For example, server
                // "DBHOST" with Integrated gives "Data Source=DBHOST;Initial
                // Catalog=iCapture;Integrated Security=True;".
                if (authentication.Equals("SQL"))
                    connString = string.Format(SQL_CONSTRNG_SQL_AUTHENTICATION, server, user, password);
                else
                    connString = string.Format(SQL_CONSTRNG_INTEGRATED, server);

                // This provider name is written into each config's DatabaseProviderName attribute.
                provider = "System.Data.SqlClient";
            }
            else
            {
                //Access
                if (CheckConnectionString(string.Format(ACCESS_TESTCONSTRNG, dirpath)))
                    connString = ACCESS_CONSTRNG;
                else
                    connString = ACCESS_JETCONSTRNG;

                // The Access configs get the OleDb provider with whichever of the ACE or Jet
                // strings was chosen above.
                provider = "System.Data.OleDb";
            }

            //Input Into Configuration Files.
            AddConfigurationFileDetails();
        }

        /// <summary>
        /// Reads the component flags, then calls UpdateConfig in turn for each flag equal to "1",
        /// passing the config path and log path under dirpath. Connector components update two
        /// files each, an iConnect and an iConfig. An exception from any update stops the files
        /// after it.
        /// </summary>
        private void AddConfigurationFileDetails()
        {
            //Get Value of which components needs to be updated;
            iCapture = Context.Parameters["ICAPTURE"];
            inTake = Context.Parameters["INTAKE"];
            iExtract = Context.Parameters["IEXTRACT"];
            iConfig = Context.Parameters["ICONFIG"];
            InTake = Context.Parameters["INTAKE"];
            iSeparate = Context.Parameters["ISEPARATE"];
            alfresco = Context.Parameters["ALFRESCO"];
            sharepoint = Context.Parameters["SHAREPOINT"];
            karomi = Context.Parameters["KAROMI"];
            db2cm = Context.Parameters["DB2CM"];
            iSearch = Context.Parameters["ISEARCH"];
            iRecognition = Context.Parameters["IRECOGNITION"];
            filesystem = Context.Parameters["FILESYSTEM"];
            icimporter = Context.Parameters["ICIMPORTER"];
            eFile = Context.Parameters["EFILE"];
            drupal = Context.Parameters["DRUPAL"];
            fileNet = Context.Parameters["FILENET"];
            iIndex = Context.Parameters["INDEX"];

            // One variable is reused for every config path.
            string file = null;

            //Update all Config Files
            if (iCapture == "1")
            {
                // With dirpath C:\App this gives C:\App\Productiviti.Lite.exe.config, with its log
                // at C:\App\Log\Productiviti.Lite.txt.
                file = dirpath + "\\Productiviti.Lite.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\Productiviti.Lite.txt");
            }

            if (inTake == "1")
            {
                file = dirpath + "\\InTake.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\InTake.txt");
            }

            if (iRecognition == "1")
            {
                file = dirpath + "\\iRecognition.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iRecognition.txt");
            }

            if (iExtract == "1")
            {
                file = dirpath + "\\iExtract.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iExtract.txt");
            }

            if (iIndex == "1")
            {
                file = dirpath + "\\iCapture.Index.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iCapture.Index.txt");
            }

            if (iConfig == "1")
            {
                file = dirpath + "\\Productiviti.Config.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\Productiviti.Config.txt");
            }
            if (InTake == "1")
            {
                file = dirpath + "\\InTake.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\InTake.txt");
            }

            if (iSeparate == "1")
            {
                file = dirpath + "\\iSeparate.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iSeparate.txt");
            }

            if (iSearch == "1")
            {
                file = dirpath + "\\Productiviti.Search.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\Productiviti.Search.txt");
            }

            // From here on, most connectors write two configs, both pointed at the same connection
            // string.
            if (alfresco == "1")
            {
                file = dirpath + "\\iConnect.Alfresco.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.Alfresco.txt");

                file = dirpath + "\\iConfig.Alfresco.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.Alfresco.txt");
            }

            if (sharepoint == "1")
            {
                file = dirpath + "\\iConnect.Sharepoint.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.Sharepoint.txt");

                file = dirpath + "\\iConfig.Sharepoint.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.Sharepoint.txt");
            }

            if (filesystem == "1")
            {
                file = dirpath + "\\iConnect.File.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.File.txt");

                file = dirpath + "\\iConfig.File.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.File.txt");
            }
            
            if (fileNet == "1")
            {
                file = dirpath + "\\iConnect.FileNet.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.FileNet.txt");

                file = dirpath + "\\iConfig.FileNet.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.FileNet.txt");
            }

            if (icimporter == "1")
            {
                file = dirpath + "\\ICImporter.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\ICImporter.txt");

            }

            if (karomi == "1")
            {
                file = dirpath + "\\iConnect.Karomi.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.Karomi.txt");

                file = dirpath + "\\iConfig.Karomi.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.Karomi.txt");
            }

            if (eFile == "1")
            {
                file = dirpath + "\\iConnect.eFile.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.eFile.txt");

                file = dirpath + "\\iConfig.eFile.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.eFile.txt");
            }
            
            if (db2cm == "1")
            {
                file = dirpath + "\\iConnect.DB2CM.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.DB2CM.txt");

                file = dirpath + "\\iConfig.DB2CM.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.DB2CM.txt");
            }

            if (drupal == "1")
            {
                file = dirpath + "\\iConnect.Drupal.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConnect.Drupal.txt");

                file = dirpath + "\\iConfig.Drupal.exe.config";
                UpdateConfig(file, connString, dirpath + "\\Log\\iConfig.Drupal.txt");
            }
        }

        /// <summary>
        /// Loads the XML config, sets three attributes on the IConfiguration element under the root
        /// configuration element, points a log4net appender's file value at logfile, and saves the
        /// result over the same file. The file must contain all of these nodes and attributes for
        /// the update to complete.
        /// </summary>
        private void UpdateConfig(string file, string connString, string logfile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);

            //Update Connection String
            XmlNode config = null;
            // The loop keeps the last matching child, and the name comparison is case-sensitive.
            foreach (XmlNode node in doc.ChildNodes)
            {
                if (node.Name == "configuration")
                    config = node;
            }

            XmlNode configNode = null;
            foreach (XmlNode node in config.ChildNodes)
            {
                if (node.Name == "IConfiguration")
                    configNode = node;
            }

            // The connection string is written in the form returned by Util.EncryptString, while
            // the provider and user type are written as plain text.
            configNode.Attributes["DatabaseConnectionString"].Value = Util.EncryptString(connString);
            configNode.Attributes["DatabaseProviderName"].Value = provider;
            configNode.Attributes["UserType"].Value = operatorType;

            XmlNode logNode = null;
            foreach (XmlNode node in config.ChildNodes)
            {
                if (node.Name == "log4net")
                {
                    foreach (XmlNode cnode in node.ChildNodes)
                    {
                        if (cnode.Name == "appender")
                        {
                            // If several appenders have a file child, the last one found is kept,
                            // so only that appender's path is changed.
                            foreach (XmlNode child in cnode.ChildNodes)
                            {
                                if (child.Name == "file")
                                {
                                    logNode = child;
                                }
                            }
                        }
                    }
                }
            }
            logNode.Attributes["value"].Value = logfile;
            // The save overwrites the original config in place.
            doc.Save(file);
        }

        //This method runs sql script to create database
        private void ExecuteSql(string connString, string sqlFile)
        {
            // Any failure, including a failing batch, is shown in a message box and thrown again as
            // an InstallException, so Install stops before the config files are written. Batches
            // already run stay applied.
            OleDbConnection MyConnection = null;
            try
            {
                string script = "";

                MyConnection = new OleDbConnection(connString);
                MyConnection.Open();

                using (FileStream SourceStream = File.OpenRead(sqlFile))
                {
                    // The whole script is read into memory before it is split.
                    StreamReader reader = new StreamReader(SourceStream);
                    script = reader.ReadToEnd();
                }

                // With Multiline, ^ matches at the start of every line, and IgnoreCase also
                // matches "go". Each matched GO is removed and the text around it becomes separate
                // batches. For example, "CREATE DATABASE X\nGO\nUSE X\nGO" splits into "CREATE
                // DATABASE X\n", "\nUSE X\n" and "".
                Regex splitter = new Regex("^GO", RegexOptions.IgnoreCase | RegexOptions.Multiline);

                string[] commandStrings = splitter.Split(script);

                using (OleDbCommand myCommand = MyConnection.CreateCommand())
                {
                    myCommand.Connection = MyConnection;

                    foreach (string commandString in commandStrings)
                    {
                        // Only zero-length pieces are skipped, such as the one after a final GO.
                        if (commandString.Length > 0)
                        {
                            myCommand.CommandText = commandString;
                            myCommand.CommandType = CommandType.Text;

                            try
                            {
                                myCommand.ExecuteNonQuery();
                            }
                            catch (OleDbException)
                            {
                                throw;
                            }
                        }
                    }
                }

                // The finally block closes the connection again, which OleDbConnection allows on
                // an already closed connection.
                MyConnection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
                throw new InstallException(ex.Message, ex);
            }
            finally
            {
                if (MyConnection != null)
                    MyConnection.Close();
            }
        }

        /// <summary>
        /// Returns true only if the connection opens. Any exception gives false, which makes
        /// Install fall back to the Jet string.
        /// </summary>
        private bool CheckConnectionString(string connString)
        {
            try
            {
                OleDbConnection MyConnection = new OleDbConnection(connString);
                MyConnection.Open();
                MyConnection.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

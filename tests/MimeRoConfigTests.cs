/*
 * Tests how ControlManager loads configuration. UserType comes from the config file, while
 * Configuration table rows set the batch values. A folder that fails validation keeps its previous
 * value, and a rejected database login surfaces as BaseDataException. Both tests change state that
 * every other test reads, so they run in a collection with parallelization off. Their finally
 * blocks restore the rows, the loaded values and the connection string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using IspFramework.Exceptions;
using MimeRo;
using MimeRo.Configuration;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that change the configuration (its rows or the loaded section) run alone, after the
    /// parallel ones, and put it back.
    /// </summary>
    [CollectionDefinition("Configuration", DisableParallelization = true)]
    public class ConfigurationCollection
    {
    }

    /// <summary>
    /// Joins the collection defined above, so these tests never run alongside other tests.
    /// </summary>
    [Collection("Configuration")]
    public class MimeRoConfigTests
    {
        [Fact]
        public void ConfigurationLoadsFromFileThenDatabaseAndAnInvalidFolderKeepsItsValue()
        {
            DataAccess db = TestDb.Db;
            IConfigurationHandler cfg = ControlManager.Instance.GetBaseConfigurationObj;
            Dictionary<string, string> saved = new Dictionary<string, string>();
            // Snapshot of every configuration row by name, used to write them back afterwards; Get
            // reads a missing name as empty.
            foreach (DataRow dr in db.FillList("Configuration", "SELECT ConfigName, ConfigValue FROM Configuration"))
                saved[dr[0].ToString()] = dr[1].ToString();
            string tempBefore = cfg.TempFolder, docBefore = cfg.DocFolder;
            string tempDir = Path.Combine(Path.GetTempPath(), TestDb.Unique("cfg"));
            Directory.CreateDirectory(tempDir);
            string prefix = TestDb.Unique("B");
            try
            {
                // Temp Folder names a folder that exists, Document Folder one that does not.
                db.UpdateAllConfiguration(Get(saved, "Batch Folder"), 0, prefix, tempDir, true, 0, "/no/such/" + prefix, 7,
                    Get(saved, "Samples Folder"), Get(saved, "Templates Folder"), Get(saved, "Location Name"));

                // The reload takes the new rows: prefix, 7 batches displayed, window hidden and
                // the existing temp folder, while the missing document folder is rejected.
                ControlManager.Instance.LoadConfiguration();

                // Each load fills the same handler object, which is why cfg can be checked
                // directly.
                Assert.Same(cfg, ControlManager.Instance.GetBaseConfigurationObj);
                Assert.Equal("Desktop", cfg.UserType);
                Assert.Equal(prefix, cfg.BatchPrefix);
                Assert.Equal(7, cfg.BatchesDisplayed);
                Assert.True(cfg.DoNotShowWindow);
                // A folder is stored with a trailing slash added.
                Assert.Equal(ICUtil.AppendSlash(tempDir), cfg.TempFolder);
                Assert.Equal(docBefore, cfg.DocFolder);
            }
            finally
            {
                // Show Batch Window is stored as a yes/no row, so "yes" is turned back into false
                // for the do-not-show flag.
                db.UpdateAllConfiguration(Get(saved, "Batch Folder"), ICUtil.StringToInteger(Get(saved, "Current Profile")),
                    Get(saved, "Batch Prefix"), Get(saved, "Temp Folder"), Get(saved, "Show Batch Window").ToLower() != "yes",
                    ICUtil.StringToInteger(Get(saved, "Batch Type")), Get(saved, "Document Folder"),
                    ICUtil.StringToInteger(Get(saved, "Batches Displayed")), Get(saved, "Samples Folder"),
                    Get(saved, "Templates Folder"), Get(saved, "Location Name"));
                ControlManager.Instance.LoadConfiguration();
                // The loaded section is kept for the whole run, and a folder that fails validation
                // does not replace the test's folder: it is put back by hand.
                cfg.TempFolder = tempBefore;
                Directory.Delete(tempDir);
            }
        }

        [Fact]
        public void UnreachableDatabaseFailsWithBaseDataException()
        {
            // Loads first so the handler and its connection string exist before they are changed.
            TestDb.Load();
            IConfigurationHandler cfg = ControlManager.Instance.GetBaseConfigurationObj;
            string connection = cfg.DatabaseConnectionString;
            // Only the password changes, so the server is reached and then refuses the login.
            cfg.DatabaseConnectionString = connection.Replace("Password=capture", "Password=wrong");
            try
            {
                Assert.Throws<BaseDataException>(() => ControlManager.Instance.LoadConfiguration());
            }
            finally
            {
                cfg.DatabaseConnectionString = connection;
                // Reloads with the right string so later tests find a working configuration.
                ControlManager.Instance.LoadConfiguration();
            }
        }

        private static string Get(Dictionary<string, string> values, string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : "";
        }
    }
}

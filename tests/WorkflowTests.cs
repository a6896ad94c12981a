/*
 * Drives the main window as a user would, but by invoking its private handlers through the
 * reflection helpers imported from TestDb, then checks the database. Each test seeds batches with
 * NewBatch, opens the form in a role with Open, and picks rows with SelectOnly. Answer must run
 * before any handler that raises a dialog. It attaches one shared Application.Idle handler that
 * replies to modal windows while the handler blocks, and it records message box texts in the
 * shared said list. Open detaches that handler, so replies never carry over to the next form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DocScan;
using MimeRo;
using MimeRo.Reporting;
using Xunit;

using static Tests.TestDb;

namespace Tests
{
    // DocScan's workflow, roles, scan profiles, reports and the configuration/licence/help/about/exit
    // actions, through the main window's own handlers on the test database.
    public class WorkflowTests
    {
        /// <summary>
        /// The shared TestDb connection, through which every test seeds and checks its rows.
        /// </summary>
        static readonly DataAccess db = TestDb.Db;
        /// <summary>
        /// The Idle handler currently attached, kept so Answer and Open can detach it; without
        /// that, handlers from earlier calls would stack up and all reply.
        /// </summary>
        static EventHandler answering;
        /// <summary>
        /// Message box texts collected since the last Answer call; it is cleared only there, so
        /// texts from several dialogs after one Answer accumulate.
        /// </summary>
        static readonly List<string> said = new List<string>();

        // Answers each dialog that opens: message boxes with reply (their texts go to said), any other
        // window through other, which says whether it answered it.
        static void Answer(DialogResult reply, Func<Form, bool> other = null)
        {
            said.Clear();
            // Removing the previous handler first keeps a single answerer attached; removing a
            // null handler does nothing.
            Application.Idle -= answering;
            // Idle fires whenever the message loop runs dry, including the loop a modal dialog
            // runs, so this sees each dialog soon after it appears; once other reports it answered
            // a window, it is dropped, so it handles at most one window.
            answering = delegate
            {
                // Iterates over a copy, since answering a dialog can close it and change
                // OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    // Skips the main window and dialogs already answered but not yet closed;
                    // without the DialogResult check, one box would be recorded again on the next
                    // idle pass.
                    if (!f.Visible || !f.Modal || f.DialogResult != DialogResult.None)
                        continue;
                    // Message boxes show as forms of this type; their text comes from a private
                    // field, and setting DialogResult ends the modal loop.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        said.Add(Field<string>(f, "msgbox_text"));
                        f.DialogResult = reply;
                    }
                    else if (other != null && other(f))
                        other = null;
                }
            };
            Application.Idle += answering;
        }

        static ScanMainForm Open(string role)
        {
            // Detaches any answerer left over, so earlier replies do not reach dialogs of this
            // form.
            Application.Idle -= answering;
            ScanMainForm form = new ScanMainForm();
            // Set before Show, so the value is in place when the form first shows.
            SetField(form, "_iBatchesToDisplay", 0);
            form.Show();
            // Choosing the role in the toolbar combo switches the form to that role's step and
            // batches, as the role-switch test checks.
            Field<ToolStripComboBox>(form, "clientAction").SelectedItem = role;
            return form;
        }

        // A batch at the step with n pages (rows only); returns its ID.
        static int NewBatch(string name, int step, int pages, int type = 0)
        {
            // TestDb.NewBatch leaves the batch at step 1 (the empty-batch test reads step 1
            // without any move), so only other steps need MoveBatchToStep.
            int id = TestDb.NewBatch(name, type);
            // For example, pages = 2 adds p1.png and p2.png.
            for (int i = 1; i <= pages; i++)
                db.AddNewBatchDetail(id, "PNG", "p" + i + ".png");
            if (step != 1)
                db.MoveBatchToStep(id, step, 1, "NEW");
            return id;
        }

        static void SelectOnly(ScanMainForm form, params string[] names)
        {
            // Items are matched by their text, the batch name; any row not named is deselected.
            ListView list = Field<ListView>(form, "BatchListView");
            list.SelectedItems.Clear();
            foreach (ListViewItem item in list.Items)
                item.Selected = names.Contains(item.Text);
            // Pumps pending messages so the form reacts to the new selection before a workflow
            // handler is called.
            Application.DoEvents();
        }

        static bool Listed(ScanMainForm form, string name)
        {
            // Reads the list as currently shown, so it reflects any refresh the handlers did.
            return Field<ListView>(form, "BatchListView").Items.Cast<ListViewItem>().Any(i => i.Text == name);
        }

        [Fact]
        public void CompleteProcessingMovesTheSelectedBatchesOnLogsThemAndClearsTheirExceptions()
        {
            string n = TestDb.Unique("Done");
            int a = NewBatch(n + "A", 1, 2), b = NewBatch(n + "B", 1, 1);
            // Gives A an exception entry, so the test can check that completing the batch clears
            // it.
            db.AddBatchToException(a, 1, 3);
            using (ScanMainForm form = Open("Scan"))
            {
                SelectOnly(form, n + "A", n + "B");
                // Any confirmation the handler asks for is answered Yes.
                Answer(DialogResult.Yes);
                Call(form, "CompleteTB_Click", null, EventArgs.Empty);
                // Both batches go from step 1 to step 2 as COMPLETED; each expected row is the
                // selected columns separated by spaces.
                Assert.Equal(new[] { a + " 2 COMPLETED", b + " 2 COMPLETED" }, Rows("SELECT ID, StepId, Status FROM Batch WHERE ID IN ({0}, {1}) ORDER BY ID", a, b));
                // One log row per batch: name, 0 documents, its page count (2 and 1), and the step
                // it left, 1.
                Assert.Equal(new[] { n + "A 0 2 1", n + "B 0 1 1" }, Rows("SELECT BatchName, DocumentCount, PageCount, StepId FROM BatchLog WHERE BatchID IN ({0}, {1}) ORDER BY BatchID", a, b));
                Assert.Equal(0, db.GetExceptionStepForBatch(a));
                // The completed batch is gone from the Scan list.
                Assert.False(Listed(form, n + "A"));
            }
        }

        [Fact]
        public void ABatchWithoutPagesIsNotMovedFromScan()
        {
            string n = TestDb.Unique("Empty");
            int id = NewBatch(n, 1, 0);
            using (ScanMainForm form = Open("Scan"))
            {
                SelectOnly(form, n);
                Answer(DialogResult.Yes);
                Call(form, "SendBatchToNextStep");
                Assert.Contains("There are no pages added to batch " + n + " !", said);
                // The refusal leaves the batch at step 1 and writes no log row.
                Assert.Equal(1, db.GetBatchStep(id));
                Assert.Empty(Rows("SELECT ID FROM BatchLog WHERE BatchID = {0}", id));
            }
        }

        [Fact]
        public void TheBatchLogCarriesTheDocumentAndPageCountsOfASeparatedBatch()
        {
            string n = TestDb.Unique("Sep");
            // Builds a batch type and a document type under it, then files all three pages into
            // one document, so the log should count 1 document and 3 pages.
            db.AddObjectType(n, 0, true);
            int bt = db.GetObjectTypeIDFromName(n);
            db.CommitObjectType(bt, true);
            db.AddObjectType(n + "D", bt, false);
            // Starts the batch at step 2, the step the Separate role works on.
            int id = NewBatch(n, 2, 3, bt);
            int doc = db.CreateNewDocument(id, db.GetObjectTypeIDFromName(n + "D"), "Inv");
            foreach (DataRow p in Query("SELECT ID FROM BatchDetail WHERE BatchID = {0}", id))
                db.UpdateDocumentDetail(Convert.ToInt32(p[0]), doc, 1);
            using (ScanMainForm form = Open("Separate"))
            {
                SelectOnly(form, n);
                Answer(DialogResult.Yes);
                Call(form, "SendBatchToNextStep");
                // From Separate the batch moves to step 5, and its log row records 1 document, 3
                // pages and step 2, the step it left.
                Assert.Equal(5, db.GetBatchStep(id));
                Assert.Equal(new[] { "1 3 2" }, Rows("SELECT DocumentCount, PageCount, StepId FROM BatchLog WHERE BatchID = {0}", id));
            }
        }

        [Fact]
        public void AnExceptionUserSendsTheBatchBackToTheStepItFailedAt()
        {
            string n = TestDb.Unique("Exc");
            int id = NewBatch(n, 1, 1);
            // Records step 2 as the step the batch failed at; the assertions expect it to return
            // there with the exception entry cleared.
            db.AddBatchToException(id, 2, 1);
            using (ScanMainForm form = Open("Exception"))
            {
                SelectOnly(form, n);
                Answer(DialogResult.Yes);
                Call(form, "SendBatchToNextStep");
                Assert.Equal(2, db.GetBatchStep(id));
                Assert.Equal(0, db.GetExceptionStepForBatch(id));
            }
        }

        [Fact]
        public void ADesktopUserSwitchingRoleGetsThatStepAndItsBatches()
        {
            string n = TestDb.Unique("Role");
            NewBatch(n + "S", 1, 0);
            NewBatch(n + "I", 5, 0);
            using (ScanMainForm form = Open("Scan"))
            {
                Assert.True(Listed(form, n + "S"));
                // Assigning the combo alone reloads the step settings and the list, with no
                // handler call.
                Field<ToolStripComboBox>(form, "clientAction").SelectedItem = "Index";
                Assert.Equal(5, Field<int>(form, "_iCurrentStep"));
                Assert.Equal(98, Field<int>(form, "_iNextStep"));
                Assert.True(Listed(form, n + "I"));
                Assert.False(Listed(form, n + "S"));
                // The New Batch button is disabled in the Index role.
                Assert.False(Field<ToolStripButton>(form, "NewBatchTB").Enabled);
            }
        }

        [Fact]
        public void AProfileSavedAsNewIsSelectedIntoThePanelAndSavedWithChanges()
        {
            string n = TestDb.Unique("Prof");
            using (ScanMainForm form = Open("Scan"))
            {
                TextBox name = Field<TextBox>(form, "ProfileNameBox"), brightness = Field<TextBox>(form, "BrightnessBox");
                name.Text = n;
                brightness.Text = "120";
                // OK answers any message box the two saves raise.
                Answer(DialogResult.OK);
                Call(form, "SaveNewProfile_Click", null, EventArgs.Empty);
                brightness.Text = "130";
                Call(form, "SaveProfile_Click", null, EventArgs.Empty);
                // A single row holding 130 shows the second save updated the new profile instead
                // of adding another.
                Assert.Equal(new[] { "130" }, Rows("SELECT Brightness FROM ScanProfiles WHERE Name = {0}", n));

                // Clears the panel, so the values checked below can only come from loading the
                // profile.
                name.Text = "";
                brightness.Text = "1";
                // Picks the profile in the Select Profile dialog's list and accepts it; returning
                // true stops this answerer handling more windows.
                Answer(DialogResult.OK, f =>
                {
                    if (f.Text != "Select Profile") return false;
                    ListBox list = f.Controls.OfType<ListBox>().First();
                    list.SelectedItem = n;
                    f.AcceptButton.PerformClick();
                    return true;
                });
                Call(form, "SelectProfile_Click", null, EventArgs.Empty);
                Assert.Equal(n, name.Text);
                Assert.Equal("130", brightness.Text);
            }
        }

        [Fact]
        public void AProfileUnderATakenNameIsRefusedOnEverySave()
        {
            string n = TestDb.Unique("Prof");
            using (ScanMainForm form = Open("Scan"))
            {
                // The first form stores the name with brightness 120.
                Field<TextBox>(form, "ProfileNameBox").Text = n;
                Field<TextBox>(form, "BrightnessBox").Text = "120";
                Answer(DialogResult.OK);
                Call(form, "SaveNewProfile_Click", null, EventArgs.Empty);
            }
            // A fresh form that never loaded the profile tries the same name with 50 through both
            // save buttons.
            using (ScanMainForm form = Open("Scan"))
            {
                Field<TextBox>(form, "ProfileNameBox").Text = n;
                Field<TextBox>(form, "BrightnessBox").Text = "50";
                Answer(DialogResult.OK);
                Call(form, "SaveProfile_Click", null, EventArgs.Empty);
                Call(form, "SaveProfile_Click", null, EventArgs.Empty);
                Call(form, "SaveNewProfile_Click", null, EventArgs.Empty);
                Call(form, "SaveProfile_Click", null, EventArgs.Empty);
                // All four attempts are refused, and said holds four texts because Answer ran once
                // before them.
                Assert.Equal(Enumerable.Repeat("Another profile with the same name exists.", 4), said);
                Assert.Equal(new[] { "120" }, Rows("SELECT Brightness FROM ScanProfiles WHERE Name = {0}", n));
            }
        }

        [Fact]
        public void AProfileWithAnEmptyNameIsRefused()
        {
            using (ScanMainForm form = Open("Scan"))
            {
                // A name of one space is refused as blank, and no profile with a trimmed empty
                // name is stored.
                Field<TextBox>(form, "ProfileNameBox").Text = " ";
                Answer(DialogResult.OK);
                Call(form, "SaveNewProfile_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "The name of the profile is blank. Cannot save" }, said);
                Assert.Equal(new[] { "0" }, Rows("SELECT COUNT(*) FROM ScanProfiles WHERE TRIM(Name) = ''"));
            }
        }

        [Fact]
        public void EachReportOpensFromTheMenuWithTodaysRows()
        {
            string n = TestDb.Unique("Rep");
            int id = NewBatch(n, 1, 2);
            // A log row dated now, from station 7 and step 1, which the Productivity and Batch
            // Scan asserts look for.
            db.InsertBatchLog(id, n, 0, 2, "", DateTime.Now, 7, 1);
            using (ScanMainForm form = Open("Scan"))
            {
                Call(form, "batchStatusToolStripMenuItem_Click", null, EventArgs.Empty);
                Call(form, "productivityToolStripMenuItem_Click", null, EventArgs.Empty);
                Call(form, "scanCountToolStripMenuItem_Click", null, EventArgs.Empty);
                // Each menu handler leaves a StatisticsParameters window open; they are gathered
                // by title with the table behind each grid.
                Dictionary<string, DataTable> shown = Application.OpenForms.OfType<StatisticsParameters>()
                    .ToDictionary(f => f.Text, f => (DataTable)f.Controls.OfType<DataGridView>().First().DataSource);
                Assert.Equal(new[] { "Scan", "Separate", "Index", "Release", "Exception" }, shown["Batch Status"].Rows.Cast<DataRow>().Select(r => r["Step"]));
                Assert.Contains(shown["Productivity"].Rows.Cast<DataRow>(), r => r["Station"].ToString() == "7" && r["Step"].ToString() == "Scan");
                Assert.Contains(shown["Batch Scan"].Rows.Cast<DataRow>(), r => r["Batch"].ToString() == n && r["Pages"].ToString() == "2");
            }
        }

        [Fact]
        public void TheBatchStatusReportCountsTheBatchesPerStepCreatedInTheDateRange()
        {
            string n = TestDb.Unique("Stat");
            int a = NewBatch(n + "A", 1, 0), b = NewBatch(n + "B", 5, 0), c = NewBatch(n + "C", 5, 0);
            // A random day from 1900 to about 1982 (30000 days is about 82 years), far from today,
            // so the three batches here are likely the only ones created on it.
            DateTime day = new DateTime(1900, 1, 1).AddDays(new Random().Next(30000));
            // Noon keeps the timestamps inside that day; RETURNING ID makes the UPDATE return
            // rows.
            Query("UPDATE Batch SET CreatedOn = {0} WHERE ID IN ({1}, {2}, {3}) RETURNING ID", day.AddHours(12), a, b, c);
            using (StatisticsParameters report = new StatisticsParameters())
            {
                Field<DateTimePicker>(report, "FromDate").Value = day;
                Field<DateTimePicker>(report, "ToDate").Value = day;
                // A at step 1 counts for Scan, and B and C at step 5 make Index 2.
                Assert.Equal(new[] { "Scan 1", "Separate 0", "Index 2", "Release 0", "Exception 0" },
                    report.GetReportRows().Rows.Cast<DataRow>().Select(r => r["Step"] + " " + r["Batches"]));
                Field<DateTimePicker>(report, "FromDate").Value = day.AddDays(1);
                Field<DateTimePicker>(report, "ToDate").Value = day.AddDays(1);
                // The next day holds none of them, so every count is 0.
                Assert.All(report.GetReportRows().Rows.Cast<DataRow>(), r => Assert.Equal("0", r["Batches"].ToString()));
            }
        }

        [Fact]
        public void ConfigurationLicenceHelpAndAboutOpenAndExitCloses()
        {
            ScanMainForm form = Open("Scan");
            try
            {
                // A new, empty folder under the temp path, so no help file is found in it.
                SetField(form, "_strAppFolder", System.IO.Path.GetTempPath() + TestDb.Unique("app"));
                System.IO.Directory.CreateDirectory(Field<string>(form, "_strAppFolder"));
                List<string> opened = new List<string>();
                // Records which window opened and cancels it, returning true so it handles only
                // that window.
                Func<Form, bool> close = f => { opened.Add(f.GetType().Name + ": " + f.Text); f.DialogResult = DialogResult.Cancel; return true; };
                Answer(DialogResult.OK, close);
                Call(form, "Configuration_Click", null, EventArgs.Empty);
                // A new Answer is needed, because close was dropped after the Configuration
                // window.
                Answer(DialogResult.OK, close);
                Call(form, "aboutInstaCaptureToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "frmConfiguration: Configuration", "About: About " + form.Text }, opened);

                // Licence and help report by message box, and said gathers both texts in order.
                Answer(DialogResult.OK);
                Call(form, "licenseInformationToolStripMenuItem_Click", null, EventArgs.Empty);
                Call(form, "gettingStartedToolStripMenuItem_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "No license key found.", "No help file was found in " + Field<string>(form, "_strAppFolder") }, said);

                Call(form, "Exit_Click", null, EventArgs.Empty);
                Assert.True(form.IsDisposed);
            }
            finally
            {
                // Disposes the form if an assert failed before Exit ran.
                if (!form.IsDisposed)
                    form.Dispose();
            }
        }

        // Program.Main's licence check refuses no key and a key in the licence format that decodes
        // to nothing; the licence display calls the latter invalid.
        [Fact]
        public void TheStartRefusesNoKeyAndAMalformedOneWhichTheLicenceDisplayCallsInvalid()
        {
            const string malformed = "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY-ZABCD-EFGHI";
            // Program.IsLicensed is private and static, so it is reached through reflection.
            MethodInfo isLicensed = typeof(ScanMainForm).Assembly.GetType("DocScan.Program").GetMethod("IsLicensed", BindingFlags.NonPublic | BindingFlags.Static);
            TestDb.Load();
            try
            {
                foreach (string key in new[] { "", malformed })
                {
                    ControlManager.Instance.GetBaseConfigurationObj.LicenseKey = key;
                    // The string parameter is by reference, so Invoke writes the reason back into
                    // args[0].
                    object[] args = { "" };
                    Assert.False((bool)isLicensed.Invoke(null, args));
                    Assert.Equal(key == "" ? "No license key found" : "Invalid license key", args[0]);
                }

                Answer(DialogResult.OK);
                ICUtil.ShowLicenseDialog((int)LicenseDialogMode.LIC_DISPLAY);
                Assert.Equal(new[] { "License key: " + malformed + "\nStatus: Invalid license key" }, said);
            }
            finally
            {
                // Resets the key to empty so later tests start without a licence key.
                ControlManager.Instance.GetBaseConfigurationObj.LicenseKey = "";
            }
        }
    }
}

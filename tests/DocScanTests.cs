/*
 * Drives ScanMainForm through its private handlers and fields, against batch, page and document
 * rows that each test writes straight into the test database. Open starts a window that reads a
 * new temporary batch folder. NewType, NewBatch and AddPage build the data; AddPage also writes
 * the page image where the window looks for it. Select and Row read the batch list and the
 * document tree. A handler that opens a dialog does not return until the dialog closes, so the
 * answers are queued with Answer before the handler is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DocScan;
using MimeRo;
using Xunit;

using static Tests.TestDb;

namespace Tests
{
    // DocScan's main window on the test database, with a batch folder each test makes; its private
    // methods are the menu and key actions a user takes.
    public class DocScanTests
    {
        /// <summary>
        /// One database shared by every test; names from TestDb.Unique keep the tests' rows apart.
        /// </summary>
        static readonly DataAccess db = TestDb.Db;
        /// <summary>
        /// The Idle handler now installed, if any. It is kept so that the next Answer or Open can
        /// remove it first, so steps left over from an earlier call never answer a later dialog.
        /// </summary>
        static EventHandler answering;

        // Answers the dialogs the next actions open, in order, as a user would: each step gets every
        // open window at idle time and says whether it was the one it answers.
        static void Answer(params Func<Form, bool>[] steps)
        {
            // Only the head of the queue is tried, so a later step cannot take a window meant for
            // an earlier one.
            Queue<Func<Form, bool>> queue = new Queue<Func<Form, bool>>(steps);
            // Removing an unsubscribed or null handler does nothing, so this is harmless on the
            // first call.
            Application.Idle -= answering;
            answering = delegate
            {
                // Loops over a copy, because a step that clicks a button or sets DialogResult can
                // close a form and change OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (queue.Count > 0 && f.Visible && queue.Peek()(f))
                        queue.Dequeue();
                // Unhooks once every step has matched; a step that never matches keeps the handler
                // installed until the next Answer or Open.
                if (queue.Count == 0)
                    Application.Idle -= answering;
            };
            Application.Idle += answering;
        }

        /// <summary>
        /// Matches only a form whose type is named MessageBoxForm. Setting DialogResult on a modal
        /// form closes it and makes that value the result of the call that showed it.
        /// </summary>
        static Func<Form, bool> Reply(DialogResult result)
        {
            return f => { if (f.GetType().Name != "MessageBoxForm") return false; f.DialogResult = result; return true; };
        }

        /// <summary>
        /// Matches the first visible form of type T, lets fill set its controls, then clicks the
        /// named button so that the dialog's own click handler runs. The button must be a direct
        /// child control with exactly that name.
        /// </summary>
        static Func<Form, bool> Fill<T>(string button, Action<T> fill) where T : Form
        {
            return f => { if (!(f is T)) return false; fill((T)f); ((Button)f.Controls[button]).PerformClick(); return true; };
        }

        /// <summary>
        /// Set by Open and read by AddPage and the asserts. It ends in "/", so a batch ID and a
        /// file name can be appended: batch 7's page is batchFolder + "7/p1.png".
        /// </summary>
        static string batchFolder;

        // The window as it starts, with no limit on the listed batches and this test's batch folder.
        static ScanMainForm Open()
        {
            // Drops any answers still queued by a previous test.
            Application.Idle -= answering;
            batchFolder = Path.Combine(Path.GetTempPath(), TestDb.Unique("scan")) + "/";
            ScanMainForm form = new ScanMainForm();
            SetField(form, "_iBatchesToDisplay", 0);
            SetField(form, "_bDoNotShowWindow", false);
            SetField(form, "_strBatchRootFolder", batchFolder);
            form.Show();
            return form;
        }

        // A committed batch type with one document type; returns {batch type, document type}.
        static int[] NewType(string name)
        {
            // Parent 0 with true makes a batch type, and the document type named name + "D" has
            // that batch type as its parent. NewType("Open1") gives "Open1" and "Open1D", and the
            // tree later labels a document "Open1D (Inv)".
            db.AddObjectType(name, 0, true);
            int bt = db.GetObjectTypeIDFromName(name);
            db.CommitObjectType(bt, true);
            db.AddObjectType(name + "D", bt, false);
            return new[] { bt, db.GetObjectTypeIDFromName(name + "D") };
        }

        // A page image file in the batch folder and its row; returns the row's ID.
        static int AddPage(int batch, string file)
        {
            // Does nothing if the folder already exists, so several pages can be added to one
            // batch.
            Directory.CreateDirectory(batchFolder + batch);
            // The image content does not matter; only a readable PNG file has to exist.
            using (Bitmap b = new Bitmap(40, 20))
                b.Save(batchFolder + batch + "/" + file, ImageFormat.Png);
            // The row stores only the bare file name, so the file must sit in batchFolder + batch
            // for the window to find it.
            db.AddNewBatchDetail(batch, "PNG", file);
            // The newest detail row of the batch is taken to be the one just added.
            return Id("SELECT MAX(ID) FROM BatchDetail WHERE BatchID = {0}", batch);
        }

        /// <summary>
        /// Returns the item's index, or -1 when no item has that text. Tests use -1 for "not
        /// listed" and compare indexes to check order.
        /// </summary>
        static int Row(ScanMainForm form, string name)
        {
            ListView list = Field<ListView>(form, "BatchListView");
            return list.Items.Cast<ListViewItem>().ToList().FindIndex(i => i.Text == name);
        }

        // Selects the batch in the list, which opens its tree.
        static TreeNode Select(ScanMainForm form, string name)
        {
            ListView list = Field<ListView>(form, "BatchListView");
            // Clearing first leaves the named batch as the only selected item.
            list.SelectedItems.Clear();
            list.Items[Row(form, name)].Selected = true;
            // Processes pending messages so the handlers run on the new selection before the tree
            // is read.
            Application.DoEvents();
            // The tree's single root node stands for the batch; its children are documents and
            // "Uncategorized".
            return Field<TreeView>(form, "DocTreeView").Nodes[0];
        }

        static TreeNode Node(TreeNode parent, string text)
        {
            // Throws if no child has that text, which fails the test at the lookup.
            return parent.Nodes.Cast<TreeNode>().First(n => n.Text == text);
        }

        [Fact]
        public void StartOpensAtTheScanStepWithItsBatches()
        {
            string n = TestDb.Unique("Start");
            NewBatch(n, 0);
            using (ScanMainForm form = Open())
            {
                // A fresh window is on step 1, with step 2 next.
                Assert.Equal(1, Field<int>(form, "_iCurrentStep"));
                Assert.Equal(2, Field<int>(form, "_iNextStep"));
                Assert.True(Row(form, n) >= 0);
            }
        }

        [Fact]
        public void TheBatchListSortsByTheClickedColumnAndRefreshes()
        {
            string n = TestDb.Unique("Sort");
            NewBatch(n + "A", 0);
            NewBatch(n + "B", 0);
            using (ScanMainForm form = Open())
            {
                // In the default order A comes before B; the first click on column 0 reverses it.
                Assert.True(Row(form, n + "A") < Row(form, n + "B"));
                Call(form, "BatchListView_ColumnClick", null, new ColumnClickEventArgs(0));
                Assert.True(Row(form, n + "A") > Row(form, n + "B"));
                // A batch added after the window opened appears only after the refresh button's
                // handler runs.
                NewBatch(n + "C", 0);
                Call(form, "RefreshBatchListTB_Click", null, EventArgs.Empty);
                Assert.True(Row(form, n + "C") >= 0);
            }
        }

        [Fact]
        public void AnOpenedBatchShowsItsDocumentsAndPagesAndPagesThroughThem()
        {
            string n = TestDb.Unique("Open");
            int[] type = NewType(n);
            int id = NewBatch(n, type[0]);
            using (ScanMainForm form = Open())
            {
                // Pages are added after Open but before Select, because the tree is built when the
                // batch is selected. Their page numbers follow the order they are added: 1, 2, 3.
                int p1 = AddPage(id, "p1.png"), p2 = AddPage(id, "p2.png"), p3 = AddPage(id, "p3.png");
                int doc = db.CreateNewDocument(id, type[1], "Inv");
                db.UpdateDocumentDetail(p1, doc, 1);
                db.UpdateDocumentDetail(p2, doc, 2);
                TreeNode batch = Select(form, n);
                // A document node reads "document type (document name)", and pages with no
                // document go under "Uncategorized".
                Assert.Equal(new[] { n + "D (Inv)", "Uncategorized" }, batch.Nodes.Cast<TreeNode>().Select(t => t.Text));
                TreeNode docNode = batch.Nodes[0];
                // Each page node reads "ID {detail row}, Page {number within its parent}".
                Assert.Equal(new[] { "ID " + p1 + ", Page 1", "ID " + p2 + ", Page 2" }, docNode.Nodes.Cast<TreeNode>().Select(t => t.Text));
                Assert.Equal("ID " + p3 + ", Page 3", batch.Nodes[1].Nodes[0].Text);

                TreeView tree = Field<TreeView>(form, "DocTreeView");
                // Selecting page 1 of the document makes it the starting point for NextPage.
                tree.SelectedNode = docNode.Nodes[0];
                Call(form, "NextPage_Click", null, EventArgs.Empty);
                Assert.Same(docNode.Nodes[1], tree.SelectedNode);
                // Moving the selection also loads that page into the viewer.
                Assert.EndsWith("p2.png", Field<icImageViewer>(form, "_currentViewer").GetCurrentImage().GetImageFile());
                // One combo entry for each of the document's two pages.
                Assert.Equal(2, Field<ComboBox>(form, "PageCombo").Items.Count);
            }
        }

        [Fact]
        public void AfterAnotherBatchIsChosenNoDocumentOfTheFirstIsCurrent()
        {
            string n = TestDb.Unique("Switch");
            int[] type = NewType(n);
            int a = NewBatch(n + "A", type[0]);
            NewBatch(n + "B", type[0]);
            using (ScanMainForm form = Open())
            {
                int page = AddPage(a, "p1.png");
                db.UpdateDocumentDetail(page, db.CreateNewDocument(a, type[1], "Inv"), 1);
                TreeView tree = Field<TreeView>(form, "DocTreeView");
                tree.SelectedNode = Select(form, n + "A").Nodes[0].Nodes[0];
                // A page of a document in batch A is selected, so a current document exists.
                Assert.NotEqual(0, Call(form, "GetCurrentDocumentId"));
                Select(form, n + "B");
                // the id that a scan or an import into the batch now chosen gives its pages
                Assert.Equal(0, Call(form, "GetCurrentDocumentId"));
            }
        }

        [Fact]
        public void ANewBatchNamedInTheNewBatchWindowIsAddedToTheList()
        {
            string n = TestDb.Unique("New");
            using (ScanMainForm form = Open())
            {
                // Queued first, because CreateNewBatch blocks until the new batch window is
                // closed.
                Answer(Fill<NewBatchWindow>("BatchCreate", w => w.Controls["BatchName"].Text = n));
                Call(form, "CreateNewBatch");
                // Exactly one row, so the name was stored once.
                Assert.Equal(1, db.SelectBatchByName(n).Rows.Count);
                Assert.True(Row(form, n) >= 0);
            }
        }

        [Fact]
        public void ABatchRenamedInEditBatchKeepsTheNewName()
        {
            string n = TestDb.Unique("Edit");
            int id = NewBatch(n, 0);
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                // Clicking BatchSave runs the window's own save; the list is expected to show the
                // new name afterwards.
                Answer(Fill<EditBatch>("BatchSave", w => w.Controls["BatchName"].Text = n + "R"));
                Call(form, "EditSelectedBatch");
                Assert.Equal(n + "R", db.GetBatchNameFromID(id));
                Assert.True(Row(form, n + "R") >= 0);
            }
        }

        [Fact]
        public void ChangingTheBatchTypeDeletesTheBatchDocuments()
        {
            string n = TestDb.Unique("Retype");
            int[] type1 = NewType(n + "1"), type2 = NewType(n + "2");
            int id = NewBatch(n, type1[0]);
            using (ScanMainForm form = Open())
            {
                int page = AddPage(id, "p1.png");
                db.UpdateDocumentDetail(page, db.CreateNewDocument(id, type1[1], "Inv"), 1);
                Select(form, n);
                // Two steps in order: the edit window picks the second batch type, then the
                // confirmation message box is answered Yes.
                Answer(Fill<EditBatch>("BatchSave", w => ((ComboBox)w.Controls["BatchType"]).SelectedItem = n + "2"),
                    Reply(DialogResult.Yes));
                Call(form, "EditSelectedBatch");
                Assert.Equal(type2[0], db.GetBatchType(id));
                Assert.Empty(db.GetDocumentsForBatch(id).Rows);
                // The page row stays, with DocumentId 0; Rows joins each row's columns with a
                // space.
                Assert.Equal(new[] { page + " 0" }, Rows("SELECT ID, DocumentId FROM BatchDetail WHERE BatchID = {0}", id));
            }
        }

        [Fact]
        public void ADeletedBatchLosesItsRowsAndItsFolder()
        {
            string n = TestDb.Unique("Del");
            int id = NewBatch(n, 0);
            using (ScanMainForm form = Open())
            {
                AddPage(id, "p1.png");
                Select(form, n);
                // Yes to the delete confirmation.
                Answer(Reply(DialogResult.Yes));
                Call(form, "DeleteBatch");
                Assert.Empty(db.SelectBatchByName(n).Rows);
                Assert.Empty(Rows("SELECT ID FROM BatchDetail WHERE BatchID = {0}", id));
                // The batch's folder, with its page image, is removed from disk.
                Assert.False(Directory.Exists(batchFolder + id));
                Assert.Equal(-1, Row(form, n));
            }
        }

        [Fact]
        public void ABatchLockedByAnotherSessionIsNotOpenedForEditing()
        {
            string n = TestDb.Unique("Lock");
            int id = NewBatch(n, 0);
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                // Locked after Select, as if by another session, so that the edit action meets the
                // lock.
                db.LockBatch(id, "another session");
                try
                {
                    bool edited = false;
                    // Answers any message box OK and records whether an EditBatch window was seen;
                    // Reply returns false for that window, so seeing it does not use up the step.
                    Answer(f => { if (f is EditBatch) edited = true; return Reply(DialogResult.OK)(f); });
                    Call(form, "EditSelectedBatch");
                    Assert.False(edited);
                    // After the refused edit the batch is no longer listed.
                    Assert.Equal(-1, Row(form, n));
                }
                finally
                {
                    // Unlocked in finally so the lock never outlasts a failed assert.
                    db.UnLockBatch(id);
                }
            }
        }

        [Fact]
        public void APageDroppedOnAnotherDocumentMovesThereAndBothAreRenumbered()
        {
            string n = TestDb.Unique("Drop");
            int[] type = NewType(n);
            int id = NewBatch(n, type[0]);
            using (ScanMainForm form = Open())
            {
                int p1 = AddPage(id, "p1.png"), p2 = AddPage(id, "p2.png"), p3 = AddPage(id, "p3.png");
                int doc = db.CreateNewDocument(id, type[1], "Inv");
                db.UpdateDocumentDetail(p1, doc, 1);
                db.UpdateDocumentDetail(p2, doc, 2);
                TreeNode batch = Select(form, n);
                TreeNode docNode = batch.Nodes[0], uncat = Node(batch, "Uncategorized");
                TreeView tree = Field<TreeView>(form, "DocTreeView");

                // No real drag took place, so the dragged page node is set directly.
                SetField(form, "_sourceNode", docNode.Nodes[0]);
                Rectangle target = uncat.Bounds;
                // DragEventArgs carries screen coordinates, so the centre of the Uncategorized
                // node is converted from tree client coordinates.
                Point at = tree.PointToScreen(new Point(target.X + target.Width / 2, target.Y + target.Height / 2));
                Call(form, "DocTreeView_DragDrop", tree, new DragEventArgs(new DataObject("x"), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));

                // The document keeps only p2, renumbered from page 2 to page 1.
                Assert.Equal(new[] { "ID " + p2 + ", Page 1" }, docNode.Nodes.Cast<TreeNode>().Select(t => t.Text));
                // p1 goes to the end of Uncategorized after p3 and becomes page 2 there.
                Assert.Equal(new[] { "ID " + p3 + ", Page 1", "ID " + p1 + ", Page 2" }, uncat.Nodes.Cast<TreeNode>().Select(t => t.Text));
                // The page objects in the node tags are renumbered too: the place within the
                // document and the page number.
                Assert.Equal(1, ((icPage)docNode.Nodes[0].Tag).GetDocPageNo());
                Assert.Equal(2, ((icPage)uncat.Nodes[1].Tag).GetPageNo());
                // The move is only held in memory, so the batch is marked as having unsaved
                // changes.
                Assert.True(Field<icBatch>(form, "_currentBatch").IsDirty());
            }
        }

        [Fact]
        public void PagesOrganisedInTheTreeAreSavedWithTheBatch()
        {
            string n = TestDb.Unique("Org");
            int[] type = NewType(n);
            int id = NewBatch(n, type[0]);
            int other = NewBatch(n + "X", type[0]);
            using (ScanMainForm form = Open())
            {
                int p1 = AddPage(id, "p1.png"), p2 = AddPage(id, "p2.png"), p3 = AddPage(id, "p3.png"), p4 = AddPage(id, "p4.png");
                int q1 = AddPage(other, "q1.png");
                TreeNode uncat = Node(Select(form, n), "Uncategorized");
                TreeView tree = Field<TreeView>(form, "DocTreeView");

                // F3 on page 1: a new document (of the only document type, so NewDocument asks
                // nothing) holding it, pinned; F4 on page 2 moves it there too.
                tree.SelectedNode = uncat.Nodes[0];
                Call(form, "CreateDocumentWithPages");
                tree.SelectedNode = uncat.Nodes[0];
                Call(form, "MovePageToPinnedDocument");
                // Page 3 goes to the other batch, page 4 is deleted.
                tree.SelectedNode = uncat.Nodes[0];
                Answer(Fill<MoveToBatch>("MoveButton", w => ((ListBox)w.Controls["BatchList"]).SelectedItem = n + "X"));
                Call(form, "MovePage_Click", null, EventArgs.Empty);
                tree.SelectedNode = uncat.Nodes[0];
                Answer(Reply(DialogResult.Yes));
                Call(form, "DeletePage");
                // a click in the page viewer keeps the lock that the queued changes hold
                Call(form, "GDPictureViewer_MouseUp", Field<GdPicture.GdViewer>(form, "GDPictureViewer"), null);
                // The lock from the queued changes is still held after the click.
                Assert.True(db.IsBatchLocked(id));
                // Writes the queued moves, deletes and new document to the database and to the
                // folders.
                Call(form, "SaveTreeBatch");

                // The document created by F3 is the batch's only one.
                int doc = Convert.ToInt32(db.GetDocumentsForBatch(id).Rows[0]["ID"]);
                Assert.Equal(new[] { p1 + " " + doc + " 1", p2 + " " + doc + " 2" },
                    Rows("SELECT ID, DocumentId, DocPage FROM BatchDetail WHERE BatchID = {0} ORDER BY ID", id));
                // p3 becomes page 2 of the other batch, after q1.
                Assert.Equal(new[] { q1 + " 1", p3 + " 2" }, Rows("SELECT ID, PageNo FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", other));
                // The moved page's image goes with it into the other batch's folder.
                Assert.True(File.Exists(batchFolder + other + "/p3.png"));
                // The deleted page's image is removed.
                Assert.False(File.Exists(batchFolder + id + "/p4.png"));
            }
        }

        [Fact]
        public void TheTreeKeysDoNothingWhenNoNodeIsSelected()
        {
            using (ScanMainForm form = Open())
            {
                TreeView tree = Field<TreeView>(form, "DocTreeView");
                // A new window with no batch selected has no selected node.
                Assert.Null(tree.SelectedNode);
                foreach (Keys key in new[] { Keys.F3, Keys.F4, Keys.F5 })
                    Call(form, "DocTreeView_KeyDown", tree, new KeyEventArgs(key));
                // F3 and F4 create and pin nothing without a selected page.
                Assert.Null(Field<TreeNode>(form, "_pinnedNode"));
            }
        }

        [Fact]
        public void TheNewDocumentWindowSuggestsANumberAboveTheDocumentsCreatedMeanwhile()
        {
            string n = TestDb.Unique("Num");
            int[] type = NewType(n);
            // A second document type, so the window offers a choice.
            db.AddObjectType(n + "E", type[0], false);
            int id = NewBatch(n, type[0]);
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                List<string> names = new List<string>();
                Action open = () =>
                {
                    // Records the name the window suggests, then cancels; a cancelled window makes
                    // CreateNewDocument return null.
                    Answer(Fill<NewDocument>("DocCancel", w => names.Add(w.Controls["DocName"].Text)));
                    Assert.Null(Call(form, "CreateNewDocument", -1));
                };
                open();
                open();
                db.CreateNewDocument(id, type[1], "A");
                db.CreateNewDocument(id, type[1], "B");
                // The highest document number after the two documents created directly.
                int max = db.GetMaxDocumentNumber();
                open();
                open();
                // Only the last two windows are checked. Each opening moves the suggestion up by
                // one, even when cancelled, and starts above documents created meanwhile: with max
                // 41 they suggest "[Type Name]42" and "[Type Name]43".
                Assert.Equal(new[] { "[Type Name]" + (max + 1), "[Type Name]" + (max + 2) }, names.Skip(2));
            }
        }

        [Fact]
        public void ANewDocumentIsNotAddedWhenTheBatchTypeHasNoDocumentTypes()
        {
            string n = TestDb.Unique("NoDoc");
            // A committed batch type with no document type under it.
            db.AddObjectType(n, 0, true);
            int bt = db.GetObjectTypeIDFromName(n);
            db.CommitObjectType(bt, true);
            NewBatch(n, bt);
            using (ScanMainForm form = Open())
            {
                TreeNode batch = Select(form, n);
                int count = batch.Nodes.Count;
                // Create Document has no type to give, so the window does not return OK; one left open is cancelled
                Answer(Fill<NewDocument>("DocCreate", w => { }), Fill<NewDocument>("DocCancel", w => { }));
                Assert.Null(Call(form, "CreateNewDocument", -1));
                // No document node was added to the tree.
                Assert.Equal(count, batch.Nodes.Count);
            }
        }
    }
}

/*
 * Tests drive ScanMainForm the way a user would, calling its private handlers and fields through
 * the TestDb helpers, and then check the BatchDetail rows and the page files under batchFolder +
 * id. Feed puts PNG pages into the feeder folder and Open builds a form with a fresh batch folder.
 * Select picks the batch so its tree exists before any handler runs. The order in each test is:
 * feed the pages, open the form, select the batch, call the handler, and then select again to read
 * a refreshed tree.
 */
using System;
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
    // DocScan's capture jobs on the test database: the scanner stand-in takes its pages from the
    // Feeder folder of tests/App.config, which each test fills; pages carry words the OCR reads.
    public class CaptureTests
    {
        static readonly DataAccess db = TestDb.Db;
        /// <summary>
        /// Feed deletes this whole folder, so the "taken" and "failed" subfolders that TwainScanner
        /// moves files into are cleared between tests too.
        /// </summary>
        static readonly string feeder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Feeder");
        /// <summary>
        /// Set by Open, or directly by the import tests, and read later by their assertions; it
        /// ends in "/" so that batchFolder + id + "/" + file is a full path.
        /// </summary>
        static string batchFolder;

        // A word of capitals that no other test uses, which the OCR reads back.
        static string Word()
        {
            // Takes 8 hex digits of a new GUID and maps each digit's value (0 to 15) to one of the
            // 16 letters. For example 'a' is 10, which gives 'N', and '0' gives 'A'.
            return new string(Guid.NewGuid().ToString("N").Substring(0, 8).Select(c => "ABCDEFGHKMNPRTWX"[Convert.ToInt32(c.ToString(), 16)]).ToArray());
        }

        // A white page with the word written large; no word gives a blank page.
        static void SavePage(string path, string word, int width = 900, int height = 300)
        {
            // The default 900x300 page is landscape; the rescan and rotation tests tell pages
            // apart by a 300x900 portrait size.
            using (Bitmap b = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(b))
                using (Font f = new Font("DejaVu Sans", 40, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    g.Clear(Color.White);
                    // A null word leaves the page plain white, which is the page the blank-page
                    // test expects to be dropped.
                    if (word != null)
                        g.DrawString(word, f, Brushes.Black, 40, 40);
                }
                // The page is always written as PNG, whatever extension the path has.
                b.Save(path, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Pages are named 0.png, 1.png, and so on, and TwainScanner takes them by ordinal
        /// file-name order, so the words are scanned in the order given. With more than ten pages
        /// "10.png" would sort before "2.png".
        /// </summary>
        static void Feed(params string[] words)
        {
            if (Directory.Exists(feeder))
                Directory.Delete(feeder, true);
            Directory.CreateDirectory(feeder);
            for (int i = 0; i < words.Length; i++)
                SavePage(Path.Combine(feeder, i + ".png"), words[i]);
        }

        static ScanMainForm Open()
        {
            // Each form gets its own new temp folder, so page files from earlier tests are never
            // counted.
            batchFolder = Path.Combine(Path.GetTempPath(), TestDb.Unique("capture")) + "/";
            ScanMainForm form = new ScanMainForm();
            SetField(form, "_iBatchesToDisplay", 0);
            SetField(form, "_strBatchRootFolder", batchFolder);
            // Both private fields are set before Show is called.
            form.Show();
            return form;
        }

        // Selects the batch in the list, which opens its tree; returns the Uncategorized node.
        static TreeNode Select(ScanMainForm form, string name)
        {
            ListView list = Field<ListView>(form, "BatchListView");
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
            // Lets the list's selection handler run and build the document tree before the tree is
            // read; First throws if the batch or node is missing.
            Application.DoEvents();
            return Field<TreeView>(form, "DocTreeView").Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Uncategorized");
        }

        // A committed batch type (identified by batchWord) with a document type n + "D" (identified
        // by docWord, whose page is discarded); returns the batch type.
        static int TypeWithRules(string n, string batchWord, string docWord)
        {
            db.AddObjectType(n, 0, true);
            // The batch type is committed before the document type is added under it as parent bt.
            int bt = db.GetObjectTypeIDFromName(n);
            db.CommitObjectType(bt, true);
            db.AddObjectType(n + "D", bt, false);
            int dt = db.GetObjectTypeIDFromName(n + "D");
            db.InsertIdentification("B", "TEXT", batchWord, bt, false, 0);
            // The document rule is keyed by the ObjectRelation row whose child is dt, looked up by
            // Id, not by dt itself.
            db.InsertIdentification("D", "TEXT", docWord, Id("SELECT ID FROM ObjectRelation WHERE ChildObjectId = {0}", dt), true, 0);
            return bt;
        }

        static void ShowPage(ScanMainForm form, TreeNode page)
        {
            Field<TreeView>(form, "DocTreeView").SelectedNode = page;
            // Pumps messages so the form's node-selection handler loads the page into the viewer
            // before the caller acts on it.
            Application.DoEvents();
        }

        static Size SizeOf(string file)
        {
            // Decodes a copy of the bytes, so the Image does not read from the file on disk while
            // the size is taken.
            using (Image i = Image.FromStream(new MemoryStream(File.ReadAllBytes(file))))
                return i.Size;
        }

        [Fact]
        public void ScanningAddsTheFeederPagesAndDropsTheBlankOne()
        {
            string n = TestDb.Unique("Scan");
            int id = NewBatch(n, 0);
            // Three pages, the middle one blank; with blank-page removal checked, two TIF rows and
            // two tree nodes are expected.
            Feed("ONE", null, "THREE");
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                Field<CheckBox>(form, "UseADFCheck").Checked = true;
                Field<CheckBox>(form, "BPRemoveCheck").Checked = true;
                Field<ComboBox>(form, "FormatList").Text = "TIF";
                Call(form, "ScanTB_Click", null, EventArgs.Empty);

                string[] files = Rows("SELECT FileName FROM BatchDetail WHERE BatchID = {0} AND Format = 'TIF' ORDER BY PageNo", id);
                Assert.Equal(2, files.Length);
                Assert.All(files, f => Assert.True(File.Exists(batchFolder + id + "/" + f)));
                // Select is called again to get the tree rebuilt after the scan.
                Assert.Equal(2, Select(form, n).Nodes.Count);
            }
        }

        [Fact]
        public void ARescanReplacesThePageFileAndKeepsItsPlace()
        {
            string n = TestDb.Unique("Rescan");
            int id = NewBatch(n, 0);
            Feed("ONE", "TWO");
            using (ScanMainForm form = Open())
            {
                Field<CheckBox>(form, "UseADFCheck").Checked = true;
                Select(form, n);
                Call(form, "ScanTB_Click", null, EventArgs.Empty);
                // Rows is compared as a whole, so the rescan must keep each ID, PageNo and
                // FileName exactly.
                string[] before = Rows("SELECT ID, PageNo, FileName FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", id);
                ShowPage(form, Select(form, n).Nodes[0]);

                Feed("NEW");
                // Feed has just written a landscape 0.png; overwriting it as 300x900 lets the
                // saved file's size show that the new scan replaced the old page.
                SavePage(Path.Combine(feeder, "0.png"), "NEW", 300, 900);
                Call(form, "ReScan_Click", null, EventArgs.Empty);
                Assert.Equal(before, Rows("SELECT ID, PageNo, FileName FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", id));
                // The third space-separated field of the first row is its FileName column.
                Assert.Equal(new Size(300, 900), SizeOf(batchFolder + id + "/" + before[0].Split(' ')[2]));
            }
        }

        [Fact]
        public void ImportingAThreePageTiffAddsThreePages()
        {
            int id = NewBatch(TestDb.Unique("Import"), 0);
            string dir = Path.Combine(Path.GetTempPath(), TestDb.Unique("tiff"));
            Directory.CreateDirectory(dir);
            System.Collections.ArrayList pages = new System.Collections.ArrayList();
            for (int i = 0; i < 3; i++)
            {
                pages.Add(Path.Combine(dir, i + ".png"));
                // Heights 200, 300 and 400 make each imported page identifiable, so the assertion
                // checks both the page count and the page order.
                SavePage((string)pages[i], "P" + i, 600, 200 + 100 * i);
            }
            GDUtil.CreateMultiPageTiff(Path.Combine(dir, "three.tif"), pages);
            // The import writes into dir + "/" + id, which the assertion then reads through
            // batchFolder.
            batchFolder = dir + "/";

            GDUtil.ImportImage(Path.Combine(dir, "three.tif"), batchFolder, id, 0, null);
            string[] files = Rows("SELECT FileName FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", id);
            Assert.Equal(new[] { 200, 300, 400 }, files.Select(f => SizeOf(batchFolder + id + "/" + f).Height));
        }

        [Fact]
        public void SeparationStartsADocumentAtAMatchingPageAndDropsItWhenDiscardIsSet()
        {
            string n = TestDb.Unique("Sep"), batchWord = Word(), docWord = Word();
            int bt = TypeWithRules(n, batchWord, docWord), dt = db.GetObjectTypeIDFromName(n + "D");
            int id = NewBatch(n, 0);
            using (ScanMainForm form = Open())
            {
                Directory.CreateDirectory(batchFolder + id);
                // Pages in order: an unmatched word, the document word, then the batch word.
                foreach (string word in new[] { Word(), docWord, batchWord })
                {
                    SavePage(batchFolder + id + "/" + word + ".png", word);
                    db.AddNewBatchDetail(id, "PNG", word + ".png");
                }
                Select(form, n);
                Call(form, "DocSepTB_Click", null, EventArgs.Empty);
            }
            Assert.Equal(bt, db.GetBatchType(id));
            int doc = Convert.ToInt32(db.GetDocumentsForBatch(id).Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["DocTypeId"]) == dt)["ID"]);
            // Each row is "DocumentId DocPage Status": the first page stays outside any document,
            // the document-word page is marked D, and the batch-word page becomes page 1 of the
            // new document.
            Assert.Equal(new[] { "0 0 A", "0 0 D", doc + " 1 A" }, Rows("SELECT DocumentId, DocPage, Status FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", id));
        }

        [Fact]
        public void BatchImportMakesABatchOfTheDefaultTypeAndOneAtEachBatchMatch()
        {
            string n = TestDb.Unique("Bimp"), batchWord = Word(), docWord = Word();
            int bt = TypeWithRules(n, batchWord, docWord);
            string dir = Path.Combine(Path.GetTempPath(), TestDb.Unique("bimp"));
            Directory.CreateDirectory(dir);
            System.Collections.ArrayList pages = new System.Collections.ArrayList();
            // Pages in order: unmatched, batch word, document word, unmatched. The first page goes
            // to a batch of type 0, and a second batch starts at the batch-word page.
            foreach (string word in new[] { Word(), batchWord, docWord, Word() })
            {
                pages.Add(Path.Combine(dir, word + ".png"));
                SavePage(dir + "/" + word + ".png", word);
            }
            GDUtil.CreateMultiPageTiff(dir + "/all.tif", pages);
            ObjectTypeList types = new ObjectTypeList();
            types.ReadAllObjectTypes();
            IDDefinitionList rules = new IDDefinitionList();
            rules.ReadAllDefinitions();

            System.Collections.ArrayList ids = new System.Collections.ArrayList();
            db.IdentifyBatches(GDUtil.BatchImportImage(dir + "/all.tif", dir + "/temp"), types, rules, dir + "/", dir + "/", dir + "/", null, 0, n, 0, ref ids);
            Assert.Equal(new[] { 0, bt }, ids.Cast<int>().Select(db.GetBatchType));
            // The first batch holds only the leading unmatched page.
            Assert.Single(Rows("SELECT ID FROM BatchDetail WHERE BatchID = {0}", ids[0]));
            int doc = Convert.ToInt32(db.GetDocumentsForBatch((int)ids[1]).Rows[0]["ID"]);
            Assert.Equal(new[] { "0 A", "0 D", doc + " A" }, Rows("SELECT DocumentId, Status FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", ids[1]));
            // All three pages of the second batch have files in its folder, including the one
            // marked D.
            Assert.Equal(3, Directory.GetFiles(dir + "/" + ids[1]).Length);
        }

        [Fact]
        public void ARegionCroppedOnTheScanTabBecomesANewPage()
        {
            string n = TestDb.Unique("Crop");
            int id = NewBatch(n, 0);
            Feed("CROP");
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                Call(form, "ScanTB_Click", null, EventArgs.Empty);
                ShowPage(form, Select(form, n).Nodes[0]);
                Call(form, "CutImage_Click", null, EventArgs.Empty);
                Control viewer = Field<Control>(form, "GDPictureViewer");
                Point c = new Point(viewer.ClientSize.Width / 2, viewer.ClientSize.Height / 2);
                // OnMouseDown and OnMouseUp are invoked by reflection to drag an 80x40 rectangle
                // around the centre of the viewer.
                MethodInfo down = viewer.GetType().GetMethod("OnMouseDown", Private), up = viewer.GetType().GetMethod("OnMouseUp", Private);
                down.Invoke(viewer, new object[] { new MouseEventArgs(MouseButtons.Left, 1, c.X - 40, c.Y - 20, 0) });
                // The CroppedImage dialog appears while OnMouseUp runs, so the handler waits for
                // Application.Idle, finds the visible dialog and clicks AddToBatch. It is removed
                // again right after the mouse-up returns.
                EventHandler addNew = delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is CroppedImage && f.Visible);
                    if (dialog != null)
                        ((Button)dialog.Controls["AddToBatch"]).PerformClick();
                };
                Application.Idle += addNew;
                up.Invoke(viewer, new object[] { new MouseEventArgs(MouseButtons.Left, 1, c.X + 40, c.Y + 20, 0) });
                Application.Idle -= addNew;

                string[] files = Rows("SELECT FileName FROM BatchDetail WHERE BatchID = {0} ORDER BY PageNo", id);
                Assert.Equal(2, files.Length);
                Size page = SizeOf(batchFolder + id + "/" + files[0]), crop = SizeOf(batchFolder + id + "/" + files[1]);
                // The crop is added as a second page that is smaller than the scanned page in both
                // width and height.
                Assert.True(crop.Width < page.Width && crop.Height < page.Height);
            }
        }

        [Fact]
        public void ARotatedPageStaysTurnedAfterAFitAndIsSavedTurned()
        {
            string n = TestDb.Unique("Fit");
            int id = NewBatch(n, 0);
            Feed("FIT");
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                Call(form, "ScanTB_Click", null, EventArgs.Empty);
                ShowPage(form, Select(form, n).Nodes[0]);
                Call(form, "RotateRight_Click", null, EventArgs.Empty);
                Call(form, "FitWidth_Click", null, EventArgs.Empty);
                // Rotating the 900x300 page right gives 300x900, and the image loaded in the
                // viewer must still be 300x900 after the fit.
                using (Bitmap shown = new GdPicture.GdPictureImaging().GetBitmapFromGdPictureImage(Field<icImageViewer>(form, "_currentViewer").GetLoadedImageID()))
                    Assert.Equal(new Size(300, 900), shown.Size);
                Call(form, "SaveImage_Click", null, EventArgs.Empty);
                // The single BatchDetail row's file on disk must also be 300x900 after SaveImage.
                Assert.Equal(new Size(300, 900), SizeOf(batchFolder + id + "/" + Rows("SELECT FileName FROM BatchDetail WHERE BatchID = {0}", id)[0]));
            }
        }

        // The viewer of a shown page: a percentage zoom is applied, and a node that is no page
        // leaves no image loaded.
        [Fact]
        public void APageViewedAtAPercentageZoomIsShownAtThatZoomAndANodeThatIsNoPageLeavesNoImage()
        {
            string n = TestDb.Unique("Zoom");
            NewBatch(n, 0);
            Feed("ZOOM");
            using (ScanMainForm form = Open())
            {
                Select(form, n);
                Call(form, "ScanTB_Click", null, EventArgs.Empty);
                TreeNode uncategorized = Select(form, n);
                ShowPage(form, uncategorized.Nodes[0]);
                icImageViewer viewer = Field<icImageViewer>(form, "_currentViewer");
                Assert.True(viewer.ViewPage(-1, 75, 0));
                // A zoom of 75 must show up on the viewer as a factor of 0.75, checked to two
                // decimal places.
                Assert.Equal(0.75, Field<GdPicture.GdViewer>(form, "GDPictureViewer").Zoom, 2);
                Assert.NotEqual(0, viewer.GetLoadedImageID());
                ShowPage(form, uncategorized);
                // Selecting the Uncategorized node itself, which is not a page, must leave the
                // viewer with image id 0.
                Assert.Equal(0, viewer.GetLoadedImageID());
            }
        }
    }
}

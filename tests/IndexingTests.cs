/*
 * Drives DocScan's Index step on batches that NewBatch writes into the shared database and a temp
 * folder, using TestDb helpers to read private form fields and call handlers. Open starts the main
 * form on that folder with the batch selected. Prop and DocProps reach a field's IndexProperty by
 * name suffix, in the batch or in one document. Answer must be armed before a click that raises a
 * modal message box, because it closes the box from the Idle event. Some tests skip the form and
 * build BatchIndexer or DocIndexer directly over the same batch.
 */
using System;
using System.Collections;
using System.Drawing;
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
    // Indexing in DocScan on the test database: a batch type with a batch property and a
    // document type with a zoned STRING "Number", a required INTEGER "Amount" and a LIST "Colour";
    // a batch of two documents, one 300 dpi page each with printed text.
    public class IndexingTests
    {
        static readonly DataAccess db = TestDb.Db;
        /// <summary>
        /// One folder per run, shared by all tests; the trailing slash matters because paths are
        /// joined by plain concatenation, as in folder + batch + "/p1.tif".
        /// </summary>
        static readonly string folder = Path.Combine(Path.GetTempPath(), TestDb.Unique("idx")) + "/";

        // Returns {batch, batch type, document type, document 1, document 2}.
        static int[] NewBatch(string n)
        {
            db.AddObjectType(n, 0, true);
            int bt = db.GetObjectTypeIDFromName(n);
            db.AddObjectType(n + "D", bt, false);
            int dt = db.GetObjectTypeIDFromName(n + "D");
            // Zone (80,60)-(760,200) on the document type encloses the text drawn at (100,90)
            // below.
            db.InsertZone(n, 80, 60, 760, 200, dt, 0, "O", 0, 0);
            // Each call adds another "Red,Blue" lookup, so the Colour detail takes the newest by
            // MAX(ID).
            db.InsertLookup("Red,Blue", "LIST", "");
            // Each entry is "suffix,type": the property name is n plus the suffix, the description
            // is the suffix alone, and the length is 20.
            foreach (string p in new[] { "Ref,STRING", "Number,STRING", "Amount,INTEGER", "Colour,STRING" })
                db.AddProperty(n + p.Split(',')[0], p.Split(',')[0], p.Split(',')[1], 20, 0);
            Func<string, int> prop = s => Id("SELECT ID FROM Property WHERE PropertyName = {0}", n + s);
            db.AddBatchClassDetail(bt, prop("Ref"), false, false, 20, 0, 0);
            db.AddDocumentClassDetail(dt, prop("Number"), false, false, 20, Id("SELECT ID FROM Zones WHERE Name = {0}", n), 0);
            db.AddDocumentClassDetail(dt, prop("Amount"), true, false, 0, 0, 0);
            db.AddDocumentClassDetail(dt, prop("Colour"), false, false, 20, 0, Id("SELECT MAX(ID) FROM Lookup WHERE LookupStr = 'Red,Blue'"));
            Assert.True(new BatchValidator(bt).UpdateBatchTypeTable());

            db.AddBatch(n, bt);
            int batch = (int)db.SelectBatchByName(n).Rows[0]["Id"];
            Directory.CreateDirectory(folder + batch);
            // Slots 3 and 4 are filled as ids[2 + i] for documents 1 and 2.
            int[] ids = { batch, bt, dt, 0, 0 };
            for (int i = 1; i <= 2; i++)
            {
                using (Bitmap b = new Bitmap(1200, 500))
                {
                    b.SetResolution(300, 300);
                    using (Graphics g = Graphics.FromImage(b))
                    {
                        g.Clear(Color.White);
                        // Draws "INV 14711" for document 1 and "INV 24711" for document 2, the
                        // texts the OCR tests expect.
                        g.DrawString("INV " + i + "4711", new Font(FontFamily.GenericSansSerif, 64, GraphicsUnit.Pixel), Brushes.Black, 100, 90);
                    }
                    // System.Drawing on Mono drops the resolution when it saves; the imaging stand-in keeps it
                    GdPicture.GdPictureImaging im = new GdPicture.GdPictureImaging();
                    int image = im.CreateGdPictureImageFromBitmap(b);
                    im.SaveAsTIFF(image, folder + batch + "/p" + i + ".tif", GdPicture.TiffCompression.CompressionAUTO);
                    im.ReleaseGdPictureImage(image);
                }
                db.AddNewBatchDetail(batch, "TIF", "p" + i + ".tif");
                ids[2 + i] = db.CreateNewDocument(batch, dt, "Doc" + i);
                // The newest BatchDetail row of the batch is the page just added, and it is tied
                // to the new document.
                db.UpdateDocumentDetail(Id("SELECT MAX(ID) FROM BatchDetail WHERE BatchID = {0}", batch), ids[2 + i], 1);
            }
            // Step 5 is the step the first test expects the batch to keep after a save with
            // errors.
            db.MoveBatchToStep(batch, 5, 1, "");
            return ids;
        }

        // DocScan at the Index step with the batch selected.
        static ScanMainForm Open(string n)
        {
            ScanMainForm form = new ScanMainForm();
            // Set before Show so the form lists batches from the test folder.
            SetField(form, "_strBatchRootFolder", folder);
            SetField(form, "_iBatchesToDisplay", 0);
            form.Show();
            (Field<ToolStripComboBox>(form, "clientAction")).SelectedItem = "Index";
            ListView list = Field<ListView>(form, "BatchListView");
            // Clearing first leaves only the test's batch selected; DoEvents then runs the pending
            // window messages from the selection before the form is returned.
            list.SelectedItems.Clear();
            list.Items.Cast<ListViewItem>().First(i => i.Text == n).Selected = true;
            Application.DoEvents();
            return form;
        }

        static IndexProperty Prop(IList props, string name)
        {
            // Property names are n plus a suffix such as Amount, so the suffix finds the field;
            // First throws if none matches.
            return props.Cast<IndexProperty>().First(p => p.GetPropertyName().EndsWith(name));
        }

        static IList DocProps(BatchIndexer bi, int doc)
        {
            // Documents count from 0: 0 is Doc1 and 1 is Doc2.
            return ((DocIndexer)bi.GetDocumentList()[doc]).GetPropertyList();
        }

        // Answers the next message box.
        static void Answer(DialogResult result)
        {
            // h starts as null so the delegate can name itself and unsubscribe once a visible box
            // is answered; until then, every idle pass looks again.
            EventHandler h = null;
            h = delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box == null)
                    return;
                // Setting DialogResult closes the modal box, so the click that opened it can
                // return.
                box.DialogResult = result;
                Application.Idle -= h;
            };
            Application.Idle += h;
        }

        [Fact]
        public void TheIndexTabBuildsTheFormSavesTheRowsAndCompletesOnlyWhenTheRequiredValueIsGiven()
        {
            string n = TestDb.Unique("Hand");
            int[] ids = NewBatch(n);
            using (ScanMainForm form = Open(n))
            {
                (Field<TabControl>(form, "iCaptureTabs")).SelectedIndex = 1;
                Panel panel = Field<Panel>(form, "IndexerPanel");
                BatchIndexer bi = (Field<icBatch>(form, "_currentBatch")).GetBatchIndexer();
                // Bold labels are the section titles: the batch section first, then one per
                // document.
                Assert.Equal(new[] { "All Documents", "Doc1", "Doc2" }, panel.Controls.OfType<Label>().Where(l => l.Font.Bold).Select(l => l.Text));
                ComboBox colour = Assert.IsType<ComboBox>(Prop(DocProps(bi, 1), "Colour").GetPropertyControl());
                Assert.Equal(new object[] { "", "Red", "Blue" }, colour.Items.Cast<object>());

                // the second document's field shows its page
                colour.Focus();
                // Focusing a field of the second document switches the viewer to that document's
                // page.
                Assert.EndsWith("p2.tif", (Field<icImageViewer>(form, "_currentViewer")).GetCurrentImage().GetImageFile());

                Prop(bi.GetPropertyList(), "Ref").GetPropertyControl().Text = "R1";
                Prop(DocProps(bi, 0), "Amount").GetPropertyControl().Text = "12";
                colour.SelectedItem = "Blue";
                // Doc2's required Amount is still empty, so the save reports errors. The OK answer
                // leaves the batch at step 5, yet the batch value R1 is already stored.
                Answer(DialogResult.OK);
                Click(form, "SaveComplete_Click");
                Assert.Equal("Index data saved but there are errors", (Field<ToolStripItem>(form, "TBLabel")).Text);
                Assert.Equal(5, db.GetBatchStep(ids[0]));
                // Index table columns are named COLUMN_<property ID>, so the column is built from
                // the field's property ID.
                Assert.Equal("R1", Query("SELECT COLUMN_" + Prop(bi.GetPropertyList(), "Ref").GetPropertyID() + " FROM BATCHTABLE_" + ids[1] + " WHERE BatchID = {0}", ids[0])[0][0]);

                Prop(DocProps(bi, 1), "Amount").GetPropertyControl().Text = "34";
                // With every required value given, the Yes answer completes the batch and moves it
                // to step 98.
                Answer(DialogResult.Yes);
                Click(form, "SaveComplete_Click");
                Assert.Equal(98, db.GetBatchStep(ids[0]));
                // Doc1 has no colour, so COALESCE turns its NULL into '' and its row reads "12 ".
                string sql = "SELECT COLUMN_" + Prop(DocProps(bi, 0), "Amount").GetPropertyID() + " || ' ' || COALESCE(COLUMN_" + Prop(DocProps(bi, 0), "Colour").GetPropertyID()
                    + ", '') FROM DOCTABLE_" + ids[2] + " WHERE DocID IN ({0}, {1}) ORDER BY DocID";
                Assert.Equal(new[] { "12 ", "34 Blue" }, Query(sql, ids[3], ids[4]).Cast<System.Data.DataRow>().Select(r => r[0].ToString()));
            }

            // opened again, the saved values are in the controls
            BatchIndexer again = new BatchIndexer(ids[0], ids[1], "", folder, false, false);
            again.CreateControls(new Panel(), null, null);
            Assert.Equal("Blue", Prop(DocProps(again, 1), "Colour").GetPropertyControl().Text);
            Assert.Equal("R1", Prop(again.GetPropertyList(), "Ref").GetPropertyControl().Text);
        }

        [Fact]
        public void AutoIndexFillsTheZonedFieldsAndARectangleOnThePageFillsTheFocusedField()
        {
            string n = TestDb.Unique("Ocr");
            NewBatch(n);
            using (ScanMainForm form = Open(n))
            {
                (Field<TabControl>(form, "iCaptureTabs")).SelectedIndex = 1;
                // The IndexTB handler runs automatic indexing, which must read each document's
                // zone into its Number field.
                Click(form, "IndexTB_Click");
                BatchIndexer bi = (Field<icBatch>(form, "_currentBatch")).GetBatchIndexer();
                Assert.Equal("INV 14711", Prop(DocProps(bi, 0), "Number").GetPropertyControl().Text);
                Control number = Prop(DocProps(bi, 1), "Number").GetPropertyControl();
                Assert.Equal("INV 24711", number.Text);

                number.Focus();
                GdPicture.GdViewer viewer = Field<GdPicture.GdViewer>(form, "GDPictureViewer");
                for (int i = 0; i < 2; i++) // a second rectangle on the page reads as the first
                {
                    // Cleared on each pass so the assertion sees only what the rectangle just
                    // wrote.
                    number.Text = "";
                    // RectangleF takes a width and height, so this covers (80,60)-(780,210) around
                    // the text. Setting the viewer's fields and then calling the mouse-up handler
                    // replays a drawn rectangle.
                    SetField(viewer, "_rect", new RectangleF(80, 60, 700, 150));
                    SetField(viewer, "_hasRect", true);
                    Call(form, "GDPictureViewer_MouseUp", viewer, null);
                    Assert.Equal("INV 24711", number.Text);
                }
            }
        }

        [Fact]
        public void ARectangleDrawnAfterTheExtractTextButtonFillsTheFieldLastEntered()
        {
            string n = TestDb.Unique("Xfer");
            int batch = NewBatch(n)[0];
            using (ScanMainForm form = Open(n))
            {
                // the edition whose Index tab has the Extract Text button, the tab opened again
                Field<MimeRo.Configuration.IConfigurationHandler>(form, "baseObjConfiguration").Edition = ScanMainForm.Edition_Advantage;
                (Field<TabControl>(form, "iCaptureTabs")).SelectedIndex = 0;
                (Field<TabControl>(form, "iCaptureTabs")).SelectedIndex = 1;
                Control number = Prop(DocProps((Field<icBatch>(form, "_currentBatch")).GetBatchIndexer(), 1), "Number").GetPropertyControl();
                number.Focus();
                // the button takes the focus as it is clicked
                Assert.True(Field<Button>(form, "CutImage").Focus());
                // The rectangle must still fill Number, the field entered before the button took
                // the focus.
                Click(form, "CutImage_Click");
                GdPicture.GdViewer viewer = Field<GdPicture.GdViewer>(form, "GDPictureViewer");
                SetField(viewer, "_rect", new RectangleF(80, 60, 700, 150));
                SetField(viewer, "_hasRect", true);
                Call(form, "GDPictureViewer_MouseUp", viewer, null);
                Assert.Equal("INV 24711", number.Text);
                // the batch stays locked while it is being indexed
                Assert.True(db.IsBatchLocked(batch));
            }
        }

        [Fact]
        public void LeavingAZonedFieldTakesItsZoneOffThePage()
        {
            string n = TestDb.Unique("Zone");
            NewBatch(n);
            using (ScanMainForm form = Open(n))
            {
                (Field<TabControl>(form, "iCaptureTabs")).SelectedIndex = 1;
                IList props = DocProps((Field<icBatch>(form, "_currentBatch")).GetBatchIndexer(), 1);
                icImageViewer viewer = Field<icImageViewer>(form, "_currentViewer");
                GdPicture.GdPictureImaging im = new GdPicture.GdPictureImaging();
                // Pixel (85,65) lies inside the zone, near its top-left corner and away from the
                // text at (100,90), so on the white page only the zone's marking can darken it.
                Prop(props, "Number").GetPropertyControl().Focus();
                using (Bitmap shown = im.GetBitmapFromGdPictureImage(viewer.GetLoadedImageID()))
                    Assert.NotEqual(Color.White.ToArgb(), shown.GetPixel(85, 65).ToArgb());
                // Amount has no zone, so moving the focus there must leave that pixel white again.
                Prop(props, "Amount").GetPropertyControl().Focus();
                using (Bitmap shown = im.GetBitmapFromGdPictureImage(viewer.GetLoadedImageID()))
                    Assert.Equal(Color.White.ToArgb(), shown.GetPixel(85, 65).ToArgb());
            }
        }

        [Fact]
        public void TheNextDocumentPageShowsThatDocumentsImage()
        {
            int[] ids = NewBatch(TestDb.Unique("Next"));
            BatchIndexer bi = new BatchIndexer(ids[0], ids[1], "", folder, false, false);
            // A viewer made from loose controls lets the indexer run without the main form.
            icImageViewer viewer = new icImageViewer(new GdPicture.GdViewer(), new TrackBar(), new Label(), new Button(), new Button(), new Button(), new Button());
            viewer.SetNavigationControls(new Button(), new Button(), new ComboBox());
            bi.SetImageViewer(viewer);
            Button next = new Button();
            for (int i = 0; i < 2; i++) // from the batch page to the second document
            {
                // Each move is followed by rebuilding the form controls, which sets the navigation
                // buttons; on the last document Next is disabled.
                bi.MoveToNextDocument();
                bi.CreateFormControls(new Panel(), new Button(), new Button(), new Button(), next);
            }
            Assert.False(next.Enabled);
            Assert.EndsWith("p2.tif", viewer.GetCurrentImage().GetImageFile());
        }

        [Fact]
        public void AnIndexerOpenedAfterAPreIndexerOfTheBatchTypeHasAllTheBatchFields()
        {
            string n = TestDb.Unique("Pre");
            int[] ids = NewBatch(n);
            db.AddProperty(n + "Pre", "Pre", "STRING", 20, 0);
            // The new batch property is flagged pre-index. With true as the fifth constructor
            // argument the indexer lists only that property, and with false it lists both Ref and
            // nPre.
            db.AddBatchClassDetail(ids[1], Id("SELECT ID FROM Property WHERE PropertyName = {0}", n + "Pre"), false, true, 20, 0, 0);
            Assert.Single(new BatchIndexer(ids[0], ids[1], "", folder, true, false).GetPropertyList());
            Assert.Equal(2, new BatchIndexer(ids[0], ids[1], "", folder, false, false).GetPropertyList().Count);
        }

        [Fact]
        public void AValueOfTheWrongTypeIsRefused()
        {
            int[] ids = NewBatch(TestDb.Unique("Type"));
            DocIndexer di = new DocIndexer(ids[3], ids[2], "Doc1", false, null);
            di.CreateControls(new Panel(), null, null);
            // Amount is INTEGER, so "12a" counts as one error with a whole-number message.
            Prop(di.GetPropertyList(), "Amount").GetPropertyControl().Text = "12a";
            string msg = "";
            Assert.Equal(1, di.ValidateIndexData(ref msg, "Doc1"));
            Assert.Contains("Amount must be a whole number", msg);
        }
    }
}

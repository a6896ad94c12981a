/*
 * Tests the iMask main form and ZoneTuner against the shared test database by driving their
 * controls directly. AddTypeWithZone gives a document type one zoned property whose property and
 * zone both carry the type's name, and both tests build on it. Find looks controls up by name
 * anywhere in a form, and Drag replays a mouse drag through the control's protected mouse
 * handlers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using iMask;
using MimeRo;
using Xunit;

using static Tests.TestDb;

namespace Tests
{
    public class IMaskTests
    {
        // A document type with one property tied to a new zone (10,10)-(110,50); returns the zone's ID.
        static int AddTypeWithZone(DataAccess db, string name)
        {
            db.AddObjectType(name, 0, false);
            int docType = db.GetObjectTypeIDFromName(name);
            db.InsertZone(name, 10, 10, 110, 50, docType, 0, "O", 0, 0);
            db.AddProperty(name, "", "STRING", 10, 0);
            int zone = Id("SELECT ID FROM Zones WHERE Name = {0}", name);
            int prop = Id("SELECT ID FROM Property WHERE PropertyName = {0}", name);
            db.AddDocumentClassDetail(docType, prop, false, false, 10, zone, 0);
            return zone;
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Controls.Find searches children recursively; the first match is taken, and a missing
            // name fails with an index error.
            return (T)form.Controls.Find(name, true)[0];
        }

        // Drags a rectangle on the viewer as the mouse does, dx/dy from its centre.
        static void Drag(Control viewer, int dx1, int dy1, int dx2, int dy2)
        {
            // Offsets count from the client centre: on a 400x300 viewer, Drag(-40, -10, -30, 10)
            // presses at (160, 140), then moves and releases at (170, 160).
            int cx = viewer.ClientSize.Width / 2, cy = viewer.ClientSize.Height / 2;
            foreach (object[] step in new object[][] {
                new object[] { "OnMouseDown", dx1, dy1 }, new object[] { "OnMouseMove", dx2, dy2 }, new object[] { "OnMouseUp", dx2, dy2 } })
            {
                // OnMouseDown, OnMouseMove and OnMouseUp are protected on Control, so reflection
                // raises them in the order of a real left-button drag.
                typeof(Control).GetMethod((string)step[0], BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer,
                    new object[] { new MouseEventArgs(MouseButtons.Left, 1, cx + (int)step[1], cy + (int)step[2], 0) });
            }
        }

        [Fact]
        public void MainWindowOffersOnlyTheZonesOfTheChosenDocumentType()
        {
            DataAccess db = TestDb.Db;
            // A GUID suffix keeps these types apart from others left in the shared database.
            string name = "imask" + Guid.NewGuid().ToString("N");
            AddTypeWithZone(db, name + "a");
            AddTypeWithZone(db, name + "b");

            using (iMaskMainForm form = new iMaskMainForm())
            {
                form.Show();
                ComboBox types = Find<ComboBox>(form, "DocTypeCombo");
                // Choosing type a must fill the zone list; the single item shows that type b's
                // zone is left out.
                types.SelectedIndex = types.Items.IndexOf(name + "a");

                ListView zones = Find<ListView>(form, "ZoneList");
                // An item reads "<property> (<zone>)".
                Assert.Single(zones.Items);
                Assert.Equal(name + "a (" + name + "a)", zones.Items[0].Text);
            }
        }

        [Fact]
        public void ZoneTunerSaveInsertsNewBoxesUpdatesSavedOnesAndDeleteRemovesTheRow()
        {
            DataAccess db = TestDb.Db;
            int zoneId = AddTypeWithZone(db, "imask" + Guid.NewGuid().ToString("N"));
            // One character zone is stored before the tuner opens, with CharNo 5, so a save has to
            // renumber it.
            db.InsertCharacterZone(zoneId, 5, 1, 1, 9, 9, "Any", true);
            string sql = "SELECT ID, CharNo FROM CharacterZone WHERE ZoneId = {0} ORDER BY CharNo";
            int savedId = Convert.ToInt32(Query(sql, zoneId)[0]["ID"]);

            string image = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap page = new Bitmap(200, 100))
                page.Save(image, ImageFormat.Png);

            // Same rectangle as the zone AddTypeWithZone stored, with its ID set so the tuner
            // saves against that row.
            icZone zone = new icZone(10, 10, 110, 50);
            zone._ZoneID = zoneId;
            using (ZoneTuner tuner = new ZoneTuner(zone, image, 0, "PNG", "", ""))
            {
                tuner.Show();
                Control viewer = Find<Control>(tuner, "GDPictureViewer");
                // Two new boxes, one left and one right of the centre.
                Drag(viewer, -40, -10, -30, 10);
                Drag(viewer, 20, -10, 30, 10);
                Find<Button>(tuner, "SaveButton").PerformClick();

                // The saved box keeps its row and is renumbered first; both new boxes are inserted.
                DataRowCollection rows = Query(sql, zoneId);
                Assert.Equal(3, rows.Count);
                Assert.Equal(savedId, Convert.ToInt32(rows[0]["ID"]));
                Assert.Equal(1, Convert.ToInt32(rows[0]["CharNo"]));

                // Saving reloads the list with the first box selected; Delete removes its row at once.
                Find<Button>(tuner, "DeleteZone").PerformClick();
                rows = Query(sql, zoneId);
                Assert.Equal(2, rows.Count);
                // The first remaining row is a new box, so Delete removed the saved row.
                Assert.NotEqual(savedId, Convert.ToInt32(rows[0]["ID"]));
            }
            File.Delete(image);
        }
    }
}

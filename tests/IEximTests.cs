/*
 * Round-trips batch type definitions through the iExim form against the shared test database. Each
 * test sets the form's controls and runs its click handlers through TestDb's Field and Click
 * helpers, then checks database content. Definitions turns a batch type and its document types
 * into sorted text rows keyed by names. That lets the rows before export be compared with the rows
 * after import, even though the import gives new IDs. Import fails the calling test unless the
 * first status line reports that the import finished.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MimeRo;
using Xunit;

using static Tests.TestDb;

namespace Tests
{
    public class IEximTests
    {

        /// <summary>
        /// Shows the form, points the input box at the file and runs the import handler. The first
        /// entry of the status list must begin with "Import finished", so a failed import stops the
        /// calling test here.
        /// </summary>
        static void Import(string file)
        {
            using (iExim.iExim form = new iExim.iExim())
            {
                form.Show();
                Field<TextBox>(form, "InputFileBox").Text = file;
                Click(form, "ImportFile_Click");
                Assert.StartsWith("Import finished", Field<ListBox>(form, "ImportStatusList").Items[0].ToString());
            }
        }

        // The batch type and its document types by names, not IDs: the types, their class details with
        // property, zone and lookup, their identifications and the columns of their index tables.
        static string[] Definitions(DataAccess db, string n)
        {
            // Each UNION branch tags its rows (type, prop, id, col), and ORDER BY 1 sorts the
            // whole text, so the order depends only on names and values. Batch identifications
            // hang on the type ID and document ones on the document type's ObjectRelation row.
            // Index table columns named column_<property ID> show the property name through the
            // LEFT JOIN. Other columns, such as batchid, keep their own name.
            string sql = "WITH t AS (SELECT ID, Name, 'batchtable_' AS tbl FROM ObjectTypes WHERE Name = {0} AND Type = 'B' "
                + "UNION ALL SELECT o.ID, o.Name, 'doctable_' FROM ObjectTypes o JOIN ObjectRelation r ON r.ChildObjectId = o.ID "
                + "JOIN ObjectTypes b ON b.ID = r.ParentObjectId WHERE b.Name = {0}) "
                + "SELECT 'type ' || o.Name || ' ' || o.Type || ' ' || o.IsCommitted FROM t JOIN ObjectTypes o ON o.ID = t.ID "
                + "UNION ALL SELECT 'prop ' || t.Name || ' ' || p.PropertyName || ' ' || p.PropertyDesc || ' ' || p.PropertyType || ' ' "
                + "|| p.PropertyLength || ' ' || d.PropertyOrder || ' ' || d.IsRequired || ' ' || d.IsPreIndex || ' ' || d.Length "
                + "FROM t JOIN BatchClassDetail d ON d.BatchTypeId = t.ID JOIN Property p ON p.ID = d.PropertyId "
                + "UNION ALL SELECT 'prop ' || t.Name || ' ' || p.PropertyName || ' ' || p.PropertyDesc || ' ' || p.PropertyType || ' ' "
                + "|| p.PropertyLength || ' ' || d.PropertyOrder || ' ' || d.IsRequired || ' ' || d.IsBatchProperty || ' ' || d.Length || ' ' "
                + "|| COALESCE(z.Name || ' ' || zt.Name || ' ' || z.LeftX || ',' || z.TopY || ',' || z.RightX || ',' || z.BottomY || ' ' "
                + "|| z.PageNo || ' ' || z.Type || ' ' || z.StartPosition || ' ' || z.Length, '-') || ' ' "
                + "|| COALESCE(l.LookupType || ' ' || l.LookupStr || ' ' || l.ConnectStr, '-') "
                + "FROM t JOIN DocumentClassDetail d ON d.DocTypeId = t.ID JOIN Property p ON p.ID = d.PropertyId "
                + "LEFT JOIN Zones z ON z.ID = d.ZoneId LEFT JOIN ObjectTypes zt ON zt.ID = z.DocTypeId LEFT JOIN Lookup l ON l.ID = d.LookupId "
                + "UNION ALL SELECT 'id ' || t.Name || ' ' || i.IDType || ' ' || i.IDMethod || ' ' || i.IDValue || ' ' || i.Discard "
                + "FROM t JOIN Identification i ON (i.IDType = 'B' AND i.ParentObjectId = t.ID) OR (i.IDType = 'D' AND "
                + "i.ParentObjectId IN (SELECT ID FROM ObjectRelation WHERE ChildObjectId = t.ID)) "
                + "UNION ALL SELECT 'col ' || t.tbl || t.Name || ' ' || COALESCE(p.PropertyName, c.column_name) || ' ' || c.data_type "
                + "FROM t JOIN information_schema.columns c ON c.table_name = t.tbl || t.ID LEFT JOIN Property p ON c.column_name = 'column_' || p.ID "
                + "ORDER BY 1";
            // Each row is reduced to its first column; a name with no types gives an empty array.
            return Query(sql, n).Cast<System.Data.DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        [Fact]
        public void AnExportedBatchTypeImportsIntoTheEmptiedDatabaseAsTheSameDefinitions()
        {
            DataAccess db = TestDb.Db;
            string n = TestDb.Unique("Exim");
            db.AddObjectType(n, 0, true);
            int bt = db.GetObjectTypeIDFromName(n);
            db.AddObjectType(n + "D", bt, false);
            int dt = db.GetObjectTypeIDFromName(n + "D");
            // Three properties n1, n2 and n3; the cleanup's LIKE n_ later matches exactly these
            // one-character suffixes.
            db.AddProperty(n + "1", "Batch ref", "STRING", 20, 0);
            db.AddProperty(n + "2", "Total", "DOUBLE", 12, 0);
            db.AddProperty(n + "3", "Supplier", "STRING", 40, 0);
            db.InsertZone(n + "Z", 100, 200, 400, 240, dt, 1, "O", 2, 8);
            db.InsertLookup("ACME," + n, "LIST", "");
            int zone = Id("SELECT ID FROM Zones WHERE Name = {0}", n + "Z");
            int lookup = Id("SELECT ID FROM Lookup WHERE LookupStr = {0}", "ACME," + n);
            Func<string, int> prop = s => Id("SELECT ID FROM Property WHERE PropertyName = {0}", n + s);
            // Property 1 has neither zone nor lookup, so its row takes both '-' fallbacks, while
            // property 2 carries the zone and property 3 the lookup.
            db.AddBatchClassDetail(bt, prop("1"), true, true, 20, 0, 0);
            db.AddDocumentClassDetail(dt, prop("1"), true, true, 20, 0, 0);
            db.AddDocumentClassDetail(dt, prop("2"), true, false, 12, zone, 0);
            db.AddDocumentClassDetail(dt, prop("3"), false, false, 40, 0, lookup);
            db.InsertIdentification("B", "BARCODE", n, bt, false, 0);
            // The document identification points at the ObjectRelation row linking nD to n, not at
            // nD itself, which is what Definitions joins on.
            db.InsertIdentification("D", "TEXT", n + "D", Id("SELECT ID FROM ObjectRelation WHERE ChildObjectId = {0}", dt), true, 0);
            db.CommitObjectType(dt, true);
            db.CommitObjectType(bt, true);
            // Definitions reads its col rows from the index tables, so updating the batch type
            // table must succeed before the snapshot.
            Assert.True(new BatchValidator(bt).UpdateBatchTypeTable());
            string[] before = Definitions(db, n);

            // Export tab: the batch type selected, the temp folder chosen.
            string file = ICUtil.AppendSlash(Path.GetTempPath()) + n + ".xml";
            using (iExim.iExim form = new iExim.iExim())
            {
                form.Show();
                ListBox types = Field<ListBox>(form, "BatchListBox");
                types.SetSelected(types.Items.IndexOf(n), true);
                Field<TextBox>(form, "OutputFolderBox").Text = Path.GetTempPath();
                Click(form, "ExportButton_Click");
            }

            // The document type is deleted before its batch type; the index tables, properties and
            // lookup are then removed by hand.
            db.DeleteObjectType(dt, false, "", "");
            db.DeleteObjectType(bt, true, "", "");
            Query("DROP TABLE BATCHTABLE_" + bt + "; DROP TABLE DOCTABLE_" + dt + "; "
                + "DELETE FROM Property WHERE PropertyName LIKE {0}; DELETE FROM Lookup WHERE ID = {1}", n + "_", lookup);
            // Proves nothing named n survived, so equal rows after the import can only come from
            // the file.
            Assert.Empty(Definitions(db, n));

            Import(file);
            Assert.Equal(before, Definitions(db, n));
            File.Delete(file);
        }

        [Fact]
        public void ReimportingAClashingPropertyReusesItsSuffixedCopy()
        {
            string n = TestDb.Unique("Exim");
            // A DATE property takes the name nP before the file brings a STRING property of that
            // name.
            TestDb.Db.AddProperty(n + "P", "Due", "DATE", 0, 0);
            string file = Path.Combine(Path.GetTempPath(), n + ".xml");
            File.WriteAllText(file, "<BatchType Name=\"" + n + "\"><DocumentTypes><DocumentType Name=\"" + n + "D\"><Properties><Property Name=\"" + n
                + "P\" Description=\"Ref\" Type=\"STRING\" Length=\"20\"/></Properties></DocumentType></DocumentTypes></BatchType>");

            // The first import must rename the clashing property to nP1. The second must reuse
            // that copy rather than make nP2, so exactly two rows match nP%.
            Import(file);
            Import(file);
            Assert.Equal(new[] { n + "P DATE", n + "P1 STRING" },
                Rows("SELECT PropertyName, PropertyType FROM Property WHERE PropertyName LIKE {0} ORDER BY 1", n + "P%"));
            File.Delete(file);
        }

        [Fact]
        public void AFileWithoutPropertiesStillImportsTheType()
        {
            DataAccess db = TestDb.Db;
            string n = TestDb.Unique("Exim");
            string file = Path.Combine(Path.GetTempPath(), n + ".xml");
            File.WriteAllText(file, "<BatchType Name=\"" + n + "\"><Attributes><Identifications><Identification Method=\"BARCODE\" Value=\"" + n
                + "\" Discard=\"True\"/></Identifications></Attributes><DocumentTypes><DocumentType Name=\"" + n + "D\"/></DocumentTypes></BatchType>");

            Import(file);
            // Sorted by tag: with no properties, the index tables hold only their key columns, the
            // identification keeps Discard true and both types are committed.
            Assert.Equal(new[] { "col batchtable_" + n + " batchid integer", "col doctable_" + n + "D docid integer",
                "id " + n + " B BARCODE " + n + " true", "type " + n + " B true", "type " + n + "D D true" }, Definitions(db, n));
            File.Delete(file);
        }
    }
}

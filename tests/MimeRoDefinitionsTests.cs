/*
 * Tests per-type table checks and lookup items. Batch and document types and their properties are
 * created under unique names. BatchValidator.Validate reports whether the DOCTABLE_ and
 * BATCHTABLE_ tables match the properties, and UpdateBatchTypeTable creates or alters them. Each
 * change is followed by a failing Validate, an update and a passing Validate. The lookup test
 * compares the items of a comma list and of a query run through ODBC.
 */
using System.Collections;
using MimeRo;
using Xunit;

namespace Tests
{
    public class MimeRoDefinitionsTests
    {
        /// <summary>
        /// A DBLIST lookup runs its query through this ODBC connection string, which points at the
        /// local capture database.
        /// </summary>
        const string OdbcConnect = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=5432;Database=capture;Uid=capture;Pwd=capture;";

        static int PropertyID(DataAccess db, string strName)
        {
            return TestDb.Id("SELECT ID FROM Property WHERE PropertyName = {0}", strName);
        }

        [Fact]
        public void ValidatorsCreateThenAlterThePerTypeTables()
        {
            DataAccess db = TestDb.Db;
            string u = TestDb.Unique("");
            db.AddObjectType("VB" + u, true);
            int bt = db.GetObjectTypeIDFromName("VB" + u);
            // The document type is created under the batch type, which is how the validator later
            // finds it through GetDocumentTypeList.
            db.AddObjectType("VD" + u, bt, false);
            int dt = db.GetObjectTypeIDFromName("VD" + u);
            db.AddProperty("VP" + u, "Batch name", "STRING", 20, 0);
            db.AddProperty("VQ" + u, "Doc number", "INTEGER", 5, 0);
            int p1 = PropertyID(db, "VP" + u), p2 = PropertyID(db, "VQ" + u);
            db.AddBatchClassDetail(bt, p1, true, false, 20, 0, 0);
            db.AddDocumentClassDetail(dt, p2, true, false, 5, 0, 0);

            BatchValidator bv = new BatchValidator(bt);
            Assert.False(bv.Validate());
            Assert.True(bv.UpdateBatchTypeTable());
            Assert.True(bv.Validate());
            // A type table holds its key column and then one COLUMN_ per property ID; for example,
            // property 42 gives COLUMN_42.
            Assert.Equal(new ArrayList { "DOCID", "COLUMN_" + p2 }, db.GetColumnList("DOCTABLE_" + dt));

            // The batch property joins the document type, whose table then lacks its column.
            DocValidator dv = (DocValidator)bv.GetDocumentTypeList()[0];
            dv.UpdateWithBatchProperties(bv);
            Assert.False(bv.Validate());
            Assert.True(bv.UpdateBatchTypeTable());
            Assert.True(bv.Validate());
            Assert.Equal(new ArrayList { "DOCID", "COLUMN_" + p2, "COLUMN_" + p1 }, db.GetColumnList("DOCTABLE_" + dt));
            Assert.Equal(new ArrayList { "BATCHID", "COLUMN_" + p1 }, db.GetColumnList("BATCHTABLE_" + bt));

            // A batch property added later lacks its column in the batch table only.
            db.AddProperty("VR" + u, "Batch ref", "STRING", 20, 0);
            db.AddBatchClassDetail(bt, PropertyID(db, "VR" + u), false, false, 20, 0, 0);
            // Refresh rereads the definitions, so Validate sees the property added after the
            // validator was built.
            bv.Refresh();
            Assert.False(bv.Validate());
            Assert.True(bv.UpdateBatchTypeTable());
            Assert.True(bv.Validate());
        }

        [Fact]
        public void ListAndDatabaseListLookupsGiveTheirItems()
        {
            DataAccess db = TestDb.Db;
            string u = TestDb.Unique("");
            db.AddObjectType("LB" + u, true);
            db.AddObjectType("LA" + u, true);
            db.InsertLookup("Red,Green," + u, "LIST", "");
            // The underscore in LIKE matches one character, so the query finds the two types just
            // made, and ORDER BY puts LA before LB, the reverse of creation order.
            db.InsertLookup("SELECT Name FROM ObjectTypes WHERE Name LIKE 'L_" + u + "' ORDER BY Name", "DBLIST", OdbcConnect);

            icLookupList lookups = new icLookupList();
            lookups.Load();
            int nList = TestDb.Id("SELECT ID FROM Lookup WHERE LookupStr = {0}", "Red,Green," + u);
            int nDbList = TestDb.Id("SELECT ID FROM Lookup WHERE LookupType = 'DBLIST' AND LookupStr LIKE {0}", "%" + u + "%");

            // A LIST lookup splits its string at commas, giving three items.
            Assert.Equal(new ArrayList { "Red", "Green", u }, lookups.GetLookup(nList).GetItemList());
            Assert.Equal(new ArrayList { "LA" + u, "LB" + u }, lookups.GetLookup(nDbList).GetItemList());
        }
    }
}

/*
 * Builds a document type with a required text property, a lookup-bound property and a check-box
 * property. It then checks the controls DocIndexer creates for them and how validation treats a
 * missing required value.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MimeRo;
using ZalveTor;
using Xunit;

using static Tests.TestDb;

namespace Tests
{
    public class IndexerTests
    {
        [Fact]
        public void IndexerBuildsTheControlsOfADocumentTypeAndRefusesAMissingRequiredValue()
        {
            DataAccess db = TestDb.Db;
            string n = TestDb.Unique("Idx");
            db.AddObjectType(n, false);
            int docType = db.GetObjectTypeIDFromName(n);
            db.AddProperty(n + "R", "", "STRING", 10, 0);
            db.AddProperty(n + "L", "", "STRING", 10, 0);
            db.AddProperty(n + "C", "", "BOOLEAN", 0, 0);
            db.InsertLookup("Red," + n, "LIST", "");
            int lookup = Id("SELECT ID FROM Lookup WHERE LookupStr = {0}", "Red," + n);
            // The UIDesign row is keyed by n and inserted through Id, where RETURNING 1 gives the
            // helper a value to read; the UPDATE below ties it to property nC.
            Id("INSERT INTO UIDesign (ID, ControlType) VALUES ({0}, 'Check Box') RETURNING 1", n);
            db.AddDocumentClassDetail(docType, Id("SELECT ID FROM Property WHERE PropertyName = {0}", n + "R"), true, false, 10, 0, 0);
            db.AddDocumentClassDetail(docType, Id("SELECT ID FROM Property WHERE PropertyName = {0}", n + "L"), false, false, 10, 0, lookup);
            db.AddDocumentClassDetail(docType, Id("SELECT ID FROM Property WHERE PropertyName = {0}", n + "C"), false, false, 0, 0, 0);
            Id("UPDATE DocumentClassDetail SET UIDesignId = {0} WHERE DocTypeId = {1}"
                + " AND PropertyId = (SELECT ID FROM Property WHERE PropertyName = {2}) RETURNING 1", n, docType, n + "C");

            DocIndexer di = new DocIndexer(0, docType, "Doc", false, null);
            Panel panel = new Panel();
            di.CreateControls(panel, null, null);

            ArrayList props = di.GetPropertyList();
            Control text = ((IndexProperty)props[0]).GetPropertyControl();
            Assert.IsType<TextBox>(text);
            ComboBox list = Assert.IsType<ComboBox>(((IndexProperty)props[1]).GetPropertyControl());
            // The lookup string "Red,<n>" is split on commas after a leading empty entry.
            Assert.Equal(new object[] { "", "Red", n }, new ArrayList(list.Items).ToArray());
            Assert.IsType<icCheckBox>(((IndexProperty)props[2]).GetPropertyControl());
            Assert.Equal(7, panel.Controls.Count); // the title, and a label and a control for each property

            string msg = "";
            // With nR empty, one error is counted and named in the message; after it is filled,
            // the count is 0.
            Assert.Equal(1, di.ValidateIndexData(ref msg, "Doc"));
            Assert.Contains(n + "R is required", msg);
            text.Text = "A1";
            msg = "";
            Assert.Equal(0, di.ValidateIndexData(ref msg, "Doc"));
        }
    }
}

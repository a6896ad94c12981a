/*
 * Drives the IConfig setup forms against the test database: picking a batch type, adding
 * properties to it, creating a property, attaching a document type to a batch type and deleting a
 * document type with its sample file. Each test sets up rows through DataAccess, opens the forms
 * without showing them modally, selects a list row by its ID in the first column and clicks a
 * named button, then checks the result in the database and in the main form's fields. Values a
 * dialog would normally hand back, such as the chosen batch type or the added properties, are
 * passed on to IConfigMainForm by calling its private methods.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IConfig;
using MimeRo;
using Xunit;

using static Tests.TestDb;

namespace Tests
{
    public class IConfigTests
    {

        static int AddProperty(DataAccess db, string name)
        {
            // A STRING property of length 10. Its ID is then looked up by name, which
            // TestDb.Unique keeps unique.
            db.AddProperty(name, "", "STRING", 10, 0);
            return Id("SELECT ID FROM Property WHERE PropertyName = {0}", name);
        }

        static int AddType(DataAccess db, string name, bool batchType)
        {
            // true makes a batch type and false a document type; the new type's ID is found by its
            // name.
            db.AddObjectType(name, batchType);
            return db.GetObjectTypeIDFromName(name);
        }

        static ListView List(Form form)
        {
            // The first ListView among the form's controls; each of these forms is expected to
            // have one.
            return form.Controls.OfType<ListView>().First();
        }

        static bool Offers(Form form, int id)
        {
            // The first column of each row holds the type or property ID as text.
            return List(form).Items.Cast<ListViewItem>().Any(i => i.Text == id.ToString());
        }

        static void Pick(Form form, int id, string button)
        {
            // Throws if the ID is not listed. The button must be a direct child, since Find is not
            // asked to search nested controls.
            List(form).Items.Cast<ListViewItem>().First(i => i.Text == id.ToString()).Selected = true;
            ((Button)form.Controls.Find(button, false)[0]).PerformClick();
        }

        static bool IsBatchProperty(DataAccess db, int docType, int prop)
        {
            // Reads the flag from the first matching row; the cast needs the column to hold a
            // boolean.
            return (bool)Query("SELECT IsBatchProperty FROM DocumentClassDetail WHERE DocTypeId = {0} AND PropertyId = {1}", docType, prop)[0][0];
        }

        [Fact]
        public void PickedBatchTypeShowsItsBatchProperties()
        {
            DataAccess db = TestDb.Db;
            string name = TestDb.Unique("ic");
            int batchType = AddType(db, name, true);
            db.AddBatchClassDetail(batchType, AddProperty(db, name), true, false, 10, 0, 0);

            using (IConfigMainForm main = new IConfigMainForm())
            using (BatchTypes picker = new BatchTypes())
            {
                picker.Show();
                // Select with no row chosen gives the dialog no result.
                ((Button)picker.Controls.Find("Select", false)[0]).PerformClick();
                // With no row chosen, Select leaves the result at None, so a dialog shown modally
                // would stay open.
                Assert.Equal(DialogResult.None, picker.DialogResult);
                Pick(picker, batchType, "Select");
                // Does what the main form does with the picker's answer: loads that batch type and
                // its properties.
                Call(main, "ShowBatchType", picker._selectedBatchType, picker._selectedBatchTypeName);

                // Single fails unless exactly one property is shown.
                ListViewItem shown = Field<ListView>(main, "PropertyListView").Items.Cast<ListViewItem>().Single();
                // Column 1 of the property list holds the property name.
                Assert.Equal(name, shown.SubItems[1].Text);
            }
        }

        [Fact]
        public void AddedPropertyIsKeptOnTheBatchTypeAndNotOfferedAgain()
        {
            DataAccess db = TestDb.Db;
            string name = TestDb.Unique("ic");
            int batchType = AddType(db, name, true);
            int prop = AddProperty(db, name);

            using (IConfigMainForm main = new IConfigMainForm())
            using (AddPropertyForm add = new AddPropertyForm())
            {
                Call(main, "ShowBatchType", batchType, name);
                // "BatchDefinition" makes the form work on batch properties of the given batch
                // type.
                add.propertyType = "BatchDefinition";
                add._iBatchTypeID = batchType;
                add.Show();
                Pick(add, prop, "Add");
                // The picked properties are handed to the main form, which stores them on the
                // batch type.
                Call(main, "AddBatchProperties", add.properties);
                // A non-zero ID means the batch-type-to-property row exists.
                Assert.NotEqual(0, db.GetBatchClassDetailID(batchType, prop));
                // The main form's table now holds the one added property.
                Assert.Single(Field<DataTable>(main, "batchProperties").Rows);
            }
            using (AddPropertyForm again = new AddPropertyForm())
            {
                again.propertyType = "BatchDefinition";
                again._iBatchTypeID = batchType;
                again.Show();
                // A property already on the batch type is no longer offered.
                Assert.False(Offers(again, prop));
            }
        }

        [Fact]
        public void NewPropertyFormCreatesAPropertyForEveryType()
        {
            DataAccess db = TestDb.Db;
            string name = TestDb.Unique("ic");
            using (NewPropertyForm form = new NewPropertyForm())
            {
                form.Show();
                Field<TextBox>(form, "NameBox").Text = name;
                Field<ComboBox>(form, "TypeCombo").SelectedItem = "INTEGER";
                Field<NumericUpDown>(form, "LengthBox").Value = 12;
                // Saves the property with the name, type and length set above.
                Field<Button>(form, "OKButton").PerformClick();
            }
            DataRow row = Query("SELECT PropertyType, PropertyLength, Scope FROM Property WHERE PropertyName = {0}", name)[0];
            // The stored row keeps the chosen type and length, with scope 0.
            Assert.Equal(new object[] { "INTEGER", 12, 0 }, row.ItemArray);
        }

        [Fact]
        public void AttachedDocumentTypeTakesTheBatchPropertiesAndIsNotOfferedAgain()
        {
            DataAccess db = TestDb.Db;
            string name = TestDb.Unique("ic");
            int batchType = AddType(db, name + "b", true);
            int docType = AddType(db, name + "d", false);
            int newProp = AddProperty(db, name + "1");
            int sharedProp = AddProperty(db, name + "2");
            db.AddBatchClassDetail(batchType, newProp, true, false, 10, 0, 0);
            db.AddBatchClassDetail(batchType, sharedProp, false, false, 10, 0, 0);
            db.AddDocumentClassDetail(docType, sharedProp, false, false, 10, 0, 0);

            using (IConfigMainForm main = new IConfigMainForm())
            using (frmAddDocument add = new frmAddDocument())
            {
                Call(main, "ShowBatchType", batchType, name);
                add._iBatchTypeID = batchType;
                // The batch type's properties are given to the form so it can merge them into the
                // document type.
                add.batchProperties = Field<DataTable>(main, "batchProperties");
                add.Show();
                Pick(add, docType, "btnAddDoc");
            }
            // Exactly one relation joins the batch type to the document type.
            Assert.Equal(1, Query("SELECT ID FROM ObjectRelation WHERE ParentObjectId = {0} AND ChildObjectId = {1}", batchType, docType).Count);
            // A property the document type lacked is added; the one it had is marked as a batch property.
            Assert.True(IsBatchProperty(db, docType, newProp));
            Assert.True(IsBatchProperty(db, docType, sharedProp));

            using (frmAddDocument again = new frmAddDocument())
            {
                again.Show();
                // A new form no longer lists the attached document type.
                Assert.False(Offers(again, docType));
            }
        }

        [Fact]
        public void DeletedDocumentTypeIsGoneWithItsSampleFile()
        {
            DataAccess db = TestDb.Db;
            int docType = AddType(db, TestDb.Unique("ic"), false);
            string samples = Path.Combine(Path.GetTempPath(), TestDb.Unique("ic")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(samples);
            // The sample file is named after the document type's ID.
            File.WriteAllText(samples + docType + ".tif", "");

            using (frmAddDocument form = new frmAddDocument())
            {
                form._sampleFolder = samples;
                form.Show();
                Pick(form, docType, "btnDeleteDoc");
            }
            // An ID with no type gives an empty name.
            Assert.Equal("", db.GetObjectTypeNameFromID(docType));
            Assert.False(File.Exists(samples + docType + ".tif"));
            // Not recursive; this only works because the sample file was removed with the type.
            Directory.Delete(samples);
        }
    }
}

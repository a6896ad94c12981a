/*
 * Tests batch release to a DMS server run in process, document type import, and two DMS client
 * calls. Each test gets a new server on a free loopback port and its own random step. BatchRelease
 * takes batches only from that step, so other tests' batches are left alone; a successful release
 * moves a batch to step + 1. NewBatch builds an imported type, its DMS class and property
 * mappings, and one document per sender. Release logs in and then releases. Failed releases are
 * checked by step 99, an empty upload folder and the document status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using DmsServer;
using MimeRo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Release to the DMS stand-in (a new one per test, on a free port) of batches at a step of the
    /// test's own, so that no other batch is taken; import of a document type; the DMS client's
    /// JSON posts and folders.
    /// </summary>
    public class ReleaseTests : IDisposable
    {
        /// <summary>
        /// The server writes uploads into this folder, unique per test instance; the tests count
        /// the files in it.
        /// </summary>
        private readonly string _uploads = Path.Combine(Path.GetTempPath(), TestDb.Unique("dms"));
        /// <summary>
        /// A random step from 1000 to 999999 makes it unlikely that any other batch is at it.
        /// </summary>
        private readonly int _step = new Random().Next(1000, 1000000);
        private readonly string _url;
        private readonly DmsStandIn _dms;

        public ReleaseTests()
        {
            // Port 0 lets the OS choose a free port, which is read and released so the server can
            // bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The server accepts only this user and password, which is how the wrong-password case
            // fails.
            _dms = new DmsStandIn(port, "clerk", "secret", _uploads);
            _dms.Start();
            _url = "http://127.0.0.1:" + port + "/";
        }

        public void Dispose()
        {
            // xUnit builds and disposes one instance per test, so every test's server is stopped.
            _dms.Stop();
        }

        private static IndexProperty Prop(string name, string type, icLookup lookup)
        {
            return new IndexProperty(0, 0, 0, 1, false, false, null, name + " desc", type, 0, lookup, false, name);
        }

        /// <summary>
        /// A batch at the step with a document of an imported type (one property, mapped to the DMS
        /// property Sender) per sender, each with one page and an index row; without page files each
        /// document names a file that is not there.
        /// </summary>
        private int NewBatch(bool pageFiles, params string[] senders)
        {
            DataAccess db = TestDb.Db;
            ArrayList mapped = new ArrayList();
            // Imports a type with one string property; mapped receives the imported property,
            // whose detail ID the property mapping row needs.
            int type = new DocTypeImport().ImportDocumentType(TestDb.Unique("Letter"), new ArrayList { Prop(TestDb.Unique("s"), "STRING", null) }, ref mapped);
            object prop = db.SelectDocProperties(type).Rows[0]["PropertyId"];
            // Connector 1 maps the type to class Letters in TIF format, with document names from
            // |docname|, so a document named after its sender is released as that name plus .tif.
            TestDb.Query("INSERT INTO DMSClassMapping (DocTypeID, ConnectorID, ClassName, DMSFormat, FolderExpression, DocNameExpression) "
                + "VALUES ({0}, 1, 'Letters', 'TIF', 'in', '|docname|') RETURNING ID", type);
            // Maps the only property to DMS property Sender, which appears as symName in the
            // posted JSON.
            TestDb.Query("INSERT INTO DocumentDMSPropertyMapping (DocTypeID, ConnectorID, DocClassDetailID, DMSPropertyName, PropertyType, PropertyID) "
                + "VALUES ({0}, 1, {1}, 'Sender', 'STRING', {2}) RETURNING ID", type, ((ImportedProperty)mapped[0]).GetDetailID(), prop);

            string name = TestDb.Unique("Rel");
            db.AddBatch(name, 0);
            int batch = (int)db.SelectBatchByName(name).Rows[0]["Id"];
            // Moving the batch to this test's step makes it visible only to this test's release.
            db.MoveBatchToStep(batch, _step, 1, "NEW");
            // The batch ID is appended directly to the configured batch folder.
            string folder = ControlManager.Instance.GetBaseConfigurationObj.BatchFolder.Replace('\\', '/') + batch;
            Directory.CreateDirectory(folder);
            foreach (string sender in senders)
            {
                int doc = db.CreateNewDocument(batch, type, sender);
                // Stores the sender as the document's index value in the type's table.
                TestDb.Query("INSERT INTO DOCTABLE_" + type + " (DocID, COLUMN_" + prop + ") VALUES ({0}, {1}) RETURNING DocID", doc, sender);
                if (!pageFiles)
                {
                    // A document without a page names an absent file, which makes the whole batch
                    // fail release.
                    db.UpdateDocumentFile(doc, "missing.tif", "TIF");
                    continue;
                }
                // A blank 40 by 20 PNG serves as the page; the uploads are checked as .tif files,
                // matching the TIF format in the mapping.
                using (Bitmap page = new Bitmap(40, 20))
                    page.Save(Path.Combine(folder, sender + ".png"), ImageFormat.Png);
                db.AddNewBatchDetail(batch, "PNG", sender + ".png");
                DataRowCollection pages = db.SelectBatchDetailWithDocTypeForBatch(batch).Rows;
                // The page just added is the last detail row, and it becomes page 1 of this
                // document.
                db.UpdateDocumentDetail((int)pages[pages.Count - 1]["Id"], doc, 1);
            }
            return batch;
        }

        private void Release(string password, bool stopAfterLogIn = false)
        {
            HashUtil.LogInUser(_url, "clerk", password);
            if (stopAfterLogIn)
                _dms.Stop();
            // Releases from this test's step to the next one under a new session.
            new BatchRelease(_step, _step + 1, null, null, TestDb.Unique("S"), false, true, 1, new NotifyIcon())
                .ReleaseAvailableBatches(1, false);
        }

        [Fact]
        public void ReleasingABatchUploadsEachDocumentWithItsPropertiesLogsItAndMovesTheBatch()
        {
            int batch = NewBatch(true, "Alice", "Bob");

            Release("secret");

            // Two documents give two TIF files and two JSON bodies, named 1 and 2 in upload order.
            Assert.Equal(2, Directory.GetFiles(_uploads, "*.tif").Length);
            Assert.Contains("\"docclass\":\"Letters\"", File.ReadAllText(Path.Combine(_uploads, "1.json")));
            Assert.Contains("\"mvalues\":[\"Alice\"],", File.ReadAllText(Path.Combine(_uploads, "1.json")));
            Assert.Contains("\"symName\":\"Sender\"", File.ReadAllText(Path.Combine(_uploads, "2.json")));
            Assert.Contains("\"mvalues\":[\"Bob\"],", File.ReadAllText(Path.Combine(_uploads, "2.json")));
            // Each release logs a Success row with the document's new name.
            DataRowCollection log = TestDb.Query("SELECT Status, NewName FROM ReleaseLog WHERE BatchID = {0} ORDER BY ID", batch);
            Assert.Equal(new[] { "Success Alice.tif", "Success Bob.tif" }, new[] { log[0][0] + " " + log[0][1], log[1][0] + " " + log[1][1] });
            Assert.Equal(_step + 1, TestDb.Db.GetBatchStep(batch));
        }

        [Theory]
        [InlineData("wrong", true)]
        [InlineData("secret", false)]
        public void AWrongPasswordOrAMissingDocumentFileSendsTheBatchToExceptionAndUploadsNothing(string password, bool pageFiles)
        {
            int batch = NewBatch(pageFiles, "Carol");

            Release(password);

            Assert.Empty(Directory.GetFiles(_uploads));
            // A failed batch ends at step 99 instead of _step + 1.
            Assert.Equal(99, TestDb.Db.GetBatchStep(batch));
            Assert.Equal("A", TestDb.Query("SELECT Status FROM Document WHERE BatchID = {0}", batch)[0][0]);
        }

        [Fact]
        public void AnUploadTheStoppedServerDoesNotAnswerIsLoggedAsAnError()
        {
            int batch = NewBatch(true, "Dave");

            Release("secret", true);

            // An unanswered upload gives exactly one Error row, and the batch goes to step 99 as
            // in the other failure cases.
            Assert.Equal(new[] { "Error" }, TestDb.Rows("SELECT Status FROM ReleaseLog WHERE BatchID = {0}", batch));
            Assert.Equal(99, TestDb.Db.GetBatchStep(batch));
        }

        [Fact]
        public async Task SavedParticipantsReachTheServerWithTheirAccentedNames()
        {
            // The server is stopped so a plain HttpListener can take the same prefix and capture
            // the raw body.
            _dms.Stop();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(_url);
            server.Start();
            Task<string> received = Task.Run(() =>
            {
                HttpListenerContext ctx = server.GetContext();
                // The body is read as UTF-8, so the accented name matches only if the client sent
                // UTF-8.
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                ctx.Response.Close();
                return body;
            });
            // URL is static, so the client posts to this test's listener.
            HashREST.URL = _url;

            HashREST.UpdateSiteRoleEmails(new List<HParticipant> { new HParticipant { label = "Zoë Müller", email = "zoe@example.com" } });

            server.Close();
            Assert.Contains("\"label\":\"Zoë Müller\"", await received);
        }

        [Fact]
        public void CreatingAFolderThatIsNotThereReportsSuccess()
        {
            string folder = Path.Combine(_uploads, "new");

            Assert.True(HashUtil.CreateFolder(folder));
            Assert.True(Directory.Exists(folder));
        }

        [Fact]
        public void AnImportedDocumentTypeHasItsPropertiesLookupAndTableAndIsNotImportedAgain()
        {
            DocTypeImport import = new DocTypeImport();
            string name = TestDb.Unique("Type");
            Assert.False(import.DoesDocumentTypeExist(name));
            ArrayList mapped = new ArrayList();

            int type = import.ImportDocumentType(name, new ArrayList { Prop(name + "A", "STRING", null),
                Prop(name + "B", "DATE", new icLookup(0, "x,y", "LIST", "")) }, ref mapped);

            DataTable props = TestDb.Db.SelectDocProperties(type);
            // Imported property names are stored in lower case.
            Assert.Equal(new[] { (name + "a").ToLower(), (name + "b").ToLower() }, new[] { props.Rows[0]["PropertyName"], props.Rows[1]["PropertyName"] });
            Assert.Equal("x,y", TestDb.Query("SELECT LookupStr FROM Lookup WHERE ID = {0}", props.Rows[1]["LookupId"])[0][0]);
            // The type's table gets a column for the property's ID.
            Assert.Contains("COLUMN_" + props.Rows[1]["PropertyId"], TestDb.Db.GetColumnList("DOCTABLE_" + type).ToArray());
            Assert.Equal(2, mapped.Count);
            Assert.True(import.DoesDocumentTypeExist(name));
        }

        [Fact]
        public void AReImportedPropertyReusesItsStoredVersionUnderANumberedName()
        {
            DocTypeImport import = new DocTypeImport();
            string name = TestDb.Unique("p");
            ArrayList mapped = new ArrayList();
            import.ImportDocumentType(TestDb.Unique("Type"), new ArrayList { Prop(name, "STRING", null) }, ref mapped);
            import.ImportDocumentType(TestDb.Unique("Type"), new ArrayList { Prop(name, "DATE", null) }, ref mapped);

            // The first import stored a STRING version and the second a DATE one named name1, so
            // this third DATE import reuses name1 and the count stays at two.
            int type = import.ImportDocumentType(TestDb.Unique("Type"), new ArrayList { Prop(name, "DATE", null) }, ref mapped);

            Assert.Equal(name.ToLower() + "1", TestDb.Db.SelectDocProperties(type).Rows[0]["PropertyName"]);
            Assert.Equal(new[] { "2" }, TestDb.Rows("SELECT COUNT(*) FROM Property WHERE PropertyName LIKE {0}", name.ToLower() + "%"));
        }

        [Fact]
        public void ADocumentTypeThatCannotBeAddedGetsNoProperties()
        {
            string name = TestDb.Unique("p");
            ArrayList mapped = new ArrayList();

            // The extra 100 characters keep the type from being added, so the import returns 0 and
            // stores no property.
            int type = new DocTypeImport().ImportDocumentType(TestDb.Unique("Type") + new string('x', 100), new ArrayList { Prop(name, "STRING", null) }, ref mapped);

            Assert.Equal(0, type);
            Assert.Empty(mapped);
            Assert.Equal(new[] { "0" }, TestDb.Rows("SELECT COUNT(*) FROM Property WHERE PropertyName = {0}", name.ToLower()));
        }
    }
}

/*
 * Tests batch locking and the helpers that move and delete pages, documents and batches, against
 * the shared test database. Each test builds its own batch through NewBatch under a fresh temp
 * root from NewRoot, so the file checks see only that test's pages. Locks are held per session
 * string, and the lock tests release theirs before they end.
 */
using System;
using System.IO;
using MimeRo;
using Xunit;

namespace Tests
{
    public class MimeRoBatchTests
    {
        /// <summary>A new batch (at step 1) with one page file per name under root\id\.</summary>
        private static int NewBatch(string root, params string[] pages)
        {
            DataAccess db = TestDb.Db;
            string name = TestDb.Unique("Bat");
            // The batch is created at the first step, and its ID is found again by its unique
            // name.
            db.AddBatch(name, 0);
            int id = (int)db.SelectBatchByName(name).Rows[0]["Id"];
            Directory.CreateDirectory(Path.Combine(root, id.ToString()));
            foreach (string page in pages)
            {
                // Each page file holds its own name as text; the tests only check whether files
                // exist.
                File.WriteAllText(Path.Combine(root, id.ToString(), page), page);
                // Pages are added in argument order, and the tests below treat the first detail
                // row as the first name given.
                db.AddNewBatchDetail(id, "TIF", page);
            }
            return id;
        }

        private static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), TestDb.Unique("root"));
            Directory.CreateDirectory(root);
            // Ends with the separator because callers build folder paths as root + id by plain
            // concatenation.
            return root + Path.DirectorySeparatorChar;
        }

        [Fact]
        public void ABatchAtAnotherStepCannotBeLocked()
        {
            int id = NewBatch(NewRoot());
            string session = TestDb.Unique("S");

            // The last argument is the step. Locking at step 5 fails because the new batch is at
            // step 1, and the failed attempt leaves no lock behind.
            Assert.False(new icBatch(id, "", 0, "", session, 5).LockBatch());
            Assert.False(BatchLock.IsBatchLocked(id));
            Assert.True(new icBatch(id, "", 0, "", session, 1).LockBatch());
            BatchLock.UnLockBatch(id);
        }

        [Fact]
        public void ABatchLockedByAnotherSessionIsFreedWhenThatSessionsLocksAreReleased()
        {
            int id = NewBatch(NewRoot());
            string mine = TestDb.Unique("S"), other = TestDb.Unique("S");
            Assert.True(new icBatch(id, "", 0, "", mine, 1).LockBatch());

            icBatch theirs = new icBatch(id, "", 0, "", other, 1);
            // A batch held by one session cannot be locked by another, which sees it as locked but
            // not self-locked.
            Assert.False(theirs.LockBatch());
            Assert.True(theirs.IsBatchLocked());
            Assert.False(theirs.IsSelfLocked());

            BatchLock.UnLockAllBatches(mine);
            Assert.True(theirs.LockBatch());
            BatchLock.UnLockAllBatches(other);
        }

        [Fact]
        public void MovingAPageMovesItsRowAndFileAndRenumbersTheSourceBatch()
        {
            DataAccess db = TestDb.Db;
            string root = NewRoot();
            int from = NewBatch(root, "a.tif", "b.tif"), to = NewBatch(root, "c.tif");
            int pageA = (int)db.SelectBatchDetailWithDocTypeForBatch(from).Rows[0]["Id"];

            // With pages a.tif and b.tif in the source and c.tif in the target, the source keeps
            // b.tif renumbered as page 1, and a.tif follows c.tif as page 2.
            BatchUtil.MoveBatchPage(from, pageA, to, root);

            Assert.True(File.Exists(root + to + "/a.tif"));
            Assert.False(File.Exists(root + from + "/a.tif"));
            Assert.Equal(1, db.GetMaxPageNumberForBatch(from));
            Assert.Equal("a.tif", db.SelectBatchDetailWithDocTypeForBatch(to).Rows[1]["FileName"]);
            Assert.Equal(2, db.GetMaxPageNumberForBatch(to));
        }

        [Fact]
        public void DeletingAPageAndADocumentRemovesTheirRowsAndFiles()
        {
            DataAccess db = TestDb.Db;
            string root = NewRoot();
            int id = NewBatch(root, "a.tif", "b.tif", "c.tif");
            System.Data.DataTable pages = db.SelectBatchDetailWithDocTypeForBatch(id);
            int doc = db.CreateNewDocument(id, 0, "Doc");
            // Pages 2 and 3 become the document's pages 1 and 2, while page 1 stays loose, so the
            // two deletions below together cover every file.
            db.UpdateDocumentDetail((int)pages.Rows[1]["Id"], doc, 1);
            db.UpdateDocumentDetail((int)pages.Rows[2]["Id"], doc, 2);

            BatchUtil.DeleteBatchPage(id, (int)pages.Rows[0]["Id"], root);
            BatchUtil.DeleteBatchDocument(id, doc, root, root);

            Assert.Empty(Directory.GetFiles(root + id));
            Assert.Equal(0, db.GetPageCountForBatch(id));
            Assert.False(db.IsDocumentExistForBatch(id));
        }

        [Fact]
        public void DeletingABatchRemovesItsDocumentFilesRowsAndFolder()
        {
            DataAccess db = TestDb.Db;
            string root = NewRoot(), docRoot = NewRoot();
            int id = NewBatch(root, "a.tif");
            int doc = db.CreateNewDocument(id, 0, "Doc");
            db.UpdateDocumentFile(doc, "d.tif", "TIF");
            // Document files sit under docRoot in a folder per hundred document IDs; for example,
            // document 1234 goes in folder 12.
            string docFile = Path.Combine(docRoot, (doc / 100).ToString(), "d.tif");
            Directory.CreateDirectory(Path.GetDirectoryName(docFile));
            File.WriteAllText(docFile, "d");

            BatchUtil.DeleteBatch(id, root, docRoot);

            Assert.False(File.Exists(docFile));
            Assert.False(Directory.Exists(root + id));
            Assert.Equal(0, db.GetDocumentCountForBatch(id));
            Assert.Equal(0, db.GetPageCountForBatch(id));
            // Once the batch row is gone, its name lookup gives an empty string.
            Assert.Equal("", db.GetBatchNameFromID(id));
        }
    }
}

/*
 * Checks DocViewerControl on real image files in a temporary folder: a one-page PNG and a two-page
 * TIFF written with LibTiff, whose page widths tell the pages apart. The first test saves all
 * pages into one multi-page TIFF, deletes the selected page, saves again, and reads both files
 * back to check the page count and the order of widths. The second test checks that a file can be
 * added again after the viewer has been emptied.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using BitMiracle.LibTiff.Classic;
using DocumentViewer;
using Xunit;

namespace Tests
{
    public class DocumentViewerTests
    {
        // A two-page RGB TIFF whose pages are 100 and 120 pixels wide. System.Drawing on Mono
        // cannot write more than one page (SaveAdd is not implemented), so LibTiff writes it.
        static void MakeTwoPageTiff(string strFile)
        {
            // Mode "w" creates or overwrites the file.
            using (Tiff tiff = Tiff.Open(strFile, "w"))
            {
                for (int page = 0; page < 2; page++)
                {
                    // Widths 100 and 120, so each page in a saved file can be identified by its
                    // width.
                    int width = 100 + page * 20;
                    tiff.SetField(TiffTag.IMAGEWIDTH, width);
                    tiff.SetField(TiffTag.IMAGELENGTH, 150);
                    tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
                    tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                    tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
                    tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                    // All 150 rows go into one strip per page.
                    tiff.SetField(TiffTag.ROWSPERSTRIP, 150);
                    tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    // Marks the page as number page of 2.
                    tiff.SetField(TiffTag.PAGENUMBER, page, 2);
                    // An all-zero row, so every page is black; only the sizes are checked.
                    byte[] row = new byte[width * 3];
                    for (int y = 0; y < 150; y++)
                        tiff.WriteScanline(row, y);
                    // Ends the current page; the next SetField calls describe a new one.
                    tiff.WriteDirectory();
                }
            }
        }

        // DocViewerControl.SaveFile writes every page of every file added, in order, and after a
        // page is deleted the pages that are left.
        [Fact]
        public void SavesTheLoadedFilesAsOneMultiPageTiff()
        {
            // A random folder name keeps parallel or repeated runs apart.
            string dir = Path.Combine(Path.GetTempPath(), "DocumentViewerTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                string png = Path.Combine(dir, "first.png");
                using (Bitmap bmp = new Bitmap(80, 150))
                    bmp.Save(png, ImageFormat.Png);
                string twoPages = Path.Combine(dir, "two.tif");
                MakeTwoPageTiff(twoPages);
                string saved = Path.Combine(dir, "saved.tif");
                string savedAfterDelete = Path.Combine(dir, "saved2.tif");

                DocViewerControl viewer = new DocViewerControl();
                viewer.Dock = DockStyle.Fill;
                using (TestDb.Host(viewer))
                {
                    viewer.AddFile(png, true);
                    viewer.AddFile(twoPages, false);
                    // Three pages: one from the PNG and two from the TIFF.
                    Assert.Equal(3, viewer.GetFileCount());

                    viewer.SaveFile(saved);

                    // Adding a file selects its first page: the TIFF's first page is deleted.
                    viewer.DeleteSelectedFile();
                    viewer.SaveFile(savedAfterDelete);
                }

                // The first save holds all pages in the order added: widths 80, 100, 120.
                using (Tiff tiff = Tiff.Open(saved, "r"))
                {
                    Assert.NotNull(tiff);
                    // One TIFF directory per page.
                    Assert.Equal(3, tiff.NumberOfDirectories());
                    Assert.Equal(80, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                    // ReadDirectory moves to the next page and returns false when there is none.
                    Assert.True(tiff.ReadDirectory());
                    Assert.Equal(100, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                    Assert.True(tiff.ReadDirectory());
                    Assert.Equal(120, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                }
                using (Tiff tiff = Tiff.Open(savedAfterDelete, "r"))
                {
                    Assert.NotNull(tiff);
                    // The 100-wide first TIFF page is gone; the PNG page and the 120-wide page
                    // remain, in order.
                    Assert.Equal(2, tiff.NumberOfDirectories());
                    Assert.Equal(80, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                    Assert.True(tiff.ReadDirectory());
                    Assert.Equal(120, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                }
            }
            finally
            {
                // Recursive, so the images and both saved files are removed even when an assert
                // failed.
                Directory.Delete(dir, true);
            }
        }

        // A file added again after every page was deleted shows its pages.
        [Fact]
        public void AddsAFileAgainAfterEveryPageIsDeleted()
        {
            string png = Path.Combine(Path.GetTempPath(), "DocumentViewerTests_" + Path.GetRandomFileName() + ".png");
            try
            {
                using (Bitmap bmp = new Bitmap(80, 150))
                    bmp.Save(png, ImageFormat.Png);

                DocViewerControl viewer = new DocViewerControl();
                viewer.Dock = DockStyle.Fill;
                using (TestDb.Host(viewer))
                {
                    viewer.AddFile(png, true);
                    viewer.DeleteSelectedFile();
                    // Deleting the only page leaves the viewer with no pages.
                    Assert.Equal(0, viewer.GetFileCount());

                    viewer.AddFile(png, false);
                    // The same file can be loaded again into the emptied viewer.
                    Assert.Equal(1, viewer.GetFileCount());
                }
            }
            finally
            {
                File.Delete(png);
            }
        }
    }
}

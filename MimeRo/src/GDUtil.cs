using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Configuration;
using System.Windows.Forms;

using GdPicture;
using log4net;

namespace MimeRo
{
    /// <summary>
    /// Image work on the imaging SDK: page counts, multi-page TIFF, format conversion, saving,
    /// OCR dictionary, and the capture of pages into a batch by import or by the scanner. Page
    /// files of a batch lie under &lt;batch root&gt;&lt;batch id&gt;\, one BatchDetail row each.
    /// </summary>
    public static class GDUtil
    {
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// appSettings key of the folder that the scanner's feeder takes its pages from.
        /// </summary>
        private const string FEEDER_FOLDER_KEY = "ScannerFeederFolder";

        /// <summary>
        /// Placeholder: the licence key of the imaging SDK is not part of the code.
        /// </summary>
        public static string GetGDLicenseKey()
        {
            return "YOUR-GDPICTURE-LICENSE-KEY";
        }

        /// <summary>
        /// Tesseract language of the OCR.
        /// </summary>
        public static string GetConfiguredDictionary()
        {
            return "eng";
        }

        /// <summary>
        /// The tessdata folder that holds the dictionary: a "tessdata" folder beside the program or
        /// TESSDATA_PREFIX; "" when neither holds it, and the OCR then uses its own folder.
        /// </summary>
        public static string GetDictionaryPath()
        {
            ArrayList folders = new ArrayList();
            folders.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tessdata"));
            string strPrefix = Environment.GetEnvironmentVariable("TESSDATA_PREFIX");
            if (strPrefix != null && strPrefix.Length > 0)
            {
                folders.Add(strPrefix);
                folders.Add(Path.Combine(strPrefix, "tessdata"));
            }

            foreach (string strFolder in folders)
            {
                if (File.Exists(Path.Combine(strFolder, GetConfiguredDictionary() + ".traineddata")))
                    return strFolder;
            }
            return "";
        }

        public static void RemoveViewerContextMenuItems(GdViewer gdv)
        {
            gdv.RemoveItemMenu(1);
            gdv.RemoveItemMenu(6);
            gdv.RemoveItemMenu(7);
            gdv.RemoveItemMenu(8);
            gdv.RemoveItemMenu(16);
            gdv.RemoveItemMenu(27);
            gdv.RemoveItemMenu(32);
        }

        /// <summary>
        /// Pages of the image file (1 for a single-page format), 0 when it cannot be read.
        /// </summary>
        public static int GetTiffPageCount(string strFile)
        {
            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            int nImageID = imaging.CreateGdPictureImageFromFile(strFile);
            if (nImageID == 0)
                return 0;
            int nPages = imaging.TiffGetPageCount(nImageID);
            imaging.ReleaseGdPictureImage(nImageID);
            return nPages;
        }

        /// <summary>
        /// Writes every page of the image files, in order, into one multi-page TIFF.
        /// </summary>
        public static void CreateMultiPageTiff(string strFile, ArrayList arrPageFiles)
        {
            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            int nMultiID = 0;
            try
            {
                foreach (string strPageFile in arrPageFiles)
                {
                    int nImageID = imaging.CreateGdPictureImageFromFile(strPageFile);
                    if (nImageID == 0)
                        throw new MimeRo.Exceptions.ApplicationException("Cannot read the page file " + strPageFile);
                    if (nMultiID == 0)
                    {
                        CheckStatus(imaging.TiffSaveAsMultiPageFile(nImageID, strFile, TiffCompression.CompressionAUTO), strFile);
                        nMultiID = nImageID;
                    }
                    else
                    {
                        CheckStatus(imaging.TiffAddToMultiPageFile(nMultiID, nImageID), strFile);
                        imaging.ReleaseGdPictureImage(nImageID);
                    }
                }
            }
            finally
            {
                if (nMultiID != 0)
                {
                    imaging.TiffCloseMultiPageFile(nMultiID);
                    imaging.ReleaseGdPictureImage(nMultiID);
                }
            }
        }

        /// <summary>
        /// Gives the document file in the format the DMS takes. When the file already has it, or
        /// the format is one the imaging cannot write (PDF), the file itself is returned and
        /// strResultFormat becomes its own format; otherwise the file is converted into the temp
        /// folder (a TIFF keeps all pages, STIF is written as TIFF) and the copy is returned.
        /// </summary>
        public static string ConvertFileToFormat(string strDocName, string strDocFormat, string strDMSFormat, string strFileName, string strTempFolder, ref string strResultFormat)
        {
            string strSource = strDocFormat.Trim().ToUpper();
            string strTarget = strDMSFormat.Trim().ToUpper();
            string strTargetFile = strTarget == "STIF" ? "TIF" : strTarget;
            if (strSource == strTargetFile || GetExtension(strTargetFile) == "")
            {
                if (strSource != strTargetFile)
                    strResultFormat = strSource;
                return strFileName;
            }

            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            int nImageID = imaging.CreateGdPictureImageFromFile(strFileName);
            if (nImageID == 0)
            {
                strResultFormat = strSource;
                return strFileName;
            }
            try
            {
                Directory.CreateDirectory(strTempFolder);
                string strConverted = ICUtil.AppendSlash(strTempFolder) + Guid.NewGuid().ToString() + "." + GetExtension(strTargetFile);
                SaveImageToFile(nImageID, strTargetFile, strConverted);
                strResultFormat = strTarget;
                return strConverted;
            }
            finally
            {
                imaging.ReleaseGdPictureImage(nImageID);
            }
        }

        /// <summary>
        /// Writes the image as TIF (every page), JPG, PNG or BMP; an unknown format is written as
        /// TIFF. Throws when it cannot be written.
        /// </summary>
        public static void SaveImageToFile(int nImageID, string strFormat, string strFilePath)
        {
            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            GdPictureStatus status;
            switch (strFormat.Trim().ToUpper())
            {
                case "JPG":
                case "JPEG":
                    status = imaging.SaveAsJPEG(nImageID, strFilePath, 90);
                    break;
                case "PNG":
                    status = imaging.SaveAsPNG(nImageID, strFilePath);
                    break;
                case "BMP":
                    status = imaging.SaveAsBMP(nImageID, strFilePath);
                    break;
                default:
                    status = imaging.SaveAsTIFF(nImageID, strFilePath, TiffCompression.CompressionAUTO);
                    break;
            }
            CheckStatus(status, strFilePath);
        }

        private static void CheckStatus(GdPictureStatus status, string strFile)
        {
            if (status != GdPictureStatus.OK)
                throw new MimeRo.Exceptions.ApplicationException("Imaging error " + status + " on " + strFile);
        }

        /// <summary>
        /// File extension of a page format: tif, jpg, png or bmp; "" for one that cannot be
        /// written.
        /// </summary>
        private static string GetExtension(string strFormat)
        {
            switch (strFormat)
            {
                case "TIF": return "tif";
                case "JPG": return "jpg";
                case "PNG": return "png";
                case "BMP": return "bmp";
            }
            return "";
        }

        /// <summary>
        /// The page format of a loaded image; a GIF page is kept as PNG.
        /// </summary>
        private static string GetPageFormat(GdPictureImaging imaging, int nImageID)
        {
            switch (imaging.GetImageFormat(nImageID))
            {
                case DocumentFormat.DocumentFormatJPEG: return "JPG";
                case DocumentFormat.DocumentFormatPNG: return "PNG";
                case DocumentFormat.DocumentFormatBMP: return "BMP";
                case DocumentFormat.DocumentFormatGIF: return "PNG";
            }
            return "TIF";
        }

        /// <summary>
        /// A new one-page image holding the selected page of the image.
        /// </summary>
        private static int CopySelectedPage(GdPictureImaging imaging, int nImageID)
        {
            using (Bitmap page = imaging.GetBitmapFromGdPictureImage(nImageID))
                return imaging.CreateGdPictureImageFromBitmap(page);
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Import
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Adds each page of the image file to the batch as a page file of its own (a multi-page
        /// TIFF is split, a single-page file is copied as it is) with its BatchDetail row; with a
        /// document id above 0 the pages are appended to that document. The progress bar runs
        /// over its range as the pages are added.
        /// </summary>
        public static void ImportImage(string strFile, string strBatchRootFolder, int nBatchID, int nDocID, ProgressBar progressBar)
        {
            logManager.Info("Import Image");
            logManager.Debug("File - " + strFile);
            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            int nImageID = imaging.CreateGdPictureImageFromFile(strFile);
            if (nImageID == 0)
                throw new MimeRo.Exceptions.ApplicationException("Cannot read the image file " + strFile);
            try
            {
                string strBatchFolder = strBatchRootFolder + nBatchID + "\\";
                Directory.CreateDirectory(strBatchFolder);
                string strFormat = GetPageFormat(imaging, nImageID);
                bool bCopy = imaging.GetImageFormat(nImageID) != DocumentFormat.DocumentFormatGIF;
                int nPages = imaging.TiffGetPageCount(nImageID);
                for (int nPage = 1; nPage <= nPages; nPage++)
                {
                    string strPageFile = Guid.NewGuid().ToString() + "." + GetExtension(strFormat);
                    if (nPages == 1 && bCopy)
                    {
                        File.Copy(strFile, strBatchFolder + strPageFile);
                    }
                    else
                    {
                        imaging.TiffSelectPage(nImageID, nPage);
                        int nPageID = CopySelectedPage(imaging, nImageID);
                        try
                        {
                            SaveImageToFile(nPageID, strFormat, strBatchFolder + strPageFile);
                        }
                        finally
                        {
                            imaging.ReleaseGdPictureImage(nPageID);
                        }
                    }
                    AddPageToBatch(nBatchID, nDocID, strFormat, strPageFile);

                    if (progressBar != null)
                        progressBar.Value = progressBar.Minimum + (progressBar.Maximum - progressBar.Minimum) * nPage / nPages;
                }
            }
            finally
            {
                imaging.ReleaseGdPictureImage(nImageID);
            }
        }

        /// <summary>
        /// The BatchDetail row of a page file in the batch folder; with a document id above 0 the
        /// page becomes that document's last page.
        /// </summary>
        private static void AddPageToBatch(int nBatchID, int nDocID, string strFormat, string strPageFile)
        {
            DataAccess dbManager = ControlManager.Instance.GetDBManager();
            dbManager.AddNewBatchDetail(nBatchID, strFormat, strPageFile);
            if (nDocID <= 0)
                return;

            int nDocPages = dbManager.SelectBatchDetailsByDocumentBatchAndStatus(nDocID, nBatchID, "A").Rows.Count;
            foreach (DataRow row in dbManager.SelectBatchDetailWithDocTypeForBatch(nBatchID).Rows)
            {
                if (row["FileName"].ToString() == strPageFile)
                {
                    dbManager.UpdateDocumentDetail(ICUtil.StringToInteger(row["Id"].ToString()), nDocID, nDocPages + 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Copies each page of the image file into the folder as a page file of its own, for the
        /// batch import that makes batches of them; returns a ScannedFile for each.
        /// </summary>
        public static ArrayList BatchImportImage(string strFile, string strFolder)
        {
            ArrayList files = new ArrayList();
            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            int nImageID = imaging.CreateGdPictureImageFromFile(strFile);
            if (nImageID == 0)
                throw new MimeRo.Exceptions.ApplicationException("Cannot read the image file " + strFile);
            try
            {
                string strFormat = GetPageFormat(imaging, nImageID);
                int nPages = imaging.TiffGetPageCount(nImageID);
                for (int nPage = 1; nPage <= nPages; nPage++)
                {
                    imaging.TiffSelectPage(nImageID, nPage);
                    int nPageID = CopySelectedPage(imaging, nImageID);
                    try
                    {
                        files.Add(SavePage(imaging, nPageID, strFormat, strFolder));
                    }
                    finally
                    {
                        imaging.ReleaseGdPictureImage(nPageID);
                    }
                }
            }
            finally
            {
                imaging.ReleaseGdPictureImage(nImageID);
            }
            return files;
        }

        private static ScannedFile SavePage(GdPictureImaging imaging, int nPageID, string strFormat, string strFolder)
        {
            strFolder = ICUtil.AppendSlash(strFolder);
            Directory.CreateDirectory(strFolder);
            string strPageFile = Guid.NewGuid().ToString() + "." + GetExtension(strFormat);
            SaveImageToFile(nPageID, strFormat, strFolder + strPageFile);
            return new ScannedFile(strPageFile, strFolder + strPageFile, strFormat);
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Scanning
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Scans into the batch (or the document, when its id is above 0): every page the
        /// feeder holds with the document feeder on, one page with it off, each made as the
        /// profile says (see AcquirePages) and added as a page file with its BatchDetail row.
        /// </summary>
        public static void ScanImagesWithPopup(int nBatchID, int nDocID, ScanProfile profile, string strBatchRootFolder, string strTempFolder)
        {
            logManager.Info("Scan Images");
            string strBatchFolder = strBatchRootFolder + nBatchID + "\\";
            foreach (ScannedFile page in AcquirePages(profile, strBatchFolder))
                AddPageToBatch(nBatchID, nDocID, page.Format, page.FileName);
        }

        /// <summary>
        /// Scans one page and writes it over the page file strOldFile, in that file's format, so
        /// the page keeps its row and its place.
        /// </summary>
        public static void ReScanImagesWithPopup(int nBatchID, int nDocID, ScanProfile profile, string strBatchRootFolder, string strTempFolder, string strOldFile)
        {
            logManager.Info("ReScan Image");
            logManager.Debug("File - " + strOldFile);
            string strFormat = Path.GetExtension(strOldFile).TrimStart('.').ToUpper();
            if (strFormat == "TIFF")
                strFormat = "TIF";
            if (strFormat == "JPEG")
                strFormat = "JPG";

            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            TwainScanner scanner = OpenScanner();
            int nImageID = scanner.AcquireNextPage();
            if (nImageID == 0)
                throw new MimeRo.Exceptions.ApplicationException("The scanner feeder is empty.");
            int nPageID = 0;
            try
            {
                nPageID = CopySelectedPage(imaging, nImageID);
                ApplyProfile(imaging, nPageID, profile);
                string strTempFile = ICUtil.AppendSlash(strTempFolder) + Guid.NewGuid().ToString() + "." + GetExtension(strFormat);
                Directory.CreateDirectory(ICUtil.AppendSlash(strTempFolder));
                SaveImageToFile(nPageID, strFormat, strTempFile);
                File.Copy(strTempFile, strOldFile, true);
                ICUtil.SafeDeleteFile(strTempFile);
            }
            finally
            {
                if (nPageID != 0)
                    imaging.ReleaseGdPictureImage(nPageID);
                imaging.ReleaseGdPictureImage(nImageID);
            }
        }

        /// <summary>
        /// Scans the pages into the folder, for the batch scan that makes batches of them;
        /// returns a ScannedFile for each.
        /// </summary>
        public static ArrayList BatchScanImages(ScanProfile profile, string strFolder)
        {
            logManager.Info("Batch Scan Images");
            return AcquirePages(profile, strFolder);
        }

        /// <summary>
        /// The scanner, whose feeder is the folder named by the ScannerFeederFolder setting
        /// (relative to the program's folder unless rooted).
        /// </summary>
        private static TwainScanner OpenScanner()
        {
            string strFeeder = ConfigurationManager.AppSettings[FEEDER_FOLDER_KEY];
            if (strFeeder == null || strFeeder.Trim().Length == 0)
                throw new MimeRo.Exceptions.ApplicationException("No scanner is configured (appSettings " + FEEDER_FOLDER_KEY + ").");
            strFeeder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFeeder.Trim());
            if (!Directory.Exists(strFeeder))
                throw new MimeRo.Exceptions.ApplicationException("The scanner feeder folder " + strFeeder + " does not exist.");
            return new TwainScanner(strFeeder);
        }

        /// <summary>
        /// Takes pages from the feeder (all of them with the profile's document feeder on, else
        /// one sheet) and writes each into the folder in the profile's format, after making it
        /// as the profile says. With blank-page removal on, a page whose share of dark pixels is
        /// under BPThreshold thousandths of a percent (5, i.e. 0.005 %, about one printed
        /// character on a page at 300 dpi, when the profile gives 0) is dropped. Each page of a multi-page sheet becomes a file of its own. Throws when the
        /// feeder gives nothing.
        /// </summary>
        private static ArrayList AcquirePages(ScanProfile profile, string strFolder)
        {
            ArrayList files = new ArrayList();
            string strFormat = profile.GetProfileFormat().Trim().ToUpper();
            if (GetExtension(strFormat) == "")
                strFormat = "TIF";
            double dBlankThreshold = (profile.GetProfileBPThreshold() > 0 ? profile.GetProfileBPThreshold() : 5) / 1000.0;

            GdPictureImaging imaging = new GdPictureImaging();
            imaging.SetLicenseNumber(GetGDLicenseKey());
            TwainScanner scanner = OpenScanner();
            int nSheets = 0;
            while (scanner.HasMorePages && (profile.GetProfileUseADF() || nSheets == 0))
            {
                int nImageID = scanner.AcquireNextPage();
                if (nImageID == 0)
                    break;
                nSheets++;
                try
                {
                    int nPages = imaging.TiffGetPageCount(nImageID);
                    for (int nPage = 1; nPage <= nPages; nPage++)
                    {
                        imaging.TiffSelectPage(nImageID, nPage);
                        int nPageID = CopySelectedPage(imaging, nImageID);
                        try
                        {
                            if (profile.GetProfileBPRemove() && imaging.IsBlank(nPageID, dBlankThreshold))
                            {
                                logManager.Debug("Blank page dropped - " + scanner.LastAcquiredFile);
                                continue;
                            }
                            ApplyProfile(imaging, nPageID, profile);
                            files.Add(SavePage(imaging, nPageID, strFormat, strFolder));
                        }
                        finally
                        {
                            imaging.ReleaseGdPictureImage(nPageID);
                        }
                    }
                }
                finally
                {
                    imaging.ReleaseGdPictureImage(nImageID);
                }
            }
            if (nSheets == 0)
                throw new MimeRo.Exceptions.ApplicationException("The scanner feeder is empty.");
            return files;
        }

        /// <summary>
        /// The profile's settings that an image file can carry: the resolution (a page that gave
        /// one is scaled to the profile's, a page that gave none, read as 96 dpi, is marked with
        /// it) and the colour (Black&amp;White, Grayscale; Color keeps the page).
        /// </summary>
        private static void ApplyProfile(GdPictureImaging imaging, int nPageID, ScanProfile profile)
        {
            float fResolution = profile.GetProfileResolution();
            float fPageResolution = imaging.GetHorizontalResolution(nPageID);
            if (fResolution > 0 && fPageResolution != fResolution)
            {
                if (fPageResolution != 96f)
                    imaging.Scale(nPageID, fResolution * 100f / fPageResolution, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
                imaging.SetResolution(nPageID, fResolution, fResolution);
            }

            string strColor = profile.GetProfileColor().Trim().ToUpper();
            if (strColor == "BLACK&WHITE")
                imaging.ConvertTo1Bpp(nPageID);
            else if (strColor == "GRAYSCALE")
                imaging.ConvertToGrayscale(nPageID);
        }
    }
}

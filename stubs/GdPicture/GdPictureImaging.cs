// Stand-in for the commercial imaging SDK (namespace GdPicture): GdPictureImaging, the
// image-processing object. Written from how the callers use it. Images live in a store shared
// with GdViewer and are named by integer ids (0 = none). A multi-page TIFF keeps all its pages;
// TiffSelectPage picks the page that every edit, query and single-page save works on.
// Loading and editing use System.Drawing; TIFF is read and written with LibTiff.NET; OCR runs
// Debian's `tesseract` command.

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace GdPicture
{
    public class GdPictureImaging
    {
        private Rectangle _roi = Rectangle.Empty;

        /// <summary>The stand-in needs no licence: the number is not used.</summary>
        public void SetLicenseNumber(string licenseNumber)
        {
        }

        #region Creating and releasing

        /// <summary>Loads TIFF (all pages), PNG, JPEG, BMP or GIF. Returns 0 when the file cannot be read (PDF included).</summary>
        public int CreateGdPictureImageFromFile(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return 0;
                return ImageStore.Add(GdImage.FromFile(filePath));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>A new one-page image holding a copy of the bitmap; 0 on failure.</summary>
        public int CreateGdPictureImageFromBitmap(Bitmap bitmap)
        {
            try
            {
                if (bitmap == null) return 0;
                return ImageStore.Add(GdImage.FromBitmap(bitmap, DocumentFormat.DocumentFormatBMP));
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>A copy of the selected page as a new Bitmap (the caller disposes it); null if the id is unknown.</summary>
        public Bitmap GetBitmapFromGdPictureImage(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img == null ? null : Pixels.Copy(img.Page);
        }

        /// <summary>A new image with the same pages, page selection and format; 0 if the id is unknown.</summary>
        public int CreateClonedGdPictureImage(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img == null ? 0 : ImageStore.Add(img.Clone());
        }

        /// <summary>Frees the image (and closes a multi-page TIFF still open on it).</summary>
        public GdPictureStatus ReleaseGdPictureImage(int imageId)
        {
            return ImageStore.Release(imageId) ? GdPictureStatus.OK : GdPictureStatus.InvalidParameter;
        }

        #endregion

        #region Queries

        public DocumentFormat GetImageFormat(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img == null ? DocumentFormat.DocumentFormatUNKNOWN : img.Format;
        }

        /// <summary>Dots per inch of the selected page (96 when the file gave none).</summary>
        public float GetHorizontalResolution(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img == null ? 0f : img.Page.HorizontalResolution;
        }

        public float GetVerticalResolution(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img == null ? 0f : img.Page.VerticalResolution;
        }

        public GdPictureStatus SetResolution(int imageId, float horizontalDpi, float verticalDpi)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null || horizontalDpi <= 0 || verticalDpi <= 0) return GdPictureStatus.InvalidParameter;
            img.Page.SetResolution(horizontalDpi, verticalDpi);
            return GdPictureStatus.OK;
        }

        /// <summary>
        /// True when the share of dark pixels (luminance under 128) on the selected page is below
        /// thresholdPercent, e.g. 0.5 means "fewer than 0.5 % dark pixels". False for an unknown id.
        /// </summary>
        public bool IsBlank(int imageId, double thresholdPercent)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return false;
            int[] px = Pixels.Read(img.Page);
            long dark = 0;
            for (int i = 0; i < px.Length; i++)
                if (Pixels.Luma(px[i]) < 128) dark++;
            return dark * 100.0 / px.Length < thresholdPercent;
        }

        #endregion

        #region Editing (selected page)

        /// <summary>Keeps the given rectangle (clipped to the page) of the selected page.</summary>
        public GdPictureStatus Crop(int imageId, int left, int top, int width, int height)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return GdPictureStatus.InvalidParameter;
            Bitmap page = img.Page;
            Rectangle r = Rectangle.Intersect(new Rectangle(left, top, width, height), new Rectangle(0, 0, page.Width, page.Height));
            if (r.Width <= 0 || r.Height <= 0) return GdPictureStatus.InvalidParameter;
            img.ReplacePage(Pixels.CopyRegion(page, r));
            return GdPictureStatus.OK;
        }

        /// <summary>Rotates the selected page clockwise by the angle in degrees; other than right angles the corners are filled white.</summary>
        public GdPictureStatus RotateAngle(int imageId, float angle)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return GdPictureStatus.InvalidParameter;
            double a = angle % 360.0;
            if (a < 0) a += 360.0;
            if (a == 0) return GdPictureStatus.OK;
            Bitmap page = Pixels.Copy(img.Page);
            float hres = page.HorizontalResolution, vres = page.VerticalResolution;
            if (a == 90 || a == 180 || a == 270)
            {
                page.RotateFlip(a == 90 ? RotateFlipType.Rotate90FlipNone : a == 180 ? RotateFlipType.Rotate180FlipNone : RotateFlipType.Rotate270FlipNone);
                if (a == 180) Pixels.SetResolution(page, hres, vres);
                else Pixels.SetResolution(page, vres, hres);
                img.ReplacePage(page);
                return GdPictureStatus.OK;
            }
            double rad = a * Math.PI / 180.0;
            double cos = Math.Abs(Math.Cos(rad)), sin = Math.Abs(Math.Sin(rad));
            int w = (int)Math.Ceiling(page.Width * cos + page.Height * sin);
            int h = (int)Math.Ceiling(page.Width * sin + page.Height * cos);
            Bitmap rotated = Pixels.New(w, h, hres, vres);
            using (Graphics g = Graphics.FromImage(rotated))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TranslateTransform(w / 2f, h / 2f);
                g.RotateTransform((float)a);
                g.DrawImage(page, new Rectangle(-page.Width / 2, -page.Height / 2, page.Width, page.Height), 0, 0, page.Width, page.Height, GraphicsUnit.Pixel);
            }
            page.Dispose();
            img.ReplacePage(rotated);
            return GdPictureStatus.OK;
        }

        /// <summary>Resizes the selected page to the given percentage (150 = one and a half times); the resolution stays.</summary>
        public GdPictureStatus Scale(int imageId, float percent, InterpolationMode interpolation)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null || percent <= 0) return GdPictureStatus.InvalidParameter;
            Bitmap page = img.Page;
            int w = Math.Max(1, (int)Math.Round(page.Width * percent / 100.0));
            int h = Math.Max(1, (int)Math.Round(page.Height * percent / 100.0));
            Bitmap scaled = Pixels.New(w, h, page.HorizontalResolution, page.VerticalResolution);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.Clear(Color.White);
                g.InterpolationMode = interpolation == InterpolationMode.Invalid ? InterpolationMode.HighQualityBicubic : interpolation;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                using (ImageAttributes attr = new ImageAttributes())
                {
                    attr.SetWrapMode(WrapMode.TileFlipXY); // no grey fringe at the edges
                    g.DrawImage(page, new Rectangle(0, 0, w, h), 0, 0, page.Width, page.Height, GraphicsUnit.Pixel, attr);
                }
            }
            img.ReplacePage(scaled);
            return GdPictureStatus.OK;
        }

        /// <summary>Fills a rectangle of the selected page; a translucent colour is blended over the page.</summary>
        public GdPictureStatus DrawFilledRectangle(int imageId, int left, int top, int width, int height, Color color, bool antiAlias)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return GdPictureStatus.InvalidParameter;
            using (Graphics g = Graphics.FromImage(img.Page))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.CompositingMode = CompositingMode.SourceOver;
                g.SmoothingMode = antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                g.FillRectangle(brush, left, top, width, height);
            }
            return GdPictureStatus.OK;
        }

        /// <summary>Makes the selected page pure black and white (luminance under 128 is black). Saved TIFF pages then become 1 bit.</summary>
        public GdPictureStatus ConvertTo1Bpp(int imageId)
        {
            return MapPixels(imageId, true);
        }

        /// <summary>Makes the selected page grey. Saved TIFF pages then become 8-bit grey.</summary>
        public GdPictureStatus ConvertToGrayscale(int imageId)
        {
            return MapPixels(imageId, false);
        }

        private static GdPictureStatus MapPixels(int imageId, bool blackWhite)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return GdPictureStatus.InvalidParameter;
            Bitmap page = img.Page;
            int[] px = Pixels.Read(page);
            for (int i = 0; i < px.Length; i++)
            {
                int l = Pixels.Luma(px[i]);
                if (blackWhite) l = l < 128 ? 0 : 255;
                px[i] = unchecked((int)0xFF000000) | (l << 16) | (l << 8) | l;
            }
            Pixels.Write(page, px);
            return GdPictureStatus.OK;
        }

        #endregion

        #region Region of interest

        /// <summary>
        /// Region (in pixels of the image it is used on) that the next OCR calls of this object read.
        /// It stays until ResetROI or another SetROI. Width or height of 0 means the whole page.
        /// </summary>
        public void SetROI(int left, int top, int width, int height)
        {
            _roi = new Rectangle(left, top, width, height);
        }

        public void ResetROI()
        {
            _roi = Rectangle.Empty;
        }

        #endregion

        #region TIFF pages

        public bool TiffIsMultiPage(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img != null && img.PageCount > 1;
        }

        public int TiffGetPageCount(int imageId)
        {
            GdImage img = ImageStore.Get(imageId);
            return img == null ? 0 : img.PageCount;
        }

        /// <summary>Selects the page (1-based) that edits, queries and displays use.</summary>
        public GdPictureStatus TiffSelectPage(int imageId, int page)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return GdPictureStatus.InvalidParameter;
            try
            {
                if (!img.SelectPage(page)) return GdPictureStatus.InvalidParameter;
                Bitmap decoded = img.Page; // decode now so a bad page fails here
                return GdPictureStatus.OK;
            }
            catch (Exception)
            {
                return GdPictureStatus.GenericError;
            }
        }

        /// <summary>
        /// Creates a multi-page TIFF with all pages of the image (edited ones as edited) and keeps it
        /// open, with this image
        /// as its handle, for TiffAddToMultiPageFile; TiffCloseMultiPageFile (or releasing the
        /// handle image) finishes the file.
        /// </summary>
        public GdPictureStatus TiffSaveAsMultiPageFile(int imageId, string filePath, TiffCompression compression)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null || string.IsNullOrEmpty(filePath)) return GdPictureStatus.InvalidParameter;
            try
            {
                if (img.Writer != null) img.Writer.Close();
                img.Writer = new TiffPageWriter(filePath, compression);
                img.Writer.AddPages(img);
                return GdPictureStatus.OK;
            }
            catch (Exception)
            {
                if (img.Writer != null) img.Writer.Close();
                img.Writer = null;
                return GdPictureStatus.GenericError;
            }
        }

        /// <summary>Appends all pages of addedImageId to the file opened on multiPageImageId. The added image may be released at once.</summary>
        public GdPictureStatus TiffAddToMultiPageFile(int multiPageImageId, int addedImageId)
        {
            GdImage multi = ImageStore.Get(multiPageImageId);
            GdImage added = ImageStore.Get(addedImageId);
            if (multi == null || multi.Writer == null || added == null) return GdPictureStatus.InvalidParameter;
            try
            {
                multi.Writer.AddPages(added);
                return GdPictureStatus.OK;
            }
            catch (Exception)
            {
                return GdPictureStatus.GenericError;
            }
        }

        public GdPictureStatus TiffCloseMultiPageFile(int multiPageImageId)
        {
            GdImage multi = ImageStore.Get(multiPageImageId);
            if (multi == null || multi.Writer == null) return GdPictureStatus.InvalidParameter;
            try
            {
                multi.Writer.Close();
                return GdPictureStatus.OK;
            }
            catch (Exception)
            {
                return GdPictureStatus.GenericError;
            }
            finally
            {
                multi.Writer = null;
            }
        }

        #endregion

        #region Saving

        /// <summary>
        /// Writes the selected page as a one-page TIFF (like the other SaveAs calls). To write all
        /// pages, use TiffSaveAsMultiPageFile then TiffCloseMultiPageFile. Black-and-white pages are
        /// written with 1 bit per pixel, grey ones with 8, others as RGB.
        /// </summary>
        public GdPictureStatus SaveAsTIFF(int imageId, string filePath, TiffCompression compression)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null || string.IsNullOrEmpty(filePath)) return GdPictureStatus.InvalidParameter;
            try
            {
                // Written to a temporary file first, so the source file may be the target.
                string tmp = filePath + ".tmp" + Guid.NewGuid().ToString("N");
                TiffCodec.WriteFile(tmp, img.Page, compression);
                ReplaceFile(tmp, filePath);
                return GdPictureStatus.OK;
            }
            catch (Exception)
            {
                return GdPictureStatus.GenericError;
            }
        }

        /// <summary>Writes the selected page as PNG.</summary>
        public GdPictureStatus SaveAsPNG(int imageId, string filePath)
        {
            return SaveWithGdi(imageId, filePath, ImageFormat.Png, 0);
        }

        /// <summary>Writes the selected page as JPEG; quality 1-100.</summary>
        public GdPictureStatus SaveAsJPEG(int imageId, string filePath, int quality)
        {
            return SaveWithGdi(imageId, filePath, ImageFormat.Jpeg, quality);
        }

        /// <summary>Writes the selected page as a 24-bit BMP.</summary>
        public GdPictureStatus SaveAsBMP(int imageId, string filePath)
        {
            return SaveWithGdi(imageId, filePath, ImageFormat.Bmp, 0);
        }

        private static GdPictureStatus SaveWithGdi(int imageId, string filePath, ImageFormat format, int quality)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null || string.IsNullOrEmpty(filePath)) return GdPictureStatus.InvalidParameter;
            try
            {
                string tmp = filePath + ".tmp" + Guid.NewGuid().ToString("N");
                // Saved through a managed stream, so that MONO_IOMAP maps the backslash paths.
                using (FileStream fs = File.Create(tmp))
                if (format.Guid == ImageFormat.Png.Guid)
                {
                    img.Page.Save(fs, ImageFormat.Png);
                }
                else
                {
                    using (Bitmap rgb = Pixels.ToRgb24(img.Page))
                    {
                        if (format.Guid == ImageFormat.Jpeg.Guid)
                        {
                            ImageCodecInfo codec = null;
                            foreach (ImageCodecInfo c in ImageCodecInfo.GetImageEncoders())
                                if (c.FormatID == ImageFormat.Jpeg.Guid) codec = c;
                            if (quality < 1 || quality > 100) quality = 90;
                            using (EncoderParameters ep = new EncoderParameters(1))
                            {
                                ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                                if (codec != null) rgb.Save(fs, codec, ep);
                                else rgb.Save(fs, ImageFormat.Jpeg);
                            }
                        }
                        else rgb.Save(fs, format);
                    }
                }
                ReplaceFile(tmp, filePath);
                return GdPictureStatus.OK;
            }
            catch (Exception)
            {
                return GdPictureStatus.GenericError;
            }
        }

        private static void ReplaceFile(string tmp, string target)
        {
            if (File.Exists(target)) File.Delete(target);
            File.Move(tmp, target);
        }

        #endregion

        #region OCR

        /// <summary>
        /// Reads the text of the selected page (or of the region set by SetROI) with Debian's
        /// `tesseract` command and returns it trimmed, "" on any failure. dictionary names the
        /// tesseract language ("eng"); dictionaryPath is used as tessdata folder when it holds
        /// that language's .traineddata, else (as when it is "") tesseract uses its own folder.
        /// charWhitelist is not used (the callers pass "").
        /// </summary>
        public string OCRTesseractDoOCR(int imageId, string dictionary, string dictionaryPath, string charWhitelist)
        {
            GdImage img = ImageStore.Get(imageId);
            if (img == null) return "";
            string png = Path.Combine(Path.GetTempPath(), "gdocr_" + Guid.NewGuid().ToString("N") + ".png");
            try
            {
                Bitmap page = img.Page;
                Rectangle area = new Rectangle(0, 0, page.Width, page.Height);
                if (_roi.Width > 0 && _roi.Height > 0)
                {
                    area = Rectangle.Intersect(_roi, area);
                    if (area.Width <= 0 || area.Height <= 0) return "";
                }
                // A white margin round the region helps tesseract read text cut close.
                const int margin = 10;
                using (Bitmap region = Pixels.New(area.Width + 2 * margin, area.Height + 2 * margin, page.HorizontalResolution, page.VerticalResolution))
                {
                    using (Graphics g = Graphics.FromImage(region))
                    {
                        g.Clear(Color.White);
                        g.DrawImage(page, new Rectangle(margin, margin, area.Width, area.Height), area, GraphicsUnit.Pixel);
                    }
                    region.Save(png, ImageFormat.Png);
                }

                string lang = dictionary;
                string tessdataDir = null;
                if (!string.IsNullOrEmpty(dictionaryPath) && File.Exists(Path.Combine(dictionaryPath, lang + ".traineddata")))
                    tessdataDir = dictionaryPath;
                int dpi = (int)Math.Round(page.HorizontalResolution);
                if (dpi < 70) dpi = 70;
                if (dpi > 2400) dpi = 2400;

                StringBuilder args = new StringBuilder();
                args.Append(Quote(png)).Append(" stdout -l ").Append(lang).Append(" --dpi ").Append(dpi);
                if (tessdataDir != null) args.Append(" --tessdata-dir ").Append(Quote(tessdataDir));

                string output;
                if (Run("tesseract", args.ToString(), 120000, out output) != 0) return "";
                return output.Trim(' ', '\t', '\r', '\n', '\f');
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                try { if (File.Exists(png)) File.Delete(png); } catch (Exception) { }
            }
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>Runs a command, returns its exit code (-1 if it could not run or timed out) and its standard output.</summary>
        private static int Run(string file, string arguments, int timeoutMs, out string stdout)
        {
            stdout = "";
            ProcessStartInfo psi = new ProcessStartInfo(file, arguments);
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.StandardOutputEncoding = Encoding.UTF8;
            using (Process p = new Process())
            {
                p.StartInfo = psi;
                p.ErrorDataReceived += delegate { };
                if (!p.Start()) return -1;
                p.BeginErrorReadLine();
                System.Threading.Tasks.Task<string> read = p.StandardOutput.ReadToEndAsync();
                if (!p.WaitForExit(timeoutMs))
                {
                    try { p.Kill(); } catch (Exception) { }
                    return -1;
                }
                p.WaitForExit();
                stdout = read.Result;
                return p.ExitCode;
            }
        }

        #endregion
    }
}

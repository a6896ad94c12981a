// Stand-in for the commercial imaging SDK (namespace GdPicture): the image store shared by
// GdPictureImaging and GdViewer, the in-memory image (pages of one source), and the TIFF
// reading and writing done with BitMiracle.LibTiff.NET (System.Drawing on Mono cannot write
// multi-page TIFF). Internal: callers only see integer image ids.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace GdPicture
{
    /// <summary>
    /// Images by integer id, shared by every GdPictureImaging and GdViewer in the process.
    /// Ids start at 1 and are never reused; 0 means "no image".
    /// </summary>
    internal static class ImageStore
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<int, GdImage> _images = new Dictionary<int, GdImage>();
        private static int _lastId = 0;

        public static int Add(GdImage image)
        {
            if (image == null) return 0;
            lock (_lock)
            {
                _lastId++;
                _images[_lastId] = image;
                return _lastId;
            }
        }

        public static GdImage Get(int id)
        {
            lock (_lock)
            {
                GdImage image;
                return _images.TryGetValue(id, out image) ? image : null;
            }
        }

        public static bool Release(int id)
        {
            GdImage image;
            lock (_lock)
            {
                if (!_images.TryGetValue(id, out image)) return false;
                _images.Remove(id);
            }
            image.Dispose();
            return true;
        }
    }

    /// <summary>
    /// One image: the pages of one source (a multi-page TIFF keeps all its pages) and the
    /// selected page, which every edit works on. TIFF pages are decoded from the file's bytes
    /// when first used, so the source file is never kept open or locked.
    /// </summary>
    internal sealed class GdImage : IDisposable
    {
        private byte[] _tiffBytes;
        private int _pageCount;
        private int _current = 1;
        private Dictionary<int, Bitmap> _pages = new Dictionary<int, Bitmap>();

        public DocumentFormat Format;
        /// <summary>Multi-page TIFF file opened by TiffSaveAsMultiPageFile with this image as handle.</summary>
        public TiffPageWriter Writer;

        private GdImage() { }

        public int PageCount { get { return _pageCount; } }
        public int CurrentPage { get { return _current; } }

        public static GdImage FromFile(string path)
        {
            return FromBytes(File.ReadAllBytes(path));
        }

        public static GdImage FromBytes(byte[] data)
        {
            DocumentFormat format = Sniff(data);
            GdImage image = new GdImage();
            image.Format = format;
            if (format == DocumentFormat.DocumentFormatPDF)
                throw new NotSupportedException("PDF is not rendered by this imaging stand-in");
            if (format == DocumentFormat.DocumentFormatTIFF)
            {
                image._tiffBytes = data;
                image._pageCount = TiffCodec.CountPages(data);
                if (image._pageCount < 1) throw new InvalidDataException("TIFF has no pages");
                image.GetPage(1); // fail now, not later, when the first page cannot be read
                return image;
            }
            using (MemoryStream ms = new MemoryStream(data))
            using (Image src = Image.FromStream(ms))
            {
                // Each page loaded here is turned into 32 bpp ARGB, so the bit depth of the source
                // is lost, unlike the real library, which keeps an image in its own pixel format
                // until one of its conversion functions is called.
                image._pages[1] = Pixels.ToArgb32(src);
            }
            image._pageCount = 1;
            if (format == DocumentFormat.DocumentFormatUNKNOWN) image.Format = DocumentFormat.DocumentFormatBMP;
            return image;
        }

        /// <summary>A one-page image holding a copy of the bitmap.</summary>
        public static GdImage FromBitmap(Image bitmap, DocumentFormat format)
        {
            GdImage image = new GdImage();
            image.Format = format;
            image._pages[1] = Pixels.ToArgb32(bitmap);
            image._pageCount = 1;
            return image;
        }

        private static DocumentFormat Sniff(byte[] d)
        {
            if (d.Length >= 4 && ((d[0] == 0x49 && d[1] == 0x49 && d[2] == 0x2A && d[3] == 0) ||
                                  (d[0] == 0x4D && d[1] == 0x4D && d[2] == 0 && d[3] == 0x2A)))
                return DocumentFormat.DocumentFormatTIFF;
            if (d.Length >= 4 && d[0] == 0x25 && d[1] == 0x50 && d[2] == 0x44 && d[3] == 0x46) return DocumentFormat.DocumentFormatPDF;
            if (d.Length >= 4 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47) return DocumentFormat.DocumentFormatPNG;
            if (d.Length >= 2 && d[0] == 0xFF && d[1] == 0xD8) return DocumentFormat.DocumentFormatJPEG;
            if (d.Length >= 2 && d[0] == 0x42 && d[1] == 0x4D) return DocumentFormat.DocumentFormatBMP;
            if (d.Length >= 4 && d[0] == 0x47 && d[1] == 0x49 && d[2] == 0x46 && d[3] == 0x38) return DocumentFormat.DocumentFormatGIF;
            return DocumentFormat.DocumentFormatUNKNOWN;
        }

        public bool SelectPage(int page)
        {
            if (page < 1 || page > _pageCount) return false;
            _current = page;
            return true;
        }

        /// <summary>The selected page (32 bpp ARGB, owned by this image).</summary>
        public Bitmap Page { get { return GetPage(_current); } }

        public Bitmap GetPage(int page)
        {
            Bitmap bmp;
            if (_pages.TryGetValue(page, out bmp)) return bmp;
            if (_tiffBytes == null || page < 1 || page > _pageCount)
                throw new ArgumentOutOfRangeException("page");
            bmp = TiffCodec.ReadPage(_tiffBytes, page - 1);
            _pages[page] = bmp;
            return bmp;
        }

        /// <summary>Replaces the selected page with the given bitmap (taken over, not copied).</summary>
        public void ReplacePage(Bitmap bmp)
        {
            Bitmap old;
            if (_pages.TryGetValue(_current, out old) && !ReferenceEquals(old, bmp)) old.Dispose();
            _pages[_current] = bmp;
        }

        public GdImage Clone()
        {
            GdImage copy = new GdImage();
            copy._tiffBytes = _tiffBytes; // never changed, so it can be shared
            copy._pageCount = _pageCount;
            copy._current = _current;
            copy.Format = Format;
            foreach (KeyValuePair<int, Bitmap> kv in _pages)
                copy._pages[kv.Key] = Pixels.Copy(kv.Value);
            return copy;
        }

        public void Dispose()
        {
            if (Writer != null)
            {
                Writer.Close();
                Writer = null;
            }
            foreach (Bitmap bmp in _pages.Values) bmp.Dispose();
            _pages.Clear();
            _tiffBytes = null;
        }
    }

    /// <summary>Pixel helpers. All pages are kept as 32 bpp ARGB bitmaps.</summary>
    internal static class Pixels
    {
        public const float DefaultResolution = 96f;

        /// <summary>A 32 bpp ARGB copy of any image, same size and resolution.</summary>
        public static Bitmap ToArgb32(Image src)
        {
            Bitmap bmp = src as Bitmap;
            if (bmp != null && bmp.PixelFormat == PixelFormat.Format32bppArgb) return Copy(bmp);
            Bitmap dst = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.CompositingMode = CompositingMode.SourceCopy;
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel);
            }
            SetResolution(dst, src.HorizontalResolution, src.VerticalResolution);
            return dst;
        }

        /// <summary>Exact copy of a 32 bpp ARGB bitmap.</summary>
        public static Bitmap Copy(Bitmap src)
        {
            int[] argb = Read(src);
            Bitmap dst = New(src.Width, src.Height, src.HorizontalResolution, src.VerticalResolution);
            Write(dst, argb);
            return dst;
        }

        public static Bitmap New(int width, int height, float hres, float vres)
        {
            Bitmap bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            SetResolution(bmp, hres, vres);
            return bmp;
        }

        public static void SetResolution(Bitmap bmp, float hres, float vres)
        {
            if (hres <= 0 || float.IsNaN(hres)) hres = DefaultResolution;
            if (vres <= 0 || float.IsNaN(vres)) vres = DefaultResolution;
            bmp.SetResolution(hres, vres);
        }

        /// <summary>Pixels of a 32 bpp ARGB bitmap as 0xAARRGGBB values, row by row.</summary>
        public static int[] Read(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            int[] data = new int[w * h];
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), data, y * w, w);
            }
            finally { bmp.UnlockBits(bd); }
            return data;
        }

        public static void Write(Bitmap bmp, int[] data)
        {
            int w = bmp.Width, h = bmp.Height;
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(data, y * w, new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), w);
            }
            finally { bmp.UnlockBits(bd); }
        }

        /// <summary>Copy of a rectangle (already clipped to the bitmap).</summary>
        public static Bitmap CopyRegion(Bitmap src, Rectangle r)
        {
            int[] all = Read(src);
            int[] part = new int[r.Width * r.Height];
            for (int y = 0; y < r.Height; y++)
                Array.Copy(all, (r.Y + y) * src.Width + r.X, part, y * r.Width, r.Width);
            Bitmap dst = New(r.Width, r.Height, src.HorizontalResolution, src.VerticalResolution);
            Write(dst, part);
            return dst;
        }

        /// <summary>Colour after laying the pixel over white, as 0xFFRRGGBB.</summary>
        public static int Flatten(int argb)
        {
            int a = (argb >> 24) & 0xFF;
            if (a == 255) return argb;
            int r = (argb >> 16) & 0xFF, g = (argb >> 8) & 0xFF, b = argb & 0xFF;
            r = (r * a + 255 * (255 - a)) / 255;
            g = (g * a + 255 * (255 - a)) / 255;
            b = (b * a + 255 * (255 - a)) / 255;
            return unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b;
        }

        /// <summary>Luminance 0-255 of a flattened pixel.</summary>
        public static int Luma(int argb)
        {
            argb = Flatten(argb);
            int r = (argb >> 16) & 0xFF, g = (argb >> 8) & 0xFF, b = argb & 0xFF;
            return (r * 299 + g * 587 + b * 114) / 1000;
        }

        /// <summary>A 24 bpp copy, for encoders that should not see an alpha channel.</summary>
        public static Bitmap ToRgb24(Bitmap src)
        {
            Bitmap dst = new Bitmap(src.Width, src.Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(dst))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel);
            }
            SetResolution(dst, src.HorizontalResolution, src.VerticalResolution);
            return dst;
        }
    }

    /// <summary>Swallows LibTiff's console messages; errors surface as failed calls.</summary>
    internal sealed class QuietTiffErrors : TiffErrorHandler
    {
        public override void WarningHandler(Tiff tif, string method, string format, params object[] args) { }
        public override void WarningHandlerExt(Tiff tif, object clientData, string method, string format, params object[] args) { }
        public override void ErrorHandler(Tiff tif, string method, string format, params object[] args) { }
        public override void ErrorHandlerExt(Tiff tif, object clientData, string method, string format, params object[] args) { }
    }

    /// <summary>TIFF pages read and written with LibTiff.NET.</summary>
    internal static class TiffCodec
    {
        private static bool _quiet;

        public static void Quiet()
        {
            if (_quiet) return;
            Tiff.SetErrorHandler(new QuietTiffErrors());
            _quiet = true;
        }

        private static Tiff OpenRead(MemoryStream ms)
        {
            Quiet();
            Tiff tif = Tiff.ClientOpen("in-memory", "r", ms, new TiffStream());
            if (tif == null) throw new InvalidDataException("not a readable TIFF");
            return tif;
        }

        public static int CountPages(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data, false))
            using (Tiff tif = OpenRead(ms))
            {
                return tif.NumberOfDirectories();
            }
        }

        /// <summary>Page index is 0-based here.</summary>
        public static Bitmap ReadPage(byte[] data, int index)
        {
            using (MemoryStream ms = new MemoryStream(data, false))
            using (Tiff tif = OpenRead(ms))
            {
                if (!tif.SetDirectory((short)index)) throw new InvalidDataException("TIFF page " + (index + 1) + " not found");
                int w = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                int h = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                int[] raster = new int[w * h];
                if (!tif.ReadRGBAImageOriented(w, h, raster, Orientation.TOPLEFT))
                    throw new InvalidDataException("TIFF page " + (index + 1) + " cannot be decoded");
                // LibTiff packs pixels as ABGR; System.Drawing wants ARGB.
                for (int i = 0; i < raster.Length; i++)
                {
                    int v = raster[i];
                    raster[i] = (v & unchecked((int)0xFF00FF00)) | ((v & 0xFF) << 16) | ((v >> 16) & 0xFF);
                }
                float xres = ReadFloat(tif, TiffTag.XRESOLUTION);
                float yres = ReadFloat(tif, TiffTag.YRESOLUTION);
                FieldValue[] unit = tif.GetField(TiffTag.RESOLUTIONUNIT);
                if (unit != null && unit[0].ToInt() == (int)ResUnit.CENTIMETER)
                {
                    xres *= 2.54f;
                    yres *= 2.54f;
                }
                if (xres <= 0) xres = yres;
                if (yres <= 0) yres = xres;
                Bitmap bmp = Pixels.New(w, h, xres, yres);
                Pixels.Write(bmp, raster);
                return bmp;
            }
        }

        private static float ReadFloat(Tiff tif, TiffTag tag)
        {
            FieldValue[] v = tif.GetField(tag);
            if (v == null || v.Length == 0) return 0f;
            return v[0].ToFloat();
        }

        private enum Kind { BlackWhite, Gray, Rgb }

        /// <summary>Writes one page as a new directory of an open TIFF.</summary>
        public static void WritePage(Tiff tif, Bitmap page, TiffCompression compression)
        {
            int w = page.Width, h = page.Height;
            int[] px = Pixels.Read(page);
            bool bw = true, gray = true;
            for (int i = 0; i < px.Length; i++)
            {
                int v = Pixels.Flatten(px[i]);
                px[i] = v;
                int r = (v >> 16) & 0xFF, g = (v >> 8) & 0xFF, b = v & 0xFF;
                if (r != g || g != b) { gray = false; bw = false; break; }
                if (r != 0 && r != 255) bw = false;
            }
            if (!gray) for (int i = 0; i < px.Length; i++) px[i] = Pixels.Flatten(px[i]);

            Kind kind = bw ? Kind.BlackWhite : (gray ? Kind.Gray : Kind.Rgb);
            Compression comp;
            switch (compression)
            {
                case TiffCompression.CompressionLZW: comp = Compression.LZW; break;
                default: comp = bw ? Compression.CCITTFAX4 : Compression.LZW; break;
            }

            tif.SetField(TiffTag.IMAGEWIDTH, w);
            tif.SetField(TiffTag.IMAGELENGTH, h);
            tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
            tif.SetField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
            tif.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
            tif.SetField(TiffTag.XRESOLUTION, page.HorizontalResolution);
            tif.SetField(TiffTag.YRESOLUTION, page.VerticalResolution);
            tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
            tif.SetField(TiffTag.COMPRESSION, comp);

            byte[] row;
            if (kind == Kind.BlackWhite)
            {
                tif.SetField(TiffTag.BITSPERSAMPLE, 1);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                row = new byte[(w + 7) / 8];
            }
            else if (kind == Kind.Gray)
            {
                tif.SetField(TiffTag.BITSPERSAMPLE, 8);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                row = new byte[w];
            }
            else
            {
                tif.SetField(TiffTag.BITSPERSAMPLE, 8);
                tif.SetField(TiffTag.SAMPLESPERPIXEL, 3);
                tif.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
                row = new byte[w * 3];
            }
            tif.SetField(TiffTag.ROWSPERSTRIP, comp == Compression.CCITTFAX4 ? h : tif.DefaultStripSize(0));

            for (int y = 0; y < h; y++)
            {
                int o = y * w;
                if (kind == Kind.BlackWhite)
                {
                    Array.Clear(row, 0, row.Length);
                    for (int x = 0; x < w; x++)
                        if (Pixels.Luma(px[o + x]) < 128) row[x >> 3] |= (byte)(0x80 >> (x & 7)); // 1 = black
                }
                else if (kind == Kind.Gray)
                {
                    for (int x = 0; x < w; x++) row[x] = (byte)(px[o + x] & 0xFF);
                }
                else
                {
                    for (int x = 0; x < w; x++)
                    {
                        int v = px[o + x];
                        row[x * 3] = (byte)((v >> 16) & 0xFF);
                        row[x * 3 + 1] = (byte)((v >> 8) & 0xFF);
                        row[x * 3 + 2] = (byte)(v & 0xFF);
                    }
                }
                if (!tif.WriteScanline(row, y)) throw new IOException("cannot write TIFF row " + y);
            }
            if (!tif.WriteDirectory()) throw new IOException("cannot write TIFF page");
        }

        /// <summary>Writes one page as a new TIFF file.</summary>
        public static void WriteFile(string path, Bitmap page, TiffCompression compression)
        {
            using (TiffPageWriter writer = new TiffPageWriter(path, compression))
            {
                writer.AddPage(page);
            }
        }
    }

    /// <summary>An open multi-page TIFF file that pages are appended to.</summary>
    internal sealed class TiffPageWriter : IDisposable
    {
        private Tiff _tif;
        private readonly TiffCompression _compression;

        public TiffPageWriter(string path, TiffCompression compression)
        {
            TiffCodec.Quiet();
            _compression = compression;
            _tif = Tiff.Open(path, "w");
            if (_tif == null) throw new IOException("cannot create " + path);
        }

        /// <summary>Appends all pages of the image, in order.</summary>
        public void AddPages(GdImage image)
        {
            if (_tif == null) throw new InvalidOperationException("the TIFF file is closed");
            for (int p = 1; p <= image.PageCount; p++)
                TiffCodec.WritePage(_tif, image.GetPage(p), _compression);
        }

        public void AddPage(Bitmap page)
        {
            if (_tif == null) throw new InvalidOperationException("the TIFF file is closed");
            TiffCodec.WritePage(_tif, page, _compression);
        }

        public void Close()
        {
            if (_tif != null)
            {
                _tif.Close();
                _tif = null;
            }
        }

        public void Dispose() { Close(); }
    }
}

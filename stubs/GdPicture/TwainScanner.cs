// Stand-in for a TWAIN scanner device (used with the imaging SDK stand-in, namespace GdPicture).
// Its "feeder" is a folder of image files; each acquisition takes the next file.
//
// API
//   TwainScanner scanner = new TwainScanner(feederFolder);
//   while (scanner.HasMorePages)
//   {
//       int id = scanner.AcquireNextPage();   // new image id in the GdPictureImaging store, 0 when none
//       if (id == 0) break;
//       ... imaging.SaveAsTIFF(id, path, TiffCompression.CompressionAUTO); imaging.ReleaseGdPictureImage(id);
//   }
//
// - Pages are the image files (.tif .tiff .png .jpg .jpeg .bmp .gif) directly in the feeder folder,
//   taken in order of file name (ordinal, case-insensitive).
// - Each file is taken once: after it is loaded it is moved into the "taken" subfolder
//   ("taken"), so a restart goes on with the next one. A file that cannot be read is moved
//   into the "failed" subfolder and skipped. To "reload the feeder", move files back.
// - A multi-page TIFF is one acquisition: the image keeps all its pages (TiffSelectPage).
// - LastAcquiredFile is where the last taken file now lies (inside "taken").
// - The caller owns the image and releases it with ReleaseGdPictureImage.

using System;
using System.Collections.Generic;
using System.IO;

namespace GdPicture
{
    public class TwainScanner
    {
        private static readonly string[] Extensions = { ".tif", ".tiff", ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

        private readonly string _feederFolder;

        public TwainScanner(string feederFolder)
        {
            _feederFolder = feederFolder ?? "";
            LastAcquiredFile = "";
        }

        /// <summary>Full path, inside the "taken" subfolder, of the file the last AcquireNextPage took ("" if none).</summary>
        public string LastAcquiredFile { get; private set; }

        /// <summary>True while the feeder folder holds an image file not yet taken.</summary>
        public bool HasMorePages
        {
            get { return PendingFiles().Count > 0; }
        }

        /// <summary>Image files waiting in the feeder, in the order they will be taken.</summary>
        private List<string> PendingFiles()
        {
            List<string> files = new List<string>();
            try
            {
                if (_feederFolder.Length == 0 || !Directory.Exists(_feederFolder)) return files;
                foreach (string f in Directory.GetFiles(_feederFolder))
                {
                    string ext = Path.GetExtension(f).ToLowerInvariant();
                    if (Array.IndexOf(Extensions, ext) >= 0) files.Add(f);
                }
            }
            catch (Exception) { }
            files.Sort(delegate (string a, string b)
            {
                return StringComparer.OrdinalIgnoreCase.Compare(Path.GetFileName(a), Path.GetFileName(b));
            });
            return files;
        }

        /// <summary>Takes the next file from the feeder: a new image id in the store, or 0 when the feeder is empty.</summary>
        public int AcquireNextPage()
        {
            foreach (string file in PendingFiles())
            {
                GdImage image = null;
                try
                {
                    image = GdImage.FromFile(file);
                }
                catch (Exception)
                {
                    image = null;
                }
                if (image == null)
                {
                    MoveInto(file, Path.Combine(_feederFolder, "failed"));
                    continue;
                }
                string moved = MoveInto(file, Path.Combine(_feederFolder, "taken"));
                if (moved == null)
                {
                    // It could not be marked as taken; give it back rather than hand it out twice.
                    image.Dispose();
                    return 0;
                }
                LastAcquiredFile = moved;
                image.SelectPage(1);
                return ImageStore.Add(image);
            }
            return 0;
        }

        /// <summary>Moves the file into the folder, renaming it if the name is taken; the new path, or null on failure.</summary>
        private static string MoveInto(string file, string folder)
        {
            try
            {
                Directory.CreateDirectory(folder);
                string name = Path.GetFileNameWithoutExtension(file);
                string ext = Path.GetExtension(file);
                string target = Path.Combine(folder, name + ext);
                for (int i = 1; File.Exists(target); i++)
                    target = Path.Combine(folder, name + "_" + i + ext);
                File.Move(file, target);
                return target;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

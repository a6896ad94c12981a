using System;
using System.Windows.Forms;
using DocumentViewer;

namespace ViewerExample
{
    /// <summary>
    /// Shows the image files named on the command line in a DocViewerControl and saves them as one
    /// multi-page TIFF: ViewerExample output.tif page1.png page2.tif ...
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: ViewerExample <output.tif> <image> [<image> ...]");
                return;
            }
            Form form = new Form();
            form.Text = "DocumentViewer example";
            form.Size = new System.Drawing.Size(900, 700);
            DocViewerControl viewer = new DocViewerControl();
            viewer.Dock = DockStyle.Fill;
            form.Controls.Add(viewer);
            form.Shown += delegate
            {
                for (int i = 1; i < args.Length; i++)
                    viewer.AddFile(args[i], i == 1);
                viewer.SaveFile(args[0]);
                Console.WriteLine("Saved " + viewer.GetFileCount() + " file(s) to " + args[0]);
            };
            Application.Run(form);
        }
    }
}

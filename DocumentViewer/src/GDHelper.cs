/*
 * Returns fixed GdPicture license key strings. The icThumbnail constructor uses the general key to
 * license each thumbnail viewer before it displays an image.
 */
using System.Windows.Forms;

namespace DocumentViewer
{
    public class GDHelper
    {
        public static string GetGDLicenseKey()
        {
             return "YOUR-GDPICTURE-LICENSE-KEY"; 
        }
        public static string GetGDTesseractLicensekey() 
        {
            return "YOUR-GDPICTURE-OCR-LICENSE-KEY";
        }
        
        public static string GetGDBarcodeLicenseKey()
        {
            return "YOUR-GDPICTURE-BARCODE-LICENSE-KEY";
        }
    }
}

namespace MimeRo
{
    /// <summary>
    /// One page shown by icImageViewer: the image file, its format ("TIF", "PDF", ...) and the
    /// 0-based page within the file.
    /// </summary>
    public class icImageInfo
    {
        private string _strImageFile;
        private string _strFormat;
        private int _iPageNo;

        public icImageInfo(string strImageFile, string strFormat, int iPageNo)
        {
            _strImageFile = strImageFile;
            _strFormat = strFormat;
            _iPageNo = iPageNo;
        }

        public string GetImageFile()
        {
            return _strImageFile;
        }

        public string GetFormat()
        {
            return _strFormat;
        }

        public int GetPageNo()
        {
            return _iPageNo;
        }
    }
}

namespace MimeRo
{
    public partial class DataAccess
    {
        /// <summary>
        /// Stores the OCR text of a document's property, replacing the one stored before.
        /// </summary>
        public void InsertOCRResult(int iBatchID, int iDocID, int iPropertyID, string strValue)
        {
            if (strValue.Length > 2000)
                strValue = strValue.Substring(0, 2000);
            Execute("DELETE FROM OCRResults WHERE DocID = {0} AND PropertyID = {1}", iDocID, iPropertyID);
            Execute("INSERT INTO OCRResults (BatchID, DocID, PropertyID, OCRValue) VALUES ({0}, {1}, {2}, {3})",
                iBatchID, iDocID, iPropertyID, strValue);
        }
    }
}

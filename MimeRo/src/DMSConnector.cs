/*
 * Abstract base for document-management connectors: each subclass implements UploadDocument, which
 * receives the target location, the file, its metadata and batch details, and returns a bool.
 */
using IspFramework;
using System.Windows.Forms;
using ZalveTor;

namespace MimeRo
{
    public abstract class DMSConnector
    {
        protected DMSConnector()
        {
        }
        
        public abstract bool UploadDocument(string strCabinet, string strDocClass, string strFolder, string strDocName, string strFileName, MetaDataList mdl, 
                                             string strBatchTypeName, string strBatchName, string strDocTypeName, string strOriginalDocName, string strFormat,
                                             int nDocCount, string strBatchAudit);
    }

}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace MimeRo
{
    public partial class DataAccess
    {
        public int IdentifyBatch(int p1, ObjectTypeList p2, IDDefinitionList p3, string p4, string p5)
        {
            throw new NotImplementedException();
        }

        public void IdentifyBatches(ArrayList p1, ObjectTypeList p2, IDDefinitionList p3, string p4, string p5, string p6, ProgressBar p7, int p8, string p9, int p10, ref ArrayList p11)
        {
            throw new NotImplementedException();
        }

        public void IdentifyDocumentsInBatch(int p1, int p2, IDDefinitionList p3, string p4, string p5, string p6, ProgressBar p7)
        {
            throw new NotImplementedException();
        }
    }
}

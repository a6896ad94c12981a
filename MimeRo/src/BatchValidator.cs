/*
 * Checks and builds the database tables behind a batch type: BATCHTABLE_<id> for the batch type's
 * own properties and, through one DocValidator per child document type, each document type table.
 * The child types come from ObjectRelation rows whose parent is the batch type and are reloaded by
 * Refresh. UpdateBatchTypeTable and Validate both deal with the batch table first and then with
 * the document types in list order, stopping at the first failure.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;

using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Core;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;

namespace MimeRo
{
    /// <summary>
    /// should validate database for creation of document type table
    /// </summary>
    public class BatchValidator : BatchIndexer
    {
        #region dataMembers

        /// <summary>
        /// Holds one DocValidator per child document type, in query order; ReadAllDocumentTypes
        /// rebuilds it.
        /// </summary>
        ArrayList _mDVList = new ArrayList();
        #endregion

        #region constructor

        public BatchValidator(int inBatchTypeID) : base(0, inBatchTypeID, "", "", false, true)
        {
            // Get BatchType properties
            ReadAllDocumentTypes();
        }

        /// <summary>
        /// Declared with new, so it runs only when called through a BatchValidator reference; it
        /// calls the base Refresh and then rebuilds the document type list.
        /// </summary>
        public new void Refresh()
        {
            base.Refresh();
            ReadAllDocumentTypes();
        }

        /// <summary>
        /// Clears _mDVList before refilling it, so repeated calls from the constructor and Refresh
        /// do not add duplicate validators.
        /// </summary>
        private void ReadAllDocumentTypes()
        {
            //BatchType Properties are read in base constructor
            _mDVList.Clear();
            // Get DocumentTypes
            String strQuery = "SELECT ChildObjectId FROM ObjectRelation "
                              + "WHERE ParentObjectId = " + _BatchTypeID;
            DataRowCollection drlTypes = dbManager.FillList("ObjectRelation", strQuery);
            // Get DocumentTypes
            foreach (DataRow drType in drlTypes)
            {
                string strDocumentTypeId = drType[0].ToString();
                int nDocumentTypeId = ICUtil.StringToInteger(strDocumentTypeId);
                DocValidator dv = new DocValidator(nDocumentTypeId);
                _mDVList.Add(dv);
            }
        }

        #endregion

        /// <summary>
        /// Creates or alters BATCHTABLE_&lt;batchTypeId&gt;, then each document type table in
        /// order, and stops at the first one that returns non-zero.
        /// </summary>
        public bool UpdateBatchTypeTable()
        {
            string strTableName = "BATCHTABLE_" + _BatchTypeID;
            int nResult = -1;

            // The schema from GetSchemaTable drives both creation and alteration; a non-zero
            // result from either means no document type table is updated.
            DataTable dtb = GetSchemaTable();
            if (!dbManager.DoesTableExist(strTableName))
            {
                // create new batch table
                nResult = dbManager.CreateBatchTypeTable(strTableName, dtb);
            }
            else
            {
                nResult = dbManager.AlterBatchTypeTable(strTableName, dtb);
            }

            int nDocTypeCount = _mDVList.Count;
            for (int i = 0; nResult == 0 && i < nDocTypeCount; i++)
            {
                DocValidator dv = (DocValidator)_mDVList[i];
                nResult = dv.UpdateDocTypeTable();
                if (nResult != 0)
                {
                    break;
                }
            }

            if (nResult != 0) 
                return false;
            else
                return true;
        }

        /// <summary>
        /// False when the batch table is missing, lacks a batch property column, or any document
        /// type fails.
        /// </summary>
        public bool Validate()
        {
            string strTableName = "BATCHTABLE_" + _BatchTypeID;
            bool bRetVal = false;

            if (!dbManager.DoesTableExist(strTableName))
            {
                return false;
            }

            bRetVal = ValidateProperties(strTableName);

            int nDocTypeCount = _mDVList.Count;
            
            for (int i = 0; bRetVal && i < nDocTypeCount; i++)
            {
                DocValidator dv = (DocValidator)_mDVList[i];
                bRetVal = dv.Validate();
                if (!bRetVal)
                {
                    break;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Each non-null batch property needs a column named COLUMN_&lt;PropertyID&gt;, and any
        /// missing one returns false. ArrayList.IndexOf compares strings exactly, so a name matches
        /// only if the column list holds it in upper case. Example: property 12 needs COLUMN_12.
        /// </summary>
        private bool ValidateProperties(string strTable)
        {
            int nCount = _mPropertyList.Count;
            ArrayList columns = dbManager.GetColumnList(strTable);

            for (int i = 0; i < nCount; i++)
            {
                IndexProperty prop = (IndexProperty)_mPropertyList[i];
                if (prop != null)
                {
                    string strCol = "Column_" + prop.GetPropertyID();
                    strCol = strCol.ToUpper();
                    int nIndex = columns.IndexOf(strCol);
                    if (nIndex < 0) return false;
                }
            }
            return true;
        }

        public ArrayList GetDocumentTypeList()
        {
            // Returns the list itself rather than a copy, so changes made by the caller also
            // change what UpdateBatchTypeTable and Validate go through.
            return _mDVList;
        }
    }
}

using System;
using System.Collections;
using System.Data;
using log4net;

namespace MimeRo
{
    /// <summary>
    /// All the identifications of the Identification table, read by ReadAllDefinitions and handed
    /// out per batch type and per document type. Errors are logged, never rethrown.
    /// </summary>
    public class IDDefinitionList : ArrayList
    {
        private static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public IDDefinitionList()
        {
        }

        /// <summary>
        /// Replaces the list with the rows of the Identification table, in IDOrder then ID order.
        /// A document rule's parent is the ObjectRelation row, whose child is the document type;
        /// when there is no such row the parent is taken as the document type itself, as iExim's
        /// import does.
        /// </summary>
        public void ReadAllDefinitions()
        {
            try
            {
                Clear();
                DataAccess dbManager = ControlManager.Instance.GetDBManager();
                DataRowCollection rows = dbManager.FillList("Identification",
                    "SELECT i.ID, i.IDType, i.IDMethod, i.IDValue, i.ParentObjectId, i.Discard, i.IDOrder, " +
                    "COALESCE(r.ChildObjectId, i.ParentObjectId) AS ObjectTypeId " +
                    "FROM Identification i LEFT JOIN ObjectRelation r ON i.IDType = 'D' AND r.ID = i.ParentObjectId " +
                    "ORDER BY i.IDOrder, i.ID");
                foreach (DataRow dr in rows)
                {
                    IDDefinition def = new IDDefinition(ICUtil.StringToInteger(dr["ID"].ToString()),
                                                        dr["IDType"].ToString().Trim(),
                                                        dr["IDMethod"].ToString(),
                                                        dr["IDValue"].ToString(),
                                                        ICUtil.StringToInteger(dr["ParentObjectId"].ToString()),
                                                        ICUtil.StringToBoolean(dr["Discard"].ToString()),
                                                        ICUtil.StringToInteger(dr["IDOrder"].ToString()),
                                                        ICUtil.StringToInteger(dr["ObjectTypeId"].ToString()));
                    Add(def);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in IDDefinitionList.ReadAllDefinitions(). Message: " + ex.Message + ex.StackTrace);
            }
        }

        /// <returns>The batch type's identifications, or null when it has none.</returns>
        public ArrayList GetIdentificationsForBatchType(int iBatchType)
        {
            return GetIdentifications("B", iBatchType);
        }

        /// <returns>The document type's identifications, or null when it has none.</returns>
        public ArrayList GetIdentificationsForDocType(int iDocType)
        {
            return GetIdentifications("D", iDocType);
        }

        private ArrayList GetIdentifications(string strIDType, int iObjectType)
        {
            ArrayList list = new ArrayList();
            foreach (IDDefinition def in this)
            {
                if (def.GetIDType() == strIDType && def.GetObjectTypeID() == iObjectType)
                    list.Add(def);
            }
            if (list.Count <= 0)
                return null;
            return list;
        }
    }
}

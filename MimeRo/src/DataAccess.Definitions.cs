using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace MimeRo
{
    public partial class DataAccess
    {
        #region Configuration

        /// <summary>
        /// Writes the settings of the configuration dialog back to the Configuration keys that
        /// IConfigurator.LoadDBConfig reads; a missing key row is added.
        /// </summary>
        public void UpdateAllConfiguration(string strBatchFolder, int nDefaultProfile, string strBatchPrefix, string strTempFolder,
                                           bool bDoNotShowWindow, int nDefaultBatchType, string strDocFolder, int nBatchesDisplayed,
                                           string strSamplesFolder, string strTemplatesFolder, string strLocationName)
        {
            Execute("INSERT INTO Configuration (ConfigName, ConfigValue) VALUES "
                + "('Batch Folder', {0}), ('Current Profile', {1}), ('Batch Prefix', {2}), ('Temp Folder', {3}), "
                + "('Show Batch Window', {4}), ('Batch Type', {5}), ('Document Folder', {6}), ('Batches Displayed', {7}), "
                + "('Samples Folder', {8}), ('Templates Folder', {9}), ('Location Name', {10}) "
                + "ON CONFLICT (ConfigName) DO UPDATE SET ConfigValue = EXCLUDED.ConfigValue",
                strBatchFolder ?? "", nDefaultProfile.ToString(), strBatchPrefix ?? "", strTempFolder ?? "",
                bDoNotShowWindow ? "no" : "yes", nDefaultBatchType.ToString(), strDocFolder ?? "", nBatchesDisplayed.ToString(),
                strSamplesFolder ?? "", strTemplatesFolder ?? "", strLocationName ?? "");
        }

        /// <summary>The value of a Configuration key, or "" when the key is missing.</summary>
        public string GetConfiguration(string strKey)
        {
            return ScalarString("SELECT ConfigValue FROM Configuration WHERE ConfigName = {0}", strKey);
        }

        public string GetDefaultBatchPrefix()
        {
            return GetConfiguration("Batch Prefix");
        }

        #endregion

        #region Object types

        /// <summary>Columns by position: [0] ID, [1] type code 'B'/'D', [2] name.</summary>
        public DataTable SelectAllObjectTypes()
        {
            return Select("ObjectTypes", "SELECT ID, Type, Name FROM ObjectTypes ORDER BY ID");
        }

        /// <summary>Id and Name of every type of that code ('B' batch, 'D' document).</summary>
        public DataTable SelectObjectTypesByType(string strType)
        {
            return Select("ObjectTypes", "SELECT ID AS Id, Name FROM ObjectTypes WHERE Type = {0} ORDER BY Name", strType);
        }

        /// <summary>As SelectObjectTypesByType, only the types whose definition is committed.</summary>
        public DataTable SelectCommittedObjectTypesByType(string strType)
        {
            return Select("ObjectTypes", "SELECT ID AS Id, Name FROM ObjectTypes WHERE Type = {0} AND IsCommitted "
                + "ORDER BY Name", strType);
        }

        /// <summary>Id and Name of the document types attached to the batch type, in the order attached.</summary>
        public DataTable SelectDocumentObjectsByBatchType(int nBatchType)
        {
            return Select("ObjectTypes", "SELECT o.ID AS Id, o.Name FROM ObjectRelation r "
                + "JOIN ObjectTypes o ON o.ID = r.ChildObjectId WHERE r.ParentObjectId = {0} ORDER BY r.ID", nBatchType);
        }

        /// <summary>[0] ID, [1] Name of the document types that no batch type uses.</summary>
        public DataTable SelectDocumentsNotInAnyBatch()
        {
            return Select("ObjectTypes", "SELECT ID, Name FROM ObjectTypes WHERE Type = 'D' AND ID NOT IN "
                + "(SELECT ChildObjectId FROM ObjectRelation) ORDER BY ID");
        }

        /// <summary>The name of the type, or "" when there is none.</summary>
        public string GetObjectTypeNameFromID(int nObjectTypeID)
        {
            return ScalarString("SELECT Name FROM ObjectTypes WHERE ID = {0}", nObjectTypeID);
        }

        /// <summary>The ID of the type of that name, or 0 when there is none.</summary>
        public int GetObjectTypeIDFromName(string strName)
        {
            return ScalarInt("SELECT ID FROM ObjectTypes WHERE Name = {0} ORDER BY ID LIMIT 1", strName);
        }

        /// <summary>A new type starts uncommitted; callers read its ID back by name.</summary>
        public void AddObjectType(string strName, bool bBatchType)
        {
            AddObjectType(strName, 0, bBatchType);
        }

        /// <summary>With a parent batch type above 0 the new type is also attached to it.</summary>
        public void AddObjectType(string strName, int nParentType, bool bBatchType)
        {
            int nNewID = ScalarInt("INSERT INTO ObjectTypes (Name, Type) VALUES ({0}, {1}) RETURNING ID",
                strName, bBatchType ? "B" : "D");
            if (nParentType > 0)
                InsertObjectRelation(nParentType, nNewID);
        }

        public void CommitObjectType(int nObjectTypeID, bool bCommitted)
        {
            Execute("UPDATE ObjectTypes SET IsCommitted = {1} WHERE ID = {0}", nObjectTypeID, bCommitted);
        }

        /// <summary>
        /// Deletes the type with everything defined for it: its class details, its links to other
        /// types and the identifications on those links, for a document type its zones (with their
        /// character boxes), and the sample and template files named after its ID
        /// (&lt;folder&gt;&lt;ID&gt;.*). The index data table of the type is kept.
        /// </summary>
        public void DeleteObjectType(int nObjectTypeID, bool bBatchType, string strSamplesFolder, string strTemplatesFolder)
        {
            if (bBatchType)
            {
                Execute("DELETE FROM Identification WHERE (IDType = 'B' AND ParentObjectId = {0}) OR (IDType = 'D' AND "
                    + "ParentObjectId IN (SELECT ID FROM ObjectRelation WHERE ParentObjectId = {0}));"
                    + "DELETE FROM ObjectRelation WHERE ParentObjectId = {0};"
                    + "DELETE FROM BatchClassDetail WHERE BatchTypeId = {0};"
                    + "DELETE FROM ObjectTypes WHERE ID = {0}", nObjectTypeID);
            }
            else
            {
                Execute("DELETE FROM Identification WHERE IDType = 'D' AND "
                    + "ParentObjectId IN (SELECT ID FROM ObjectRelation WHERE ChildObjectId = {0});"
                    + "DELETE FROM ObjectRelation WHERE ChildObjectId = {0};"
                    + "DELETE FROM CharacterZone WHERE ZoneId IN (SELECT ID FROM Zones WHERE DocTypeId = {0});"
                    + "DELETE FROM Zones WHERE DocTypeId = {0};"
                    + "DELETE FROM DocumentClassDetail WHERE DocTypeId = {0};"
                    + "DELETE FROM ObjectTypes WHERE ID = {0}", nObjectTypeID);
            }

            foreach (string strFolder in new string[] { strSamplesFolder, strTemplatesFolder })
            {
                if (string.IsNullOrEmpty(strFolder) || !Directory.Exists(strFolder))
                    continue;
                foreach (string strFile in Directory.GetFiles(strFolder, nObjectTypeID + ".*"))
                    File.Delete(strFile);
            }
        }

        public void InsertObjectRelation(int nBatchType, int nDocType)
        {
            Execute("INSERT INTO ObjectRelation (ParentObjectId, ChildObjectId) VALUES ({0}, {1})", nBatchType, nDocType);
        }

        #endregion

        #region Properties and class details

        /// <summary>A scope of 0 makes the property available to every type.</summary>
        public void AddProperty(string strName, string strDesc, string strType, int nLength, int nScope)
        {
            Execute("INSERT INTO Property (PropertyName, PropertyDesc, PropertyType, PropertyLength, Scope) "
                + "VALUES ({0}, {1}, {2}, {3}, {4})", strName, strDesc ?? "", strType, nLength, nScope);
        }

        /// <summary>
        /// [0] ID, [1] PropertyName, [2] PropertyType of the properties that can still be added: those
        /// not yet on the document type (strObjectKind "DocumentDefinition") or the batch type (any
        /// other kind) and scoped to all types or to that type. With bExcludeBatchProperties, a
        /// document type is also not offered the properties of its batch type.
        /// </summary>
        public DataTable SelectNewPropertiesForObject(string strObjectKind, int nBatchType, int nDocType, bool bExcludeBatchProperties)
        {
            string sql = "SELECT ID, PropertyName, PropertyType FROM Property p WHERE ";
            if (strObjectKind == "DocumentDefinition")
            {
                sql += "(p.Scope = 0 OR p.Scope = {1}) AND p.ID NOT IN "
                    + "(SELECT PropertyId FROM DocumentClassDetail WHERE DocTypeId = {1})";
                if (bExcludeBatchProperties)
                    sql += " AND p.ID NOT IN (SELECT PropertyId FROM BatchClassDetail WHERE BatchTypeId = {0})";
            }
            else
            {
                sql += "(p.Scope = 0 OR p.Scope = {0}) AND p.ID NOT IN "
                    + "(SELECT PropertyId FROM BatchClassDetail WHERE BatchTypeId = {0})";
            }
            return Select("Property", sql + " ORDER BY p.ID", nBatchType, nDocType);
        }

        /// <summary>
        /// The properties with the columns of SelectBatchProperties, so that they can join a list of
        /// class details: Id 0, PropertyOrder 0, not pre-index, not required, no zone, lookup or UI
        /// design, and the property's own length.
        /// </summary>
        public DataTable SelectPropertyByIds(int[] nPropertyIDs)
        {
            return Select("Property", "SELECT 0 AS Id, ID AS PropertyId, 0 AS PropertyOrder, false AS IsPreIndex, "
                + "false AS IsRequired, 0 AS ZoneId, PropertyType, PropertyDesc, PropertyLength AS Length, 0 AS LookupId, "
                + "'' AS UIDesignId, PropertyName FROM Property WHERE ID = ANY({0}) ORDER BY ID", (object)nPropertyIDs);
        }

        /// <summary>The class details of the batch type joined with their properties, in property order.</summary>
        public DataTable SelectBatchProperties(int nBatchType)
        {
            return Select("BatchClassDetail", "SELECT d.ID AS Id, d.PropertyId, d.PropertyOrder, d.IsPreIndex, d.IsRequired, "
                + "d.ZoneId, p.PropertyType, p.PropertyDesc, d.Length, d.LookupId, d.UIDesignId, p.PropertyName "
                + "FROM BatchClassDetail d JOIN Property p ON p.ID = d.PropertyId "
                + "WHERE d.BatchTypeId = {0} ORDER BY d.PropertyOrder, d.ID", nBatchType);
        }

        /// <summary>The class details of the document type joined with their properties, in property order.</summary>
        public DataTable SelectDocProperties(int nDocType)
        {
            return Select("DocumentClassDetail", "SELECT d.ID AS Id, d.PropertyId, d.PropertyOrder, d.IsRequired, "
                + "d.IsBatchProperty, d.ZoneId, p.PropertyType, p.PropertyDesc, d.Length, d.LookupId, d.UIDesignId, "
                + "p.PropertyName FROM DocumentClassDetail d JOIN Property p ON p.ID = d.PropertyId "
                + "WHERE d.DocTypeId = {0} ORDER BY d.PropertyOrder, d.ID", nDocType);
        }

        /// <summary>The class detail ID linking the property to the batch type, or 0.</summary>
        public int GetBatchClassDetailID(int nBatchType, int nPropertyID)
        {
            return ScalarInt("SELECT ID FROM BatchClassDetail WHERE BatchTypeId = {0} AND PropertyId = {1}", nBatchType, nPropertyID);
        }

        /// <summary>The property is added after the type's last one.</summary>
        public void AddBatchClassDetail(int nBatchType, int nPropertyID, bool bRequired, bool bPreIndex, int nLength, int nZoneID, int nLookupID)
        {
            Execute("INSERT INTO BatchClassDetail (BatchTypeId, PropertyId, PropertyOrder, IsRequired, IsPreIndex, Length, ZoneId, LookupId) "
                + "SELECT {0}, {1}, COALESCE(MAX(PropertyOrder), 0) + 1, {2}, {3}, {4}, {5}, {6} "
                + "FROM BatchClassDetail WHERE BatchTypeId = {0}",
                nBatchType, nPropertyID, bRequired, bPreIndex, nLength, nZoneID, nLookupID);
            icIndexer.RemovePropertyListFromCache(nBatchType);
        }

        /// <summary>The property is added after the type's last one.</summary>
        public void AddDocumentClassDetail(int nDocType, int nPropertyID, bool bRequired, bool bBatchProperty, int nLength, int nZoneID, int nLookupID)
        {
            Execute("INSERT INTO DocumentClassDetail (DocTypeId, PropertyId, PropertyOrder, IsRequired, IsBatchProperty, Length, ZoneId, LookupId) "
                + "SELECT {0}, {1}, COALESCE(MAX(PropertyOrder), 0) + 1, {2}, {3}, {4}, {5}, {6} "
                + "FROM DocumentClassDetail WHERE DocTypeId = {0}",
                nDocType, nPropertyID, bRequired, bBatchProperty, nLength, nZoneID, nLookupID);
            icIndexer.RemovePropertyListFromCache(nDocType);
        }

        /// <summary>Adds the property at the given place in the document type.</summary>
        public void InsertDocumentClassDetail(int nDocType, int nPropertyID, int nOrder, bool bPreIndex, bool bRequired,
                                              int nZoneID, int nLength, int nLookupID, bool bBatchProperty)
        {
            Execute("INSERT INTO DocumentClassDetail (DocTypeId, PropertyId, PropertyOrder, IsPreIndex, IsRequired, ZoneId, "
                + "Length, LookupId, IsBatchProperty) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})",
                nDocType, nPropertyID, nOrder, bPreIndex, bRequired, nZoneID, nLength, nLookupID, bBatchProperty);
            icIndexer.RemovePropertyListFromCache(nDocType);
        }

        public void UpdateDocumentPropertyIsBatch(int nDocType, int nPropertyID, bool bBatchProperty)
        {
            Execute("UPDATE DocumentClassDetail SET IsBatchProperty = {2} WHERE DocTypeId = {0} AND PropertyId = {1}",
                nDocType, nPropertyID, bBatchProperty);
            icIndexer.RemovePropertyListFromCache(nDocType);
        }

        #endregion

        #region Lookups, zones, UI designs, identification

        public DataTable SelectAllLookups()
        {
            return Select("Lookup", "SELECT ID AS Id, LookupStr, LookupType, ConnectStr FROM Lookup ORDER BY ID");
        }

        public void InsertLookup(string strLookup, string strLookupType, string strConnectStr)
        {
            Execute("INSERT INTO Lookup (LookupStr, LookupType, ConnectStr) VALUES ({0}, {1}, {2})",
                strLookup ?? "", strLookupType ?? "", strConnectStr ?? "");
        }

        public DataTable SelectAllZones()
        {
            return Select("Zones", "SELECT ID AS Id, Name, LeftX, TopY, RightX, BottomY, DocTypeId, PageNo, StartPosition, "
                + "Length, Type FROM Zones ORDER BY ID");
        }

        public void InsertZone(string strName, int nLeft, int nTop, int nRight, int nBottom, int nDocType, int nPageNo,
                               string strZoneType, int nStartPosition, int nLength)
        {
            Execute("INSERT INTO Zones (Name, LeftX, TopY, RightX, BottomY, DocTypeId, PageNo, Type, StartPosition, Length) "
                + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9})",
                strName, nLeft, nTop, nRight, nBottom, nDocType, nPageNo, strZoneType ?? "", nStartPosition, nLength);
        }

        public void InsertCharacterZone(int nZoneID, int nCharNo, int nLeft, int nTop, int nRight, int nBottom, string strDataType, bool bOCR)
        {
            Execute("INSERT INTO CharacterZone (ZoneId, CharNo, LeftX, TopY, RightX, BottomY, DataType, IsOCR) "
                + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7})",
                nZoneID, nCharNo, nLeft, nTop, nRight, nBottom, strDataType ?? "", bOCR);
        }

        public void UpdateCharacterZone(int nCharZoneID, int nZoneID, int nCharNo, int nLeft, int nTop, int nRight, int nBottom,
                                        string strDataType, bool bOCR)
        {
            Execute("UPDATE CharacterZone SET ZoneId = {1}, CharNo = {2}, LeftX = {3}, TopY = {4}, RightX = {5}, BottomY = {6}, "
                + "DataType = {7}, IsOCR = {8} WHERE ID = {0}",
                nCharZoneID, nZoneID, nCharNo, nLeft, nTop, nRight, nBottom, strDataType ?? "", bOCR);
        }

        public void DeleteCharacterZone(int nCharZoneID)
        {
            Execute("DELETE FROM CharacterZone WHERE ID = {0}", nCharZoneID);
        }

        public DataTable SelectAllUIDesigns()
        {
            return Select("UIDesign", "SELECT ID AS Id, ColumnNo, ControlType, ControlValues FROM UIDesign ORDER BY ID");
        }

        /// <summary>
        /// strType 'B' hangs the rule on the batch type (nParentID is its ID), 'D' on the
        /// ObjectRelation row that links the document type to its batch type.
        /// </summary>
        public void InsertIdentification(string strType, string strMethod, string strValue, int nParentID, bool bDiscardPage, int nOrder)
        {
            Execute("INSERT INTO Identification (IDType, IDMethod, IDValue, ParentObjectId, Discard, IDOrder) "
                + "VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                strType, strMethod ?? "", strValue ?? "", nParentID, bDiscardPage, nOrder);
        }

        #endregion

        #region Index data tables

        public bool DoesTableExist(string strTableName)
        {
            return ScalarInt("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = current_schema() "
                + "AND table_name = lower({0})", strTableName) > 0;
        }

        /// <summary>The column names of the table in upper case, in table order.</summary>
        public ArrayList GetColumnList(string strTableName)
        {
            DataTable dt = Select("Columns", "SELECT upper(column_name) FROM information_schema.columns "
                + "WHERE table_schema = current_schema() AND table_name = lower({0}) ORDER BY ordinal_position", strTableName);
            ArrayList alColumns = new ArrayList();
            foreach (DataRow dr in dt.Rows)
                alColumns.Add(dr[0].ToString());
            return alColumns;
        }

        /// <summary>
        /// Creates BATCHTABLE_&lt;type&gt;: BatchID plus one column for each row of
        /// icIndexer.GetSchemaTable(), named by its ColumnName (COLUMN_&lt;property ID&gt;) and typed
        /// by its DataType (the property type: INTEGER int, DOUBLE double precision, DATE date,
        /// BOOLEAN boolean, anything else text). Returns 0.
        /// </summary>
        public int CreateBatchTypeTable(string strTableName, DataTable dtSchema)
        {
            return CreateIndexTable(strTableName, "BatchID", dtSchema);
        }

        /// <summary>
        /// Adds the schema's columns that BATCHTABLE_&lt;type&gt; lacks; no column is dropped or
        /// retyped. Returns 0.
        /// </summary>
        public int AlterBatchTypeTable(string strTableName, DataTable dtSchema)
        {
            return AlterIndexTable(strTableName, dtSchema);
        }

        /// <summary>As CreateBatchTypeTable, for DOCTABLE_&lt;type&gt; keyed by DocID.</summary>
        public int CreateDocTypeTable(string strTableName, DataTable dtSchema)
        {
            return CreateIndexTable(strTableName, "DocID", dtSchema);
        }

        /// <summary>As AlterBatchTypeTable, for DOCTABLE_&lt;type&gt;.</summary>
        public int AlterDocTypeTable(string strTableName, DataTable dtSchema)
        {
            return AlterIndexTable(strTableName, dtSchema);
        }

        /// <summary>The row of the index table keyed by nKey (none when it has not been saved).</summary>
        public DataRowCollection SelectIndexData(string strTableName, string strKeyColumn, int nKey)
        {
            return Select(strTableName, "SELECT * FROM " + strTableName + " WHERE " + strKeyColumn + " = {0}", nKey).Rows;
        }

        /// <summary>
        /// One row keyed by nKey, with COLUMN_&lt;property ID&gt; = the property's index value, read
        /// as the property's type; an empty value is stored as NULL.
        /// </summary>
        public void InsertIndexData(string strTableName, string strKeyColumn, int nKey, IndexProperty[] properties)
        {
            string strColumns = strKeyColumn;
            string strValues = "{0}";
            List<object> values = new List<object>();
            values.Add(nKey);
            foreach (IndexProperty ip in properties)
            {
                if (ip == null)
                    continue;
                strColumns += ", COLUMN_" + ip.GetPropertyID();
                strValues += ", {" + values.Count + "}";
                values.Add(IndexValue(ip));
            }
            Execute("INSERT INTO " + strTableName + " (" + strColumns + ") VALUES (" + strValues + ")", values.ToArray());
        }

        /// <summary>Sets COLUMN_&lt;property ID&gt; = the property's index value in the row keyed by nKey.</summary>
        public void UpdateIndexData(string strTableName, string strKeyColumn, int nKey, IndexProperty[] properties)
        {
            string strSet = "";
            List<object> values = new List<object>();
            values.Add(nKey);
            foreach (IndexProperty ip in properties)
            {
                if (ip == null)
                    continue;
                strSet += (strSet.Length > 0 ? ", " : "") + "COLUMN_" + ip.GetPropertyID() + " = {" + values.Count + "}";
                values.Add(IndexValue(ip));
            }
            if (strSet.Length <= 0)
                return;
            Execute("UPDATE " + strTableName + " SET " + strSet + " WHERE " + strKeyColumn + " = {0}", values.ToArray());
        }

        #endregion

        #region Scan profiles and release

        public void AddScanProfile(string strName, int nStation, string strScanner, string strFormat, string strColor, int nResolution,
                                   string strPaperSize, int nBrightness, int nContrast, int nBPThreshold, bool bShowUI, bool bRemoveBP,
                                   bool bUseADF, bool bDuplex, int nThreshold, bool bDeskew)
        {
            Execute("INSERT INTO ScanProfiles (Name, Station, Scanner, Format, Color, Resolution, PaperSize, Brightness, Contrast, "
                + "BPThreshold, ShowUI, RemoveBP, UseADF, DuplexScan, Threshold, Deskew) "
                + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15})",
                strName, nStation, strScanner ?? "", strFormat ?? "", strColor ?? "", nResolution, strPaperSize ?? "",
                nBrightness, nContrast, nBPThreshold, bShowUI, bRemoveBP, bUseADF, bDuplex, nThreshold, bDeskew);
        }

        public void UpdateScanProfile(int nProfileID, int nStation, string strName, string strScanner, string strFormat, string strColor,
                                      int nResolution, string strPaperSize, int nBrightness, int nContrast, int nBPThreshold, bool bShowUI,
                                      bool bRemoveBP, bool bUseADF, bool bDuplex, int nThreshold, bool bDeskew)
        {
            Execute("UPDATE ScanProfiles SET Station = {1}, Name = {2}, Scanner = {3}, Format = {4}, Color = {5}, Resolution = {6}, "
                + "PaperSize = {7}, Brightness = {8}, Contrast = {9}, BPThreshold = {10}, ShowUI = {11}, RemoveBP = {12}, "
                + "UseADF = {13}, DuplexScan = {14}, Threshold = {15}, Deskew = {16} WHERE ID = {0}",
                nProfileID, nStation, strName, strScanner ?? "", strFormat ?? "", strColor ?? "", nResolution, strPaperSize ?? "",
                nBrightness, nContrast, nBPThreshold, bShowUI, bRemoveBP, bUseADF, bDuplex, nThreshold, bDeskew);
        }

        /// <summary>
        /// Marks the profile deleted (Status 'D'), so ReadProfile no longer loads it while its name
        /// stays taken. Returns the number of profiles deleted.
        /// </summary>
        public int DeleteScanProfile(int nProfileID)
        {
            return Execute("UPDATE ScanProfiles SET Status = 'D' WHERE ID = {0} AND Status = 'A'", nProfileID);
        }

        /// <summary>
        /// Reads the DMS mapping of the document type on the connector into the ref values; with no
        /// mapping they keep the defaults the caller set.
        /// </summary>
        public void GetDMSDocumentClassMapping(int nDocType, int nConnectorID, ref string strFolder, ref string strClassName,
                                               ref string strDMSFormat, ref string strFolderExpression, ref string strDocNameExpression)
        {
            DataTable dt = Select("DMSClassMapping", "SELECT Folder, ClassName, DMSFormat, FolderExpression, DocNameExpression "
                + "FROM DMSClassMapping WHERE DocTypeID = {0} AND ConnectorID = {1} ORDER BY ID", nDocType, nConnectorID);
            if (dt.Rows.Count <= 0)
                return;
            DataRow dr = dt.Rows[0];
            strFolder = dr[0].ToString();
            strClassName = dr[1].ToString();
            strDMSFormat = dr[2].ToString();
            strFolderExpression = dr[3].ToString();
            strDocNameExpression = dr[4].ToString();
        }

        #endregion

        private int CreateIndexTable(string strTableName, string strKeyColumn, DataTable dtSchema)
        {
            string sql = "CREATE TABLE " + strTableName + " (" + strKeyColumn + " int PRIMARY KEY";
            foreach (DataRow dr in dtSchema.Rows)
                sql += ", " + dr["ColumnName"] + " " + IndexColumnType(dr["DataType"].ToString());
            Execute(sql + ")");
            return 0;
        }

        private int AlterIndexTable(string strTableName, DataTable dtSchema)
        {
            ArrayList alColumns = GetColumnList(strTableName);
            string sql = "";
            foreach (DataRow dr in dtSchema.Rows)
            {
                string strColumn = dr["ColumnName"].ToString().ToUpper();
                if (alColumns.Contains(strColumn))
                    continue;
                sql += (sql.Length > 0 ? ", " : "") + "ADD COLUMN " + strColumn + " " + IndexColumnType(dr["DataType"].ToString());
                alColumns.Add(strColumn);
            }
            if (sql.Length > 0)
                Execute("ALTER TABLE " + strTableName + " " + sql);
            return 0;
        }

        private static string IndexColumnType(string strDataType)
        {
            switch (strDataType.ToUpper())
            {
                case "INTEGER": return "int";
                case "DOUBLE": return "double precision";
                case "DATE": return "date";
                case "BOOLEAN": return "boolean";
                default: return "text";
            }
        }

        /// <summary>The index value converted the way the program reads values of that type.</summary>
        private static object IndexValue(IndexProperty ip)
        {
            string strValue = ip.GetIndexValue().Trim();
            if (strValue.Length == 0)
                return DBNull.Value;
            switch (ip.GetDataType().ToUpper())
            {
                // A value that does not read as its type is stored as NULL, not as 0.
                case "INTEGER":
                    int n;
                    return int.TryParse(strValue, out n) ? (object)n : DBNull.Value;
                case "DOUBLE":
                    double d;
                    return double.TryParse(strValue.Replace(',', '.'), System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out d) ? (object)d : DBNull.Value;
                case "DATE":
                    DateTime dt = ICUtil.StringToDate(strValue);
                    return dt == DateTime.MinValue ? (object)DBNull.Value : dt;
                case "BOOLEAN": return ICUtil.StringToBoolean(strValue);
                default: return ip.GetIndexValue();
            }
        }
    }
}

using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

using ZalveTor;
using log4net;

namespace MimeRo
{
    /// <summary>
    /// Called back by the index form when a field takes the focus, with the document the viewer
    /// shows and the document type of the field's zone (0 when it has none); the indexer then
    /// loads the document that the field belongs to.
    /// </summary>
    public delegate void LoadDocumentInViewer(int nDocID, int nDocType);

    /// <summary>
    /// Base of BatchIndexer and DocIndexer: the property list of one batch or document type (one
    /// IndexProperty per property, cached per type id), the index values read from
    /// BATCHTABLE_&lt;type&gt; or DOCTABLE_&lt;type&gt; and the OCR results, the form controls
    /// built for them, their validation and the search SQL.
    /// </summary>
    public class icIndexer
    {
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected DataAccess dbManager = null;
        protected ArrayList _mPropertyList = new ArrayList();
        protected icImageViewer _mImageViewer = null;
        protected icLookupList _mLookupList = null;
        protected icUIDesignList _mUIDesignList = null;
        protected icZoneList _mZoneList = null;
        protected bool _bSearch = false;
        /// <summary>
        /// True when this indexer's form shows the batch properties: always for a batch, and for
        /// a document only when it builds its own form. A document under a batch leaves its batch
        /// properties to the batch's fields, and gets their values through SetIndexValue.
        /// </summary>
        protected bool _bBatchIndexer = false;
        /// <summary>
        /// Set when a field's text has just come from an OCR selection on the viewer; the next
        /// focus on a field then leaves the viewer where the user drew the selection.
        /// </summary>
        protected bool _ocrSelection = false;
        /// <summary>
        /// The index field, of any indexer's form, that the user was last in: ICUtil.AssignXferText
        /// puts the OCR text of a region drawn on the viewer there, as the button that starts the
        /// drawing takes the focus.
        /// </summary>
        internal static Control _lastField = null;
        /// <summary>
        /// Bottom of the last form built by CreateControls, in panel coordinates.
        /// </summary>
        protected int _yEndPos = 0;
        /// <summary>
        /// OCRResults rows (ID, BatchID, DocID, PropertyID, OCRValue) of this batch or document;
        /// they give a property its value when the index table holds none.
        /// </summary>
        protected DataTable ocrResults = null;
        protected LoadDocumentInViewer LoadFunction = null;

        /// <summary>
        /// Property lists by batch or document type id; batch and document types share the
        /// ObjectTypes ids, so one table serves both.
        /// </summary>
        private static Hashtable _mPropertyListCache = new Hashtable();

        private int _yTopMargin = 0;
        /// <summary>
        /// Values set from outside by column name (COLUMN_&lt;property id&gt;), e.g. the batch's
        /// values given to each document before it is validated.
        /// </summary>
        private Hashtable _mIndexValues = new Hashtable();
        /// <summary>
        /// Every control that CreateControls added to the panel, so Reset can take them away.
        /// </summary>
        private ArrayList _mFormControls = new ArrayList();

        private const int LEFT_MARGIN = 10;
        private const int ROW_GAP = 6;

        public icIndexer()
        {
            try
            {
                dbManager = ControlManager.Instance.GetDBManager();
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.icIndexer(). Message: " + e.Message + e.StackTrace);
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Definitions and cache
        //////////////////////////////////////////////////////////////////////////////////////

        protected void LoadLookups()
        {
            _mLookupList = new icLookupList();
            _mLookupList.Load();
        }

        protected void LoadZones()
        {
            _mZoneList = new icZoneList();
            _mZoneList.Load();
        }

        protected void LoadUIDesigns()
        {
            _mUIDesignList = new icUIDesignList();
            _mUIDesignList.Load();
        }

        /// <summary>
        /// Returns the cached list of the type, or null when the type has not been read yet. The
        /// caller copies it, so the cached objects are never bound to a form.
        /// </summary>
        protected ArrayList GetPropertyListFromCache(int nTypeID)
        {
            return (ArrayList)_mPropertyListCache[nTypeID];
        }

        /// <summary>
        /// Appends a copy of each property of the source list (definition only, see the
        /// IndexProperty copy constructor) to the destination list.
        /// </summary>
        protected void CopyPropertyList(ArrayList srcList, ArrayList destList)
        {
            foreach (IndexProperty prop in srcList)
            {
                if (prop != null)
                    destList.Add(new IndexProperty(prop));
            }
        }

        /// <summary>
        /// Caches a copy, so later changes to this indexer's list (values, controls, added batch
        /// properties) do not reach other indexers of the type.
        /// </summary>
        protected void AddPropertyListToCache(int nTypeID, ArrayList propList)
        {
            ArrayList cachedList = new ArrayList();
            CopyPropertyList(propList, cachedList);
            _mPropertyListCache[nTypeID] = cachedList;
        }

        /// <summary>Forgets the type's list once its class details change.</summary>
        internal static void RemovePropertyListFromCache(int nTypeID)
        {
            _mPropertyListCache.Remove(nTypeID);
        }

        public ArrayList GetPropertyList()
        {
            return _mPropertyList;
        }

        public void SetImageViewer(icImageViewer icViewer)
        {
            _mImageViewer = icViewer;
        }

        public void SetTopMargin(int yPos)
        {
            _yTopMargin = yPos;
        }

        public int GetBottomPosition()
        {
            return _yEndPos;
        }

        public void SetOCRSelection(bool bOCR)
        {
            _ocrSelection = bOCR;
        }

        /// <summary>
        /// Returns the zone of the property with this property id, or null.
        /// </summary>
        public icZone GetZone(int nPropertyID)
        {
            IndexProperty prop = GetProperty(nPropertyID);
            if (prop == null)
                return null;
            return prop.GetZone();
        }

        private IndexProperty GetProperty(int nPropertyID)
        {
            foreach (IndexProperty prop in _mPropertyList)
            {
                if (prop != null && prop.GetPropertyID() == nPropertyID)
                    return prop;
            }
            return null;
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Index values
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Reads the row of key from the index table into the properties: the value of the column
        /// COLUMN_&lt;property id&gt; when the table has it and it is not empty, otherwise the OCR
        /// result of the property. For a batch (bBatch) an OCR result of any document of the batch
        /// counts, since a batch property reads its zone on a document; for a document only its
        /// own rows count.
        /// </summary>
        protected void ReadIndexData(string strTable, string strKeyColumn, int nKey, bool bBatch)
        {
            try
            {
                DataRow row = null;
                ArrayList columns = new ArrayList();
                if (dbManager.DoesTableExist(strTable))
                {
                    columns = dbManager.GetColumnList(strTable);
                    DataRowCollection drc = dbManager.SelectIndexData(strTable, strKeyColumn, nKey);
                    if (drc.Count > 0)
                        row = drc[0];
                }

                foreach (IndexProperty prop in _mPropertyList)
                {
                    if (prop == null)
                        continue;

                    string strColumn = "COLUMN_" + prop.GetPropertyID();
                    bool bValidColumn = columns.IndexOf(strColumn) >= 0;
                    prop.SetColumnValidity(bValidColumn);

                    string strValue = "";
                    if (row != null && bValidColumn)
                        strValue = ColumnValueToString(row[strColumn]);

                    if (strValue.Length == 0)
                        strValue = GetOCRValue(prop.GetPropertyID(), nKey, bBatch);

                    prop.SetIndexValue(strValue);
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.ReadIndexData(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Dates and booleans come back from the typed columns as the text that validation and
        /// the controls take.
        /// </summary>
        private static string ColumnValueToString(object oValue)
        {
            if (oValue == null || oValue == DBNull.Value)
                return "";
            if (oValue is DateTime)
                return ((DateTime)oValue).ToShortDateString();
            if (oValue is bool)
                return ICUtil.BooleanToString((bool)oValue);
            return oValue.ToString().Trim();
        }

        private string GetOCRValue(int nPropertyID, int nKey, bool bBatch)
        {
            if (ocrResults == null)
                return "";

            foreach (DataRow dr in ocrResults.Rows)
            {
                if (ICUtil.StringToInteger(dr["PropertyID"].ToString()) != nPropertyID)
                    continue;
                if (!bBatch && ICUtil.StringToInteger(dr["DocID"].ToString()) != nKey)
                    continue;
                string strValue = dr["OCRValue"].ToString().Trim();
                if (strValue.Length > 0)
                    return strValue;
            }
            return "";
        }

        /// <summary>
        /// Keeps the value under the column name (COLUMN_&lt;property id&gt;) for the lookups that
        /// validate, and gives it to the property of that column; with bBatchProperty only a
        /// property that is a batch property takes it.
        /// </summary>
        public void SetIndexValue(string strColumn, string strValue, bool bBatchProperty)
        {
            try
            {
                _mIndexValues[strColumn.ToUpper()] = strValue;

                foreach (IndexProperty prop in _mPropertyList)
                {
                    if (prop == null)
                        continue;
                    if (("COLUMN_" + prop.GetPropertyID()) != strColumn.ToUpper())
                        continue;
                    if (bBatchProperty && !prop.IsBatchProperty())
                        continue;
                    SetPropertyValue(prop, strValue);
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.SetIndexValue(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Puts the value into the property and the control showing it.
        /// </summary>
        public void SetIndexValueToControl(int nPropertyID, string strValue)
        {
            try
            {
                IndexProperty prop = GetProperty(nPropertyID);
                if (prop != null)
                    SetPropertyValue(prop, strValue);
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.SetIndexValueToControl(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// The check box and radio controls ignore Text, so they take the value as Checked.
        /// </summary>
        private static void SetPropertyValue(IndexProperty prop, string strValue)
        {
            prop.SetIndexValueToControl(strValue);
            Control ctrl = prop.GetPropertyControl();
            if (ctrl is icCheckBox)
                ((icCheckBox)ctrl).Checked = ICUtil.StringToBoolean(strValue);
            else if (ctrl is icRadioButton)
                ((icRadioButton)ctrl).Checked = ICUtil.StringToBoolean(strValue);
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Form
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Builds the form of this indexer in the panel, from the top margin down: the title (when
        /// there is a field), then for each property a label (an asterisk marks a required one)
        /// and its control, which is the ZalveTor control or list that the property's UI design
        /// names (Check Box, Radio Button, Multi Check Box, Combo Box), else a drop-down list of
        /// the lookup's items (LIST, DBLIST), else a text box. With bClear the panel is emptied
        /// first. A UI design's values may carry the tokens of systemProperties (|BATCHNAME|,
        /// |DOCUMENTID|, ...), which are replaced; a text box shows them when it has no value.
        /// Returns the next free tab index; GetBottomPosition gives the form's bottom.
        /// </summary>
        public int CreateControls(Panel indexPanel, int nTabIndex, bool bClear, string strTitle, Hashtable systemProperties)
        {
            try
            {
                // a form built before is taken down, its values are kept in the properties
                Reset();

                if (bClear)
                    indexPanel.Controls.Clear();

                int y = _yTopMargin + ROW_GAP;
                int nWidth = indexPanel.ClientSize.Width - 2 * LEFT_MARGIN - SystemInformation.VerticalScrollBarWidth;
                int nLabelWidth = nWidth * 2 / 5;
                int xControl = LEFT_MARGIN + nLabelWidth + 5;
                int nControlWidth = nWidth - nLabelWidth - 5;

                ArrayList formProperties = new ArrayList();
                foreach (IndexProperty prop in _mPropertyList)
                {
                    if (prop != null && (_bBatchIndexer || !prop.IsBatchProperty()))
                        formProperties.Add(prop);
                }

                if (formProperties.Count > 0 && strTitle != null && strTitle.Length > 0)
                {
                    Label title = new Label();
                    title.Text = strTitle;
                    title.Font = new Font(indexPanel.Font, FontStyle.Bold);
                    title.Location = new Point(LEFT_MARGIN, y);
                    title.Size = new Size(nWidth, title.PreferredHeight);
                    AddFormControl(indexPanel, title);
                    y += title.Height + ROW_GAP;
                }

                foreach (IndexProperty prop in formProperties)
                {
                    string strValue = prop.GetIndexValue();
                    Control ctrl = CreatePropertyControl(prop, ref strValue, ref nTabIndex, systemProperties);
                    ctrl.Location = new Point(xControl, y);
                    ctrl.Width = nControlWidth;
                    ctrl.Tag = prop;
                    ctrl.Enter += new EventHandler(PropertyControl_Enter);
                    ctrl.Leave += new EventHandler(PropertyControl_Leave);

                    Label label = new Label();
                    label.Text = prop.GetPropertyName() + ((prop.IsRequired() && !_bSearch) ? " *" : "");
                    label.Location = new Point(LEFT_MARGIN, y + 3);
                    label.Size = new Size(nLabelWidth, label.PreferredHeight);
                    label.TextAlign = ContentAlignment.TopRight;
                    AddFormControl(indexPanel, label);
                    AddFormControl(indexPanel, ctrl);

                    prop.SetPropertyControl(ctrl);
                    SetPropertyValue(prop, strValue);

                    y += Math.Max(ctrl.Height, label.Height) + ROW_GAP;
                }

                _yEndPos = y + ROW_GAP;
                return nTabIndex;
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.CreateControls(). Message: " + e.Message + e.StackTrace);
                throw e;
            }
        }

        private void AddFormControl(Panel indexPanel, Control ctrl)
        {
            indexPanel.Controls.Add(ctrl);
            _mFormControls.Add(ctrl);
        }

        private Control CreatePropertyControl(IndexProperty prop, ref string strValue, ref int nTabIndex, Hashtable systemProperties)
        {
            icUIDesign design = prop.UIDesign;
            string strControlType = design == null ? "" : design.ControlType.Replace(" ", "").ToUpper();
            ArrayList designItems = new ArrayList();
            if (design != null)
            {
                foreach (string strItem in design.ControlValueItems)
                {
                    if (strItem.Trim().Length > 0)
                        designItems.Add(ReplaceTokens(strItem.Trim(), systemProperties, false));
                }
            }

            switch (strControlType)
            {
                case "CHECKBOX":
                {
                    icCheckBox cb = new icCheckBox();
                    cb.TabIndex = nTabIndex++;
                    return cb;
                }
                case "RADIOBUTTON":
                {
                    icRadioButton rb = new icRadioButton();
                    foreach (string strItem in designItems)
                        rb.Items.Add(strItem);
                    rb.TabIndex = nTabIndex;
                    nTabIndex += 2;
                    return rb;
                }
                case "MULTICHECKBOX":
                case "MULTIPLECHECKBOX":
                {
                    icMultiCheckBox mcb = new icMultiCheckBox();
                    foreach (string strItem in designItems)
                        mcb.Items.Add(strItem);
                    int nItemHeight = new CheckBox().Height;
                    if (mcb.Items.Count > 0)
                        mcb.Height = mcb.Items.Count * nItemHeight + (mcb.Items.Count - 1) * mcb.ControlSpacing;
                    else
                        mcb.Height = new TextBox().Height;
                    mcb.TabPosition = nTabIndex;
                    mcb.TabIndex = nTabIndex;
                    nTabIndex = mcb.NextTabPosition;
                    return mcb;
                }
                case "COMBOBOX":
                case "LISTBOX":
                case "LIST":
                case "DROPDOWN":
                    return CreateList(designItems, ref nTabIndex);
            }

            icLookup lookup = prop.GetLookup();
            if (strControlType.Length == 0 && lookup != null && (lookup.LookupType == "LIST" || lookup.LookupType == "DBLIST"))
                return CreateList(lookup.GetItemList(), ref nTabIndex);

            TextBox tb = new TextBox();
            if (prop.GetDataType() == "STRING" && prop.GetPropertyLength() > 0)
                tb.MaxLength = prop.GetPropertyLength();
            // a text box design's values are the default text, e.g. "|INDEXDATE|"
            if (strValue.Length == 0 && !_bSearch && design != null)
                strValue = ReplaceTokens(design.ControlValues.Trim(), systemProperties, false);
            tb.TabIndex = nTabIndex++;
            return tb;
        }

        /// <summary>
        /// A drop-down list whose first item is empty, so that no value can be chosen.
        /// </summary>
        private static ComboBox CreateList(ArrayList items, ref int nTabIndex)
        {
            ComboBox list = new ComboBox();
            list.DropDownStyle = ComboBoxStyle.DropDownList;
            list.Items.Add("");
            foreach (object item in items)
            {
                string strItem = item.ToString().Trim();
                if (strItem.Length > 0)
                    list.Items.Add(strItem);
            }
            list.TabIndex = nTabIndex++;
            return list;
        }

        /// <summary>
        /// Loads the field's document into the viewer and shows the field's zone on it, except
        /// right after an OCR selection, when the viewer stays as the user left it.
        /// </summary>
        private void PropertyControl_Enter(object sender, EventArgs e)
        {
            try
            {
                _lastField = (Control)sender;
                if (_ocrSelection)
                {
                    _ocrSelection = false;
                    return;
                }
                if (_mImageViewer == null)
                    return;

                IndexProperty prop = (IndexProperty)((Control)sender).Tag;
                icZone zone = prop.GetZone();
                if (LoadFunction != null)
                    LoadFunction(_mImageViewer.GetDocumentID(), zone == null ? 0 : zone._DocType);
                if (zone != null)
                    _mImageViewer.DrawZone(zone, false);
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in icIndexer.PropertyControl_Enter(). Message: " + exc.Message + exc.StackTrace);
            }
        }

        private void PropertyControl_Leave(object sender, EventArgs e)
        {
            try
            {
                IndexProperty prop = (IndexProperty)((Control)sender).Tag;
                if (_mImageViewer != null && prop.GetZone() != null)
                    _mImageViewer.DrawZone(prop.GetZone(), true);
            }
            catch (Exception exc)
            {
                logManager.Error("Exception in icIndexer.PropertyControl_Leave(). Message: " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Takes down the form built by CreateControls. Each property keeps the value its control
        /// showed.
        /// </summary>
        public void Reset()
        {
            try
            {
                foreach (IndexProperty prop in _mPropertyList)
                {
                    if (prop == null || prop.GetPropertyControl() == null)
                        continue;
                    // a ZalveTor control builds its boxes at Load; before that its Text is not
                    // the value, which the property still holds
                    if (prop.GetPropertyControl().Created)
                        prop.GetIndexValue();
                    prop.SetPropertyControl(null);
                }

                foreach (Control ctrl in _mFormControls)
                {
                    if (ctrl.Parent != null)
                        ctrl.Parent.Controls.Remove(ctrl);
                    ctrl.Dispose();
                }
                _mFormControls.Clear();
                _yEndPos = 0;
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.Reset(). Message: " + e.Message + e.StackTrace);
            }
        }

        //////////////////////////////////////////////////////////////////////////////////////
        // Validation, schema and search
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Checks each value shown on this indexer's form: a required value must be given, a
        /// value must read as its type (INTEGER, DOUBLE, DATE, BOOLEAN; a STRING within its
        /// length), and a DBVALIDATE lookup's query, with the |COLUMN_&lt;id&gt;| tokens replaced
        /// by the values, must find a row. Appends one line per failure, headed by strFields, to
        /// strMessage and returns the number of failures.
        /// </summary>
        public int ValidateIndexData(ref string strMessage, string strFields)
        {
            int nErrors = 0;
            try
            {
                foreach (IndexProperty prop in _mPropertyList)
                {
                    if (prop == null)
                        continue;
                    if (prop.IsBatchProperty() && !_bBatchIndexer)
                        continue;

                    string strError = ValidateValue(prop, prop.GetIndexValue().Trim());
                    if (strError.Length > 0)
                    {
                        strMessage += strFields + ": " + prop.GetPropertyName() + " " + strError + "\n";
                        nErrors++;
                    }
                }
            }
            catch (Exception e)
            {
                logManager.Error("Exception in icIndexer.ValidateIndexData(). Message: " + e.Message + e.StackTrace);
                strMessage += strFields + ": Unrecoverable error\n";
                nErrors++;
            }
            return nErrors;
        }

        private string ValidateValue(IndexProperty prop, string strValue)
        {
            if (strValue.Length == 0)
                return prop.IsRequired() ? "is required." : "";

            switch (prop.GetDataType())
            {
                case "INTEGER":
                    if (!HashUtil.IsValidInteger(strValue))
                        return "must be a whole number.";
                    break;
                case "DOUBLE":
                    if (!HashUtil.IsValidDecimal(strValue))
                        return "must be a number.";
                    break;
                case "DATE":
                    if (!HashUtil.IsValidDate(strValue))
                        return "must be a date.";
                    break;
                case "BOOLEAN":
                    string strBool = strValue.ToUpper();
                    if (!ICUtil.StringToBoolean(strBool) && strBool != "FALSE" && strBool != "NO" && strBool != "0")
                        return "must be TRUE or FALSE.";
                    break;
                default:
                    if (prop.GetPropertyLength() > 0 && strValue.Length > prop.GetPropertyLength())
                        return "must be at most " + prop.GetPropertyLength() + " characters long.";
                    break;
            }

            icLookup lookup = prop.GetLookup();
            if (lookup != null && lookup.LookupType == "DBVALIDATE")
            {
                if (lookup.GetDatabaseCopyValue(ReplaceTokens(lookup.LookupString, null, true)).Length == 0)
                    return "has a value that is not in the list.";
            }
            return "";
        }

        /// <summary>
        /// Replaces the tokens of systemProperties and, with bColumns, |COLUMN_&lt;id&gt;| by the
        /// value of that property here or set through SetIndexValue, quotes doubled since the
        /// text goes into a query.
        /// </summary>
        private string ReplaceTokens(string strText, Hashtable systemProperties, bool bColumns)
        {
            if (systemProperties != null)
            {
                foreach (DictionaryEntry entry in systemProperties)
                    strText = strText.Replace(entry.Key.ToString(), entry.Value == null ? "" : entry.Value.ToString());
            }
            if (bColumns)
            {
                foreach (DictionaryEntry entry in _mIndexValues)
                    strText = strText.Replace("|" + entry.Key + "|", entry.Value.ToString().Replace("'", "''"));
                foreach (IndexProperty prop in _mPropertyList)
                {
                    if (prop != null)
                        strText = strText.Replace("|COLUMN_" + prop.GetPropertyID() + "|", prop.GetIndexValue().Replace("'", "''"));
                }
            }
            return strText;
        }

        /// <summary>
        /// The shape that DataAccess.Create/Alter{Batch,Doc}TypeTable read: one row per property,
        /// with the columns ColumnName (string, "COLUMN_&lt;property id&gt;") and DataType (string,
        /// the property type: STRING, INTEGER, DOUBLE, DATE or BOOLEAN).
        /// </summary>
        protected DataTable GetSchemaTable()
        {
            DataTable dt = new DataTable("Schema");
            dt.Columns.Add("ColumnName", typeof(string));
            dt.Columns.Add("DataType", typeof(string));

            foreach (IndexProperty prop in _mPropertyList)
            {
                if (prop == null)
                    continue;
                dt.Rows.Add("COLUMN_" + prop.GetPropertyID(), prop.GetDataType());
            }
            return dt;
        }

        /// <summary>
        /// Adds this indexer's table and the criteria entered in its search form to the three
        /// parts of a search query: the table's columns and the type id (as strKeyColumn) to
        /// strSelect, the table to strFrom, and one condition per filled field to strWhere (a
        /// string starts with the text, any other type equals the value). A value that does not
        /// read as its type adds a line to strMessage; returns the number of such values.
        /// </summary>
        protected int ConstructSearchSQL(string strTable, string strKeyColumn, int nKey, ref string strSelect, ref string strFrom, ref string strWhere, ref string strMessage)
        {
            int nErrors = 0;
            strSelect += (strSelect.Length > 0 ? ", " : "") + strTable + ".*, " + nKey + " AS " + strKeyColumn;
            strFrom += (strFrom.Length > 0 ? ", " : "") + strTable;

            foreach (IndexProperty prop in _mPropertyList)
            {
                if (prop == null)
                    continue;
                string strValue = prop.GetIndexValue().Trim();
                if (strValue.Length == 0)
                    continue;

                string strError = ValidateValue(prop, strValue);
                if (strError.Length > 0 && strError != "is required.")
                {
                    strMessage += prop.GetPropertyName() + " " + strError + "\n";
                    nErrors++;
                    continue;
                }

                string strColumn = strTable + ".COLUMN_" + prop.GetPropertyID();
                string strQuoted = "'" + strValue.Replace("'", "''") + "'";
                string strCondition;
                switch (prop.GetDataType())
                {
                    case "INTEGER":
                    case "DOUBLE":
                        strCondition = strColumn + " = " + strValue.Replace(',', '.');
                        break;
                    case "STRING":
                        strCondition = "UPPER(" + strColumn + ") LIKE UPPER(" + strQuoted.Insert(strQuoted.Length - 1, "%") + ")";
                        break;
                    default:
                        strCondition = strColumn + " = " + strQuoted;
                        break;
                }
                strWhere += (strWhere.Length > 0 ? " AND " : "") + strCondition;
            }
            return nErrors;
        }
    }
}

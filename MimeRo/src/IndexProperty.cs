/*
 * Holds the definition and current value of index fields, and the batch and document object types
 * those fields belong to. IndexProperty keeps one field's ids, order, flags, data type, length,
 * description, zone and lookup. Its value is cached in the object or, once a control is bound,
 * read from and written to that control's Text. ObjectType is a fixed id, upper-cased type code
 * and name. ObjectTypeList files ObjectTypes into batch and document lists, either added by hand
 * or loaded through the DataAccess it takes from the ControlManager singleton when constructed. It
 * answers lookups by name or id, and logs any exception instead of passing it on.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.Collections;

namespace MimeRo
{
    /// <summary>
    /// One index field. The ids, description, data type, length, pre-index flag, batch flag and
    /// name are set only by the constructors. Zone, lookup, order, required flag and UIDesign also
    /// have setters.
    /// </summary>
    public class IndexProperty
    {
        private int _ObjTypeID = 0;
        private int _ClassDetailID = 0;
        private int _PropertyID = 0;
        private bool _IsPreIndex = false;
        private bool _IsRequired = false;
        private int _PropertyOrder = 0;
        private string _PropertyDesc = "";
        private string _DataType = "";
        private int _PropertyLength = 0;
        private bool _IsBatchProperty = false;
        private string _PropertyName = "";
        private bool _HasValidColumn = false;
        /// <summary>
        /// When non-null, this control's Text is the authoritative value: GetIndexValue reads it
        /// back and SetIndexValueToControl writes it.
        /// </summary>
        private Control _PropControl = null;
        private icZone _icZone = null;
        private icLookup _icLookup = null;
        /// <summary>
        /// Cached value. It stays "" until it is set or read from a bound control, and after a
        /// control is unbound it still returns the last text read.
        /// </summary>
        private string _IndexValue = "";
        private bool _IndexBoolValue = false;
        /// <summary>
        /// Stored and returned only through SetConfidence and GetConfidence. It starts at 0 and the
        /// copy constructor does not copy it.
        /// </summary>
        private float _confidence = 0;
        private icUIDesign _icUIDesign = null;

        /// <summary>
        /// Stores the definition only. The value starts as "", no control is bound, confidence is
        /// 0, column validity is false and UIDesign is null until they are set.
        /// </summary>
        public IndexProperty(int inObjTypeID, int inDetailID, int inPropID, int inOrder, bool inPreIndex, bool inRequired, icZone inZone, string inPropDesc, string inDataType, int inLength, icLookup inLookup, bool inBatchProp, string strPropName)
        {
            _ObjTypeID = inObjTypeID;
            _ClassDetailID = inDetailID;
            _PropertyID = inPropID;
            _PropertyOrder = inOrder;
            _IsPreIndex = inPreIndex;
            _IsRequired = inRequired;
            _icZone = inZone;
            _PropertyDesc = inPropDesc;
            _DataType = inDataType;
            _PropertyLength = inLength;
            _icLookup = inLookup;
            _IsBatchProperty = inBatchProp;
            _PropertyName = strPropName;
        }

        /// <summary>
        /// Refreshes _IndexValue from the bound control on every call, so with a control bound any
        /// earlier SetIndexValue is replaced by the control's text. With no control bound it
        /// returns the cached value.
        /// </summary>
        public string GetIndexValue()
        {
            if (_PropControl != null)
            {
                _IndexValue = _PropControl.Text;
            }
            return _IndexValue;
        }
        /// <summary>
        /// Updates the cache and the bound control together so both agree. With no control bound it
        /// behaves like SetIndexValue.
        /// </summary>
        public void SetIndexValueToControl(string strIndexValue)
        {
            _IndexValue = strIndexValue;
            if (_PropControl != null)
            {
                _PropControl.Text = strIndexValue;
            }
        }

        public int GetObjectTypeID()
        {
            return _ObjTypeID;
        }

        public int GetClassDetailID()
        {
            return _ClassDetailID;
        }

        public int GetPropertyID()
        {
            return _PropertyID;
        }

        public string GetPropertyName()
        {
            return _PropertyName;
        }

        public icZone GetZone()
        {
            return _icZone;
        }

        public int GetPropertyOrder()
        {
            return _PropertyOrder;
        }

        public int GetPropertyLength()
        {
            return _PropertyLength;
        }

        public icLookup GetLookup()
        {
            return _icLookup;
        }


        public bool IsBatchProperty()
        {
            return _IsBatchProperty;
        }

        public float GetConfidence()
        {
            return _confidence;
        }

        public string GetPropertyDescription()
        {
            return _PropertyDesc;
        }

        public string GetDataType()
        {
            return _DataType;
        }

        public bool IsPreIndex()
        {
            return _IsPreIndex;
        }

        public bool IsRequired()
        {
            return _IsRequired;
        }

        public bool GetColumnValidity()
        {
            return _HasValidColumn;
        }

        public Control GetPropertyControl()
        {
            return _PropControl;
        }

        public void SetZone(icZone inZone)
        {
            _icZone = inZone;
        }

        public void SetConfidence(float confidence)
        {
            _confidence = confidence;
        }

        public void SetLookup(icLookup inLookup)
        {
            _icLookup = inLookup;
        }

        public void SetOrder(int inOrder)
        {
            _PropertyOrder = inOrder;
        }

        public void SetRequired(bool bRequired)
        {
            _IsRequired = bRequired;
        }

        /// <summary>
        /// Changes only the cached value and leaves a bound control as it is, so the next
        /// GetIndexValue replaces this value with the control's Text.
        /// </summary>
        public void SetIndexValue(string inValue)
        {
            _IndexValue = inValue;
        }

        public void SetIndexValueAsBoolean(bool inValue)
        {
            _IndexBoolValue = inValue;
        }
        public void SetColumnValidity(bool bValid)
        {
            _HasValidColumn = bValid;
        }

        public void SetPropertyControl(Control formControl)
        {
            _PropControl = formControl;
        }
        
        public icUIDesign UIDesign
        {
            get { return _icUIDesign; }
            set { _icUIDesign = value; }
        }

        /// <summary>
        /// Copies the definition fields and UIDesign, but not the value, boolean value, confidence,
        /// column validity or bound control; those start at their defaults. The zone, lookup and
        /// UIDesign are the same objects as inProp's, not copies.
        /// </summary>
        public IndexProperty(IndexProperty inProp)
        {
            _ObjTypeID = inProp.GetObjectTypeID();
            _ClassDetailID = inProp.GetClassDetailID();
            _PropertyID = inProp.GetPropertyID();
            _PropertyOrder = inProp.GetPropertyOrder();
            _IsPreIndex = inProp.IsPreIndex();
            _IsRequired = inProp.IsRequired();
            _icZone = inProp.GetZone();
            _PropertyDesc = inProp.GetPropertyDescription();
            _DataType = inProp.GetDataType();
            _PropertyLength = inProp.GetPropertyLength();
            _icLookup = inProp.GetLookup();
            _IsBatchProperty = inProp.IsBatchProperty();
            _PropertyName = inProp.GetPropertyName();
            _icUIDesign = inProp.UIDesign;
        }

    }

    /// <summary>
    /// An id, an upper-cased type code and a name, with no setters after construction. For
    /// ReadAllObjectTypes a code of "B" marks a batch type and any other code a document type.
    /// </summary>
    public class ObjectType
    {
        private int _objID = 0;
        private string _objType = "B";
        private string _objName = "Batch";

        /// <summary>
        /// Upper-cases the type code so that comparisons with "B" ignore case. A null inType throws
        /// here.
        /// </summary>
        public ObjectType(int inid, string inType, string inName)
        {
            _objID = inid;
            _objType = inType.ToUpper();
            _objName = inName;
        }

        public int GetID()
        {
            return _objID;
        }

        public string GetObjectType()
        {
            return _objType;
        }

        public string GetName()
        {
            return _objName;
        }
    }

    /// <summary>
    /// Keeps batch and document ObjectTypes in two separate lists. Lookups by id or name scan a
    /// list in order and return the first match, and nothing stops duplicate ids or names.
    /// </summary>
    public class ObjectTypeList
    {
        #region Variables

        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ArrayList _mBatchObjList = new ArrayList();
        private ArrayList _mDocObjList = new ArrayList();

        private ControlManager controlManager;
        private DataAccess dbManager;

        #endregion
        /// <summary>
        /// Returns the live list, not a copy, so items a caller adds or removes change later
        /// lookups.
        /// </summary>
        public ArrayList GetBatchTypeList()
        {
            return _mBatchObjList;
        }
        public ArrayList GetDocTypeList()
        {
            return _mDocObjList;
        }
        /// <summary>
        /// Takes the database manager from the ControlManager singleton. If that throws, the error
        /// is logged and dbManager stays null, so a later ReadAllObjectTypes fails and logs instead
        /// of loading.
        /// </summary>
        public ObjectTypeList()
        {
            try
            {
                controlManager = ControlManager.Instance;
                dbManager = controlManager.GetDBManager();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.ObjectTypeList(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Files an existing ObjectType as batch or document by bBatch alone, ignoring its type
        /// code. A null inObjType throws at GetName and is logged, and nothing is added.
        /// </summary>
        public void AddObjectType(ObjectType inObjType, bool bBatch)
        {
            try
            {
                logManager.Info("Add Object Type");
                logManager.Debug("ObjectType - " + inObjType.GetName());
                logManager.Debug("Is Batch - " + bBatch.ToString());        
                if (bBatch) _mBatchObjList.Add(inObjType);
                else _mDocObjList.Add(inObjType);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.AddObjectType(). Message: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Like AddObjectType, but it builds the ObjectType first, so inType is upper-cased. As
        /// there, bBatch and not the type code chooses the list.
        /// </summary>
        public void AddDefinition(int inid, string inType, string inName, bool bBatch)
        {
            try
            {
                logManager.Info("Add Batch Definition");
                logManager.Debug("Id - " + inid);
                logManager.Debug("Type - " + inType);
                logManager.Debug("Name - " + inName);
                logManager.Debug("Is Batch - " + bBatch.ToString());
                ObjectType definition = new ObjectType(inid, inType, inName);
                if (bBatch) _mBatchObjList.Add(definition);
                else _mDocObjList.Add(definition);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.AddDefinition(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends every row from SelectAllObjectTypes, reading columns by position: 0 is the id, 1
        /// the type code and 2 the name. The lists are not cleared first, so a second call adds
        /// each type again. A failure part way through keeps the rows already added.
        /// </summary>
        public void ReadAllObjectTypes()
        {
            try
            {
                logManager.Info("Read All Object Types");
                DataTable dtObj = dbManager.SelectAllObjectTypes();
                foreach (DataRow row in dtObj.Rows)
                {
                    string strID = row[0].ToString();
                    int id = ICUtil.StringToInteger(strID);
                    string type = row[1].ToString();
                    string name = row[2].ToString();
                    ObjectType bdef = new ObjectType(id, type, name);
                    // Compares the type code as ObjectType upper-cases it, so a lower-case "b" is
                    // filed as a batch type too.
                    if (bdef.GetObjectType() == "B")
                    {
                        logManager.Debug("Batch Object Type - " + bdef.GetName());
                        _mBatchObjList.Add(bdef);
                    }
                    else
                    {
                        logManager.Debug("Doc Object Type - " + bdef.GetName());
                        _mDocObjList.Add(bdef);
                    }
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.ReadAllObjectTypes(). Message: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Matches against batch type names only, ignoring case and surrounding whitespace; for
        /// example " invoice " matches a stored "Invoice". A null name throws, is logged and
        /// returns false.
        /// </summary>
        public bool ValidateBatchType(string strTypeName)
        {
            try
            {
                logManager.Info("Validate Batch Type");
                logManager.Debug("Name - " + strTypeName);
                int iCount = _mBatchObjList.Count;
                for (int i = 0; i < iCount; i++)
                {
                    ObjectType objItem = (ObjectType)_mBatchObjList[i];
                    if (objItem != null)
                    {
                        string strObjName = objItem.GetName().Trim();
                        string strSearchName = strTypeName.Trim();
                        if (strSearchName.ToLower() == strObjName.ToLower()) return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.ValidateBatchType(). Message: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// True if any batch type has this id. Document types are not searched.
        /// </summary>
        public bool ValidateBatchType(int inTypeID)
        {
            try
            {
                logManager.Info("Validate Batch Type");
                logManager.Debug("Id - " + inTypeID);
                int iCount = _mBatchObjList.Count;
                for (int i = 0; i < iCount; i++)
                {
                    ObjectType objItem = (ObjectType)_mBatchObjList[i];
                    if (objItem != null)
                    {
                        int iObjID = objItem.GetID();
                        if (iObjID == inTypeID) return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.ValidateBatchType(). Message: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Returns the first batch type name with this id, "&lt;Unknown&gt;" when none matches, and
        /// "" only when an exception was logged. Callers can therefore tell a missing id from a
        /// failure.
        /// </summary>
        public string GetBatchTypeName(int inObjectType)
        {
            try
            {
                logManager.Info("Get Batch Type Name");
                logManager.Debug("Id - " + inObjectType);
                string strUnknown = "<Unknown>";
                int iCount = _mBatchObjList.Count;
                for (int i = 0; i < iCount; i++)
                {
                    ObjectType objItem = (ObjectType)_mBatchObjList[i];
                    if (objItem != null)
                    {
                        int iID = objItem.GetID();
                        if (iID == inObjectType)
                        {
                            return objItem.GetName();
                        }
                    }
                }
                return strUnknown;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.GateBatchTypeName(). Message: " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Same lookup as GetBatchTypeName, but over the document list, with the same
        /// "&lt;Unknown&gt;" and "" results.
        /// </summary>
        public string GetDocTypeName(int inObjectType)
        {
            try
            {
                logManager.Info("Get Doc Type Name");
                logManager.Debug("Id - " + inObjectType);
                string strUnknown = "<Unknown>";
                int iCount = _mDocObjList.Count;
                for (int i = 0; i < iCount; i++)
                {
                    ObjectType objItem = (ObjectType)_mDocObjList[i];
                    if (objItem != null)
                    {
                        int iID = objItem.GetID();
                        if (iID == inObjectType)
                        {
                            return objItem.GetName();
                        }
                    }
                }
                return strUnknown;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ObjectTypeList.GetDocTypeName(). Message: " + ex.StackTrace);
                return "";
            }
        }
    }
}

/*
 * Builds and reads two XML descriptions of a capture batch definition. icAlfrescoXML assembles a
 * content-model dictionary document. Its constructor writes the model header, imports and
 * namespace. Callers then add one type element per document type with AddDocType, pass each
 * returned element to AddProperty, and call Save. icXML writes or reads a BatchType document in
 * which batch-level properties and identifications sit under an Attributes node and document-level
 * ones under each DocumentType. A writer constructs it with a type name, adds nodes and saves; a
 * reader constructs it with a file name only, calls Load, then queries document types, properties
 * and identifications, which come back as IndexProperty and IDDefinition objects carrying icZone
 * and icLookup data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MimeRo;
using System.Collections;
namespace iExim
{
    /// <summary>
    /// Holds one XmlDocument plus the model node, types node and namespace prefix that later
    /// AddDocType and AddProperty calls build on. It has no loading path, only building and saving.
    /// </summary>
    class icAlfrescoXML
    {
        /// <summary>
        /// Creates the document with a UTF-8 declaration and the complete model header, so the
        /// object is ready for AddDocType as soon as it is constructed. strTypeName must be
        /// non-null because it is lowercased.
        /// </summary>
        public icAlfrescoXML(string strFileName, string strTypeName)
        {
            _strFileName = strFileName;
            _thisDoc = new XmlDocument();
            XmlDeclaration xmldecl = _thisDoc.CreateXmlDeclaration("1.0", "UTF-8", "");
            // The declaration is prepended so it precedes the model root appended next.
            _thisDoc.PrependChild(xmldecl);
            AddModel(strTypeName);
            return;
        }
        /// <summary>
        /// Returns the types element created in the constructor; elements appended to it follow the
        /// header sections inside model.
        /// </summary>
        public XmlElement GetTypesNode()
        {
            return (_typesNode);
        }
        /// <summary>
        /// Writes the whole document to the file name given to the constructor, replacing any
        /// existing file; failures from the write propagate to the caller.
        /// </summary>
        public void Save()
        {
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
            xmlTextWriter.Formatting = Formatting.Indented;
            _thisDoc.WriteTo(xmlTextWriter);
            xmlTextWriter.Flush();
            _thisDoc.Save(_strFileName);
            return;
        }
        /// <summary>
        /// The order of calls here fixes the order of children under model: description, author and
        /// version, then imports, namespaces and finally types. AddNameSpaces must run before any
        /// AddDocType or AddProperty call because it sets _strPrefix.
        /// </summary>
        private void AddModel(string strTypeName)
        {
            _modelNode = _thisDoc.CreateElement("model");
            // Only spaces are replaced, so a type name "Invoice Batch" yields
            // sc:icapture_invoice_batch while any other characters pass through unchanged.
            _modelNode.SetAttribute("name", "sc:icapture_" + strTypeName.ToLower().Replace(' ', '_') );
            _modelNode.SetAttribute("xmlns", "http://www.alfresco.org/model/dictionary/1.0");
            _thisDoc.AppendChild(_modelNode);
            AddMetaData(strTypeName);
            AddImports();
            AddNameSpaces(strTypeName);
            // The types node is created last so it comes after imports and namespaces; AddDocType
            // appends every type to it.
            _typesNode = _thisDoc.CreateElement("types");
            _modelNode.AppendChild(_typesNode);
            return;
        }
        /// <summary>
        /// Appends three text elements directly under model; the description embeds the type name
        /// as given, without lowercasing.
        /// </summary>
        private void AddMetaData(string strTypeName)
        {
            XmlElement element = _thisDoc.CreateElement("description");
            element.InnerText = "ObmeDex InstaCapture Model for " + strTypeName;
            _modelNode.AppendChild(element);

            element = _thisDoc.CreateElement("author");
            element.InnerText = "iCapture";
            _modelNode.AppendChild(element);

            element = _thisDoc.CreateElement("version");
            element.InnerText = "1.0";
            _modelNode.AppendChild(element);
            return;
        }
        /// <summary>
        /// Declares four imported namespaces with fixed prefixes. The d and cm prefixes are the
        /// ones AddDocType and GetAlfrescoPropertyType write into element text, so they must stay
        /// in step with those methods.
        /// </summary>
        private void AddImports()
        {
            XmlElement importsNode = _thisDoc.CreateElement("imports");

            XmlElement importElement = _thisDoc.CreateElement("import");
            importElement.SetAttribute("uri", "http://www.alfresco.org/model/dictionary/1.0");
            importElement.SetAttribute("prefix", "d");
            importsNode.AppendChild(importElement);

            importElement = _thisDoc.CreateElement("import");
            importElement.SetAttribute("uri", "http://www.alfresco.org/model/content/1.0");
            importElement.SetAttribute("prefix", "cm");
            importsNode.AppendChild(importElement);

            importElement = _thisDoc.CreateElement("import");
            importElement.SetAttribute("uri", "http://www.alfresco.org/model/system/1.0");
            importElement.SetAttribute("prefix", "sys");
            importsNode.AppendChild(importElement);

            importElement = _thisDoc.CreateElement("import");
            importElement.SetAttribute("uri", "http://www.alfresco.org/model/bpm/1.0");
            importElement.SetAttribute("prefix", "bpm");
            importsNode.AppendChild(importElement);

            _modelNode.AppendChild(importsNode);

            return;
        }
        /// <summary>
        /// Declares the model's own namespace and stores its prefix, overwriting the field's
        /// default before any type or property is named with it.
        /// </summary>
        private void AddNameSpaces(string strTypeName)
        {
            XmlElement nameSpacesElement = _thisDoc.CreateElement("namespaces");
            XmlElement nameSpaceElement = _thisDoc.CreateElement("namespace");
            nameSpaceElement.SetAttribute("uri", "http://www.ObmeDex.example/model/icapture/1.0");
            // For "Invoice Batch" the prefix becomes ic_invoice_batch, which every later type and
            // property name begins with.
            _strPrefix = "ic_" + strTypeName.ToLower().Replace(' ', '_');
            nameSpaceElement.SetAttribute("prefix", _strPrefix);
            nameSpacesElement.AppendChild(nameSpaceElement);

            _modelNode.AppendChild(nameSpacesElement);
            return;
        }
        /// <summary>
        /// Appends a type element with title, parent, an empty properties node and one mandatory
        /// aspect, and returns it so the caller can pass it to AddProperty. Nothing checks for an
        /// existing type of the same name, so repeated calls add repeated types.
        /// </summary>
        public XmlElement AddDocType(string strTypeName)
        {
            XmlElement typeElement = _thisDoc.CreateElement("type");
            // For "Invoice Batch" with prefix ic_invoice_batch the name becomes
            // ic_invoice_batch:invoice_batch, while the title below keeps the original spelling.
            typeElement.SetAttribute("name", _strPrefix + ":" + strTypeName.ToLower().Replace(' ', '_'));
            _typesNode.AppendChild(typeElement);

            XmlElement element = _thisDoc.CreateElement("title");
            element.InnerText = strTypeName;
            typeElement.AppendChild(element);

            element = _thisDoc.CreateElement("parent");
            element.InnerText = "cm:content";
            typeElement.AppendChild(element);

            // Left empty here; AddProperty finds this node and fills it.
            element = _thisDoc.CreateElement("properties");
            typeElement.AppendChild(element);

            element = _thisDoc.CreateElement("mandatory-aspects");
            typeElement.AppendChild(element);

            XmlElement elementProp = _thisDoc.CreateElement("aspect");
            elementProp.InnerText = "cm:generalclassifiable";
            element.AppendChild(elementProp);

            return (typeElement);
        }
        /// <summary>
        /// Adds one property element to the first properties node beneath baseNode, creating that
        /// node when baseNode has none, so it also works on elements not made by AddDocType.
        /// Example: a required property named "Invoice Date" of type DATE becomes
        /// ic_invoice_batch:invoice_date with type d:datetime and mandatory text true.
        /// </summary>
        public void AddProperty(XmlElement baseNode, IndexProperty bProp)
        {
            // GetElementsByTagName searches all descendants, not only direct children, and its
            // name match is case-sensitive.
            XmlNodeList propNode = baseNode.GetElementsByTagName("properties");
            XmlElement xmle = null;
            if (propNode.Count > 0)
            {
                xmle = (XmlElement)propNode[0];
            }
            else
            {
                xmle = _thisDoc.CreateElement("properties");
                baseNode.AppendChild(xmle);
            }
            XmlElement prop = _thisDoc.CreateElement("property");
            prop.SetAttribute("name", _strPrefix + ":" + bProp.GetPropertyName().ToLower().Replace(' ', '_'));
            XmlElement element = _thisDoc.CreateElement("title");
            // The title takes the property description, not its name.
            element.InnerText = bProp.GetPropertyDescription();
            prop.AppendChild(element);
            element = _thisDoc.CreateElement("type");
            element.InnerText = GetAlfrescoPropertyType(bProp.GetDataType());
            prop.AppendChild(element);
            // enforced is always written as false; the element text is the lowercased Boolean, so
            // true or false.
            element = _thisDoc.CreateElement("mandatory");
            element.SetAttribute("enforced", "false");
            element.InnerText = bProp.IsRequired().ToString().ToLower();
            prop.AppendChild(element);
            xmle.AppendChild(prop);
            return;
        }
        /// <summary>
        /// Maps the batch data type string to a model data type. Matching is exact and
        /// case-sensitive, so "string" in lowercase or any unknown value falls to the default
        /// d:text, the same result as STRING.
        /// </summary>
        private string GetAlfrescoPropertyType(string strType)
        {
            switch (strType)
            {
                case "STRING":
                    return ("d:text");
                case "INTEGER":
                    return ("d:long");
                case "DOUBLE":
                    return ("d:double");
                case "DATE":
                    return ("d:datetime");
                case "BOOLEAN":
                    return ("d:boolean");
                default:
                    return ("d:text");
            }
        }
        private string _strFileName = "";
        private XmlDocument _thisDoc = null;
        private XmlElement _modelNode = null;
        private XmlElement _typesNode = null;
        /// <summary>
        /// This default is replaced in the constructor by AddNameSpaces before any name is built
        /// from it.
        /// </summary>
        private string _strPrefix = "icapture_batch";
    }
    /// <summary>
    /// Keeps one XmlDocument and its BatchType root in _batchNode. Writers fill it with the Add
    /// methods, while readers populate _batchNode through Load. Most methods log exceptions through
    /// logManager; the Add methods and Save rethrow, while the Get methods return null or an empty
    /// list.
    /// </summary>
    class icXML
    {
        /// <summary>
        /// Starts a new definition: a declaration with version 1.0, no encoding and standalone yes,
        /// followed by a BatchType root named strTypeName.
        /// </summary>
        public icXML(string strFileName, string strTypeName)
        {
            _strFileName = strFileName;
            _thisDoc = new XmlDocument();
            XmlDeclaration xmldecl = _thisDoc.CreateXmlDeclaration("1.0", "", "yes");
            _thisDoc.PrependChild(xmldecl);
            AddBatchType(strTypeName);
            return;
        }
        /// <summary>
        /// Reading constructor: leaves the document empty and _batchNode null until Load succeeds,
        /// so the Get methods return empty results before that.
        /// </summary>
        public icXML(string strFileName)
        {
            _strFileName = strFileName;
            _thisDoc = new XmlDocument();
            return;
        }
        public XmlElement GetBatchNode()
        {
            return (_batchNode);
        }
        /// <summary>
        /// Writes the document to the file name from the constructor; any failure is logged with
        /// its message and stack trace and then thrown again to the caller.
        /// </summary>
        public void Save()
        {
            try
            {
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
                xmlTextWriter.Formatting = Formatting.Indented;
                _thisDoc.WriteTo(xmlTextWriter);
                xmlTextWriter.Flush();
                _thisDoc.Save(_strFileName);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.icXML(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Creates the BatchType root with the type name kept as given, with no lowercasing, and
        /// records it as _batchNode, which every Add and Get method starts from.
        /// </summary>
        private void AddBatchType(string strTypeName)
        {
            try
            {
                _batchNode = _thisDoc.CreateElement("BatchType");
                _batchNode.SetAttribute("Name", strTypeName);
                _thisDoc.AppendChild(_batchNode);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.AddBatchType(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Appends a DocumentType under the batch node's DocumentTypes child, creating that child
        /// on first use. A name already present is not checked, so a repeat adds a second element
        /// and GetDocumentElement later returns the first. The returned element is the baseNode to
        /// pass to AddProperty and AddIdentification.
        /// </summary>
        public XmlElement AddDocType(string strTypeName)
        {
            try
            {
                XmlElement docTypesNode = GetNode(_batchNode, "DocumentTypes");
                if (docTypesNode == null)
                {
                    docTypesNode = _thisDoc.CreateElement("DocumentTypes");
                    _batchNode.AppendChild(docTypesNode);
                }
                XmlElement typeNode = _thisDoc.CreateElement("DocumentType");
                typeNode.SetAttribute("Name", strTypeName);
                docTypesNode.AppendChild(typeNode);
                return (typeNode);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.AddDocType(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Places the property under a Properties node of the given node, except when baseNode is
        /// the batch node itself, where an Attributes node is inserted between them. That split is
        /// what lets GetProperties tell batch-level from document-level entries. The comparison is
        /// by reference, so only the exact _batchNode element takes the Attributes path.
        /// </summary>
        public void AddProperty(XmlElement baseNode, IndexProperty bProp)
        {
            try
            {
                XmlElement bNode = baseNode;
                if (bNode == _batchNode)
                {
                    bNode = GetNode(_batchNode, "Attributes");
                    if (bNode == null)
                    {
                        bNode = _thisDoc.CreateElement("Attributes");
                        baseNode.AppendChild(bNode);
                    }
                }
                XmlElement attrsNode = GetNode(bNode, "Properties");
                if (attrsNode == null)
                {
                    attrsNode = _thisDoc.CreateElement("Properties");
                    bNode.AppendChild(attrsNode);
                }
                XmlElement propNode = _thisDoc.CreateElement("Property");
                propNode.SetAttribute("Name", bProp.GetPropertyName());
                propNode.SetAttribute("Description", bProp.GetPropertyDescription());
                propNode.SetAttribute("Type", bProp.GetDataType());
                // Numbers are written by string concatenation and Booleans with ToString, giving
                // True or False, which GetProperties reads back through ICUtil.
                propNode.SetAttribute("Length", "" + bProp.GetPropertyLength());
                propNode.SetAttribute("Order", "" + bProp.GetPropertyOrder());
                propNode.SetAttribute("IsRequired", bProp.IsRequired().ToString());
                propNode.SetAttribute("IsPreIndex", bProp.IsPreIndex().ToString());
                propNode.SetAttribute("IsBatchProperty", bProp.IsBatchProperty().ToString());
                // Zone and Lookup children are added only when present; GetZone and GetLookup then
                // return null for a property without them.
                if (bProp.GetZone() != null)
                    AddZone(propNode, bProp.GetZone());
                if (bProp.GetLookup() != null)
                    AddLookup(propNode, bProp.GetLookup());
                // The property is attached only after all its attributes and children are set, so
                // an exception leaves no partial Property element in the document.
                attrsNode.AppendChild(propNode);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.AddProperty(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Follows the same placement as AddProperty, storing the entry under an Identifications
        /// node of either the batch's Attributes node or the given document type; Discard is
        /// written as True or False.
        /// </summary>
        public void AddIdentification(XmlElement baseNode, IDDefinition bIDDef)
        {
            try
            {
                XmlElement bNode = baseNode;
                if (bNode == _batchNode)
                {
                    bNode = GetNode(_batchNode, "Attributes");
                    if (bNode == null)
                    {
                        bNode = _thisDoc.CreateElement("Attributes");
                        baseNode.AppendChild(bNode);
                    }
                }
                XmlElement attrsNode = GetNode(bNode, "Identifications");
                if (attrsNode == null)
                {
                    attrsNode = _thisDoc.CreateElement("Identifications");
                    bNode.AppendChild(attrsNode);
                }
                XmlElement idNode = _thisDoc.CreateElement("Identification");
                idNode.SetAttribute("Method", bIDDef.GetMethod());
                idNode.SetAttribute("Value", bIDDef.GetValue());
                idNode.SetAttribute("Discard", bIDDef.GetDiscardPage().ToString());
                attrsNode.AppendChild(idNode);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.AddIdentification(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Copies the zone's name, rectangle, page number, zone type and start and length values
        /// onto one Zone child of the property element; numbers are written by string
        /// concatenation.
        /// </summary>
        private void AddZone(XmlElement propNode, icZone pZone)
        {
            try
            {
                XmlElement zoneNode = _thisDoc.CreateElement("Zone");
                zoneNode.SetAttribute("Name", pZone._Name);
                zoneNode.SetAttribute("Left", "" + pZone._Left);
                zoneNode.SetAttribute("Top", "" + pZone._Top);
                zoneNode.SetAttribute("Right", "" + pZone._Right);
                zoneNode.SetAttribute("Bottom", "" + pZone._Bottom);
                zoneNode.SetAttribute("PageNo", "" + pZone._PageNo);
                zoneNode.SetAttribute("ZoneType", pZone._zoneType);
                zoneNode.SetAttribute("StartPosition", "" + pZone._start);
                zoneNode.SetAttribute("Length", "" + pZone._length);
                propNode.AppendChild(zoneNode);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.AddZone(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Stores the lookup type, string and connection string as attributes of one Lookup child
        /// of the property element.
        /// </summary>
        private void AddLookup(XmlElement propNode, icLookup pLookup)
        {
            try
            {
                XmlElement lookupNode = _thisDoc.CreateElement("Lookup");
                lookupNode.SetAttribute("Type", pLookup.LookupType);
                lookupNode.SetAttribute("String", pLookup.LookupString);
                lookupNode.SetAttribute("Connection", pLookup.ConnectionString);
                propNode.AppendChild(lookupNode);
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.AddLookup(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
                throw exp;
            }
        }
        /// <summary>
        /// Loads the file named in the constructor and takes the first BatchType element found
        /// anywhere in the document as the batch node. Returns false when the file cannot be loaded
        /// or parsed, or when no batch node is set afterward; true otherwise.
        /// </summary>
        public bool Load()
        {
            try
            {
                try
                {
                    // With the resolver cleared, external resources such as DTDs referenced by the
                    // file are not fetched during Load.
                    _thisDoc.XmlResolver = null;
                    _thisDoc.Load(_strFileName);
                }
                catch (Exception)
                {
                    // A failed load clears any earlier batch node, so later Get calls see no
                    // batch.
                    _batchNode = null;
                    return (false);
                }
                XmlNodeList nodesList = _thisDoc.GetElementsByTagName("BatchType");
                // Only the first match is used; the loop breaks after one assignment.
                foreach (XmlNode xn in nodesList)
                {
                    _batchNode = (XmlElement)xn;
                    break;
                }
                if (_batchNode == null)
                    return (false);
                return (true);
            }
            catch (Exception exp1)
            {
                logManager.Error("Exception in icXML.Load(). Message: " + exp1.Message + "\nStach Trace: " + exp1.StackTrace);
            }
            return (false);
        }
        /// <summary>
        /// Returns the trimmed Name of the batch node, or an empty string when none was created or
        /// loaded.
        /// </summary>
        public string GetBatchType()
        {
            if (_batchNode == null)
                return ("");
            return (_batchNode.GetAttribute("Name").Trim());
        }
        /// <summary>
        /// Returns the first direct child of parentNode whose name matches strNodeName, ignoring
        /// case and surrounding whitespace in the requested name; deeper descendants are not
        /// searched. Returns null when parentNode is null, when no child matches, or when an
        /// exception is logged, so callers must check the result.
        /// </summary>
        public XmlElement GetNode(XmlElement parentNode, string strNodeName)
        {
            try
            {
                string strElementName = strNodeName.Trim().ToLower();
                if (parentNode == null)
                    return (null);
                foreach (XmlNode xn in parentNode.ChildNodes)
                {
                    if (xn.Name.ToLower() == strElementName)
                        return ((XmlElement)xn);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetNode(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (null);
        }
        /// <summary>
        /// Lists the trimmed Name of every DocumentType under the batch node's DocumentTypes child,
        /// in document order. When there is no batch node or no DocumentTypes child, the error is
        /// logged and the list comes back empty.
        /// </summary>
        public ArrayList GetDocumentTypes()
        {
            ArrayList docTypesList = new ArrayList();
            try
            {
                XmlElement parentNode = GetNode(_batchNode, "DocumentTypes");
                XmlNodeList docTypesNodes =
                    parentNode.GetElementsByTagName("DocumentType");
                foreach (XmlNode docTypesNode in docTypesNodes)
                {
                    XmlElement docTypesElement = (XmlElement)docTypesNode;
                    string strDocName = docTypesElement.GetAttribute("Name").Trim();
                    docTypesList.Add(strDocName);
                }

            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetDocumentTypes(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (docTypesList);
        }
        /// <summary>
        /// Finds the DocumentType whose trimmed Name equals strDocument exactly, case included, and
        /// returns the first such element. Returns null when none matches or DocumentTypes is
        /// missing.
        /// </summary>
        private XmlElement GetDocumentElement(string strDocument)
        {
            try
            {
                XmlElement parentNode = GetNode(_batchNode, "DocumentTypes");
                XmlNodeList docTypesNodes =
                    parentNode.GetElementsByTagName("DocumentType");
                foreach (XmlNode docTypesNode in docTypesNodes)
                {
                    XmlElement docTypesElement = (XmlElement)docTypesNode;
                    string strDocName = docTypesElement.GetAttribute("Name").Trim();
                    if (strDocName == strDocument)
                        return (docTypesElement);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetDocumentElement(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (null);
        }
        /// <summary>
        /// An empty strDocument selects batch-level properties from the Attributes node; any other
        /// value selects the properties of the matching document type. Each Property element is
        /// turned back into an IndexProperty from its attributes, and a missing parent yields an
        /// empty list.
        /// </summary>
        public ArrayList GetProperties(string strDocument)
        {
            ArrayList propertiesList = new ArrayList();
            try
            {
                XmlElement parentNode = null;
                // A null strDocument throws here; the exception is logged and the empty list is
                // returned.
                if (strDocument.Length <= 0)
                {
                    parentNode = GetNode(_batchNode, "Attributes");
                }
                else
                {
                    parentNode = GetDocumentElement(strDocument);
                }
                if (parentNode == null)
                    return (propertiesList);
                XmlElement propertyParentNode = GetNode(parentNode, "Properties");
                XmlNodeList propertiesNodes = propertyParentNode.GetElementsByTagName("Property");
                foreach (XmlNode propertiesNode in propertiesNodes)
                {
                    XmlElement propertyElement = (XmlElement)propertiesNode;
                    string strPropName = propertyElement.GetAttribute("Name").Trim();
                    string strDesc = propertyElement.GetAttribute("Description").Trim();
                    string strType = propertyElement.GetAttribute("Type").Trim();
                    string strLength = propertyElement.GetAttribute("Length").Trim();
                    int iLength = ICUtil.StringToInteger(strLength);
                    // strLength is reused as scratch for each following attribute string.
                    strLength = propertyElement.GetAttribute("Order").Trim();
                    int iOrder = ICUtil.StringToInteger(strLength);
                    strLength = propertyElement.GetAttribute("IsRequired").Trim();
                    bool bRequired = ICUtil.StringToBoolean(strLength);
                    strLength = propertyElement.GetAttribute("IsPreIndex").Trim();
                    bool bPreIndex = ICUtil.StringToBoolean(strLength);
                    strLength = propertyElement.GetAttribute("IsBatchProperty").Trim();
                    bool bIsBatchProperty = ICUtil.StringToBoolean(strLength);
                    icZone pZone = GetZone(propertyElement);
                    icLookup pLookup = GetLookup(propertyElement);
                    // The first three constructor arguments are passed as zero; the rest come from
                    // this element's attributes and from the zone and lookup read beneath it.
                    IndexProperty bProperty = new IndexProperty(0, 0, 0, iOrder,
                        bPreIndex, bRequired, pZone, strDesc, strType, iLength,
                        pLookup, bIsBatchProperty, strPropName);
                    propertiesList.Add(bProperty);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetProperties(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (propertiesList);
        }
        /// <summary>
        /// Works like GetProperties but over Identification elements, and records the level in each
        /// IDDefinition: B for the batch Attributes node, D for a document type.
        /// </summary>
        public ArrayList GetIdentifications(string strDocument)
        {
            ArrayList identificationList = new ArrayList();
            try
            {
                XmlElement parentNode = null;
                string strDocLevel = "D";
                if (strDocument.Length <= 0)
                {
                    parentNode = GetNode(_batchNode, "Attributes");
                    strDocLevel = "B";
                }
                else
                {
                    parentNode = GetDocumentElement(strDocument);
                }
                if (parentNode == null)
                    return (identificationList);
                XmlElement attrsNode = GetNode(parentNode, "Identifications");
                XmlNodeList idNodes = attrsNode.GetElementsByTagName("Identification");
                foreach (XmlNode idNode in idNodes)
                {
                    XmlElement idElement = (XmlElement)idNode;
                    string strMethod = idElement.GetAttribute("Method").Trim();
                    string strValue = idElement.GetAttribute("Value").Trim();
                    string strDiscard = idElement.GetAttribute("Discard").Trim();
                    bool bDiscard = ICUtil.StringToBoolean(strDiscard);
                    IDDefinition bID = new IDDefinition(0, strDocLevel, strMethod, strValue, 0, bDiscard, 0, 0);
                    identificationList.Add(bID);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetIdentifications(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (identificationList);
        }
        /// <summary>
        /// Builds an icZone from the first Zone element beneath the property and returns it. Later
        /// Zone elements are ignored, and null comes back when there is none. GetElementsByTagName
        /// searches all descendants of the element.
        /// </summary>
        private icZone GetZone(XmlElement propElement)
        {
            try
            {
                if (propElement == null)
                    return (null);
                XmlNodeList zoneNodes = propElement.GetElementsByTagName("Zone");
                foreach (XmlNode zoneNode in zoneNodes)
                {
                    XmlElement bZoneElement = (XmlElement)zoneNode;
                    if (bZoneElement == null)
                        continue;
                    string strZoneName = bZoneElement.GetAttribute("Name").Trim();
                    string strLeft = bZoneElement.GetAttribute("Left").Trim();
                    int iLeft = ICUtil.StringToInteger(strLeft);
                    string strTop = bZoneElement.GetAttribute("Top").Trim();
                    int iTop = ICUtil.StringToInteger(strTop);
                    string strRight = bZoneElement.GetAttribute("Right").Trim();
                    int iRight = ICUtil.StringToInteger(strRight);
                    string strBottom = bZoneElement.GetAttribute("Bottom").Trim();
                    int iBottom = ICUtil.StringToInteger(strBottom);
                    string strPageNo = bZoneElement.GetAttribute("PageNo").Trim();
                    int iPageNo = ICUtil.StringToInteger(strPageNo);
                    string strType = bZoneElement.GetAttribute("ZoneType").Trim();
                    string strStart = bZoneElement.GetAttribute("StartPosition").Trim();
                    int iStart = ICUtil.StringToInteger(strStart);
                    string strLength = bZoneElement.GetAttribute("Length").Trim();
                    int iLength = ICUtil.StringToInteger(strLength);
                    // The constructor takes only the rectangle; name, page, zone type, start and
                    // length are set on the fields afterward.
                    icZone bZone = new icZone(iLeft, iTop, iRight, iBottom);
                    bZone._Name = strZoneName;
                    bZone._PageNo = iPageNo;
                    bZone._zoneType = strType;
                    bZone._start = iStart;
                    bZone._length = iLength;
                    return (bZone);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetZone(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (null);
        }
        /// <summary>
        /// Builds an icLookup from the first Lookup element beneath the property, mapping its Type,
        /// String and Connection attributes, with the first argument passed as zero. Returns null
        /// when no Lookup exists.
        /// </summary>
        private icLookup GetLookup(XmlElement propElement)
        {
            try
            {
                if (propElement == null)
                    return (null);
                XmlNodeList lookupNodes = propElement.GetElementsByTagName("Lookup");
                foreach (XmlNode lookupNode in lookupNodes)
                {
                    XmlElement bLookupElement = (XmlElement)lookupNode;
                    if (bLookupElement == null)
                        continue;
                    String strLookupType = bLookupElement.GetAttribute("Type").Trim();
                    String strLookupString = bLookupElement.GetAttribute("String").Trim();
                    string strConnectionString = bLookupElement.GetAttribute("Connection").Trim();
                    icLookup bLookup = new icLookup(0, strLookupString, strLookupType, strConnectionString);
                    return (bLookup);
                }
            }
            catch (Exception exp)
            {
                logManager.Error("Exception in icXML.GetLookup(). Message: " + exp.Message + "\nStach Trace: " + exp.StackTrace);
            }
            return (null);
        }
        private string _strFileName = "";
        private XmlDocument _thisDoc = null;
        private XmlElement _batchNode = null;
        /// <summary>
        /// A shared log4net logger named after the declaring class, used by every catch block in
        /// icXML.
        /// </summary>
        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}

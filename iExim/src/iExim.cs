/*
 * Runs a Windows Forms tool that copies batch-type configuration between the database and XML
 * files. On load it fills a multi-select list with the names of batch types (ObjectTypes rows of
 * type 'B'), keeps their IDs in the list's Tag in the same order, and reads all identification
 * definitions. Export takes each selected batch type through BatchValidator and writes its
 * properties, identifications and document types with their own properties and identifications
 * through icXML, or writes only document types and properties through icAlfrescoXML. Import loads
 * an icXML file, creates or reuses by name the batch type, properties, document types, lookups,
 * zones and identifications, links each one to its parent, then commits each document type and
 * finally the batch type. Most methods catch their own exceptions, log them through log4net and
 * add a timestamped line, newest first, to the export or import status list, so a failed step does
 * not stop the steps after it.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.IO;
using System.Xml;
using System.Reflection;
using log4net;

using MimeRo;
using MimeRo.Configuration;

/*
 * This is the export/import tool. 
 *
 * The export will read all the batch types available from the database and let the
 * user export the one(s) selected to an XML files
 * 
 * The import will read the input file and upload the required info to the database
 *
 */

namespace iExim
{

    /// <summary>
    /// This is the main iExim Form
    /// </summary>
    public class iExim : Form
    {
        /// <summary>
        /// Logger named after this form's type; every catch block writes the message and stack
        /// trace here as well as to a status list.
        /// </summary>
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        // <summary>
        // The configuration handler for the database
        // connection properties
        // </summary>
        private IConfigurationHandler baseObjConfiguration;
        /// <summary>
        /// Shared instance from ControlManager.Instance; the constructor loads the configuration
        /// into it and then reads the base configuration object and the database manager from it.
        /// </summary>
        private ControlManager controlManager;
        /// <summary>
        /// Database access object taken from controlManager after the configuration has loaded;
        /// every query and insert in the export and import paths goes through it.
        /// </summary>
        private DataAccess dbManager;
        // <summary>
        // A collection of all the global object Identification
        // definitions
        // </summary>
        private IDDefinitionList allIDDefinitions;
        /// <summary>
        /// Shows batch type names; its Tag holds an ArrayList of the matching IDs at the same
        /// indices, which ExportButton_Click uses to turn selected rows into IDs.
        /// </summary>
        private ListBox BatchListBox;
        private TabControl EximTabs;
        private TabPage ExportPage;
        private Label label2;
        private TextBox OutputFolderBox;
        private Label label1;
        private TabPage ImportPage;
        private Button ExportButton;
        private Button BrowseFolder;
        private Label label3;
        /// <summary>
        /// Export log, cleared at the start of each export; LogMessage inserts new lines at the
        /// top.
        /// </summary>
        private ListBox StatusListBox;
        private Label label4;
        /// <summary>
        /// Import log, cleared at the start of each import.
        /// </summary>
        private ListBox ImportStatusList;
        private Button ImportFile;
        private Button BrowseFile;
        private Label label5;
        private TextBox InputFileBox;
        /// <summary>
        /// Its SelectedIndex picks the export format: 1 calls ExportAlfrescoBatchType, and any
        /// other index calls ExportBatchType.
        /// </summary>
        private ComboBox OutputType;
        /// <summary>
        /// Designer container, disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public iExim()
        {
            // The outer try only logs failures; the inner try handles configuration loading, which
            // shows the configuration form when it fails.
            try
            {
                // Must run first so the controls exist before any handler touches them; it also
                // wires the Load and Click events.
                InitializeComponent();

                try
                {
                    // The BaseDataException catch has to come before the general Exception catch,
                    // because C# rejects a catch that an earlier, broader catch already covers.
                    controlManager = ControlManager.Instance;
                    controlManager.LoadConfiguration();
                }
                catch (IspFramework.Exceptions.BaseDataException)
                {
                    // A BaseDataException is treated as a database configuration failure, so the
                    // configuration form opens with dbConnected false; after the modal dialog
                    // closes the form is closed, and the return leaves baseObjConfiguration,
                    // dbManager and allIDDefinitions unset.
                    MessageBox.Show("Error loading database configuration.");
                    frmConfiguration configForm = new frmConfiguration();
                    configForm.appPath = ICUtil.GetApplicationPath();
                    configForm.dbConnected = false;
                    configForm.ShowDialog(this);
                    this.Close();
                    return;
                }
                catch (Exception)
                {
                    // Any other failure opens the same configuration form with dbConnected true,
                    // then closes this form and returns before the database manager is read.
                    MessageBox.Show("Error loading configuration.");
                    frmConfiguration configForm = new frmConfiguration();
                    configForm.appPath = ICUtil.GetApplicationPath();
                    configForm.dbConnected = true;
                    configForm.ShowDialog(this);
                    this.Close();
                    return;
                }

                // Read only after LoadConfiguration has succeeded, since both this object and the
                // database manager come from the loaded configuration.
                baseObjConfiguration = controlManager.GetBaseConfigurationObj;

                /* dbManager was initialized on configuration loading
                 * so it will contain the cobfigured connection */
                dbManager = controlManager.GetDBManager();

                // Instanciate the definition list for all object identifications
                allIDDefinitions = new IDDefinitionList();
            }
            catch (Exception ex)
            {
                // Exceptions here are only logged; no message is shown to the user.
                logManager.Error("Exception in iExim.iExim(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs when the form loads: it sets the export defaults, fills the batch list and loads
        /// the identification definitions. AddDefinitions later reads those definitions during
        /// export, so they must be loaded before any export runs.
        /// </summary>
        private void iExim_Load(object sender, EventArgs e)
        {
            try
            {
                // The default output folder is the application directory, and index 0 selects the
                // standard ExportBatchType format.
                OutputFolderBox.Text = ICUtil.GetApplicationDirectory();
                OutputType.SelectedIndex = 0;

                // Uses dbManager, so it relies on the constructor having loaded the configuration;
                // any exception in this handler shows an error box and closes the form.
                LoadBatchTypes();

                // load all the object identification definitions
                allIDDefinitions.ReadAllDefinitions();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.iExim_Load(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                ICUtil.ErrorMessageBox("Error loading application. ");
                this.Close();
            }
        }

        /// <summary>
        /// Fills BatchListBox with batch type names and stores their IDs in its Tag as a parallel
        /// list. Both lists are filled in the same loop, so index i of the list box and index i of
        /// the Tag always refer to the same row.
        /// </summary>
        private void LoadBatchTypes()
        {
            try
            {
                // Column order matters: the loop reads column 0 as the ID and column 1 as the
                // name.
                string sql = "SELECT ID, Name FROM ObjectTypes WHERE Type = 'B'";
                DataRowCollection drc = dbManager.FillList("ObjectTypes", sql);
                ArrayList allBatchTypes = new ArrayList();
                // With no rows the list box stays empty, but the Tag is still set to an empty
                // ArrayList at the end.
                if (drc.Count > 0)
                {
                    foreach (DataRow dr in drc)
                    {
                        // For example, rows (7, "Invoices") and (9, "Orders") give list items
                        // "Invoices" and "Orders" and a Tag of [7, 9], so selecting the second
                        // item exports batch type 9.
                        string sCol = dr[0].ToString();
                        int colID = ICUtil.StringToInteger(sCol);

                        sCol = dr[1].ToString();
                        BatchListBox.Items.Add(sCol);

                        allBatchTypes.Add(colID);
                    }
                }
                // Assigned only after the loop, so an exception while reading rows leaves the Tag
                // unset.
                BatchListBox.Tag = allBatchTypes;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.LoadBatchTypes(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error while loading available batch types");
            }
        }

        /// <summary>
        /// Lets the user pick the export folder, starting in the application directory; the chosen
        /// path is passed through ICUtil.AppendSlash before it is shown. A cancelled dialog leaves
        /// the box unchanged.
        /// </summary>
        private void BrowseFolder_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog BrowseOutputFolder = new FolderBrowserDialog();
                BrowseOutputFolder.SelectedPath = ICUtil.GetApplicationDirectory();
                if (BrowseOutputFolder.ShowDialog() == DialogResult.OK)
                {
                    OutputFolderBox.Text = ICUtil.AppendSlash(BrowseOutputFolder.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.BrowseFolder_Click(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error selecting folder");
            }
        }

        /// <summary>
        /// Turns the selected list rows into batch type IDs and passes them, with the output folder
        /// and format, to ExportSelectedBatchTypes.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            try
            {
                StatusListBox.Items.Clear();

                // Any index other than 1, including -1 when nothing is selected, becomes 0, so
                // ExportSelectedBatchTypes only ever sees 0 or 1.
                int ExpType = OutputType.SelectedIndex;
                if (ExpType != 1)
                    ExpType = 0;

                // The folder text goes through AppendSlash again because the user may have typed
                // it by hand, and ExportBatchType appends the file name directly to it.
                string strOutFolder = ICUtil.AppendSlash(OutputFolderBox.Text);
                int btCounter = BatchListBox.SelectedIndices.Count;
                // With nothing selected the export stops after a warning, before the Tag is read.
                if (btCounter <= 0)
                {
                    ICUtil.WarningMessageBox("No batch types selected");
                    return;
                }

                // The selected indices are translated through the Tag's parallel ID list; for
                // example, selected indices [0, 2] with a Tag of [7, 9, 12] give [7, 12].
                ArrayList allBatchTypes = (ArrayList)BatchListBox.Tag;
                ArrayList selBatchTypes = new ArrayList();
                for (int l = 0; l < btCounter; l++)
                {
                    int curIndex = BatchListBox.SelectedIndices[l];
                    int btID = (int)allBatchTypes[curIndex];
                    selBatchTypes.Add(btID);
                }

                ExportSelectedBatchTypes(strOutFolder, selBatchTypes, ExpType);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.ExportButton_Click(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error exporting batch types");
            }
        }

        private void LogExportMessage(string strMessage)
        {
            LogMessage(strMessage, StatusListBox);
        }

        private void LogImportMessage(string strMessage)
        {
            LogMessage(strMessage, ImportStatusList);
        }

        /// <summary>
        /// Inserts at index 0, so the newest line is always at the top, with the local date and
        /// time appended after " @ ". Used by both status lists through LogExportMessage and
        /// LogImportMessage.
        /// </summary>
        private void LogMessage(string strMessage, System.Windows.Forms.ListBox StatusBox)
        {
            try
            {
                DateTime theTime = System.DateTime.Now;
                StatusBox.Items.Insert(0, strMessage + " @ " + theTime.ToString());
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.LogMessage(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Exports each batch type in the given order. ExportBatchType and ExportAlfrescoBatchType
        /// catch their own exceptions, so one failing batch type does not stop the others.
        /// </summary>
        private void ExportSelectedBatchTypes(string strOutFolder, ArrayList btArray, int nExpType)
        {
            try
            {
                int btCounter = btArray.Count;
                for (int l = 0; l < btCounter; l++)
                {
                    if (nExpType == 1)
                        ExportAlfrescoBatchType(strOutFolder, (int)btArray[l]);
                    else
                        ExportBatchType(strOutFolder, (int)btArray[l]);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.ExportSelectedBatchTypes(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error exporting selected batch types");
            }
        }

        /// <summary>
        /// Writes one XML file for a batch type in this order: the batch properties, the batch
        /// identifications, then one node per document type holding its properties and
        /// identifications.
        /// </summary>
        private void ExportBatchType(string strOutFolder, int iBatchType)
        {
            try
            {
                // BatchValidator supplies the batch type's name and the list of DocValidator
                // objects for its document types.
                BatchValidator nBatchClass = new BatchValidator(iBatchType);
                string BatchTypeName = nBatchClass.GetBatchTypeName();
                ArrayList allDocs = nBatchClass.GetDocumentTypeList();

                // Create XML file
                string strOutFile = strOutFolder + BatchTypeName + ".xml";

                LogExportMessage("Adding Batch Type : " + BatchTypeName);
                icXML oBatchXML = new icXML(strOutFile, BatchTypeName);
                XmlElement batchRootNode = oBatchXML.GetBatchNode();

                // AddProperties and AddDefinitions catch their own errors, so a failure in either
                // one still lets the document types be added and the file be saved.
                AddProperties(nBatchClass, oBatchXML, batchRootNode);

                // true selects the batch-level lookup in allIDDefinitions, keyed by the batch type
                // ID.
                AddDefinitions(iBatchType, true, oBatchXML, batchRootNode);


                int nOfDTypes = allDocs.Count;
                for (int i = 0; i < nOfDTypes; i++)
                {
                    DocValidator curDocClass = (DocValidator)allDocs[i];

                    LogExportMessage("Adding Document Type : " + curDocClass.GetDocTypeName());
                    XmlElement docRootNode = oBatchXML.AddDocType(curDocClass.GetDocTypeName());
                    AddProperties(curDocClass, oBatchXML, docRootNode);
                    // The document type ID from GetDocumentType keys the document-level lookup
                    // (false) in allIDDefinitions.
                    AddDefinitions(curDocClass.GetDocumentType(), false, oBatchXML, docRootNode);
                }

                LogExportMessage("Saving XML File : " + strOutFile);
                // Saved only once every node has been added; an exception earlier in this method
                // goes to the catch and skips the save.
                oBatchXML.Save();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.ExportBatchType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error exporting batch type : " + iBatchType);
            }
        }

        /// <summary>
        /// Adds one property node under curNode for each entry in the indexer's property list. It
        /// serves both levels, since ExportBatchType passes a BatchValidator and a DocValidator
        /// here as icIndexer.
        /// </summary>
        private void AddProperties(icIndexer indexer, icXML batchXML, XmlElement curNode)
        {
            try
            {
                ArrayList allProps = indexer.GetPropertyList();
                int propCounter = allProps.Count;
                for (int l = 0; l < propCounter; l++)
                {
                    IndexProperty curProp = (IndexProperty)allProps[l];
                    LogExportMessage("Adding Property : " + curProp.GetPropertyName());
                    batchXML.AddProperty(curNode, curProp);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.Addproperties(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error adding properties");
            }
        }

        /// <summary>
        /// Adds the identification definitions for one object type under curNode: the batch-type
        /// lookup when bBatch is true, otherwise the document-type lookup.
        /// </summary>
        private void AddDefinitions(int iObjTypeID, bool bBatch, icXML batchXML, XmlElement curNode)
        {
            try
            {
                ArrayList allIDs;
                if (bBatch)
                    allIDs = allIDDefinitions.GetIdentificationsForBatchType(iObjTypeID);
                else
                    allIDs = allIDDefinitions.GetIdentificationsForDocType(iObjTypeID);

                // A null list means no definitions are stored for this ID; it is treated as empty
                // rather than as an error.
                if (allIDs == null)
                    return;
                int idCounter = allIDs.Count;
                for (int l = 0; l < idCounter; l++)
                {
                    IDDefinition curDef = (IDDefinition)allIDs[l];
                    LogExportMessage("Adding Identification : " + curDef.GetMethod());
                    batchXML.AddIdentification(curNode, curDef);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddDefinitions(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogExportMessage("Error adding definitions");
            }
        }

        /// <summary>
        /// Picks a single .icc or .xml file to import; cancelling leaves the file box unchanged.
        /// </summary>
        private void BrowseFile_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog BrowseOpenFile = new OpenFileDialog();
                BrowseOpenFile.Title = "Please select the file to import";
                BrowseOpenFile.Filter = "Configuration File|*.icc;*.xml";
                BrowseOpenFile.Multiselect = false;
                if (BrowseOpenFile.ShowDialog() != DialogResult.OK)
                    return;
                InputFileBox.Text = BrowseOpenFile.FileName;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.BrowseFile_Click(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error browsing files");
            }
        }

        /// <summary>
        /// Checks the file name, runs ImportSelectedFile, and if that returns a positive batch type
        /// ID, calls UpdateBatchTypeTable on a new BatchValidator for that ID.
        /// </summary>
        private void ImportFile_Click(object sender, EventArgs e)
        {
            try
            {
                ImportStatusList.Items.Clear();
                string strFileName = InputFileBox.Text;
                // An empty box stops with a message box, and a missing file stops with a status
                // line; neither reaches the database.
                if (strFileName.Length <= 0)
                {
                    MessageBox.Show("Please enter a file name");
                    return;
                }
                FileInfo fi = new FileInfo(strFileName);
                if (!fi.Exists)
                {
                    LogImportMessage("The file " + strFileName + " does not exist");
                    return;
                }

                // ImportSelectedFile returns 0 when the file cannot be loaded or the import
                // throws; in that case the metadata update is skipped.
                int iBatchType = ImportSelectedFile(strFileName);
                if (iBatchType <= 0)
                    return;

                LogImportMessage("Updating metadata tables");
                BatchValidator nBatchClass = new BatchValidator(iBatchType);
                // A false return is logged, but "Import finished" is still written after it.
                if (!nBatchClass.UpdateBatchTypeTable())
                    LogImportMessage("Batch commit failed");

                LogImportMessage("Import finished");
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.ImportFile_Click(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error importing file");
            }
        }

        /// <summary>
        /// Imports one file and returns the batch type ID, or 0 on failure. The batch type is
        /// created first so that its ID can be the parent of every document type. After that come
        /// the batch properties and batch identifications, then each document type with its
        /// properties and identifications, each one committed as it finishes, and finally the batch
        /// type is committed.
        /// </summary>
        private int ImportSelectedFile(string strFileName)
        {
            try
            {
                icXML batchXML = new icXML(strFileName);
                // A false return from Load stops the import before anything is written to the
                // database.
                if (!batchXML.Load())
                {
                    LogImportMessage("The file " + strFileName + " could not be loaded");
                    return 0;
                }

                LogImportMessage("Reading batch type");
                string strBatchType = batchXML.GetBatchType();
                LogImportMessage("Reading batch document");
                ArrayList allDocs = batchXML.GetDocumentTypes();
                LogImportMessage("Reading batch properties");
                // The empty string selects the batch-level entries; AddDocumentObjects and
                // AddDocumentIdentifications pass a document type name to read that document's
                // entries instead.
                ArrayList allProps = batchXML.GetProperties("");
                LogImportMessage("Reading batch identifications");
                ArrayList allIDs = batchXML.GetIdentifications("");

                LogImportMessage("Adding batch type : " + strBatchType);
                // Parent 0 marks a batch type in AddObjectType; an existing type with the same
                // name is reused, so importing the same file again does not create a second type.
                int ObjectID = AddObjectType(strBatchType, 0);

                int propCounter = allProps.Count;
                for (int x = 0; x < propCounter; x++)
                {
                    IndexProperty bProp = (IndexProperty)allProps[x];
                    if (bProp == null) continue;

                    LogImportMessage("Adding property : " + bProp.GetPropertyName());
                    int PropertyID = AddProperty(bProp);
                    // The property is linked to the batch only when AddProperty returned a real
                    // ID; 0 means the property could not be found or created.
                    if (PropertyID > 0)
                    {
                        LogImportMessage("Adding property to batch : " + bProp.GetPropertyName());
                        AddPropertyToBatchType(ObjectID, PropertyID, bProp);
                    }
                    // Lets the form repaint the status list between items; queued input events are
                    // also handled at this point.
                    System.Windows.Forms.Application.DoEvents();
                }

                int IDCounter = allIDs.Count;
                for (int x = 0; x < IDCounter; x++)
                {
                    IDDefinition bIDDef = (IDDefinition)allIDs[x];
                    if (bIDDef == null) continue;

                    LogImportMessage("Adding identification : " + bIDDef.GetMethod() + " - " + bIDDef.GetValue());
                    // For "B" the batch ID is passed as both the object and the batch argument, so
                    // the identification's parent is the batch type itself. The existence check
                    // stops a repeated import from inserting the same method and value twice.
                    if (!IdentificationExists(ObjectID, ObjectID, "B", bIDDef.GetMethod(), bIDDef.GetValue()))
                        AddDefinitionToObjectType(ObjectID, ObjectID, "B", bIDDef);
                    System.Windows.Forms.Application.DoEvents();
                }

                LogImportMessage("Adding document types");
                int docTypesCounter = allDocs.Count;
                for (int curDoc = 0; curDoc < docTypesCounter; curDoc++)
                {
                    // The document type list holds plain name strings; empty names are skipped.
                    string strDocType = (string)allDocs[curDoc];
                    if (strDocType.Length <= 0) continue;
                    LogImportMessage("Adding document type : " + strDocType);
                    // The batch type ID passed as parent makes AddObjectType create a document
                    // type rather than a batch type.
                    int DocTypeID = AddObjectType(strDocType, ObjectID);
                    System.Windows.Forms.Application.DoEvents();

                    // Get object details
                    AddDocumentObjects(batchXML, DocTypeID, strDocType);

                    // Get Identifications
                    AddDocumentIdentifications(batchXML, DocTypeID, strDocType, ObjectID);

                    // commit changes
                    dbManager.CommitObjectType(DocTypeID, true);
                }

                // Committed only after every document type has been committed.
                dbManager.CommitObjectType(ObjectID, true);

                return ObjectID;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.ImportSelectedFile(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error importing selected file");
            }
            return 0;
        }

        /// <summary>
        /// Imports the properties of one document type. For each property it resolves or creates
        /// the property, its lookup and its zone, then links the property to the document type with
        /// those IDs.
        /// </summary>
        private void AddDocumentObjects(icXML batchXML, int iDocType, string strDocType)
        {
            try
            {
                LogImportMessage("Reading properties for document type : " + strDocType);
                ArrayList allProps = batchXML.GetProperties(strDocType);
                int propCounter = allProps.Count;
                for (int x = 0; x < propCounter; x++)
                {
                    IndexProperty bProp = (IndexProperty)allProps[x];
                    if (bProp == null) continue;

                    LogImportMessage("Adding property : " + bProp.GetPropertyName());
                    int PropertyID = AddProperty(bProp);
                    // Properties that could not be resolved to an ID are skipped, which also skips
                    // their lookup and zone.
                    if (PropertyID <= 0) continue;

                    // AddLookup and AddZone return 0 when the source has none, so the link is
                    // stored with lookup 0 or zone 0.
                    int iLkID = AddLookup(bProp.GetLookup());
                    // Only the lookup ID matters here: AddPropertyToDocType reads just the ID from
                    // this lookup object.
                    icLookup nLookup = new icLookup(iLkID, "", "", "");
                    int iZnID = AddZone(bProp.GetZone(), iDocType);
                    // The coordinates are placeholders; AddPropertyToDocType reads only _ZoneID
                    // from this zone.
                    icZone nZone = new icZone(0, 0, 1, 1);
                    nZone._ZoneID = iZnID;
                    // The rebuilt property carries this database's document type and property IDs,
                    // in place of the IDs read from the file, together with the file's flags,
                    // length and description.
                    IndexProperty nProp = new IndexProperty(iDocType, 0, PropertyID, bProp.GetPropertyOrder(), false,
                        bProp.IsRequired(), nZone, bProp.GetPropertyDescription(), bProp.GetDataType(),
                        bProp.GetPropertyLength(), nLookup, bProp.IsBatchProperty(), bProp.GetPropertyName());
                    LogImportMessage("Adding property to document type : " + bProp.GetPropertyName());
                    AddPropertyToDocType(iDocType, nProp);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddDocumentObjects(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding document objects");
            }
        }

        /// <summary>
        /// Returns the ID of the object type with this name, inserting it if no type has that name,
        /// or 0 on error. A parent of 0 or less marks a batch type and is stored as 0, so -5 is
        /// treated like 0.
        /// </summary>
        private int AddObjectType(string strObjName, int iParentType)
        {
            try
            {
                bool BatchType = false;

                if (iParentType <= 0)
                {
                    BatchType = true;
                    iParentType = 0;
                }

                // The lookup is by name only, so an existing type with this name is reused
                // whatever its parent or kind.
                int retValue = dbManager.GetObjectTypeIDFromName(strObjName);

                if (retValue <= 0)
                {
                    dbManager.AddObjectType(strObjName, iParentType, BatchType);
                    // The ID is read back by name after the insert.
                    retValue = dbManager.GetObjectTypeIDFromName(strObjName);
                }
                return retValue;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddObjectType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding object type");
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID of a property that can hold the imported one, creating it when needed, or
        /// 0 on failure. An existing property, or a copy of it made on an earlier clash, is reused
        /// only when its data type and description match after trimming and ignoring case; the
        /// length is not compared.
        /// </summary>
        private int AddProperty(IndexProperty bProp)
        {
            try
            {
                if (bProp == null) return 0;
                string strPropName = bProp.GetPropertyName();
                string strPropDesc = bProp.GetPropertyDescription();
                string strPropType = bProp.GetDataType();
                int iPropLen = bProp.GetPropertyLength();
                string realPropName = strPropName;
                IndexProperty nProp = GetProperty(realPropName);
                int iCount = 1;
                while (nProp != null)
                {
                    // The query matches names exactly as the database compares them; this extra
                    // check, which trims and ignores case, decides whether the row counts as the
                    // same property before its type and description are compared.
                    if (realPropName.ToLower().Trim() == nProp.GetPropertyName().ToLower().Trim())
                    {
                        if (strPropType.ToUpper().Trim() == nProp.GetDataType().ToUpper().Trim() &&
                            strPropDesc.ToLower().Trim() == nProp.GetPropertyDescription().ToLower().Trim())
                            return nProp.GetPropertyID();
                    }
                    // On a clash the name gets a numeric suffix, starting at 1, until a free name
                    // is found. For example, if "Amount" exists as a date and the file has
                    // "Amount" as text, "Amount1" is probed, then "Amount2", and the first one
                    // that matches is reused, else the first unused one is created.
                    realPropName = strPropName + iCount;
                    // For example, with "Amount" and "Amount1" both taken and neither matching,
                    // the next probe is "Amount2".
                    nProp = GetProperty(realPropName);
                    iCount++;
                }
                if (nProp == null)
                {
                    // When this line is reached nProp is null, so realPropName is either the
                    // original name or the first free suffixed name.
                    dbManager.AddProperty(realPropName, strPropDesc, strPropType, iPropLen, 0);
                    nProp = GetProperty(realPropName);
                }

                // If the row cannot be read back after the insert, the method falls through and
                // returns 0.
                if (nProp != null)
                    return nProp.GetPropertyID();

            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddProperty(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding property");
            }
            return 0;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal; for
        /// example, it's becomes it''s. A null input returns null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads the first Property row whose name matches and returns it as an IndexProperty, or
        /// null when there is no match or the query fails. Only the ID, name, description, type and
        /// length are filled from the row; the other fields are zero, false or null.
        /// </summary>
        private IndexProperty GetProperty(string strPropName)
        {
            try
            {
                // The name is escaped before it goes into the literal, so names that contain
                // quotes still match.
                string sql = "SELECT ID, PropertyName, PropertyDesc, PropertyType, PropertyLength FROM Property WHERE PropertyName = '" + SqlEscape(strPropName) + "'";
                DataRowCollection drc = dbManager.FillList("Property", sql);
                if (drc.Count <= 0)
                    return null;

                DataRow dr = drc[0];
                string sCol = dr[0].ToString();
                int colID = ICUtil.StringToInteger(sCol);

                string colName = dr[1].ToString();
                string colDesc = dr[2].ToString();
                string colType = dr[3].ToString();
                sCol = dr[4].ToString();
                int colLength = ICUtil.StringToInteger(sCol);

                IndexProperty nProp = new IndexProperty(0, 0, colID, 0, false, false, null, colDesc, colType,
                    colLength, null, false, colName);
                return nProp;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.Getproperty(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error reading property");
            }
            return null;
        }

        /// <summary>
        /// Links a property to a batch type only when the pair has no link yet. An existing link is
        /// left as it is, so the required and pre-index flags from the file do not replace stored
        /// ones.
        /// </summary>
        private void AddPropertyToBatchType(int iBatchType, int iPropID, IndexProperty bProp)
        {
            try
            {
                int iBatchClassID = dbManager.GetBatchClassDetailID(iBatchType, iPropID);
                if (iBatchClassID <= 0)
                    dbManager.AddBatchClassDetail(iBatchType, iPropID, bProp.IsRequired(),
                        bProp.IsPreIndex(), bProp.GetPropertyLength(), 0, 0);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddPropertyToBatchType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding property to batch type");
            }
        }

        /// <summary>
        /// Returns the document class detail ID for the document type and property pair, creating
        /// the link when it is missing; an existing link keeps its stored flags, zone and lookup.
        /// Returns 0 on error.
        /// </summary>
        private int AddPropertyToDocType(int iDocType, IndexProperty bProp)
        {
            try
            {
                // The lookup and zone default to 0 when the property has none; AddDocumentObjects
                // always supplies both objects, with ID 0 when nothing was resolved.
                int lkID = 0;
                icLookup bLookup = bProp.GetLookup();
                if (bLookup != null)
                    lkID = bLookup.ID;

                int zoneID = 0;
                icZone bZone = bProp.GetZone();
                if (bZone != null)
                    zoneID = bZone._ZoneID;

                int iDocClassDetailID = GetDocClassDetailID(iDocType, bProp.GetPropertyID());
                if (iDocClassDetailID <= 0)
                {
                    dbManager.AddDocumentClassDetail(iDocType, bProp.GetPropertyID(), bProp.IsRequired(),
                        bProp.IsBatchProperty(), bProp.GetPropertyLength(), zoneID, lkID);
                    // The new row's ID is found by querying again for the same pair.
                    iDocClassDetailID = GetDocClassDetailID(iDocType, bProp.GetPropertyID());
                }
                return iDocClassDetailID;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddPropertyToDocType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding property to document type");
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID of the zone with this name, inserting the zone's coordinates, page, type
        /// and range under the given document type when no zone has that name. Zones are matched by
        /// name only, so an existing zone with the same name is reused even if its coordinates or
        /// document type differ. A null zone returns 0.
        /// </summary>
        private int AddZone(icZone iZone, int iDocType)
        {
            try
            {
                if (iZone == null)
                    return 0;

                LogImportMessage("Adding zone : " + iZone._Name);
                string realZName = iZone._Name;
                int zID = GetZone(realZName);
                if (zID > 0)
                    return zID;

                dbManager.InsertZone(realZName, iZone._Left, iZone._Top, iZone._Right, iZone._Bottom,
                    iDocType, iZone._PageNo, iZone._zoneType, iZone._start, iZone._length);
                return GetZone(realZName);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddZone(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding zone");
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID of the first Zones row with this name, or 0 when there is none or the
        /// query fails.
        /// </summary>
        private int GetZone(string strZoneName)
        {
            try
            {
                string sql = "SELECT ID FROM Zones WHERE Name = '" + SqlEscape(strZoneName) + "'";
                DataRowCollection drc = dbManager.FillList("Zones", sql);
                if (drc.Count <= 0)
                    return 0;

                DataRow dr = drc[0];
                string sCol = dr[0].ToString();
                int colID = ICUtil.StringToInteger(sCol);
                return colID;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.GetZone(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error reading zone");
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID of the lookup matching both the lookup string and the lookup type,
        /// inserting it when there is no match. The connection string is stored on insert but is
        /// not part of the match, so an existing lookup keeps its own connection string.
        /// </summary>
        private int AddLookup(icLookup iLookup)
        {
            try
            {
                if (iLookup == null)
                    return 0;

                string realString = iLookup.LookupString;
                string realType = iLookup.LookupType;
                LogImportMessage("Adding lookup : (" + realType + ", " + realString + ")");
                int lkID = GetLookup(realString, realType);
                if (lkID > 0)
                    return lkID;

                dbManager.InsertLookup(realString, realType, iLookup.ConnectionString);
                return GetLookup(realString, realType);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddLookup(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding lookup");
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID of the first Lookup row matching both string and type, or 0 when there is
        /// none or the query fails.
        /// </summary>
        private int GetLookup(string strString, string strType)
        {
            try
            {
                string sql = "SELECT ID FROM Lookup WHERE LookupStr = '" + SqlEscape(strString) + "' AND LookupType = '" + SqlEscape(strType) + "'";
                DataRowCollection drc = dbManager.FillList("Lookup", sql);
                if (drc.Count <= 0)
                    return 0;

                DataRow dr = drc[0];
                string sCol = dr[0].ToString();
                int colID = ICUtil.StringToInteger(sCol);
                return colID;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.GetLookup(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error reading lookup");
            }
            return 0;
        }

        /// <summary>
        /// Returns the ID of the first DocumentClassDetail row for this document type and property
        /// pair, or 0. Both values are integers, so they go into the SQL without quotes.
        /// </summary>
        private int GetDocClassDetailID(int DocTypeID, int PropertyID)
        {
            try
            {
                string sql = "SELECT ID FROM DOCUMENTCLASSDETAIL WHERE PROPERTYID = " + PropertyID +
                    " AND DOCTYPEID = " + DocTypeID;
                DataRowCollection drc = dbManager.FillList("DocumentClassDetail", sql);
                if (drc.Count <= 0)
                    return 0;

                DataRow dr = drc[0];
                string sCol = dr[0].ToString();
                int colID = ICUtil.StringToInteger(sCol);
                return colID;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.GetDocClassDetailID(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error reading document class detail");
            }
            return 0;
        }

        /// <summary>
        /// Reports whether an identification with this type, method and value already exists under
        /// the resolved parent. The parent is resolved the same way AddDefinitionToObjectType
        /// resolves it, so the check and the insert refer to the same row. A query error returns
        /// false, which lets the caller insert.
        /// </summary>
        private bool IdentificationExists(int ObjType, int BatchType, string strType, string strMethod, string strValue)
        {
            try
            {
                int parentID = ObjType;
                if (strType == "D")
                {
                    // Doc, type as we need to get the relation between the 
                    // objects in order to know the specific method used
                    parentID = GetObjectRelationID(ObjType, BatchType);
                }

                // The parent, type, method and value must all match; the same method and value
                // under a different parent do not count.
                string sql = "SELECT ID FROM Identification WHERE ParentObjectId = " + parentID + " AND " +
                    "IDType = '" + SqlEscape(strType) + "' AND " +
                    "IDmethod = '" + SqlEscape(strMethod) + "' AND " +
                    "IDValue = '" + SqlEscape(strValue) + "'";

                DataRowCollection drc = dbManager.FillList("Identification", sql);
                if (drc.Count <= 0)
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.IdentificationExists(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error checking for identification");
            }
            return false;
        }

        /// <summary>
        /// Returns the ID of the ObjectRelation row linking this document type to this batch type.
        /// When no row exists it returns the document type ID itself, and when the query throws it
        /// returns 0.
        /// </summary>
        private int GetObjectRelationID(int DocType, int BatchType)
        {
            try
            {
                string sql = "SELECT ID FROM ObjectRelation WHERE ChildObjectId = " + DocType +
                    " AND ParentObjectId = " + BatchType;
                DataRowCollection drc = dbManager.FillList("Identification", sql);
                if (drc.Count <= 0)
                    return DocType;

                DataRow dr = drc[0];
                string sCol = dr[0].ToString();
                int colID = ICUtil.StringToInteger(sCol);
                return colID;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.GetObjectRelationID(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error reading object relations");
            }
            return 0;
        }

        /// <summary>
        /// Inserts one identification row of type strType. A "B" row's parent is the batch type ID,
        /// and a "D" row's parent is the relation ID between the document type and the batch type.
        /// </summary>
        private void AddDefinitionToObjectType(int iObjectType, int iBatchType, string strType, IDDefinition iddef)
        {
            try
            {
                // Since we cannot add Document Identification untill we have added the 
                // matching document parent : we will instead add all identifications
                // after all documents and object have been added
                int newObjID = iBatchType;
                // The relation row must exist when this runs, which is why ImportSelectedFile adds
                // each document type under the batch before adding its identifications; without it
                // GetObjectRelationID returns the document type ID.
                if (strType == "D")
                    newObjID = GetObjectRelationID(iObjectType, iBatchType);

                dbManager.InsertIdentification(strType, iddef.GetMethod(), iddef.GetValue(), newObjID, iddef.GetDiscardPage(), 0);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddDefinitionToObjectType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding identification to object type");
            }
        }

        /// <summary>
        /// Adds the identifications that the file lists under one document type name, skipping
        /// those that IdentificationExists already finds under the same document-to-batch relation,
        /// so importing the file again adds no duplicates.
        /// </summary>
        private void AddDocumentIdentifications(icXML batchXML, int iDocType, string strDocType, int iBatchType)
        {
            try
            {
                LogImportMessage("Reading identifications for document type : " + strDocType);
                ArrayList allIDs = batchXML.GetIdentifications(strDocType);
                int IDCounter = allIDs.Count;
                for (int x = 0; x < IDCounter; x++)
                {
                    IDDefinition bIDDef = (IDDefinition)allIDs[x];
                    if (bIDDef == null) continue;

                    LogImportMessage("Adding identification : " + bIDDef.GetMethod() + " - " + bIDDef.GetValue());
                    if (!IdentificationExists(iDocType, iBatchType, "D", bIDDef.GetMethod(), bIDDef.GetValue()))
                        AddDefinitionToObjectType(iDocType, iBatchType, "D", bIDDef);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddDocumentIdentifications(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error adding document identifications");
            }
        }

        // Alfresco support

        private void ExportAlfrescoBatchType(string strOutFolder, int iBatchType)
        {
            // Builds a reduced file for ExpType 1: it uses the same file name rule as
            // ExportBatchType, but writes only the document type nodes and their properties, with
            // no batch properties and no identifications.
            try
            {
                BatchValidator nBatchClass = new BatchValidator(iBatchType);
                string BatchTypeName = nBatchClass.GetBatchTypeName();
                ArrayList allDocs = nBatchClass.GetDocumentTypeList();

                // Create XML file
                string strOutFile = strOutFolder + BatchTypeName + ".xml";

                LogExportMessage("Adding Batch Type : " + BatchTypeName);
                icAlfrescoXML oBatchXML = new icAlfrescoXML(strOutFile, BatchTypeName);

                int nOfDTypes = allDocs.Count;
                for (int i = 0; i < nOfDTypes; i++)
                {
                    DocValidator curDocClass = (DocValidator)allDocs[i];

                    LogExportMessage("Adding Document Type : " + curDocClass.GetDocTypeName());
                    XmlElement docRootNode = oBatchXML.AddDocType(curDocClass.GetDocTypeName());
                    AddAlfrescoProperties(curDocClass, oBatchXML, docRootNode);
                }

                LogExportMessage("Saving XML File : " + strOutFile);
                oBatchXML.Save();
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.ExportAlfrescoBatchType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error exporting batch type with Alfresco schema");
            }
        }

        /// <summary>
        /// Adds each of the indexer's properties under curNode through icAlfrescoXML.AddProperty,
        /// in list order.
        /// </summary>
        private void AddAlfrescoProperties(icIndexer indexer, icAlfrescoXML batchXML, XmlElement curNode)
        {
            try
            {
                ArrayList allProps = indexer.GetPropertyList();
                int propCounter = allProps.Count;
                for (int l = 0; l < propCounter; l++)
                {
                    IndexProperty curProp = (IndexProperty)allProps[l];
                    LogExportMessage("Adding Property : " + curProp.GetPropertyName());
                    batchXML.AddProperty(curNode, curProp);
                }
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in iExim.AddAlfrescoProperties(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
                LogImportMessage("Error exporting properties with Alfresco schema");
            }
        }

        /// <summary>
        /// Disposes the designer container, and with it the components it holds, only when called
        /// with disposing true, then lets the base Form dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: an Export tab with a multi-select batch list, a folder box, a format
        /// combo holding one entry and a status list, and an Import tab with a file box, browse and
        /// import buttons and a status list. It also wires the Click handlers and the Load handler,
        /// which fills the batch list and selects format index 0.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(iExim));
            this.BatchListBox = new System.Windows.Forms.ListBox();
            this.EximTabs = new System.Windows.Forms.TabControl();
            this.ExportPage = new System.Windows.Forms.TabPage();
            this.OutputType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.StatusListBox = new System.Windows.Forms.ListBox();
            this.ExportButton = new System.Windows.Forms.Button();
            this.BrowseFolder = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.OutputFolderBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ImportPage = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.ImportStatusList = new System.Windows.Forms.ListBox();
            this.ImportFile = new System.Windows.Forms.Button();
            this.BrowseFile = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.InputFileBox = new System.Windows.Forms.TextBox();
            this.EximTabs.SuspendLayout();
            this.ExportPage.SuspendLayout();
            this.ImportPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // BatchListBox
            // 
            this.BatchListBox.FormattingEnabled = true;
            this.BatchListBox.Location = new System.Drawing.Point(6, 30);
            this.BatchListBox.Name = "BatchListBox";
            this.BatchListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.BatchListBox.Size = new System.Drawing.Size(210, 264);
            this.BatchListBox.TabIndex = 0;
            // 
            // EximTabs
            // 
            this.EximTabs.Controls.Add(this.ExportPage);
            this.EximTabs.Controls.Add(this.ImportPage);
            this.EximTabs.Location = new System.Drawing.Point(7, 9);
            this.EximTabs.Name = "EximTabs";
            this.EximTabs.SelectedIndex = 0;
            this.EximTabs.Size = new System.Drawing.Size(515, 328);
            this.EximTabs.TabIndex = 1;
            // 
            // ExportPage
            // 
            this.ExportPage.Controls.Add(this.OutputType);
            this.ExportPage.Controls.Add(this.label3);
            this.ExportPage.Controls.Add(this.StatusListBox);
            this.ExportPage.Controls.Add(this.ExportButton);
            this.ExportPage.Controls.Add(this.BrowseFolder);
            this.ExportPage.Controls.Add(this.label2);
            this.ExportPage.Controls.Add(this.OutputFolderBox);
            this.ExportPage.Controls.Add(this.label1);
            this.ExportPage.Controls.Add(this.BatchListBox);
            this.ExportPage.Location = new System.Drawing.Point(4, 22);
            this.ExportPage.Name = "ExportPage";
            this.ExportPage.Padding = new System.Windows.Forms.Padding(3);
            this.ExportPage.Size = new System.Drawing.Size(507, 302);
            this.ExportPage.TabIndex = 0;
            this.ExportPage.Text = "    Export    ";
            this.ExportPage.UseVisualStyleBackColor = true;
            // 
            // OutputType
            // 
            this.OutputType.FormattingEnabled = true;
            this.OutputType.Items.AddRange(new object[] {
            "Productiviti.Lite Class Definition"});
            this.OutputType.Location = new System.Drawing.Point(231, 64);
            this.OutputType.Name = "OutputType";
            this.OutputType.Size = new System.Drawing.Size(234, 21);
            this.OutputType.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(231, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Status";
            // 
            // StatusListBox
            // 
            this.StatusListBox.BackColor = System.Drawing.SystemColors.Control;
            this.StatusListBox.FormattingEnabled = true;
            this.StatusListBox.Location = new System.Drawing.Point(231, 147);
            this.StatusListBox.Name = "StatusListBox";
            this.StatusListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.StatusListBox.Size = new System.Drawing.Size(268, 147);
            this.StatusListBox.TabIndex = 5;
            // 
            // ExportButton
            // 
            this.ExportButton.Location = new System.Drawing.Point(316, 101);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(97, 29);
            this.ExportButton.TabIndex = 4;
            this.ExportButton.Text = "Export";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // BrowseFolder
            // 
            this.BrowseFolder.Location = new System.Drawing.Point(469, 28);
            this.BrowseFolder.Name = "BrowseFolder";
            this.BrowseFolder.Size = new System.Drawing.Size(30, 23);
            this.BrowseFolder.TabIndex = 2;
            this.BrowseFolder.Text = "...";
            this.BrowseFolder.UseVisualStyleBackColor = true;
            this.BrowseFolder.Click += new System.EventHandler(this.BrowseFolder_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(231, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(84, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Output Folder";
            // 
            // OutputFolderBox
            // 
            this.OutputFolderBox.Location = new System.Drawing.Point(231, 30);
            this.OutputFolderBox.Name = "OutputFolderBox";
            this.OutputFolderBox.Size = new System.Drawing.Size(234, 20);
            this.OutputFolderBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Available Batches";
            // 
            // ImportPage
            // 
            this.ImportPage.Controls.Add(this.label4);
            this.ImportPage.Controls.Add(this.ImportStatusList);
            this.ImportPage.Controls.Add(this.ImportFile);
            this.ImportPage.Controls.Add(this.BrowseFile);
            this.ImportPage.Controls.Add(this.label5);
            this.ImportPage.Controls.Add(this.InputFileBox);
            this.ImportPage.Location = new System.Drawing.Point(4, 22);
            this.ImportPage.Name = "ImportPage";
            this.ImportPage.Padding = new System.Windows.Forms.Padding(3);
            this.ImportPage.Size = new System.Drawing.Size(507, 302);
            this.ImportPage.TabIndex = 1;
            this.ImportPage.Text = "    Import    ";
            this.ImportPage.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(119, 85);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Status";
            // 
            // ImportStatusList
            // 
            this.ImportStatusList.BackColor = System.Drawing.SystemColors.Control;
            this.ImportStatusList.FormattingEnabled = true;
            this.ImportStatusList.Location = new System.Drawing.Point(119, 102);
            this.ImportStatusList.Name = "ImportStatusList";
            this.ImportStatusList.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.ImportStatusList.Size = new System.Drawing.Size(268, 186);
            this.ImportStatusList.TabIndex = 12;
            // 
            // ImportFile
            // 
            this.ImportFile.Location = new System.Drawing.Point(204, 55);
            this.ImportFile.Name = "ImportFile";
            this.ImportFile.Size = new System.Drawing.Size(97, 29);
            this.ImportFile.TabIndex = 11;
            this.ImportFile.Text = "Import";
            this.ImportFile.UseVisualStyleBackColor = true;
            this.ImportFile.Click += new System.EventHandler(this.ImportFile_Click);
            // 
            // BrowseFile
            // 
            this.BrowseFile.Location = new System.Drawing.Point(357, 27);
            this.BrowseFile.Name = "BrowseFile";
            this.BrowseFile.Size = new System.Drawing.Size(30, 23);
            this.BrowseFile.TabIndex = 10;
            this.BrowseFile.Text = "...";
            this.BrowseFile.UseVisualStyleBackColor = true;
            this.BrowseFile.Click += new System.EventHandler(this.BrowseFile_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(119, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Select File";
            // 
            // InputFileBox
            // 
            this.InputFileBox.Location = new System.Drawing.Point(119, 28);
            this.InputFileBox.Name = "InputFileBox";
            this.InputFileBox.Size = new System.Drawing.Size(234, 20);
            this.InputFileBox.TabIndex = 8;
            // 
            // iExim
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 342);
            this.Controls.Add(this.EximTabs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "iExim";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export/Import Configurations";
            this.Load += new System.EventHandler(this.iExim_Load);
            this.EximTabs.ResumeLayout(false);
            this.ExportPage.ResumeLayout(false);
            this.ExportPage.PerformLayout();
            this.ImportPage.ResumeLayout(false);
            this.ImportPage.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}

/*
 * Plain data shapes with no behavior of their own: document-store classes, properties and
 * permissions, users with roles, delegations and org units, workflow types, work items with
 * attachments, and a form layout tree. Classes deriving from HModel share its integer id and name.
 * Objects nest through lists. HClass and HDocument hold HProperty and HPermission lists, and
 * HProperty holds HLookupValue choices. HWork holds HAttachment items that each carry an HDocType,
 * and FForm nests FSection, FColumn and FProperty. Many flags are strings such as "TRUE" and
 * "FALSE", or numeric fields, rather than bool.
 */
using System;
using System.Collections.Generic;

namespace MimeRo
{
    /// <summary>
    /// Base for classes that need an integer id and a display name; HCategory adds nothing to it.
    /// </summary>
    public class HModel
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class HPermission
    {
        public string accessType;
        public int accessMask;
        public string granteeName;
        public string granteeType;
        public string permissionSource;
        public int inheritDepth;
        public string accessLevel;
        public string action;
        public string depthName;
        public Int64 roleId;
    }

    public class HClass : HModel
    {
        /// <summary>
        /// Starts null, like props below, so readers must check before iterating.
        /// </summary>
        public List<HPermission> permissions;
        public string symName = null;
        public string type = null;
        public string vsid = null;
        public List<HProperty> props = null;
    }

    public class HRepository : HModel
    {
        public string dbName;
        public string storageRoot;
        public string type;
        public List<HPermission> permissions;
        public string symName = null;

    }

    public class HProperty : HModel
    {
        public string symName = null;
        public string desc = null;
        /// <summary>
        /// Unset fields describe a single-valued string property of length 64 that is editable,
        /// visible and optional. HashUtil.BooleanToString writes "TRUE" or "FALSE". StringToBoolean
        /// reads flags case-insensitively and also takes "1" and "YES" as true.
        /// </summary>
        public string dtype = "STRING";
        /// <summary>
        /// Starts as an empty list, so values can be added without a null check, unlike lookups,
        /// which starts null.
        /// </summary>
        public List<string> mvalues = new List<string>();
        public string mtype = "N";
        public int len = 64;
        public string oper = null;
        public string rOnly = "FALSE";
        public string hidden = "FALSE";
        public string req = "FALSE";
        public Int64 ltype = 0;
        public List<HLookupValue> lookups = null;
    }

    public class HLookupValue
    {
        public string label;
        public string value;
    }

    public class HParticipant
    {
        public string label { get; set; }
        public string value { get; set; }
        public string email { get; set; }
    }

    public class HCategory: HModel
    {
    }

    public class HUser
    {
        /// <summary>
        /// These three lists start null until filled.
        /// </summary>
        public List<HRole> roles;
        public List<HDelegate> delegated;
        public List<HOrgUnit> headof;

        public int EmpNo { get; set; } 
        public string userLogin { get; set; }
        public string fulName { get; set; }
        public string  title { get; set; }
        public string  mail   { get; set; }
        public string  EmpCode { get; set; }
        public Int64  orgID { get; set; }
        public string  location { get; set; }
        public string  phoneNo { get; set; }
        public string appRole { get; set; }
        /// <summary>
        /// Kept as a string rather than bool; HashUtil.StringToBoolean can turn it into one.
        /// </summary>
        public string isAdmin { get; set; }
    }

    public class HRole: HModel
    {
        public int orgId { get; set; }
        public string type { get; set; }
        public string adGroup { get; set; }
    }

    public class HDelegate
    {
        public int id { get; set; }
        public int userId { get; set; }
        public int delegateId { get; set; }
        public string userType { get; set; }
        /// <summary>
        /// Dates stay as strings; HashUtil.StringToDate returns DateTime's default value for text
        /// it cannot parse instead of throwing.
        /// </summary>
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string status { get; set; }
        public string delName { get; set; }
        public string roleName { get; set; }
        public int delegatedBy { get; set; }
        public string delegatedOn { get; set; }
        public string delegatedByName { get; set; }
    }

    public class HOrgUnit
    {
        public int id { get; set; }
        public int parent { get; set; }
        public string desc  { get; set; }
        public string hid { get; set; }
        public string type { get; set; }
        public string orgCode  { get; set; }
        public int headEmpNo { get; set; }
        public int headRoleId { get; set; }
        public string headRoleName { get; set; }
        public int offset { get; set; }
        public int count { get; set; }
    }

    public class HDocument
    {
        public int intId;
        public string id = null;
        public string docTitle;
        public string creator = null;
        public string modifier = null;
        public string addOn = null;
        public string modOn = null;
        public string size = null;
        public string format = null;
        public string verNo = null;
        public string fileName = null;
        public string folder = null;
        public string status;
        public int typeId;
        public string docclass = null;
        public string vsid = null;
        /// <summary>
        /// Unlike accessPolicies and permissions, which start null, props starts as an empty list.
        /// </summary>
        public bool isReserved = false;
        public List<string> accessPolicies;
        public List<HProperty> props = new List<HProperty>();
        public List<HPermission> permissions;
    }

    public class HDocType: HModel
    {
        public string type;
        public Int64 req;
        public string template;
        public Int64 signEnabled;
        public Int64 primaryFlag;
    }

    public class HActivityType: HModel
    {
        public Int64 multiRoute;
        public Int64 manualRoute;
        public string instructions;
        public string seqType;
        public Int64 updatePrimary;
        public string nextScreen;
        public List<HDocType> docTypes;
    }

    /// <summary>
    /// HashUtil saves this object as JSON in its local DB folder and logs in with URL, user and
    /// password. SetConfiguration encrypts password for the current Windows user only while saving,
    /// then puts the plain text back on the object. GetConfiguration decrypts it after reading,
    /// keeping the stored text unchanged if decryption fails.
    /// </summary>
    public class HConfig
    {
        public string URL { get; set; }
        public string user { get; set; }
        public string password { get; set; }
    }

    public class HWorkType
    {
        public int id;
        public string  name;
        public int initActivityType;
        public string subjectProps;
        /// <summary>
        /// Feature switches are ints that start at 0 rather than bools.
        /// </summary>
        public int fixedFlow = 0;
        public int draftSupport = 0;
        public int archiveSupport = 0;
        public int multiFormSupport = 0;
        public int registerSupport = 0;
    }

    public class FForm
    {
	    public int id;
        public string name;
        public List<FSection> sections;
        public List<string> actions;
    }


    public class FSection
    {
        /// <summary>
        /// A section defaults to type "FORM" with its header shown.
        /// </summary>
        public string type = "FORM";
        public string heading;
        public string showHeader = "TRUE";
        public List<FColumn> columns;
    }

    public class FColumn
    {
        public string heading;
        public List<FProperty> properties;
    }

    public class FProperty
    {
        public string name = null;
        public string label = null;
        /// <summary>
        /// Holds a list of name/value pairs, the same type as lookups, so one field can carry
        /// several selected entries.
        /// </summary>
        public List<FLookup> value = null;
        public string type = "TEXT";
        /// <summary>
        /// Form fields default to length 100, while HProperty.len defaults to 64.
        /// </summary>
        public int length = 100;
        public string rOnly = "FALSE";
        public string req = "FALSE";
        public List<FLookup> lookups;
        /// <summary>
        /// Null unless set; it holds connection details, a SQL text and column names as plain
        /// strings.
        /// </summary>
        public FDBLookup dblookup;
    }

    public class FDBLookup
    {
        public string dburl;
        public string dbtype;
        public string user;
        public string password;
        public string sql;
        public string namecol;
        public string valuecol;
        public string filter;
    }

    public class FLookup
    {
        public string name;
        public string value;
    }

    public class HWork
    {
        public int id;
        public string subject;
        public int typeId;
        public int createdBy;
        public int creatorRoleId;
        public string primaryDoc;
        public string primaryDocType;
        public List<HAttachment> attachments;
        public string privacy;
        public string priority;
        public string category;
        public int priorityId;
    }

    public class HAttachment
    {
        public int id;
        public string docId;
        public string docTitle;
        public string format;
        /// <summary>
        /// Carries a whole HDocType object rather than only its id.
        /// </summary>
        public HDocType docType;
    }

    public class ICConfiguration
    {
        public MimeRo.Configuration.IConfigurationHandler config;
    }
}

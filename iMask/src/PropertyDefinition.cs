/*
 * Plain data holders: a document definition carries an id, a name, a sample file path and its
 * array of property definitions, and each property definition records its own id, name and the id
 * of the zone it belongs to.
 */
namespace iMask
{
    internal class DocumentDefinition
    {
        public PropertyDefinition[] props;

        public int _iID = 0;
        public string _strName = "";
		public string _strSampleFile = "";

		public DocumentDefinition(int iid, string strName, string strSample, PropertyDefinition[] docProps)
        {
            _iID = iid;
            _strName = strName;
			_strSampleFile = strSample;
            props = docProps;
        }
    }

    internal class PropertyDefinition
    {
        public int _zoneId   = 0;
        public int _iID      = 0;
        public string _strName = "";

        public PropertyDefinition(int iid, string strName, int zoneId)
        {
            _iID = iid;
            _strName = strName;
            _zoneId  = zoneId;
        }
    }

    // zone definition
    internal class ZoneDefinition
    {
        /// <summary>
        /// The constructor sets neither field, so both stay null until a caller assigns them after
        /// construction.
        /// </summary>
        public MimeRo.icZone _icZone;
        public PropertyDefinition _prop;

        public ZoneDefinition()
        {
        
        }
    }
}

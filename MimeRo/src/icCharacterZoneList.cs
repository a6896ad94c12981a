using System;
using System.Collections;
using System.Data;
using log4net;

namespace MimeRo
{
	/// <summary>
	/// The saved character boxes of one zone, in CharNo order, filled by Load. Errors are logged,
	/// never rethrown.
	/// </summary>
	public class icCharacterZoneList : ArrayList
	{
		private static readonly ILog logManager = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private int _iZoneID;

		public icCharacterZoneList(int zoneID)
		{
			_iZoneID = zoneID;
		}

		public void Load()
		{
			try
			{
				Clear();
				DataAccess dbManager = ControlManager.Instance.GetDBManager();
				// FillList takes no values, so the rows of every zone are read and this zone's kept.
				DataRowCollection rows = dbManager.FillList("CharacterZone",
					"SELECT ID, ZoneId, CharNo, LeftX, TopY, RightX, BottomY, DataType, IsOCR FROM CharacterZone ORDER BY ZoneId, CharNo, ID");
				foreach (DataRow dr in rows)
				{
					if (ICUtil.StringToInteger(dr["ZoneId"].ToString()) != _iZoneID)
						continue;
					icCharacterZone cz = new icCharacterZone(_iZoneID,
						ICUtil.StringToInteger(dr["CharNo"].ToString()),
						ICUtil.StringToInteger(dr["LeftX"].ToString()),
						ICUtil.StringToInteger(dr["TopY"].ToString()),
						ICUtil.StringToInteger(dr["RightX"].ToString()),
						ICUtil.StringToInteger(dr["BottomY"].ToString()),
						ICUtil.StringToBoolean(dr["IsOCR"].ToString()) ? "O" : "I",
						dr["DataType"].ToString());
					cz._CharZoneID = ICUtil.StringToInteger(dr["ID"].ToString());
					Add(cz);
				}
			}
			catch (Exception ex)
			{
				logManager.Error("Exception in icCharacterZoneList.Load(). Message: " + ex.Message + ex.StackTrace);
			}
		}
	}
}

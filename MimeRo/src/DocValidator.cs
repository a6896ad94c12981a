using System;
using System.Data;

namespace MimeRo
{
	/// <summary>
	/// Summary description for DocValidator.
	/// </summary>
	public class DocValidator:DocIndexer
	{
		public DocValidator( int inDocTypeID ):base( 0, inDocTypeID, "", true, null )
		{
		}

		/// <summary>
		/// Creates the table DOCTABLE_&lt;type ID&gt; from the schema, or alters it if it already
		/// exists. Returns the result of the database call, or -1 if neither call ran.
		/// </summary>
		public int UpdateDocTypeTable(  )
		{
			// table name
			string strTable = "DOCTABLE_" + _DocTypeID;
		
			// return val
			int nRes = -1;

			// get the schema alt or create
			DataTable dt = GetSchemaTable(  );

			// cecj if it exists
			if ( !dbManager.DoesTableExist( strTable ) )
			{
				// create it
				nRes = dbManager.CreateDocTypeTable( strTable, dt );
			}
			else
			{
				// alter it
				nRes = dbManager.AlterDocTypeTable( strTable, dt );
			}

			// done
			return nRes;
		}

		public bool Validate(  )
		{
			// table name
			string strTable = "DOCTABLE_" + _DocTypeID;

			// return val
			bool bRes = false;

			// cecj if it exists
			if ( !dbManager.DoesTableExist( strTable ) )
			{
				// not there
                return false;

			}

            //  check if the table matches
			bRes = ValidateProperties( strTable );

			// done
			return bRes;
		}

		/// <summary>
		/// Checks that each property has a column named COLUMN_&lt;property ID&gt;. The comparison
		/// with the column list is case sensitive, so the list must be in upper case. Extra columns
		/// do not fail the check.
		/// </summary>
		private bool ValidateProperties( string strDocTable )
		{
			// cnt
			int nCnt = _mPropertyList.Count;
			
			// get current schema columns
			System.Collections.ArrayList alColumns = dbManager.GetColumnList( strDocTable );
			
			// loop them
			for ( int i = 0; i < nCnt; i ++ )
			{
				// get the prop
				IndexProperty ip = (IndexProperty)_mPropertyList[ i ];
				if ( ip == null )
					continue;
				
				// check if in the list
				string strColumn = "Column_" + ip.GetPropertyID();
				string strCheckColumn = strColumn.ToUpper(  );
				int nIndex = alColumns.IndexOf( strCheckColumn );
				if ( nIndex < 0 )
				{
					// table property missing
					return false;
				}
			}

			// else the same
			return true;
		}

		/// <summary>
		/// Adds any batch property not already on the type as a batch property. Missing zones and
		/// lookups are stored as 0. Properties already present are left unchanged.
		/// </summary>
		public void UpdateWithBatchProperties( icIndexer bi )
		{
			// check params
			if ( bi == null )
				return;

			// get the count in this object
			System.Collections.ArrayList bip = bi.GetPropertyList(  );
			int nBatchCnt = bip.Count;
				
			// loop them all, switch on type and search for and associate index properties
			for ( int i = 0; i < nBatchCnt; i++ )
			{
				// the prop
				IndexProperty batchProp = (IndexProperty)bip[ i ];
				if ( PropertyExists( batchProp.GetPropertyID(  ) ) == false )
				{
					// add it
					dbManager.AddDocumentClassDetail( _DocTypeID, batchProp.GetPropertyID(), batchProp.IsRequired(), true, batchProp.GetPropertyLength(), (batchProp.GetZone() == null ? 0 : batchProp.GetZone()._ZoneID), (batchProp.GetLookup() == null ? 0 : batchProp.GetLookup().ID));

					// add it to this
					_mPropertyList.Add( batchProp );
				}
			}
		}

		private bool PropertyExists( int nProp )
		{
			int nCnt = _mPropertyList.Count;
			for (int i = 0; i < nCnt; i ++)
			{
				IndexProperty ip = (IndexProperty)_mPropertyList[ i ];
				if ( ip.GetPropertyID(  ) == nProp )
					return true;
			}

			return false;
		}
	}
}

using System;
using System.Collections;
using System.Data;
using System.Reflection;

namespace MimeRo
{
	/// <summary>
	/// Imports a new doctype from csv file
	/// </summary>
	public class DocTypeImport
	{
        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private ControlManager controlManager;
		private DataAccess dbManager;

		public DocTypeImport()
		{
			try
			{
				controlManager = ControlManager.Instance;
				dbManager = controlManager.GetDBManager(  );
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.DocTypeImport(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
			}
		}

		public bool DoesDocumentTypeExist( string strType )
		{
			try
			{
				int nID = dbManager.GetObjectTypeIDFromName( strType );
				if ( nID > 0 )
					return true;

				// doesnt exist
				return false;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.DoesDocumentTypeExist(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				// default is to return true
				return true;
			}
		}

        /// <summary>
        /// Returns the new or existing type ID, or 0 on failure. mappedArray is cleared and filled
        /// with one entry per property that was added.
        /// </summary>
        public int ImportDocumentType( string strDocType, ArrayList propArray, ref ArrayList mappedArray )
		{
			try
			{
				// check params
				if ( mappedArray == null )
					return 0;

				// make empty
				mappedArray.Clear(  );

				// add the document type
				int nDocType = AddDocumentObjectType( strDocType );
				if ( nDocType <= 0 )
					return 0;

				// add to document type
				AddDocumentObjects( propArray, nDocType, ref mappedArray );
			
				// commit
				dbManager.CommitObjectType( nDocType, true );

				// create the new doc table
				DocValidator dv = new DocValidator( nDocType );
				dv.UpdateDocTypeTable(  );

				return nDocType;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.ImportDocumentType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
			}

			return 0;
		}

		private int AddDocumentObjectType( string strObjName )
		{
			try
			{
				// add document type object  ( safe mode so if it exists it doesn't matter )
				int nID = dbManager.GetObjectTypeIDFromName( strObjName );
				if ( nID <= 0 )
				{
					dbManager.AddObjectType( strObjName, false );
					nID = dbManager.GetObjectTypeIDFromName( strObjName );
				}

				return nID;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.AddObjectType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return 0;
			}
		}

        /// <summary>
        /// Skips null entries and properties that could not be added. A failure partway leaves the
        /// earlier entries in mappedArray.
        /// </summary>
        private void AddDocumentObjects( ArrayList docProps, int iDocType, ref ArrayList mappedArray )
		{
			try
			{
				// cnt
				int nCnt = docProps.Count;

				// add props
				for ( int i = 0; i < nCnt; i++ )
				{
					// get the property
					IndexProperty bProp = (IndexProperty)docProps[ i ];
					if ( bProp == null )
						continue;

					// add the property
					IndexProperty bAdded = AddProperty( bProp );	
					if ( bAdded == null )
						continue;
					int nProp = bAdded.GetPropertyID(  );
					if ( nProp <= 0 )
						continue;

					// add the lookup
					int nLookup = AddLookup( bProp.GetLookup(  ) );
					// Only the lookup ID is carried on the new property; 0 means it has no lookup.
					icLookup lu = new icLookup ( nLookup, "", "", "" );

					// create the new indexer from the details of this one ( SAVED FOR CONSISTENCY )
                    IndexProperty bNew = new IndexProperty(iDocType, 0, nProp, bProp.GetPropertyOrder(), false, bProp.IsRequired(), null, bAdded.GetPropertyDescription(), bAdded.GetDataType(), bAdded.GetPropertyLength(), lu, false, bAdded.GetPropertyName());

					// add to doc props
					int iPropDetailID = AddPropertyToDocType( iDocType, bNew );	
				
					// add this to the array list
					ImportedProperty ip = new ImportedProperty( bProp.GetPropertyName(),  iPropDetailID);
					mappedArray.Add( ip );
				}
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.AddDocumentObjects(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Returns an existing property when its cleaned name, type and description all match.
		/// Otherwise it adds the property under the first free name with a number appended, e.g.
		/// "cust_name", then "cust_name1", then "cust_name2".
		/// </summary>
		private IndexProperty AddProperty( IndexProperty bProp )
		{
			try
			{
				if ( bProp == null )
					return null;

				// get the name of the prop minus all the nasty space and odd chars that break things
				string strPropName = bProp.GetPropertyName().ToLower();

				// type and length, only strings keep a length
				string strPropType = bProp.GetDataType();
				int nPropLength = bProp.GetPropertyLength();
				// Strings with no length default to 255. Any other type always stores length 0.
				if ( strPropType.ToUpper().Trim() == "STRING" )
				{
					if ( nPropLength <= 0 )
						nPropLength = 255;
				}
				else
					nPropLength = 0;
				
				// some cleanup
				string strTemp = @" /\ &:|-~`!@#$%^*()+=[]{};,<.>?";
				char[] cArr = strTemp.ToCharArray();
				// The first character is a space in the source string and is replaced by a double
				// quote; the space after the backslash still replaces spaces with underscores.
				cArr[0] = '\"'; // need to assign to char
				
				// strip em odd chars
				int nCnt = strTemp.Length;
				for ( int i = 0; i < nCnt; i++ )
				{
					strPropName = strPropName.Replace(cArr[i], '_');
				}
				
				// trim
				if ( strPropName.Length > 45 )
					strPropName = strPropName.Substring( 0, 45 );

				//try to change the desc. if too long
				string strPropDesc = bProp.GetPropertyDescription();
				if ( strPropDesc.Length > 50 )
					strPropDesc = strPropDesc.Substring( 0, 50 );


				// does this already exist
				string strName = strPropName;	
				IndexProperty bProperty = GetProperty( strName );

				int iSuffix = 1;
				// Ends at the first name with no stored property, so the loop always ends on
				// either a reused property or a free name.
				while (bProperty != null)
				{
					// same name, data type and description means it can be reused
					if (strName.ToLower().Trim() == bProperty.GetPropertyName().ToLower().Trim())
					{ 
						if ((strPropType.ToUpper().Trim() == bProperty.GetDataType().ToUpper().Trim()) &&
							(strPropDesc.ToLower().Trim() == bProperty.GetPropertyDescription().ToLower().Trim()))
								return bProperty;
					}

					// create a unique name 
					strName = strPropName + iSuffix;

					// check again
					bProperty = GetProperty( strName );

					iSuffix++;
				}
				
				// we need to add the property
				if (bProperty == null)
				{
					// not already added for this run
					dbManager.AddProperty( strName, strPropDesc, strPropType, nPropLength, 0 );// 0 makes it available for all doctypes
					bProperty = GetProperty( strName );
				}

				// done
				return bProperty;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.AddProperty(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return null;
			}
		}

		private IndexProperty GetProperty( string strPropName )
		{
			try
			{
				// sql query
				string strSQL = "SELECT ID, PropertyName, PropertyDesc, PropertyType, PropertyLength FROM Property WHERE PropertyName = '" + strPropName.Replace("'", "''") + "'";

				// get it
				DataRowCollection drc = dbManager.FillList("Property", strSQL);
				if (drc.Count <= 0)
					// not there
					return null;

				// its there
				DataRow row = drc[0];
				string strID = row[0].ToString();
				int nConvertedID = ICUtil.StringToInteger(strID);

				string strProp = row[1].ToString();
				string strPropDesc = row[2].ToString();
				string strPropType = row[3].ToString();

				strID = row[4].ToString();
				int nPropLength = ICUtil.StringToInteger(strID);

				IndexProperty bProp = new IndexProperty( 0, 0, nConvertedID, 0, false, false, null, strPropDesc, strPropType, nPropLength, null, false, strProp);

				// done
				return bProp;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.Getproperty(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return null;
			}
		}

		private int AddPropertyToDocType( int iDocType, IndexProperty bProp )
		{
			try
			{
				// get the lookup id ( could be null )
				int nLookup = 0;
				icLookup lup = bProp.GetLookup();
				if ( lup != null )
					nLookup = lup.ID;

                int nZone = 0;

				// already on the doc type?
				int iID = GetDocClassDetailID( iDocType, bProp.GetPropertyID() );
				// If the property is already on the type, the existing detail ID is reused and
				// nothing is added.
				if ( iID <= 0 )
				{
					// add it 
					dbManager.AddDocumentClassDetail( iDocType, bProp.GetPropertyID(), bProp.IsRequired(), bProp.IsBatchProperty(), bProp.GetPropertyLength(), nZone, nLookup);
					iID = GetDocClassDetailID( iDocType, bProp.GetPropertyID() );
				}

                return iID;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.AddPropertyToDocType(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return 0;
			}
		}

		private int GetDocClassDetailID( int DocTypeID,  int PropertyID )
		{
			try
			{
				// sql query
				string strSQL = "SELECT ID FROM DOCUMENTCLASSDETAIL WHERE PROPERTYID = " + PropertyID + " AND DOCTYPEID = " + DocTypeID;

				// get it
				DataRowCollection drc = dbManager.FillList("DocumentClassDetail", strSQL);
				if (drc.Count <= 0)
					// not there
					return 0;

				// its there
				DataRow row = drc[0];
				string strID = row[0].ToString();
				int nConvertedID = ICUtil.StringToInteger(strID);

				// done
				return nConvertedID;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.GetDocClassDetailID(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return 0;
			}
		}

		private int AddLookup( icLookup iLookup )
		{
			try
			{
				if ( iLookup == null || string.IsNullOrEmpty( iLookup.LookupString ) )
					return 0;

				string strLookup = iLookup.LookupString;
				string strType = iLookup.LookupType;

                logManager.Info("Adding lookup : (" + strType + ", " + strLookup + ")");

				// check for exist
				int nID = GetLookup( strLookup, strType );
				if ( nID > 0 )
					// exists
					return nID;
				
				// insert it
				dbManager.InsertLookup( strLookup , strType, iLookup.ConnectionString);

				// return the id
				return GetLookup( strLookup, strType );
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.AddLookup(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return 0;
			}
		}

		private int GetLookup( string strString, string strType )
		{
			try
			{
                // An empty lookup string always gives 0; AddLookup adds no lookup for it.
                if ( strString.Length <= 0 )
                    // nothing for odd lookups
                    return 0;

				// sql query
				string strSQL = "SELECT ID FROM Lookup WHERE LookupStr = '" + strString.Replace("'", "''") + "' AND LookupType = '" + (strType ?? "").Replace("'", "''") + "'";

				// get it
				DataRowCollection drc = dbManager.FillList("Lookup", strSQL);
				if (drc.Count <= 0)
					// not there
					return 0;

				// its there
				DataRow row = drc[0];
				string strID = row[0].ToString();
				int nConvertedID = ICUtil.StringToInteger(strID);

				// done
				return nConvertedID;
			}
			catch (Exception ex)
			{
                logManager.Error("Exception in DocTypeImport.GetLookup(). Message: " + ex.Message + "\nStach Trace: " + ex.StackTrace);
				return 0;
			}
		}
	}

	/// <summary>
	/// Pairs an imported property name with its document class detail ID.
	/// </summary>
	public class ImportedProperty
	{
		// member properties
		private string _strName = "";
		private int		_iID = 0;

		public string GetPropertyName( ){ return _strName; }
		public int GetDetailID(){ return _iID; }
		
		
		// start
		public ImportedProperty( string strName, int iID )
		{
			this._iID = iID;
			this._strName = strName;
		}
	}
}

using System;
using System.Data;
using System.Data.Odbc;

using IspFramework.Exceptions;

namespace IspFramework.Database
{
	/// <summary>
	/// Database providers DatabaseHelper can connect through.
	/// </summary>
	public enum Providers
	{
		ODBC
	}

	/// <summary>
	/// Runs queries against the database named by a connection string.
	/// </summary>
	public class DatabaseHelper
	{
		private string m_strConnString;

		/// <summary>
		/// ODBC is the only provider, so every connection is an OdbcConnection.
		/// </summary>
		public DatabaseHelper(string connString, Providers provider)
		{
			m_strConnString = connString;
		}

		/// <summary>
		/// Runs the query on a connection opened for this call and returns its results, one table
		/// per result set.
		/// </summary>
		public DataSet ExecuteDataSet(string sql)
		{
			try
			{
				using(OdbcConnection conn = new OdbcConnection(m_strConnString))
				using(OdbcDataAdapter adapter = new OdbcDataAdapter(sql, conn))
				{
					DataSet ds = new DataSet();
					adapter.Fill(ds);
					return ds;
				}
			}
			catch(Exception ex)
			{
				throw new BaseDataException(GetType(), 0, "ExecuteDataSet failed for: " + sql, ex);
			}
		}
	}
}

using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using IspFramework.Exceptions;
using log4net;

namespace MimeRo
{
    /// <summary>
    /// The data layer. ControlManager creates it from the file configuration: the ADO.NET provider
    /// named by DatabaseProviderName (registered under system.data/DbProviderFactories) and the
    /// connection string. Every failure reaches the caller as a BaseDataException.
    /// </summary>
    public partial class DataAccess
    {
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly DbProviderFactory _factory;
        private readonly string _strConnectionString;

        public DataAccess(string strProviderName, string strConnectionString)
        {
            try
            {
                // The installer writes System.Data.SqlClient; the database here is PostgreSQL, and
                // the framework's own SqlClient entry cannot be replaced in App.config.
                _factory = DbProviderFactories.GetFactory(strProviderName == "System.Data.SqlClient" ? "Npgsql" : strProviderName);
                _strConnectionString = NormalizeConnectionString(strConnectionString);
            }
            catch (Exception ex)
            {
                throw new BaseDataException(this, 0, ex.Message, ex);
            }
        }

        /// <summary>
        /// The installer writes SQL Server-style keys (Data Source, Initial Catalog, User ID,
        /// Integrated Security); they are given the names that the PostgreSQL provider reads.
        /// </summary>
        private static string NormalizeConnectionString(string strConnectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = strConnectionString ?? "";
            DbConnectionStringBuilder result = new DbConnectionStringBuilder();
            foreach (string key in builder.Keys)
            {
                string value = builder[key].ToString();
                switch (key.ToLower())
                {
                    case "data source": result["Host"] = value.Split('\\')[0]; break;
                    case "initial catalog": result["Database"] = value.ToLower(); break;
                    case "user id": result["Username"] = value; break;
                    case "integrated security": break;
                    default: result[key] = value; break;
                }
            }
            return result.ConnectionString;
        }

        private DbConnection OpenConnection()
        {
            DbConnection conn = _factory.CreateConnection();
            conn.ConnectionString = _strConnectionString;
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Builds a command whose {0}, {1}… placeholders become parameters holding the values.
        /// </summary>
        private static DbCommand CreateCommand(DbConnection conn, string sql, object[] values)
        {
            DbCommand cmd = conn.CreateCommand();
            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "p" + i;
                p.Value = values[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
                names[i] = "@p" + i;
            }
            cmd.CommandText = values.Length > 0 ? string.Format(sql, names) : sql;
            return cmd;
        }

        /// <summary>Runs a statement and returns the rows it affected.</summary>
        private int Execute(string sql, params object[] values)
        {
            try
            {
                using (DbConnection conn = OpenConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                    return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                logManager.Error("DataAccess.Execute: " + sql + " - " + ex.Message);
                throw new BaseDataException(this, 0, ex.Message, ex);
            }
        }

        /// <summary>Returns the first column of the first row, or null when there is none.</summary>
        private object Scalar(string sql, params object[] values)
        {
            try
            {
                using (DbConnection conn = OpenConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                {
                    object o = cmd.ExecuteScalar();
                    return o == DBNull.Value ? null : o;
                }
            }
            catch (Exception ex)
            {
                logManager.Error("DataAccess.Scalar: " + sql + " - " + ex.Message);
                throw new BaseDataException(this, 0, ex.Message, ex);
            }
        }

        private int ScalarInt(string sql, params object[] values)
        {
            object o = Scalar(sql, values);
            return o == null ? 0 : Convert.ToInt32(o);
        }

        private string ScalarString(string sql, params object[] values)
        {
            object o = Scalar(sql, values);
            return o == null ? "" : o.ToString();
        }

        /// <summary>Fills a table named strTable with the rows of the query.</summary>
        private DataTable Select(string strTable, string sql, params object[] values)
        {
            try
            {
                using (DbConnection conn = OpenConnection())
                using (DbCommand cmd = CreateCommand(conn, sql, values))
                {
                    DbDataAdapter adapter = _factory.CreateDataAdapter();
                    adapter.SelectCommand = cmd;
                    DataTable dt = new DataTable(strTable);
                    adapter.Fill(dt);
                    return dt;
                }
            }
            catch (Exception ex)
            {
                logManager.Error("DataAccess.Select: " + sql + " - " + ex.Message);
                throw new BaseDataException(this, 0, ex.Message, ex);
            }
        }

        /// <summary>Runs any query that the callers build; strLabel names the result table.</summary>
        public DataRowCollection FillList(string strLabel, string sql)
        {
            return Select(strLabel, sql).Rows;
        }
    }
}

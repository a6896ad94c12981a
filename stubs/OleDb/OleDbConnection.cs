// STAND-IN: not Microsoft's OLE DB provider. Mono's System.Data.OleDb is not implemented (it throws
// NotImplementedException and its finalizer throws again), so these few types are compiled into the
// installer (InstallScript) in place of Mono's, with only the members the installer calls.
//
// Mechanics:
// - Provider=SQLOLEDB strings go to the local PostgreSQL through Npgsql: Data Source -> Host (a
//   "\instance" part is dropped), User ID -> Username, Password -> Password, Integrated Security
//   is dropped (Npgsql then logs in as the OS user), Initial Catalog -> Database in lower case.
// - Initial Catalog=master (the catalog the installer runs its script on) stands for SQL Server's
//   master followed by the script's CREATE DATABASE and USE: Open connects to PostgreSQL's
//   maintenance database "postgres", creates TargetDatabase if it does not exist, then opens it,
//   so the script's statements create their tables there. TargetDatabase is the database (in lower
//   case) that the installer's runtime string names in its Initial Catalog for the programs.
// - Any other provider (Microsoft.ACE.OLEDB, Microsoft.Jet.OLEDB: no Access engine here) makes
//   Open throw OleDbException, as a missing provider does on Windows.
// - Every failure reaches the caller as OleDbException.
using System;
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    internal sealed class OleDbConnection
    {
        private const string ScriptCatalog = "master";
        private const string MaintenanceDatabase = "postgres";
        private const string TargetDatabase = "icapture";

        private readonly string _connectionString;
        internal NpgsqlConnection PgConnection;

        public OleDbConnection(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void Open()
        {
            try
            {
                DbConnectionStringBuilder source = new DbConnectionStringBuilder();
                source.ConnectionString = _connectionString;
                string provider = source.ContainsKey("Provider") ? source["Provider"].ToString() : "";
                if (!provider.Equals("SQLOLEDB", StringComparison.OrdinalIgnoreCase))
                    throw new OleDbException("The '" + provider + "' provider is not registered on the local machine.", null);

                NpgsqlConnectionStringBuilder target = new NpgsqlConnectionStringBuilder();
                foreach (string key in source.Keys)
                {
                    string value = source[key].ToString();
                    switch (key.ToLower())
                    {
                        case "data source": target.Host = value.Split('\\')[0]; break;
                        case "initial catalog": target.Database = value.ToLower(); break;
                        case "user id": target.Username = value; break;
                        case "password": target.Password = value; break;
                    }
                }

                if (target.Database == ScriptCatalog)
                {
                    target.Database = MaintenanceDatabase;
                    using (NpgsqlConnection conn = new NpgsqlConnection(target.ConnectionString))
                    {
                        conn.Open();
                        NpgsqlCommand cmd = new NpgsqlCommand("SELECT count(*) FROM pg_database WHERE datname = @name", conn);
                        cmd.Parameters.AddWithValue("name", TargetDatabase);
                        if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                            new NpgsqlCommand("CREATE DATABASE " + TargetDatabase, conn).ExecuteNonQuery();
                    }
                    target.Database = TargetDatabase;
                }

                PgConnection = new NpgsqlConnection(target.ConnectionString);
                PgConnection.Open();
            }
            catch (OleDbException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new OleDbException(ex.Message, ex);
            }
        }

        public void Close()
        {
            if (PgConnection != null)
                PgConnection.Close();
        }

        public OleDbCommand CreateCommand()
        {
            OleDbCommand cmd = new OleDbCommand();
            cmd.Connection = this;
            return cmd;
        }
    }
}

// STAND-IN: not Microsoft's OLE DB provider (see OleDbConnection.cs). Runs its text on the
// PostgreSQL connection that the stand-in OleDbConnection opened; a text holding several
// statements is sent as it is (Npgsql sends them one after another).
using System;
using Npgsql;

namespace System.Data.OleDb
{
    internal sealed class OleDbCommand : IDisposable
    {
        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }

        public int ExecuteNonQuery()
        {
            try
            {
                using (NpgsqlCommand cmd = new NpgsqlCommand(CommandText, Connection.PgConnection))
                    return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw new OleDbException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
        }
    }
}

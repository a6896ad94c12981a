// STAND-IN: not Microsoft's OLE DB provider (see OleDbConnection.cs). Every failure of the
// stand-in reaches the caller as this exception.
using System;
using System.Data.Common;

namespace System.Data.OleDb
{
    internal sealed class OleDbException : DbException
    {
        public OleDbException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

/*
 * Wraps one OLE DB connection. DbOpen takes or builds a connect string and opens it. DbSet runs a
 * query into DbOutputDataTable or runs a statement. DbClose releases the connection. Each method
 * catches its exceptions and returns the message, so callers compare the result with "True". DbSet
 * before DbOpen fails this way too.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;

namespace mySpellingGenie
{
    /// <summary>
    /// Thin wrapper over one OLE DB connection. Every method returns "True" on success or the
    /// error message instead of throwing.
    /// </summary>
    public class CWrapperData
    {
        public string DbDatasourceType = "";
        public string DbServerName = "";        // folder of the database file
        public string DbDatabaseName = "";
        public string DbPassword = "";
        public string DbConnectString = "";
        public DataTable DbOutputDataTable = new DataTable();

        private OleDbConnection _oConnection;

        public string DbOpen(string pConnectString)
        {
            try
            {
                DbConnectString = pConnectString;
                // A connect string is built only when none is given and the type is "ACCESS". For
                // example, folder "C:\data" and name "x.mdb" give Data Source=C:\data\x.mdb. Any
                // other empty case fails in Open and returns its message.
                if (DbConnectString == "" && DbDatasourceType == "ACCESS")
                {
                    DbConnectString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(DbServerName, DbDatabaseName)
                                    + ";Jet OLEDB:Database Password=" + DbPassword + ";";
                }
                _oConnection = new OleDbConnection(DbConnectString);
                _oConnection.Open();
                return "True";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string DbSet(string pType, string pSql)
        {
            try
            {
                // Callers read the table after an "Action" too, so it is never left null.
                DbOutputDataTable = new DataTable();
                // Every other type, such as the "Action" the tests pass, runs as a statement and
                // leaves the table empty.
                if (pType == "SelectMultiRows")
                {
                    OleDbDataAdapter oAdapter = new OleDbDataAdapter(pSql, _oConnection);
                    oAdapter.Fill(DbOutputDataTable);
                }
                else
                {
                    OleDbCommand oCommand = new OleDbCommand(pSql, _oConnection);
                    oCommand.ExecuteNonQuery();
                }
                return "True";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string DbClose()
        {
            try
            {
                // Closing before any open still returns "True".
                if (_oConnection != null)
                    _oConnection.Close();
                // Clearing the field makes a second DbClose a no-op.
                _oConnection = null;
                return "True";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}

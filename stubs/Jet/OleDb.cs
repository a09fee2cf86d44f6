// Stand-in for the Jet OLE DB provider, which Mono does not have. Only what CWrapperData calls
// is here. It hands on to Mono.Data.Sqlite on the file named by Data Source; a file that does
// not exist yet is created from schema.sql beside it. Jet date literals #...# outside quoted
// text become 'yyyy-MM-dd HH:mm:ss'; nothing else of the SQL is rewritten.
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection Connection;
        private readonly string _FileName;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            _FileName = builder["Data Source"].ToString();
        }

        public void Open()
        {
            bool isNew = !File.Exists(_FileName);
            Connection = new SqliteConnection("Data Source=" + _FileName + ";Version=3");
            Connection.Open();
            if (isNew)
            {
                string schema = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(_FileName)), "schema.sql"));
                new SqliteCommand(schema, Connection).ExecuteNonQuery();
            }
        }

        public void Close()
        {
            Connection.Close();
        }

        internal static string ToSqlite(string sql)
        {
            StringBuilder result = new StringBuilder();
            bool inQuote = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                int end = (c == '#' && !inQuote) ? sql.IndexOf('#', i + 1) : -1;
                if (end > i)
                {
                    DateTime date = DateTime.Parse(sql.Substring(i + 1, end - i - 1));
                    result.Append("'" + date.ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    i = end;
                    continue;
                }
                if (c == '\'')
                    inQuote = !inQuote;
                result.Append(c);
            }
            return result.ToString();
        }
    }

    public class OleDbCommand
    {
        private readonly SqliteCommand _Command;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            _Command = new SqliteCommand(OleDbConnection.ToSqlite(cmdText), connection.Connection);
        }

        public int ExecuteNonQuery()
        {
            return _Command.ExecuteNonQuery();
        }
    }

    public class OleDbDataAdapter
    {
        private readonly SqliteDataAdapter _Adapter;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            _Adapter = new SqliteDataAdapter(OleDbConnection.ToSqlite(selectCommandText), selectConnection.Connection);
        }

        public int Fill(DataTable dataTable)
        {
            return _Adapter.Fill(dataTable);
        }
    }
}

// Stand-in for System.Data.SqlClient (SQL Server Express), built only off Windows: no SQL Server
// runs here. Each statement goes unchanged to the PostgreSQL database that the connection
// string names with Database=, through Npgsql. The server is the SONIC_PGHOST setting (a host
// name or a socket folder), by default this machine's local socket.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.SqlClient
{
    public class SqlConnection
    {
        internal readonly NpgsqlConnection Npgsql;

        public SqlConnection(string connectionString)
        {
            var sql = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var pg = new NpgsqlConnectionStringBuilder
            {
                Host = Environment.GetEnvironmentVariable("SONIC_PGHOST") ?? "/var/run/postgresql",
                Database = (string)sql["Database"],
                Username = Environment.GetEnvironmentVariable("PGUSER") ?? Environment.UserName
            };
            Npgsql = new NpgsqlConnection(pg.ConnectionString);
        }

        public void Open() { Npgsql.Open(); }

        public void Close() { Npgsql.Close(); }
    }

    public class SqlParameterCollection
    {
        private readonly NpgsqlParameterCollection parameters;

        internal SqlParameterCollection(NpgsqlParameterCollection parameters) { this.parameters = parameters; }

        // Untyped, so that the server types the value as the column needs, as SQL Server does.
        public void AddWithValue(string parameterName, object value)
        {
            parameters.Add(new NpgsqlParameter(parameterName, NpgsqlDbType.Unknown) { Value = value });
        }
    }

    public class SqlCommand
    {
        private readonly NpgsqlCommand command;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            command = new NpgsqlCommand(cmdText, connection.Npgsql);
            Parameters = new SqlParameterCollection(command.Parameters);
        }

        public CommandType CommandType { get { return command.CommandType; } set { command.CommandType = value; } }

        public SqlParameterCollection Parameters { get; private set; }

        public SqlDataReader ExecuteReader() { return new SqlDataReader(command.ExecuteReader()); }

        public int ExecuteNonQuery() { return command.ExecuteNonQuery(); }
    }

    public class SqlDataReader
    {
        private readonly NpgsqlDataReader reader;

        internal SqlDataReader(NpgsqlDataReader reader) { this.reader = reader; }

        public bool Read() { return reader.Read(); }

        public void Close() { reader.Close(); }

        public object this[string name] { get { return reader[name]; } }

        public object this[int i] { get { return reader[i]; } }
    }
}

/*
 * Checks the Connection class in Alvorio.Data for each provider type: the connection strings and
 * provider names it builds, the connection classes it returns for server providers, and that
 * SQLite files written through it can be read back. The SQLite tests each use a fresh file in the
 * temp folder. They run statements through a helper that executes one command on an open
 * connection and returns its scalar result.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using Alvorio.Data;
using Xunit;

public class ConnectionTests
{
    private static string NewFile()
    {
        // A new GUID for each call keeps tests from sharing a database file.
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
    }

    private static object Scalar(IDbConnection connection, string sql)
    {
        using (IDbCommand command = connection.CreateCommand())
        {
            command.CommandText = sql;
            return command.ExecuteScalar();
        }
    }

    [Fact]
    public void ConnectionStringsFollowTheProviderType()
    {
        // Without a password only the file and version 3 appear; a password also adds cache,
        // pooling and journal settings.
        Assert.Equal("Data Source=a.db;Version=3;", Connection.GetConnectionString("a.db"));
        Assert.Equal("Data Source=a.db;Version=3;StatementCacheSize=1000;Cache Size=10000;Pooling=True;PRAGMA journal_mode=OFF;Journal Mode=Off;Password=pw",
            Connection.GetConnectionString("a.db", "pw"));
        Assert.Equal("Provider=Microsoft.ACE.OLEDB.12.0; Data Source=a.accdb; Jet OLEDB:Database Password=pw",
            Connection.GetConnectionString("a.accdb", "pw", ProviderType.Access2007));
        // SqlClient yields an empty string, so the file and password are not used for it.
        Assert.Equal("", Connection.GetConnectionString("a.db", "pw", ProviderType.SqlClient));
    }

    [Fact]
    public void ProviderNamesFollowTheProviderType()
    {
        Assert.Equal("System.Data.SqlClient", Connection.GetDBProviderFactory(ProviderType.SqlClient));
        Assert.Equal("System.Data.OracleClient", Connection.GetDBProviderFactory(ProviderType.OracleClient));
        Assert.Equal("System.Data.OleDb", Connection.GetDBProviderFactory(ProviderType.Access2007));
        Assert.Equal("System.Data.SQLite", Connection.GetDBProviderFactory(ProviderType.Sqlite));
    }

    [Fact]
    public void SqliteConnectionWritesAndReadsAFile()
    {
        using (IDbConnection connection = Connection.GetDbConnection(NewFile(), ""))
        {
            connection.Open();
            // Both statements run in one command, and Scalar's result is ignored here.
            Scalar(connection, "CREATE TABLE Items (Name TEXT); INSERT INTO Items VALUES ('a'), ('b')");
            // group_concat joins with a comma when no separator is given, giving "a,b" for the two
            // rows.
            Assert.Equal("a,b", Scalar(connection, "SELECT group_concat(Name) FROM Items"));
        }
    }

    [Fact]
    public void SqliteConnectionWithPasswordEncryptsTheFile()
    {
        string file = NewFile();
        using (IDbConnection connection = Connection.GetDbConnection(file, "secret"))
        {
            connection.Open();
            Scalar(connection, "CREATE TABLE Items (Name TEXT)");
        }
        // An unencrypted SQLite file begins with the header "SQLite format 3", so its absence
        // shows the password encrypted the file.
        Assert.False(File.ReadAllText(file).StartsWith("SQLite format 3"));
        using (IDbConnection connection = Connection.GetDbConnection(file, "wrong"))
        {
            // The open and a query both sit inside the lambda, so the test passes whichever of
            // them throws on the wrong password.
            Assert.Throws<SQLiteException>(() => { connection.Open(); Scalar(connection, "SELECT * FROM Items"); });
        }
    }

    [Fact]
    public void ServerConnectionsFollowTheProviderType()
    {
        // Empty file and password still give a connection of the matching class, since it is never
        // opened.
        Assert.IsType<System.Data.SqlClient.SqlConnection>(Connection.GetDbConnection("", "", ProviderType.SqlClient));
        Assert.IsType<System.Data.OracleClient.OracleConnection>(Connection.GetDbConnection("", "", ProviderType.OracleClient));
    }

    [Fact]
    public void DatabaseRunsCommandsOnASqliteFile()
    {
        // Each call on this Database opens and closes its own connection, so the table created
        // first must persist in the file for the later calls.
        var database = Connection.GetDataBase(NewFile(), "secret");
        database.ExecuteNonQuery(CommandType.Text, "CREATE TABLE Items (Name TEXT)");
        // ExecuteNonQuery returns the affected row count, 1 for the single inserted row.
        Assert.Equal(1, database.ExecuteNonQuery(CommandType.Text, "INSERT INTO Items VALUES ('a')"));
        Assert.Equal("a", database.ExecuteScalar(CommandType.Text, "SELECT Name FROM Items"));
    }
}

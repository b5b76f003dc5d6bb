// Stand-in for Enterprise Library's data block (Microsoft.Practices.EnterpriseLibrary.Data), which NuGet does not serve:
// only the members that Alvorio.Data and its callers use, over the framework's DbProviderFactories.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>
        /// Takes the connection string and provider name directly and reads no configuration,
        /// unlike the library's factory, which looks up a named database in configuration.
        /// </summary>
        public static Database CreateDatabase(string connectionString, string providerName)
        {
            return new Database(DbProviderFactories.GetFactory(providerName), connectionString);
        }
    }

    public class Database
    {
        private readonly DbProviderFactory factory;
        private readonly string connectionString;

        internal Database(DbProviderFactory factory, string connectionString)
        {
            this.factory = factory;
            this.connectionString = connectionString;
        }

        public DbConnection CreateConnection()
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            return Execute(commandType, commandText, command => command.ExecuteNonQuery());
        }

        public object ExecuteScalar(CommandType commandType, string commandText)
        {
            return Execute(commandType, commandText, command => command.ExecuteScalar());
        }

        private T Execute<T>(CommandType commandType, string commandText, Func<DbCommand, T> run)
        {
            using (DbConnection connection = CreateConnection())
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandType = commandType;
                command.CommandText = commandText;
                connection.Open();
                return run(command);
            }
        }
    }
}

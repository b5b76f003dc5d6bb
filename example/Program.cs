// Example: stores the items given in a database file through Alvorio.Data, then reads them back.
using System;
using System.Data;
using Alvorio.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Exit code 2 marks a usage error, 1 a failure and 0 success; the file and password are required,
/// and any further arguments are items to insert.
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Example.exe <file> <password> [item ...]");
            return 2;
        }
        try
        {
            using (IDbConnection connection = Connection.GetDbConnection(args[0], args[1]))
            using (IDbCommand command = connection.CreateCommand())
            {
                connection.Open();
                // The table is created only if absent, so each run adds its items to those already
                // in the file.
                command.CommandText = "CREATE TABLE IF NOT EXISTS Items (Name TEXT)";
                command.ExecuteNonQuery();
                command.CommandText = "INSERT INTO Items VALUES (@name)";
                // One parameter serves every item: only its value changes before each execution,
                // so items are bound as data instead of being spliced into the SQL.
                IDbDataParameter name = command.CreateParameter();
                name.ParameterName = "@name";
                command.Parameters.Add(name);
                for (int i = 2; i < args.Length; i++)
                {
                    name.Value = args[i];
                    command.ExecuteNonQuery();
                }
            }
            Database database = Connection.GetDataBase(args[0], args[1]);
            Console.WriteLine("{0} items stored", database.ExecuteScalar(CommandType.Text, "SELECT count(*) FROM Items"));
            // Joins names as "a, b"; with no rows SQL gives NULL, which prints as an empty line.
            Console.WriteLine(database.ExecuteScalar(CommandType.Text, "SELECT group_concat(Name, ', ') FROM Items"));
            return 0;
        }
        catch (Exception ex)
        {
            // Only the first line of the message is printed, with trailing whitespace such as a
            // carriage return trimmed.
            Console.Error.WriteLine(ex.Message.Split('\n')[0].TrimEnd());
            return 1;
        }
    }
}

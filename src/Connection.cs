/*
 * Builds connection strings, provider names and connection objects for the database kinds in
 * ProviderType. GetConnectionString sends each kind to its own string builder. GetDataBase pairs
 * that string with the provider name from GetDBProviderFactory to create an Enterprise Library
 * Database. GetDbConnection wraps the same string in a new, unopened provider connection.
 * GetConnection_Access stands apart: it builds its own Jet string and returns a connection that is
 * already open.
 */
using System;

using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.Data
{
    public class Connection
    {
        /// <summary>
        /// 获取数据库连接字符串
        /// </summary>
        /// <returns>返回连接字符串</returns>
        public static string GetConnectionString(string filePath, string passWord = "", ProviderType providerType = ProviderType.Sqlite)
        {
            // Stays empty for SqlClient, OracleClient and any unlisted value, since those paths
            // assign nothing.
            string retStr = "";

            switch (providerType)
            {
                // No string is built for these two kinds, so GetDataBase and GetDbConnection
                // receive an empty connection string for them.
                case ProviderType.SqlClient:
                case ProviderType.OracleClient:
                    break;
                case ProviderType.Access2007:
                    retStr = GetConnectionString_Access2007(filePath, passWord);
                    break;
                case ProviderType.Sqlite:
                    retStr = GetConnectionString_Sqlite(filePath, passWord);
                    break;
            }

            return retStr;
        }

        /// <summary>
        /// 使用合适的Provider
        /// </summary>
        /// <param name="_ProviderType">数据库类型</param>
        /// <returns>Type</returns>
        public static string GetDBProviderFactory(ProviderType _ProviderType)
        {
            string retStr = "";
            // Returns the provider invariant name for the kind, or an empty string for an unlisted
            // value.
            switch (_ProviderType)
            {
                case ProviderType.SqlClient:
                    retStr = "System.Data.SqlClient";
                    break;
                case ProviderType.OracleClient:
                    retStr = "System.Data.OracleClient";
                    break;
                case ProviderType.Access2007:
                    retStr = "System.Data.OleDb";
                    break;
                case ProviderType.Sqlite:
                    retStr = "System.Data.SQLite";
                    break;
            }
            return retStr;
        }

        /// <summary>
        /// 得到通用数据库操作
        /// </summary>
        /// <returns></returns>
        public static Database GetDataBase(string _FilePath, string _PassWord, ProviderType _ProviderType = ProviderType.Sqlite)
        {
            // The connection string and the provider name come from the same _ProviderType, so the
            // two always describe the same kind of database.
            return DatabaseFactory.CreateDatabase(GetConnectionString(_FilePath, _PassWord, _ProviderType), GetDBProviderFactory(_ProviderType));
        }

        /// <summary>
        /// 获取DbConnection
        /// </summary>
        /// <param name="_FilePath">数据库路径</param>
        /// <param name="_PassWord">密码</param>
        /// <param name="_ProviderType">数据库类型</param>
        /// <returns></returns>
        public static IDbConnection GetDbConnection(string _FilePath, string _PassWord, ProviderType _ProviderType = ProviderType.Sqlite)
        {
            // Stays null when _ProviderType matches none of the cases below.
            IDbConnection retConnection = null;
            string connectionString = GetConnectionString(_FilePath, _PassWord, _ProviderType);

            // The connection is only constructed, not opened; the caller opens it and disposes of
            // it.
            switch (_ProviderType)
            {
                case ProviderType.SqlClient:
                    retConnection = new System.Data.SqlClient.SqlConnection(connectionString);
                    break;
                case ProviderType.OracleClient:
                    retConnection = new System.Data.OracleClient.OracleConnection(connectionString);
                    break;
                case ProviderType.Access2007:
                    retConnection = new System.Data.OleDb.OleDbConnection(connectionString);
                    break;
                case ProviderType.Sqlite:
                    retConnection = new System.Data.SQLite.SQLiteConnection(connectionString);
                    break;
            }

            return retConnection;
        }

        /// <summary>
        /// 得到Access连接
        /// </summary>
        /// <param name="path">Access数据库文件路径</param>
        /// <returns>返回连接</returns>
        public static System.Data.OleDb.OleDbConnection GetConnection_Access(string path)
        {
            string connectionstring = "provider=microsoft.Jet.oledb.4.0;data source=";

            // The path is wrapped in double quotes, so a path containing spaces or semicolons is
            // read as one value.
            connectionstring += "\"" + path + "\"";
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(connectionstring);
            try
            {
                // A newly constructed connection starts Closed, so Open runs on every call.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                // A failure to open reaches the caller as a plain Exception that carries only the
                // original message.
                throw new Exception(ex.Message);
            }

            // The caller receives an open connection and is responsible for closing it.
            return conn;
        }

        /// <summary>
        /// Access2007 连接字符串
        /// </summary>
        /// <param name="filePath">数据库路径</param>
        /// <param name="passWord">密码</param>
        /// <returns></returns>
        public static string GetConnectionString_Access2007(string filePath, string passWord = "")
        {
            // The password key is appended even when passWord is empty; for example, "a.accdb" and
            // "" give "...Data Source=a.accdb; Jet OLEDB:Database Password=".
            return String.Concat("Provider=Microsoft.ACE.OLEDB.12.0; Data Source=", filePath, "; Jet OLEDB:Database Password=", passWord);
        }

        /// <summary>
        /// Sqlite 连接字符串
        /// </summary>
        /// <param name="filePath">数据库路径</param>
        /// <param name="passWord">密码</param>
        /// <returns></returns>
        public static string GetConnectionString_Sqlite(string filePath, string passWord = "")
        {
            string retStr = "Data Source=" + filePath + ";Version=3;";

            // The extra settings below are added only when a password is given; otherwise the
            // string ends at "Version=3;".
            if (!string.IsNullOrEmpty(passWord))
            {
                // For example, "db.sqlite" with "x" gives "Data
                // Source=db.sqlite;Version=3;StatementCacheSize=1000;...;Password=x", with the
                // password placed last.
                retStr += "StatementCacheSize=1000;Cache Size=10000;Pooling=True;PRAGMA journal_mode=OFF;Journal Mode=Off;Password=" + passWord;
            }

            return retStr;
        }

    }
}

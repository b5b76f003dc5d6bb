/*
 * Lists the database kinds Connection maps to provider names and connection strings.
 */
namespace Alvorio.Data
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum ProviderType
    {
        SqlClient,
        OracleClient,
        Access2007,
        Sqlite
    }
}

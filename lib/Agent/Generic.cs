/*
 * Small lookups that build SQL around a caller-supplied table and column name, quoted with
 * DbHelper.Quote, plus a read of the database server's clock.
 */
using System;
using System.Data;
using Torvoza.Core;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 通用查询
    /// </summary>
    public static class Generic
    {
        /// <summary>
        /// 取表中某列等于 value 的行
        /// </summary>
        public static DataTable GetDataTable(string table, string field, object value)
        {
            return DbHelper.Query("SELECT * FROM " + DbHelper.Quote(table) + " WHERE " + DbHelper.Quote(field) + " = @p0", value);
        }

        /// <summary>
        /// 单据是否已审核（单据不存在为 false）
        /// </summary>
        public static bool IsPosted(string table, string idField, string id)
        {
            return ConvertService.ConvertToBool(DbHelper.Scalar(
                "SELECT Posted FROM " + DbHelper.Quote(table) + " WHERE " + DbHelper.Quote(idField) + " = @p0", (id ?? "").Trim()));
        }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public static DateTime GetServerDate()
        {
            // The value comes from the database server, not from the client machine's clock.
            return Convert.ToDateTime(DbHelper.Scalar("SELECT NOW()"));
        }
    }
}

/*
 * Runs a report whose SQL text is stored in the Report table under a dll and module key, binding
 * the caller's named values as parameters. Blank inputs become NULL. Every @name in the SQL that
 * the caller did not supply is also bound to NULL, so the stored SQL can treat NULL as no filter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 查找报表：SQL 取自表 Report，条件值作参数传入
    /// </summary>
    public static class FindReport
    {
        /// <summary>
        /// 执行报表 SQL；未给出、空字符串或空日期的参数按 NULL（不限制）传入
        /// </summary>
        public static DataTable Query(string dll, string moduleID, IDictionary<string, object> parameters)
        {
            object sqlText = DbHelper.Scalar("SELECT SqlText FROM Report WHERE Dll = @p0 AND ModuleID = @p1", dll, moduleID);
            if (sqlText == null || sqlText == DBNull.Value)
            {
                throw new Exception(string.Format("未找到查询报表[{0}][{1}]", dll, moduleID));
            }
            string sql = sqlText.ToString();
            // The lookup is case-insensitive, and keys lose a leading @, so "@BeginDate" and
            // "begindate" name the same parameter.
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> item in parameters)
                {
                    object value = item.Value;
                    if (value == null || (value is string && ((string)value).Trim() == "") || (value is DateTime && (DateTime)value == DateTime.MinValue))
                    {
                        value = DBNull.Value;
                    }
                    values[item.Key.TrimStart('@')] = value;
                }
            }
            // Every @word in the SQL text gets a binding; one already supplied keeps its value, so
            // DbHelper.Query never meets an unbound name.
            foreach (Match match in Regex.Matches(sql, @"@(\w+)"))
            {
                if (!values.ContainsKey(match.Groups[1].Value)) values[match.Groups[1].Value] = DBNull.Value;
            }
            return DbHelper.Query(sql, values);
        }
    }
}

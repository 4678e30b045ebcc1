/*
 * Reads a goods record by goods number, optionally limited to a caller-chosen list of columns.
 */
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 商品资料
    /// </summary>
    public static class Goods
    {
        /// <summary>
        /// 按货号取商品，fields 为逗号分隔的 Goods 列名（空为全部列）；Goods 表无供应商列，supplyNo 不参与条件
        /// </summary>
        public static DataTable Select(string goodsNo, string supplyNo, string fields)
        {
            string columns = "*";
            // Each non-blank name is quoted, so "Goods_No, Goods_Name" yields `Goods_No`,
            // `Goods_Name`; Quote drops the whitespace around each name.
            if (!string.IsNullOrWhiteSpace(fields))
            {
                List<string> list = new List<string>();
                foreach (string field in fields.Split(','))
                {
                    if (field.Trim() != "") list.Add(DbHelper.Quote(field));
                }
                columns = string.Join(", ", list.ToArray());
            }
            return DbHelper.Query("SELECT " + columns + " FROM Goods WHERE Goods_No = @p0", (goodsNo ?? "").Trim());
        }
    }
}

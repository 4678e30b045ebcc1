/*
 * Returns stock quantities S1 to S6 per goods, colour and length for a list of goods numbers.
 * Quantities are summed over either one warehouse or all warehouses linked to the user in
 * UserWarehouse. The public methods differ only in how they collect goods numbers and whether the
 * result is wrapped in a DataSet; all of them go through Query.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 库存查询：按 货号+颜色+长度 返回 S1..S6；本程序不占用库存，可用库存即在库库存
    /// </summary>
    public static class Stock
    {
        /// <summary>
        /// 仓库在库库存，goods.Tables[0] 的 Goods_No 为要查的货号
        /// </summary>
        public static DataTable GetWarehouseStock(string warehouseNo, DataSet goods)
        {
            return Query(null, warehouseNo ?? "", GoodsList(goods));
        }

        /// <summary>
        /// 可用库存；仓库为空时汇总用户有权限的仓库；unused 参数本程序不用
        /// </summary>
        public static DataSet GetUsableStock(string userID, string warehouseNo, string unused1, DataSet goods, string unused2, string unused3)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Query(userID, warehouseNo, GoodsList(goods)));
            return ds;
        }

        /// <summary>
        /// 单个货号的可用库存；仓库为空时汇总用户有权限的仓库；unused 参数本程序不用
        /// </summary>
        public static DataTable GetUsableStock(string userID, string warehouseNo, DataSet unused1, string goodsNo, DataSet unused2, string unused3, string unused4, string unused5)
        {
            List<string> goods = new List<string>();
            if (!string.IsNullOrWhiteSpace(goodsNo)) goods.Add(goodsNo.Trim());
            return Query(userID, warehouseNo, goods);
        }

        private static List<string> GoodsList(DataSet goods)
        {
            List<string> list = new List<string>();
            // A missing DataSet, no tables or no Goods_No column yields an empty list. Blank
            // numbers are skipped, and duplicates are dropped case-sensitively.
            if (goods == null || goods.Tables.Count == 0 || !goods.Tables[0].Columns.Contains("Goods_No")) return list;
            foreach (DataRow row in goods.Tables[0].Select())
            {
                string goodsNo = row["Goods_No"].ToString().Trim();
                if (goodsNo != "" && !list.Contains(goodsNo)) list.Add(goodsNo);
            }
            return list;
        }

        private static DataTable Query(string userID, string warehouseNo, List<string> goods)
        {
            List<object> values = new List<object>();
            StringBuilder sql = new StringBuilder("SELECT Goods_No, ColorID, `Long`");
            for (int i = 1; i <= 6; i++)
            {
                // Each SUM is cast so the totals come back as signed integers and may be negative.
                sql.Append(", CAST(SUM(S" + i + ") AS SIGNED) AS S" + i);
            }
            // An empty warehouse number switches to every warehouse linked to userID; only this
            // branch uses userID.
            if (string.IsNullOrEmpty(warehouseNo))
            {
                sql.Append(" FROM Stock WHERE Warehouse_No IN (SELECT Warehouse_No FROM UserWarehouse WHERE UserID = @p0)");
                values.Add(userID);
            }
            else
            {
                sql.Append(" FROM Stock WHERE Warehouse_No = @p0");
                values.Add(warehouseNo.Trim());
            }
            sql.Append(" AND Goods_No IN (");
            // With no goods, IN (NULL) matches nothing, so an empty table with the result columns
            // comes back.
            if (goods.Count == 0) sql.Append("NULL");
            foreach (string goodsNo in goods)
            {
                // @p0 is the warehouse or user, so goods start at @p1. For warehouse W1 and goods
                // A and B, the clause is IN (@p1, @p2) with values [W1, A, B].
                sql.Append((values.Count > 1 ? ", " : "") + "@p" + values.Count);
                values.Add(goodsNo);
            }
            sql.Append(") GROUP BY Goods_No, ColorID, `Long` ORDER BY Goods_No, ColorID, `Long`");
            DataTable table = DbHelper.Query(sql.ToString(), values.ToArray());
            table.TableName = "Stock";
            return table;
        }
    }
}

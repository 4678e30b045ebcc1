/*
 * Loads, saves, posts and deletes a set-package bill made of a header row, parent goods rows,
 * child goods rows and per-colour size rows for each goods row. Save and DeleteByID each run in
 * one transaction and refuse posted bills by locking the header through LockUnposted. Save
 * rewrites all four detail tables from the DataSet and renumbers goods-line IDs from the bill ID.
 * Post sets the posted flag and, in the same transaction, subtracts child quantities from and adds
 * parent quantities to Stock for the bill's warehouse. Column lists come from the live table
 * schema, so DataSet columns the database table lacks are ignored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MySqlConnector;
using Torvoza.Core;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// 组合商品包装单：读取、保存、审核、删除
    /// </summary>
    public static class SetPackage
    {
        private const string MAINTABLE = "SetPackage";

        /// <summary>
        /// Detail tables come first and the header last. DeleteRows walks the first four for a
        /// detail rewrite and all five for a full delete, so this order must be kept.
        /// </summary>
        private static readonly string[] Tables = new string[] { "SetPackageChildDetail", "SetPackageParentDetail", "SetPackageChildGoods", "SetPackageParentGoods", MAINTABLE };

        /// <summary>
        /// 按单号取单据：表头、组合商品、子商品及其尺码明细；单号为空或不存在时只返回表结构
        /// </summary>
        public static DataSet SelectByID(string id)
        {
            string billID = (id ?? "").Trim();
            DataSet ds = new DataSet();
            // All five tables are read on one connection. With an empty or unknown ID each query
            // returns no rows, but the DataSet still carries every table with its columns.
            using (MySqlConnection connection = DbHelper.Open())
            {
                Fill(ds, connection, MAINTABLE,
                    "SELECT d.*, w.Warehouse_Na, p.Supply_Abv, u1.UserName AS OperatorUserName, u2.UserName AS ModifyUserName, u3.UserName AS PostUserName" +
                    " FROM SetPackage d LEFT JOIN Warehouse w ON w.Warehouse_No = d.Warehouse_No LEFT JOIN Supply p ON p.Supply_No = d.Supply_No" +
                    " LEFT JOIN Users u1 ON u1.UserID = d.Operator LEFT JOIN Users u2 ON u2.UserID = d.ModifyOperator LEFT JOIN Users u3 ON u3.UserID = d.PostUser", billID);
                Fill(ds, connection, "SetPackageParentGoods", "SELECT d.*, g.Goods_Name FROM SetPackageParentGoods d LEFT JOIN Goods g ON g.Goods_No = d.Goods_No", billID);
                Fill(ds, connection, "SetPackageChildGoods", "SELECT d.*, g.Goods_Name FROM SetPackageChildGoods d LEFT JOIN Goods g ON g.Goods_No = d.Goods_No", billID);
                Fill(ds, connection, "SetPackageParentDetail", "SELECT d.*, c.Color FROM SetPackageParentDetail d LEFT JOIN Color c ON c.ColorID = d.ColorID", billID);
                Fill(ds, connection, "SetPackageChildDetail", "SELECT d.*, c.Color FROM SetPackageChildDetail d LEFT JOIN Color c ON c.ColorID = d.ColorID", billID);
            }
            return ds;
        }

        /// <summary>
        /// Appends the bill filter and ORDER BY 1, 3 (the first and third select-list columns) to
        /// the given SELECT. The passed SQL must therefore end at its FROM/JOIN clause and alias
        /// the main table as d.
        /// </summary>
        private static void Fill(DataSet ds, MySqlConnection connection, string tableName, string sql, string billID)
        {
            DataTable table = DbHelper.Fill(DbHelper.Command(connection, null, sql + " WHERE d.SetPackageID = @p0 ORDER BY 1, 3", billID));
            table.TableName = tableName;
            ds.Tables.Add(table);
        }

        /// <summary>
        /// 保存单据（一个事务）：新单从服务器日期取单号 SP+yyyyMMdd+3位流水；表头新增或修改，四个明细表按数据集重写
        /// </summary>
        /// <returns>单号</returns>
        public static string Save(DataSet ds, bool isUpdate, string id, string user)
        {
            DataRow[] headers = ds.Tables[MAINTABLE].Select();     //不含已删除行
            if (headers.Length == 0)
            {
                throw new Exception("单据表头为空，不能保存");
            }
            // Only the first remaining header row is saved.
            DataRow header = headers[0];

            using (MySqlConnection connection = DbHelper.Open())
            using (MySqlTransaction transaction = connection.BeginTransaction())
            {
                // Server time, read inside the transaction, stamps the bill and drives the ID
                // prefix.
                DateTime now = Convert.ToDateTime(DbHelper.Command(connection, transaction, "SELECT NOW()").ExecuteScalar());
                string billID = (id ?? "").Trim();
                List<string> columns = DbHelper.Columns(connection, transaction, MAINTABLE);
                Dictionary<string, object> values;
                if (isUpdate)
                {
                    // Locks the header row until commit and throws if the bill is already posted;
                    // a missing bill stops the save.
                    if (LockUnposted(connection, transaction, billID, "修改") == null)
                    {
                        throw new Exception(string.Format("单据[{0}]不存在，不能保存", billID));
                    }
                    // On update, nulls are kept, so a cleared field is written as NULL. The ID,
                    // creator, creation date and posting fields are never taken from the DataSet.
                    values = RowValues(header, columns, false, "SetPackageID", "Operator", "Input_Date", "Posted", "PostUser", "PostedDate", "ModifyOperator", "ModifyDate");
                    values["ModifyOperator"] = user;
                    values["ModifyDate"] = now;
                    Write(connection, transaction, MAINTABLE, values, billID);
                }
                else
                {
                    // The new ID is SP plus the server date as yyyyMMdd, then the highest existing
                    // three-digit suffix for that prefix plus one; if today's highest suffix is 7,
                    // the new ID ends in 008. SUBSTRING starts at prefix.Length + 1, the first
                    // character after the prefix, and FOR UPDATE keeps the scanned rows locked
                    // until commit.
                    string prefix = "SP" + now.ToString("yyyyMMdd");
                    object max = DbHelper.Command(connection, transaction,
                        "SELECT MAX(CAST(SUBSTRING(SetPackageID, @p1) AS UNSIGNED)) FROM SetPackage WHERE SetPackageID LIKE @p0 FOR UPDATE",
                        prefix + "%", prefix.Length + 1).ExecuteScalar();
                    billID = prefix + (ConvertService.ConvertToInt(max) + 1).ToString("000");
                    // On insert, null values are left out so the table's defaults apply. Operator
                    // may come from the DataSet and falls back to user when missing or blank.
                    values = RowValues(header, columns, true, "SetPackageID", "Input_Date", "Posted", "PostUser", "PostedDate", "ModifyOperator", "ModifyDate");
                    if (!values.ContainsKey("Operator") || ConvertService.ConvertToString(values["Operator"]).Trim() == "")
                    {
                        values["Operator"] = user;
                    }
                    values["SetPackageID"] = billID;
                    values["Input_Date"] = now;
                    values["Posted"] = false;
                    Write(connection, transaction, MAINTABLE, values, null);
                }

                // 明细先删后插；商品行号按单号重新编排（P001、C001…），尺码明细随之对应
                DeleteRows(connection, transaction, billID, false);
                WriteDetail(connection, transaction, ds, billID, "SetPackageParentGoods", "SetPackageParentDetail", "SetPackageParentGoodsID", "P");
                WriteDetail(connection, transaction, ds, billID, "SetPackageChildGoods", "SetPackageChildDetail", "SetPackageChildGoodsID", "C");
                // Nothing is visible to other connections until here. An exception before this
                // point leaves the transaction uncommitted, and disposing it rolls everything
                // back.
                transaction.Commit();
                return billID;
            }
        }

        /// <summary>
        /// Writes one goods table, then its size-detail table. Each goods row's ID is replaced with
        /// billID + letter + a three-digit counter, and the old ID is mapped to the new one; size
        /// rows follow their goods row through that map. For example, the first parent goods row
        /// with ID g becomes billID+P001, and every parent size row carrying g is saved with
        /// billID+P001. Only the first goods row with a given old ID enters the map.
        /// </summary>
        private static void WriteDetail(MySqlConnection connection, MySqlTransaction transaction, DataSet ds, string billID,
            string goodsTable, string detailTable, string idField, string letter)
        {
            Dictionary<string, string> ids = new Dictionary<string, string>();
            int number = 0;
            for (int step = 0; step < 2; step++)
            {
                string tableName = step == 0 ? goodsTable : detailTable;
                DataTable table = ds.Tables[tableName];
                // A table missing from the DataSet, or lacking the ID column, is skipped. If the
                // goods table is skipped, the map stays empty and no size rows are written.
                if (table == null || !table.Columns.Contains(idField)) continue;
                List<string> columns = DbHelper.Columns(connection, transaction, tableName);
                foreach (DataRow row in table.Select())
                {
                    string oldID = ConvertService.ConvertToString(row[idField]).Trim();
                    string newID;
                    if (step == 0)
                    {
                        newID = billID + letter + (++number).ToString("000");
                        if (!ids.ContainsKey(oldID)) ids.Add(oldID, newID);
                    }
                    else if (!ids.TryGetValue(oldID, out newID))
                    {
                        continue;   //没有对应商品行的尺码明细不保存
                    }
                    Dictionary<string, object> values = RowValues(row, columns, true, "SetPackageID", idField);
                    values["SetPackageID"] = billID;
                    values[idField] = newID;
                    Write(connection, transaction, tableName, values, null);
                }
            }
        }

        /// <summary>
        /// 数据行中与数据库表同名列的值；skipNull 时空值不写（用数据库默认值）
        /// </summary>
        private static Dictionary<string, object> RowValues(DataRow row, List<string> columns, bool skipNull, params string[] except)
        {
            // Keeps only columns present in both the database table and the DataRow, minus the
            // except list; computed (Expression) columns are never written. Matching against the
            // except list is exact, while the returned dictionary ignores case.
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (string column in columns)
            {
                if (!row.Table.Columns.Contains(column) || Array.IndexOf(except, column) >= 0) continue;
                if (row.Table.Columns[column].Expression != "") continue;
                object value = row[column];
                if (skipNull && (value == null || value == DBNull.Value)) continue;
                values[column] = value;
            }
            return values;
        }

        /// <summary>
        /// updateID 为 null 时新增一行，否则修改该单号的表头
        /// </summary>
        private static void Write(MySqlConnection connection, MySqlTransaction transaction, string table, Dictionary<string, object> values, string updateID)
        {
            // Parameters are numbered in dictionary order, and the extra last slot holds updateID
            // for the WHERE clause. Values {A, B} give INSERT ... (`A`, `B`) VALUES (@p0, @p1) or
            // UPDATE ... SET `A` = @p0, `B` = @p1 WHERE SetPackageID = @p2. On insert, the
            // trailing slot is bound as @p2 but the SQL does not use it.
            string[] names = new string[values.Count];
            string[] parameters = new string[values.Count];
            string[] sets = new string[values.Count];
            object[] list = new object[values.Count + 1];
            int i = 0;
            foreach (KeyValuePair<string, object> item in values)
            {
                names[i] = DbHelper.Quote(item.Key);
                parameters[i] = "@p" + i;
                sets[i] = names[i] + " = " + parameters[i];
                list[i] = item.Value;
                i++;
            }
            list[i] = updateID;
            string sql = updateID == null
                ? "INSERT INTO " + DbHelper.Quote(table) + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", parameters) + ")"
                : "UPDATE " + DbHelper.Quote(table) + " SET " + string.Join(", ", sets) + " WHERE SetPackageID = @p" + i;
            DbHelper.Command(connection, transaction, sql, list).ExecuteNonQuery();
        }

        /// <summary>
        /// 锁定表头行；已审核时抛出异常，单据不存在时返回 null
        /// </summary>
        private static DataRow LockUnposted(MySqlConnection connection, MySqlTransaction transaction, string billID, string action)
        {
            // FOR UPDATE holds the header row lock until the caller's transaction ends, so a
            // concurrent Post's own locking read of this bill waits.
            DataTable head = DbHelper.Fill(DbHelper.Command(connection, transaction,
                "SELECT Posted, Warehouse_No FROM SetPackage WHERE SetPackageID = @p0 FOR UPDATE", billID));
            if (head.Rows.Count == 0) return null;
            if (ConvertService.ConvertToBool(head.Rows[0]["Posted"]))
            {
                throw new Exception(string.Format("单据[{0}]已审核，不能{1}", billID, action));
            }
            return head.Rows[0];
        }

        /// <summary>
        /// 审核（一个事务）：置审核标志；单据仓库库存减子商品尺码数量，加组合商品尺码数量；单据不存在或已审核时不做任何事
        /// </summary>
        public static void Post(string id, string user)
        {
            string billID = (id ?? "").Trim();
            using (MySqlConnection connection = DbHelper.Open())
            using (MySqlTransaction transaction = connection.BeginTransaction())
            {
                // The NOT Posted filter and the row lock mean a second Post of the same bill finds
                // no row. Returning here leaves the transaction uncommitted, so nothing changes.
                DataTable head = DbHelper.Fill(DbHelper.Command(connection, transaction,
                    "SELECT Warehouse_No FROM SetPackage WHERE SetPackageID = @p0 AND NOT Posted FOR UPDATE", billID));
                if (head.Rows.Count == 0) return;
                string warehouseNo = ConvertService.ConvertToString(head.Rows[0]["Warehouse_No"]);
                DbHelper.Command(connection, transaction,
                    "UPDATE SetPackage SET Posted = 1, PostUser = @p1, PostedDate = NOW() WHERE SetPackageID = @p0", billID, user).ExecuteNonQuery();
                // Child goods leave the warehouse (sign "-"), and parent goods enter it (empty
                // sign, added as they are).
                MoveStock(connection, transaction, billID, warehouseNo, "SetPackageChildGoods", "SetPackageChildDetail", "SetPackageChildGoodsID", "-");
                MoveStock(connection, transaction, billID, warehouseNo, "SetPackageParentGoods", "SetPackageParentDetail", "SetPackageParentGoodsID", "");
                transaction.Commit();
            }
        }

        /// <summary>
        /// 按 货号+颜色+长度 汇总尺码数量记入库存，库存行不存在时新增
        /// </summary>
        private static void MoveStock(MySqlConnection connection, MySqlTransaction transaction, string billID, string warehouseNo,
            string goodsTable, string detailTable, string idField, string sign)
        {
            // Builds six summed size columns and matching upsert assignments. With sign "-", the
            // select list reads , -SUM(d.S1) through -SUM(d.S6), and the update reads S1 = S1 +
            // VALUES(S1), and so on. Detail rows are totalled per goods, colour and length, so
            // child size rows of 2 and 3 in S1 for one goods, colour and length add -5 to S1 of
            // that Stock row. ON DUPLICATE KEY UPDATE adds to the existing row when the insert
            // collides with a unique key of Stock; otherwise a new row holds the totals. Lines
            // with a blank goods number are left out.
            string sums = "";
            string updates = "";
            for (int i = 1; i <= 6; i++)
            {
                sums += ", " + sign + "SUM(d.S" + i + ")";
                updates += (i > 1 ? ", " : "") + "S" + i + " = S" + i + " + VALUES(S" + i + ")";
            }
            string sql = "INSERT INTO Stock (Warehouse_No, Goods_No, ColorID, `Long`, S1, S2, S3, S4, S5, S6)" +
                " SELECT @p1, g.Goods_No, d.ColorID, d.`Long`" + sums +
                " FROM " + DbHelper.Quote(detailTable) + " d JOIN " + DbHelper.Quote(goodsTable) + " g ON g." + DbHelper.Quote(idField) + " = d." + DbHelper.Quote(idField) +
                " WHERE d.SetPackageID = @p0 AND IFNULL(g.Goods_No, '') <> ''" +
                " GROUP BY g.Goods_No, d.ColorID, d.`Long`" +
                " ON DUPLICATE KEY UPDATE " + updates;
            DbHelper.Command(connection, transaction, sql, billID, warehouseNo).ExecuteNonQuery();
        }

        /// <summary>
        /// 删除单据的明细行（withHeader 时连同表头）
        /// </summary>
        private static void DeleteRows(MySqlConnection connection, MySqlTransaction transaction, string billID, bool withHeader)
        {
            for (int i = 0; i < (withHeader ? 5 : 4); i++)
            {
                DbHelper.Command(connection, transaction, "DELETE FROM " + Tables[i] + " WHERE SetPackageID = @p0", billID).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 删除未审核单据及其明细；已审核的不允许删除
        /// </summary>
        public static void DeleteByID(string id, string user)
        {
            string billID = (id ?? "").Trim();
            using (MySqlConnection connection = DbHelper.Open())
            using (MySqlTransaction transaction = connection.BeginTransaction())
            {
                // A missing bill returns without changes; a posted bill throws from LockUnposted.
                if (LockUnposted(connection, transaction, billID, "删除") == null) return;
                DeleteRows(connection, transaction, billID, true);
                transaction.Commit();
            }
        }
    }
}

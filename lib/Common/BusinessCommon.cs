/*
 * Shared helpers for bill forms: localized messages, operation logging, warehouse and supplier
 * lookups, date checks against warehouse and supplier closing dates, number formatting from cached
 * options, and grid behaviour for a goods grid paired with a size-detail grid. Goods entry runs
 * from BillGoodsDetailKeyDown, which opens the form's goods picker, through
 * BillGoodsNoValidatingEditor, which checks the typed number, to BillInitGoodsDetailRow, which
 * fills the goods row and creates its zero-quantity colour rows. Goods rows and size rows share a
 * detail ID column, and BillShowDetail filters the size grid on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 单据业务公共方法
    /// </summary>
    public class BusinessCommon
    {
        /// <summary>货号校验前触发：Value 为货号，Cancel 为 true 时拒绝</summary>
        public event EventHandler<CommonCustomerEventArgs> BillGoodsNoValidatingEditorEvent;

        /// <summary>公共语言文字（模块 Common）</summary>
        internal static string Text(string id, string defaultText)
        {
            return LanguageManager.GetLanguage("Common", id, defaultText);
        }

        public static void ShowMessage(string text)
        {
            XtraMessageBox.Show(text, Text("Message", "提示"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>异常信息的第一行</summary>
        public static string GetExceptionMessage(string message)
        {
            // Splits on CR and LF and returns the first non-blank line, trimmed. A message whose
            // first line is blank and whose second is "  Timeout expired " returns "Timeout
            // expired"; null or all-blank input returns "".
            foreach (string line in (message ?? "").Split('\r', '\n'))
            {
                if (line.Trim() != "") return line.Trim();
            }
            return "";
        }

        /// <summary>记录操作日志</summary>
        public static void RecordOperateLogData(short logType, string fileName, string moduleName, string operate, string billID, string remark)
        {
            // Each entry records GlobalObject.UserID and the database server's NOW().
            DbHelper.Execute("INSERT INTO OperateLog (UserID, LogTime, LogType, FileName, ModuleName, Operate, BillID, Remark) " +
                             "VALUES (@p0, NOW(), @p1, @p2, @p3, @p4, @p5, @p6)", GlobalObject.UserID, logType, fileName, moduleName, operate, billID, remark);
        }

        /// <summary>用户可操作的仓库（表名 Warehouse）</summary>
        public static DataTable GetWarehouseList(string userID, bool isAll, object parameter)
        {
            // Lists only warehouses linked to the user in UserWarehouse, ordered by number; the
            // table is named Warehouse for binding.
            DataTable table = DbHelper.Query("SELECT w.Warehouse_No, w.Warehouse_Na FROM UserWarehouse u JOIN Warehouse w " +
                                             "ON w.Warehouse_No = u.Warehouse_No WHERE u.UserID = @p0 ORDER BY w.Warehouse_No", userID);
            table.TableName = "Warehouse";
            return table;
        }

        /// <summary>供应商（表名 Supply）</summary>
        public static DataTable GetSupplierList(string userID, bool isAll, object parameter)
        {
            DataTable table = DbHelper.Query("SELECT Supply_No, Supply_Abv FROM Supply ORDER BY Supply_No");
            table.TableName = "Supply";
            return table;
        }

        public static void InitSelectWarehouse(string userID, bool isAll, object parameter, SelectControl select, DataTable table)
        {
            select.ValueMember = "Warehouse_No";
            select.DisplayMember = "Warehouse_Na";
            select.DataSource = table;
        }

        public static void InitSelectSupplier(string userID, bool isAll, object parameter, SelectControl select, DataTable table)
        {
            select.ValueMember = "Supply_No";
            select.DisplayMember = "Supply_Abv";
            select.DataSource = table;
        }

        private static DataRow GetWarehouseRow(string warehouseNo)
        {
            // Reads the whole Warehouse row on every call; callers take CheckStock, StockDate or
            // any other column from it. A missing warehouse gives null.
            DataTable table = DbHelper.Query("SELECT * FROM Warehouse WHERE Warehouse_No = @p0", (warehouseNo ?? "").Trim());
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        public static bool WarehouseIsCheckStock(string warehouseNo)
        {
            DataRow row = GetWarehouseRow(warehouseNo);
            // A missing warehouse means no stock check.
            return row != null && ConvertService.ConvertToBool(row["CheckStock"]);
        }

        /// <summary>仓库的某个设置（Warehouse 表的列），没有时为 ""</summary>
        public static string GetWarehouseOption(string option, string warehouseNo)
        {
            DataRow row = GetWarehouseRow(warehouseNo);
            // Returns "" both when the warehouse is missing and when the table has no column named
            // option.
            return row != null && row.Table.Columns.Contains(option) ? ConvertService.ConvertToString(row[option]).Trim() : "";
        }

        /// <summary>单据日期须大于仓库库存结转日期（无结转日期时通过），不提示</summary>
        public static bool BillCheckWareStockDate(DateTime billDate, string warehouseNo)
        {
            DataRow row = GetWarehouseRow(warehouseNo);
            // The bill date must be strictly later: a bill dated on the StockDate itself fails.
            return row == null || row["StockDate"] == DBNull.Value || billDate > ConvertService.ConvertToDateTime(row["StockDate"]);
        }

        /// <summary>单据日期须大于供应商结账日期，否则提示并返回 false</summary>
        public static bool IsBillMaxSupplyAccountDate(DateTime billDate, string supplyNo)
        {
            object value = DbHelper.Scalar("SELECT AccountDate FROM Supply WHERE Supply_No = @p0", (supplyNo ?? "").Trim());
            // Passes when the supplier is missing or has no AccountDate. Otherwise the bill date
            // must be strictly later, and the message shows the closing date as yyyy-MM-dd.
            if (value == null || value == DBNull.Value || billDate > ConvertService.ConvertToDateTime(value)) return true;
            ShowMessage(Text("CheckSupplyAccountDate", "单据日期必须大于供应商结账日期") + " " + ConvertService.ConvertToDateTime(value).ToString("yyyy-MM-dd"));
            return false;
        }

        /// <summary>单据审核状态等于 posted 时返回 true，否则提示并返回 false</summary>
        public static bool BillCheckIsPosed(string table, string idField, string billID, bool posted)
        {
            // posted is the state the caller requires: true to act only on posted bills, false for
            // unposted ones. The message says which state was found.
            bool isPosted = Generic.IsPosted(table, idField, (billID ?? "").Trim());
            if (isPosted == posted) return true;
            ShowMessage(isPosted ? Text("BillIsPosted", "单据已审核，不允许操作") : Text("BillIsNotPosted", "单据未审核"));
            return false;
        }

        /// <summary>写入修改人与修改日期</summary>
        public static void SetModi_OperatorAndDate(DataRow row)
        {
            SetValue(row, "ModifyOperator", GlobalObject.UserID);
            // ModifyDate uses the server clock and is set only when the column exists.
            if (row.Table.Columns.Contains("ModifyDate")) row["ModifyDate"] = Generic.GetServerDate();
        }

        private static int GetDecimals(string option)
        {
            int decimals;
            // Reads a cached option as an integer, clamps it to 0..10, and falls back to 2 when it
            // is not a number: "4" gives 4, "15" gives 10, "-1" gives 0, "x" gives 2.
            return int.TryParse(CacheManager.GetOption(option).Trim(), out decimals) ? Math.Max(0, Math.Min(10, decimals)) : 2;
        }

        public static decimal BillFormatPurchasePriceDecimal(decimal value)
        {
            return Math.Round(value, GetDecimals("PurchasePriceDecimal"));
        }

        public static decimal BillFormatPurchaseDiscountDecimal(decimal value)
        {
            return Math.Round(value, GetDecimals("PurchaseDiscountDecimal"));
        }

        /// <summary>价格、折扣、金额列的显示格式，字段为空时跳过</summary>
        public static void BillFormatPurchasePriceDecimal(GridView view, string priceField, string discountField, string moneyField)
        {
            // Index 1, the discount column, uses PurchaseDiscountDecimal; price and money use
            // PurchasePriceDecimal. With 3 price decimals, their format string is n3.
            string[] fields = { priceField, discountField, moneyField };
            for (int i = 0; i < fields.Length; i++)
            {
                if (String.IsNullOrEmpty(fields[i]) || view.Columns[fields[i]] == null) continue;
                view.Columns[fields[i]].DisplayFormat.FormatType = FormatType.Numeric;
                view.Columns[fields[i]].DisplayFormat.FormatString = "n" + GetDecimals(i == 1 ? "PurchaseDiscountDecimal" : "PurchasePriceDecimal");
            }
        }

        public static bool BillIsShowDpPrice()
        {
            return AccessRightManager.IsHaveRight("ShowDpPrice");
        }

        /// <summary>指定列设为 edit，其余列不可编辑</summary>
        public static void GridViewSetColumnsEdit(GridView view, string[] fields, bool edit)
        {
            foreach (GridColumn column in view.Columns)
            {
                // With edit false every column becomes read-only; with edit true only the listed
                // field names, matched exactly, stay editable.
                column.OptionsColumn.AllowEdit = edit && Array.IndexOf(fields, column.FieldName) >= 0;
            }
        }

        public static void UpdateCurrentGridRow(GridView view)
        {
            view.UpdateCurrentRow();
        }

        /// <summary>补上缺少的尺码数量列 S1..Sn（整数，默认 0）</summary>
        public static void BillDetailTableAppendQtyColumn(DataTable table, int sizeCount)
        {
            for (int i = 1; table != null && i <= sizeCount; i++)
            {
                // New columns default to 0, so rows added later start with zero quantities;
                // existing columns keep their type and default.
                if (!table.Columns.Contains("S" + i)) table.Columns.Add("S" + i, typeof(int)).DefaultValue = 0;
            }
        }

        /// <summary>尺码明细只显示当前货品行的尺码行</summary>
        public static void BillShowDetail(GridView goodsView, GridView sizeView, string idField)
        {
            string id = ConvertService.ConvertToString(goodsView.GetFocusedRowCellValue(idField));
            // Single quotes in the ID are doubled for the filter string. An empty focused ID shows
            // only size rows whose ID is empty.
            sizeView.ActiveFilterString = idField + " = '" + id.Replace("'", "''") + "'";
        }

        /// <summary>尺码明细表格中当前显示的行</summary>
        public static DataTable GetBillSizeDetailGridViewFilteredData(GridView sizeView)
        {
            DataView view = sizeView.DataSource as DataView;
            // The result takes the grid source's schema when it is a DataView, otherwise the
            // schema of the first visible row's table. RowCount and GetDataRow follow the grid's
            // current filter, so only visible rows are copied; handles without a data row are
            // skipped.
            DataTable result = view != null && view.Table != null ? view.Table.Clone() : new DataTable();
            for (int i = 0; i < sizeView.RowCount; i++)
            {
                DataRow row = sizeView.GetDataRow(i);
                if (row == null) continue;
                if (result.Columns.Count == 0) result = row.Table.Clone();
                result.ImportRow(row);
            }
            return result;
        }

        /// <summary>单据中的货号（去重，不含空货号和已删除行），用于库存查询</summary>
        public static DataTable ConvertBillGoodsTableParamater(DataTable goodsTable)
        {
            DataTable result = new DataTable("Goods");
            result.Columns.Add("Goods_No", typeof(string));
            HashSet<string> added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in goodsTable.Rows)
            {
                // Deleted and detached rows are skipped before Goods_No is read, because a deleted
                // row's current value cannot be read. Numbers are compared case-insensitively, so
                // A01 and a01 count once.
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached) continue;
                string goodsNo = ConvertService.ConvertToString(row["Goods_No"]).Trim();
                if (goodsNo != "" && added.Add(goodsNo)) result.Rows.Add(goodsNo);
            }
            return result;
        }

        private static int FindRowHandle(GridView view, string caption, string id)
        {
            // Returns the first row handle whose trimmed cell text equals the trimmed id, or -1
            // when the column is missing or nothing matches.
            for (int i = 0; view.Columns[caption] != null && i < view.RowCount; i++)
            {
                if (ConvertService.ConvertToString(view.GetRowCellValue(i, caption)).Trim() == (id ?? "").Trim()) return i;
            }
            return -1;
        }

        /// <summary>删除列表中列 caption 等于 id 的行</summary>
        public static void DeleteListRow(GridView view, string caption, string id)
        {
            int handle = FindRowHandle(view, caption, id);
            if (handle >= 0) view.DeleteRow(handle);
        }

        /// <summary>定位到列表中列 caption 等于 id 的行</summary>
        public static void SetGirdViewFocusRow(GridView view, string caption, string id)
        {
            int handle = FindRowHandle(view, caption, id);
            if (handle >= 0) view.FocusedRowHandle = handle;
        }

        /// <summary>空货号单元格上按回车：调用所在窗体的 EnterToGetGoodsIDNew 选择货品</summary>
        public static void BillGoodsDetailKeyDown(GridView view, KeyEventArgs e)
        {
            // Acts only on Enter in an editable Goods_No cell of a data row, and only when both
            // the editor text and the stored cell value are blank. Any other key or state falls
            // through to normal handling.
            if (e.KeyCode != Keys.Enter || view.GetFocusedDataRow() == null || view.FocusedColumn == null || view.FocusedColumn.FieldName != "Goods_No"
                || !view.OptionsBehavior.Editable || view.OptionsBehavior.ReadOnly
                || ConvertService.ConvertToString(view.EditingValue).Trim() != ""
                || ConvertService.ConvertToString(view.GetFocusedRowCellValue("Goods_No")).Trim() != "") return;
            Form form = view.GridControl == null ? null : view.GridControl.FindForm();
            // The picker is found by reflection as a public parameterless instance method,
            // EnterToGetGoodsIDNew, on the grid's form. Handled is set only when that method
            // exists, so forms without it keep the default Enter behaviour.
            MethodInfo method = form == null ? null : form.GetType().GetMethod("EnterToGetGoodsIDNew", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method == null) return;
            e.Handled = true;
            method.Invoke(form, null);
        }

        /// <summary>货号校验：拒绝不存在或重复的货号，否则初始化货品行及其颜色尺码行</summary>
        public bool BillGoodsNoValidatingEditor(BaseContainerValidateEditorEventArgs e, GridView view, DataTable goodsTable, DataTable sizeTable,
                                                string billID, string billIDField, string detailIDField)
        {
            string goodsNo = ConvertService.ConvertToString(e.Value).Trim();
            if (goodsNo == "") return false;
            CommonCustomerEventArgs args = new CommonCustomerEventArgs();
            args.Value = goodsNo;
            // Subscribers can veto a goods number by setting Cancel. That skips the database
            // lookup and reports the number as not allowed rather than missing.
            if (BillGoodsNoValidatingEditorEvent != null) BillGoodsNoValidatingEditorEvent(this, args);
            DataTable goods = args.Cancel ? null : Goods.Select(goodsNo, null, "Goods_No");
            if (goods == null || goods.Rows.Count == 0)
            {
                e.Valid = false;
                e.ErrorText = args.Cancel ? Text("GoodsNotAllowed", "该货号不允许录入") : Text("GoodsNotExist", "该货号不存在");
                return false;
            }
            // The number as stored in Goods replaces the typed text; the duplicate check and the
            // row both use it.
            goodsNo = ConvertService.ConvertToString(goods.Rows[0]["Goods_No"]).Trim();
            DataRow current = view.GetFocusedDataRow();
            foreach (DataRow row in goodsTable.Rows)
            {
                // The duplicate check skips the focused row itself and deleted or detached rows,
                // and it ignores case and surrounding spaces.
                if (row != current && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached
                    && String.Equals(ConvertService.ConvertToString(row["Goods_No"]).Trim(), goodsNo, StringComparison.OrdinalIgnoreCase))
                {
                    e.Valid = false;
                    e.ErrorText = Text("sameGoods_no", "货号重复");
                    return false;
                }
            }
            // With no focused data row, the value is neither reported invalid nor applied.
            if (current == null) return false;
            e.Value = goodsNo;
            BillInitGoodsDetailRow(goodsNo, current, sizeTable, billIDField, billID, detailIDField, CacheManager.MaxSizeCount);
            return true;
        }

        /// <summary>初始化货品行（货号、名称、尺码类别、吊牌价、新明细ID），按货品颜色生成数量为 0 的尺码行</summary>
        public static void BillInitGoodsDetailRow(string goodsNo, DataRow row, DataTable sizeTable, string billIDField, string billID, string detailIDField, int sizeCount)
        {
            // Copies Goods_No, Goods_Name, Size_Class and DpPrice into same-named columns of the
            // row, skipping any the row lacks, and resets Quantity to 0.
            DataTable goods = Goods.Select(goodsNo, null, "Goods_No,Goods_Name,Size_Class,DpPrice");
            if (goods == null || goods.Rows.Count == 0) return;
            foreach (DataColumn column in goods.Columns) SetValue(row, column.ColumnName, goods.Rows[0][column]);
            goodsNo = ConvertService.ConvertToString(goods.Rows[0]["Goods_No"]);
            SetValue(row, "Quantity", 0);
            // 重新录入货号时去掉原来的尺码行
            string oldID = ConvertService.ConvertToString(row[detailIDField]);
            if (oldID != "")
            {
                // Size rows are matched by the old detail ID, with quotes doubled for the Select
                // filter.
                foreach (DataRow old in sizeTable.Select(detailIDField + " = '" + oldID.Replace("'", "''") + "'")) old.Delete();
            }
            // A fresh GUID links the goods row to the size rows created below; SetPackage.Save
            // later replaces it with a bill-based line ID.
            string detailID = Guid.NewGuid().ToString();
            row[detailIDField] = detailID;
            SetValue(row, billIDField, billID);

            BillDetailTableAppendQtyColumn(sizeTable, sizeCount);
            // Creates one size row per colour recorded for the goods in GoodsColor, with an empty
            // length and all quantities 0. A goods number with no colours gets no size rows.
            DataTable colors = DbHelper.Query("SELECT gc.ColorID, c.Color FROM GoodsColor gc LEFT JOIN Color c ON c.ColorID = gc.ColorID " +
                                              "WHERE gc.Goods_No = @p0 ORDER BY gc.ColorID", goodsNo);
            foreach (DataRow color in colors.Rows)
            {
                DataRow sizeRow = sizeTable.NewRow();
                SetValue(sizeRow, "ColorID", color["ColorID"]);
                SetValue(sizeRow, "Color", color["Color"]);
                SetValue(sizeRow, "Long", "");
                SetValue(sizeRow, "Quantity", 0);
                for (int i = 1; i <= sizeCount; i++) SetValue(sizeRow, "S" + i, 0);
                sizeRow[detailIDField] = detailID;
                SetValue(sizeRow, billIDField, billID);
                sizeTable.Rows.Add(sizeRow);
            }
        }

        private static void SetValue(DataRow row, string column, object value)
        {
            // Columns the row lacks are skipped, and null becomes DBNull, so callers can pass
            // values for optional columns.
            if (row.Table.Columns.Contains(column)) row[column] = value ?? DBNull.Value;
        }
    }
}

/*
 * Handles the bill-detail steps that touch the size table. OpenSizeDetailForm copies the size rows
 * of the focused goods row into a working table and shows it in SizeDetailForm. After OK it writes
 * the per-size quantities back to the size rows and sums them into the row and goods Quantity,
 * with GetSizeNames supplying the column captions from the SizeClass table. BillDeteteGoodsDetail
 * removes linked size rows, CheckStockOption turns a lack-of-stock result and the warehouse option
 * into a continue or stop decision, and OpenMultiplePostOperatForm checks the batch-post right.
 * Goods rows and size rows are linked only by equal values in the idField column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 单据明细的界面处理：尺码数量窗体、删除尺码行、库存不足处理、批量审核权限
    /// </summary>
    public class BusinessControlComm
    {
        /// <summary>尺码数量窗体是否允许粘贴</summary>
        public bool isPaste;

        /// <summary>尺码数量窗体显示前触发：Value 为 SizeDetailForm，Cancel 为 true 时不打开</summary>
        public event EventHandler<CommonCustomerEventArgs> OpenSizeDetailFormEvent;

        /// <summary>打开当前货品行的尺码数量窗体；确定时写回尺码数量、行数量与货品行数量并返回 true</summary>
        public bool OpenSizeDetailForm(GridView goodsView, GridView sizeView, DataTable sizeTable, FormBill.EditStatus status, string idField)
        {
            DataRow goodsRow = goodsView.GetFocusedDataRow();
            if (goodsRow == null || sizeTable == null) return false;
            string goodsNo = ConvertService.ConvertToString(goodsRow["Goods_No"]).Trim();
            string detailID = ConvertService.ConvertToString(goodsRow[idField]);
            // Single quotes in the id are doubled so the Select filter stays a valid string
            // literal; for example, id O'1 becomes 'O''1'.
            DataRow[] sizeRows = sizeTable.Select(idField + " = '" + detailID.Replace("'", "''") + "'");
            if (goodsNo == "" || detailID == "" || sizeRows.Length == 0) return false;

            // Counts consecutive size columns from S1: with S1..S5 present and S6 absent the count
            // is 5, and a gap such as S1, S3 stops the count at 1.
            int sizeCount = 0;
            while (sizeTable.Columns.Contains("S" + (sizeCount + 1))) sizeCount++;
            // The form edits this copy, not sizeTable, so cancelling leaves the bill untouched;
            // its rows are added in the same order as sizeRows, which the write-back loop relies
            // on by index.
            DataTable editTable = new DataTable();
            foreach (string name in new string[] { "ColorID", "Color", "Long" }) editTable.Columns.Add(name);
            for (int i = 1; i <= sizeCount; i++) editTable.Columns.Add("S" + i, typeof(int));
            foreach (DataRow row in sizeRows)
            {
                DataRow editRow = editTable.Rows.Add();
                foreach (DataColumn column in editTable.Columns)
                {
                    // Only columns that sizeTable also has are filled; the others stay null.
                    if (sizeTable.Columns.Contains(column.ColumnName)) editRow[column] = row[column.ColumnName];
                }
            }

            using (SizeDetailForm form = new SizeDetailForm())
            {
                form.Text = goodsNo + " " + (goodsRow.Table.Columns.Contains("Goods_Name") ? ConvertService.ConvertToString(goodsRow["Goods_Name"]) : "");
                form.GoodsNo = goodsNo;
                form.SizeNames = GetSizeNames(goodsRow, goodsNo, sizeCount);
                form.SizeTable = editTable;
                form.AllowEdit = status != FormBill.EditStatus.Browse;
                form.AllowPaste = isPaste;
                CommonCustomerEventArgs args = new CommonCustomerEventArgs();
                args.Value = form;
                // Subscribers may adjust the form, for example by setting IsWarehouse and
                // UsableStockTable, or set Cancel to stop it opening.
                if (OpenSizeDetailFormEvent != null) OpenSizeDetailFormEvent(this, args);
                if (args.Cancel || form.ShowDialog() != DialogResult.OK) return false;
                // In browse mode the form writes nothing back, so OK returns true without touching
                // any row.
                if (!form.AllowEdit) return true;
            }

            // editTable now holds the values SizeDetailForm wrote on OK, and sizes hidden in the
            // form keep their copied values and still count in the totals. Example: a row with
            // S1=2 and S2=3 gets Quantity 5, and two such rows give the goods row 10.
            int goodsTotal = 0;
            for (int r = 0; r < sizeRows.Length; r++)
            {
                int total = 0;
                for (int i = 1; i <= sizeCount; i++)
                {
                    sizeRows[r]["S" + i] = ConvertService.ConvertToInt(editTable.Rows[r]["S" + i]);
                    total += ConvertService.ConvertToInt(editTable.Rows[r]["S" + i]);
                }
                if (sizeTable.Columns.Contains("Quantity")) sizeRows[r]["Quantity"] = total;
                goodsTotal += total;
            }
            goodsRow["Quantity"] = goodsTotal;
            // Commits the changed goods row in the grid so the new Quantity is shown.
            goodsView.UpdateCurrentRow();
            return true;
        }

        /// <summary>货品尺码类别的尺码名称（SizeClass 表 S1..Sn）</summary>
        private static string[] GetSizeNames(DataRow goodsRow, string goodsNo, int sizeCount)
        {
            // Takes Size_Class from the goods row when it has that column, otherwise from the
            // first row Goods.Select returns for the goods number.
            string sizeClass = goodsRow.Table.Columns.Contains("Size_Class") ? ConvertService.ConvertToString(goodsRow["Size_Class"]).Trim() : "";
            if (sizeClass == "")
            {
                DataTable goods = Goods.Select(goodsNo, null, "Size_Class");
                if (goods != null && goods.Rows.Count > 0) sizeClass = ConvertService.ConvertToString(goods.Rows[0]["Size_Class"]).Trim();
            }
            DataTable table = DbHelper.Query("SELECT * FROM SizeClass WHERE Size_Class = @p0", sizeClass);
            string[] names = new string[sizeCount];
            for (int i = 0; i < sizeCount; i++)
            {
                // With no SizeClass row, or a missing column, the caption is empty; SizeDetailForm
                // then uses S1..Sn captions or hides that size.
                bool found = table.Rows.Count > 0 && table.Columns.Contains("S" + (i + 1));
                names[i] = found ? ConvertService.ConvertToString(table.Rows[0]["S" + (i + 1)]).Trim() : "";
            }
            return names;
        }

        /// <summary>删除货品行 row 的尺码行；row 为 null 时删除表格中选中货品行的尺码行</summary>
        public static void BillDeteteGoodsDetail(DataTable goodsTable, DataTable sizeTable, string idField, GridView goodsView, GridView sizeView, DataRow row)
        {
            // Target rows are the given row only; without one, every selected row of goodsView; if
            // none is selected, the focused row.
            List<DataRow> goodsRows = new List<DataRow>();
            if (row != null) goodsRows.Add(row);
            foreach (int handle in row == null ? goodsView.GetSelectedRows() : new int[0])
            {
                if (goodsView.GetDataRow(handle) != null) goodsRows.Add(goodsView.GetDataRow(handle));
            }
            if (goodsRows.Count == 0 && goodsView.GetFocusedDataRow() != null) goodsRows.Add(goodsView.GetFocusedDataRow());
            foreach (DataRow goodsRow in goodsRows)
            {
                // Deleted and detached rows are skipped because reading a deleted row's values
                // throws; rows from a table lacking idField are skipped too.
                if (goodsRow.RowState == DataRowState.Deleted || goodsRow.RowState == DataRowState.Detached || !goodsRow.Table.Columns.Contains(idField)) continue;
                string detailID = ConvertService.ConvertToString(goodsRow[idField]).Replace("'", "''");
                // Delete marks the size rows as deleted, and rows added since the last
                // AcceptChanges are removed outright.
                foreach (DataRow sizeRow in sizeTable.Select(idField + " = '" + detailID + "'")) sizeRow.Delete();
            }
        }

        /// <summary>
        /// 库存不足时按仓库超库存设置处理：允许负库存或 "0" 继续；"1" 显示不足列表并询问（批量时继续）；
        /// 其他显示不足列表（批量时不显示）并停止
        /// </summary>
        public static bool CheckStockOption(DataSet dsLackStock, bool isPost, bool isBatch, string option, bool allowMinusStock)
        {
            // A null option is treated as empty, which ends in the stop branch.
            option = (option ?? "").Trim();
            // Continues at once when minus stock is allowed, the option is "0", or the
            // lack-of-stock set has no rows.
            if (allowMinusStock || option == "0" || dsLackStock == null || dsLackStock.Tables.Count == 0 || dsLackStock.Tables[0].Rows.Count == 0) return true;
            // Option "1" in batch mode continues without showing the list or asking.
            if (option == "1" && isBatch) return true;
            if (!isBatch)
            {
                using (GridViewerForm form = new GridViewerForm(dsLackStock.Tables[0]))
                {
                    form.Text = BusinessCommon.Text("StockLackList", "库存不足列表");
                    form.ShowDialog();
                }
            }
            // Any option other than "0" or "1" stops after the list, and in batch mode stops
            // without showing it.
            if (option != "1") return false;
            string question = isPost ? BusinessCommon.Text("StockLackPost", "库存不足，是否继续审核？") : BusinessCommon.Text("StockLackSave", "库存不足，是否继续保存？");
            // The question defaults to No, so pressing Enter stops the save or post.
            return XtraMessageBox.Show(question, BusinessCommon.Text("Message", "提示"), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                       MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        /// <summary>批量审核权限：没有 {moduleID}.MultiplePost 权限时返回 false 及提示信息</summary>
        public static bool OpenMultiplePostOperatForm(string moduleID, string billID, out string message)
        {
            // The right key is moduleID plus ".MultiplePost"; for example, module Sale checks
            // Sale.MultiplePost.
            bool right = AccessRightManager.IsHaveRight(moduleID + ".MultiplePost");
            message = right ? "" : BusinessCommon.Text("NoMultiplePostRight", "没有批量审核权限");
            return right;
        }
    }
}

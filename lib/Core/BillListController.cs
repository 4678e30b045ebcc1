/*
 * Fills a bill form's list from its find report and handles the list page. Query runs the report
 * named by the form's FindReportDll and FindReportModuleID, can put a false "Select" check column
 * first, and gives the same table to both the form and the report control. BillGridViewControler
 * switches the form to its detail tab when a list row is double-clicked.
 */
using System;
using System.Collections.Generic;
using System.Data;

using DevExpress.XtraGrid.Views.Grid;

using Torvoza.Fgs.Agent;
using Torvoza.Report.Core;

namespace Torvoza.Core
{
    /// <summary>
    /// 单据列表：按单据的查找报表查询，显示在列表控件中
    /// </summary>
    public class BillListController
    {
        public FormBillNormalEx Bill { get; set; }
        public ReportControl ReportControl { get; set; }

        /// <summary>
        /// 为 true 时列表第一列加选择框 Select
        /// </summary>
        public bool IsAddSelectField { get; set; }

        public void Query(Dictionary<string, object> filter)
        {
            // Bill and ReportControl must be set before Query is called.
            DataTable table = FindReport.Query(Bill.FindReportDll, Bill.FindReportModuleID, filter);
            if (IsAddSelectField && !table.Columns.Contains("Select"))
            {
                DataColumn column = table.Columns.Add("Select", typeof(bool));
                column.DefaultValue = false;
                // The new column is moved to ordinal 0 so it shows as the first column.
                column.SetOrdinal(0);
                foreach (DataRow row in table.Rows)
                {
                    row["Select"] = false;
                }
                // AcceptChanges keeps the added false values from marking every row as modified.
                table.AcceptChanges();
            }
            Bill.DataSource = table;
            ReportControl.DataSource = table;
        }

        /// <summary>
        /// 在列表中加入一行，只填列表中有的列
        /// </summary>
        public DataTable BillListAddNewRow(DataTable table, string id, string idField, string[] names, object[] values)
        {
            if (table == null) return null;
            DataRow row = table.NewRow();
            for (int i = 0; i < names.Length; i++)
            {
                if (table.Columns.Contains(names[i]))
                {
                    row[names[i]] = values[i] ?? DBNull.Value;
                }
            }
            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// 释放列表数据
        /// </summary>
        public void DropTempData()
        {
            // After disposing, the form holds no list table until the next Query.
            if (Bill != null && Bill.DataSource != null)
            {
                Bill.DataSource.Dispose();
                Bill.DataSource = null;
            }
        }
    }

    /// <summary>
    /// 列表双击打开明细页
    /// </summary>
    public class BillGridViewControler
    {
        private GridView _BillListView;

        public GridView BillListView
        {
            get { return _BillListView; }
            set
            {
                _BillListView = value;
                // Every assignment subscribes the handler to the assigned view.
                _BillListView.DoubleClick += BillListView_DoubleClick;
            }
        }

        private void BillListView_DoubleClick(object sender, EventArgs e)
        {
            FormBillNormalEx bill = _BillListView.GridControl.FindForm() as FormBillNormalEx;
            // The detail tab opens only when a data row has focus.
            if (bill != null && _BillListView.FocusedRowHandle >= 0)
            {
                bill.xtraTabControl1.SelectedTabPageIndex = 1;
            }
        }
    }
}

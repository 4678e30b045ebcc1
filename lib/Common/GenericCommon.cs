/*
 * Static helpers for bill forms: picking checked rows out of a table, copying matching columns
 * between rows, wrapping a table in a DataSet, standard grid options, and toggling or validating
 * controls. SetControlStatus and ValidatControls look only at the given collection, not at nested
 * containers. ValidatControls relies on IsEmpty, which judges SelectControl, BaseEdit and plain
 * controls differently.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;

namespace Torvoza.Common
{
    /// <summary>
    /// 通用数据与控件方法
    /// </summary>
    public static class GenericCommon
    {
        /// <summary>取勾选的行（selectField 为 true），结构与原表相同；没有时返回空表，不返回 null</summary>
        public static DataTable GetDataTableSelectData(DataTable dt, string selectField)
        {
            if (dt == null) return new DataTable();
            // Clone copies the schema only, so the result has the same columns but no rows;
            // ImportRow then copies each checked row with its values and row state.
            DataTable result = dt.Clone();
            if (!dt.Columns.Contains(selectField)) return result;
            foreach (DataRow row in dt.Rows)
            {
                // Deleted rows are skipped because reading their values throws.
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached) continue;
                if (ConvertService.ConvertToBool(row[selectField])) result.ImportRow(row);
            }
            return result;
        }

        public static bool IsHasRow(DataTable dt)
        {
            return dt != null && dt.Rows.Count > 0;
        }

        /// <summary>复制同名列的值（计算列、只读列除外）</summary>
        public static void CopyDataRow(DataRow to, DataRow from)
        {
            foreach (DataColumn column in to.Table.Columns)
            {
                // Assigning to read-only or expression columns throws, so they are skipped;
                // columns the source lacks keep their current value.
                if (column.ReadOnly || column.Expression != "" || !from.Table.Columns.Contains(column.ColumnName)) continue;
                to[column] = from[column.ColumnName];
            }
        }

        /// <summary>返回包含该表的新 DataSet（表已属于其他 DataSet 时放入其副本）</summary>
        public static DataSet GetDataTableDataSet(DataTable dt)
        {
            DataSet ds = new DataSet();
            // A DataTable can belong to only one DataSet, so a table that already has one is
            // copied; otherwise the table itself moves into the new DataSet.
            if (dt != null) ds.Tables.Add(dt.DataSet == null ? dt : dt.Copy());
            return ds;
        }

        public static bool GridViewIsCellModified(GridView view)
        {
            return view.EditingValueModified;
        }

        /// <summary>单据明细表格的常用设置</summary>
        public static void SetBillGridView(GridView view)
        {
            view.OptionsView.ShowGroupPanel = false;
            view.OptionsView.ShowFooter = true;
            view.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            view.OptionsCustomization.AllowGroup = false;
        }

        /// <summary>设置控件编辑状态：编辑框只读，其他控件禁用（标签除外），except 中的控件不处理</summary>
        public static void SetControlStatus(Control.ControlCollection controls, bool edit, Control[] except)
        {
            foreach (Control control in controls)
            {
                // Controls listed in except keep their current state, and only direct children are
                // changed.
                if (except != null && Array.IndexOf(except, control) >= 0) continue;
                // Editors stay enabled but become read-only; other controls are disabled, and
                // labels are left untouched.
                if (control is BaseEdit)
                {
                    ((BaseEdit)control).Properties.ReadOnly = !edit;
                }
                else if (!(control is Label))
                {
                    control.Enabled = edit;
                }
            }
        }

        /// <summary>检查必填控件（Validator.ItemAddStar 标记），为空时提示并定位</summary>
        public static bool ValidatControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                Label label;
                // Only a required control that is empty stops the check; the first one found gets
                // the message and the focus, and the rest are not checked.
                if (!Validator.IsRequired(control, out label) || !IsEmpty(control)) continue;
                // The caption is the label text with the required mark '*' removed, or the
                // control's name when there is no label.
                string caption = label == null ? control.Name : label.Text.Replace("*", "").Trim();
                BusinessCommon.ShowMessage(caption + " " + BusinessCommon.Text("NotNull", "不能为空"));
                control.Focus();
                return false;
            }
            return true;
        }

        private static bool IsEmpty(Control control)
        {
            // SelectControl is tested first, by its Value rather than its text.
            SelectControl select = control as SelectControl;
            if (select != null) return String.IsNullOrEmpty(select.Value);
            BaseEdit edit = control as BaseEdit;
            if (edit == null) return control.Text.Trim() == "";
            object value = edit.EditValue;
            // A DateTime equal to DateTime.MinValue counts as empty.
            if (value is DateTime) return (DateTime)value == DateTime.MinValue;
            return ConvertService.ConvertToString(value).Trim() == "";
        }
    }
}

/*
 * Builds a grid view for bill detail lines. Pressing Down on the last row, or in an empty grid,
 * commits the current edit and adds a row. Ctrl+Delete deletes all selected rows, after an
 * optional Yes/No prompt and between two events that can veto or follow up. Two event handlers
 * wired in the constructor colour editable cells and can hide numeric zeros.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Torvoza.Controls
{
    public class DevGridControl : GridControl
    {
    }

    /// <summary>
    /// 单据明细表格：最后一行（或无行时）按下箭头新增行，Ctrl+Delete 删除选中行，0 可不显示
    /// </summary>
    public class DevGridView : GridView
    {
        /// <summary>
        /// Both events get the row handle that had focus before deletion, not each deleted row. A
        /// false result from BeforeDeleteRow cancels the deletion; the result of AfterDeleteRow is
        /// ignored.
        /// </summary>
        public delegate bool OnBeforeDeleteRowEventHander(int rowHandle);
        public delegate bool OnAfterDeleteRowEventHander(int rowHandle);

        public event OnBeforeDeleteRowEventHander BeforeDeleteRow;
        public event OnAfterDeleteRowEventHander AfterDeleteRow;

        public bool AllowAddRow { get; set; }
        public bool AllowDeleteRow { get; set; }
        public bool ShowDeleteMessage { get; set; }
        public bool DisplayZeros { get; set; }
        public bool AllowSetEditColumnColor { get; set; }

        public DevGridView()
        {
            // Zeros are shown by default; set DisplayZeros to false to show them as blank.
            DisplayZeros = true;
            CustomColumnDisplayText += DevGridView_CustomColumnDisplayText;
            RowCellStyle += DevGridView_RowCellStyle;
        }

        /// <summary>
        /// 新增一行并聚焦
        /// </summary>
        public void NewRow()
        {
            AddNewRow();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Keys already handled by the base view, and all keys on a non-editable view, are left
            // alone.
            if (e.Handled || !OptionsBehavior.Editable) return;
            if (e.KeyCode == Keys.Down && AllowAddRow && (IsLastRow || RowCount == 0))
            {
                // UpdateCurrentRow commits the pending edit on the current row before a new row
                // takes focus.
                UpdateCurrentRow();
                NewRow();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Delete && e.Control && AllowDeleteRow && RowCount > 0)
            {
                DeleteSelectedRowsWithEvents();
                e.Handled = true;
            }
        }

        private void DeleteSelectedRowsWithEvents()
        {
            // The prompt defaults to No, so pressing Enter does not delete.
            if (ShowDeleteMessage && XtraMessageBox.Show("确定要删除选中的行吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            int rowHandle = FocusedRowHandle;
            if (BeforeDeleteRow != null && !BeforeDeleteRow(rowHandle)) return;
            int[] rows = GetSelectedRows();
            // Handles are deleted from highest to lowest, so earlier deletions do not shift the
            // handles still to be deleted. For example, with rows 1 and 3 selected, deleting 1
            // first would move the old row 3 to handle 2.
            Array.Sort(rows);
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                DeleteRow(rows[i]);
            }
            if (AfterDeleteRow != null) AfterDeleteRow(rowHandle);
        }

        /// <summary>
        /// 可编辑列着色
        /// </summary>
        private void DevGridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            // Editable cells are coloured only when the view itself is editable, the column allows
            // editing, and AllowSetEditColumnColor is on.
            if (AllowSetEditColumnColor && OptionsBehavior.Editable && e.Column.OptionsColumn.AllowEdit)
            {
                e.Appearance.BackColor = System.Drawing.Color.LightYellow;
            }
        }

        private void DevGridView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Only numeric values reach the zero test. Strings, bools, dates, nulls and values
            // that are not IConvertible keep their text, so Convert.ToDecimal never sees them.
            if (DisplayZeros || e.Value == null || e.Value is DBNull || e.Value is string || !(e.Value is IConvertible) || e.Value is bool || e.Value is DateTime) return;
            // A decimal 0.00 or an int 0 shows as blank; 1.5 is left as is.
            if (Convert.ToDecimal(e.Value) == 0) e.DisplayText = "";
        }
    }
}

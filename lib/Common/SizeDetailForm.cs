/*
 * Modal grid for editing the per-size quantities of one goods item: one row per color entry of
 * SizeTable, one column per shown size, and a read-only Total column kept last. OnLoad builds the
 * columns and rows once from the properties, so they must be set before the form is shown, and it
 * tags each quantity row with its SizeTable row. When IsWarehouse and UsableStockTable are set, an
 * untagged grey read-only stock row follows each color row. Edits must be non-negative integers,
 * Ctrl+V pastes tab-separated blocks, and OK writes the shown size columns back to the tagged
 * rows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Core;

namespace Torvoza.Common
{
    /// <summary>
    /// 尺码数量窗体：行为颜色，列为尺码类别的尺码及合计
    /// </summary>
    public class SizeDetailForm : XtraForm
    {
        private readonly DataGridView grid = new DataGridView();

        public SizeDetailForm()
        {
            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.RowHeadersWidth = 24;
            grid.BackgroundColor = SystemColors.Window;
            grid.CellValidating += grid_CellValidating;
            grid.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e) { if (IsSizeCell(e.RowIndex, e.ColumnIndex)) UpdateTotal(e.RowIndex); };
            Controls.Add(grid);
            SimpleButton[] buttons = GridViewerForm.AddButtons(this, "btnOK", BusinessCommon.Text("OK", "确定"), DialogResult.None,
                                                               "btnCancel", BusinessCommon.Text("Cancel", "取消"), DialogResult.Cancel);
            buttons[0].Click += btnOK_Click;
            CancelButton = buttons[1];
            ClientSize = new Size(620, 300);
        }

        /// <summary>是否显示库存（与 UsableStockTable 一起使用）</summary>
        public bool IsWarehouse { get; set; }

        /// <summary>可用库存（Goods_No, ColorID, Long, S1..Sn）：设置后在每个颜色行下只读显示</summary>
        public DataTable UsableStockTable { get; set; }

        /// <summary>是否可编辑（单据编辑状态）</summary>
        public bool AllowEdit { get; set; }

        /// <summary>是否允许粘贴制表符分隔的数量（Ctrl+V）</summary>
        public bool AllowPaste { get; set; }

        /// <summary>货号（用于匹配库存）</summary>
        public string GoodsNo { get; set; }

        /// <summary>尺码名称，下标 0 对应 S1</summary>
        public string[] SizeNames { get; set; }

        /// <summary>尺码数量表（ColorID, Color, Long, S1..Sn），确定时写回 S1..Sn</summary>
        public DataTable SizeTable { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (SizeTable == null) return;
            // If at least one size has a name, sizes without one are hidden; if none has, every
            // size is shown as S1..Sn. Example: names {S, M, ""} with S1..S3 shows only columns S
            // and M.
            string[] names = SizeNames ?? new string[0];
            bool anyName = Array.Exists(names, delegate(string n) { return !String.IsNullOrEmpty(n); });
            grid.Columns.Add("Color", BusinessCommon.Text("Color", "颜色"));
            for (int i = 1; SizeTable.Columns.Contains("S" + i); i++)
            {
                string name = i <= names.Length ? names[i - 1] : "";
                if (anyName && String.IsNullOrEmpty(name)) continue;
                grid.Columns.Add("S" + i, String.IsNullOrEmpty(name) ? "S" + i : name);
                grid.Columns["S" + i].ValueType = typeof(int);
                grid.Columns["S" + i].Width = 60;
            }
            grid.Columns.Add("Total", BusinessCommon.Text("Total", "合计"));
            grid.ReadOnly = !AllowEdit;
            // Color and Total are always read-only, while the size columns follow AllowEdit.
            grid.Columns["Color"].ReadOnly = grid.Columns["Total"].ReadOnly = true;
            grid.Columns["Color"].Width = 120;

            foreach (DataRow row in SizeTable.Rows)
            {
                string text = (Value(row, "ColorID") + " " + Value(row, "Color") + " " + Value(row, "Long")).Trim();
                // The Tag links the grid row to its SizeTable row; PasteText and btnOK_Click treat
                // rows without a Tag as stock rows.
                grid.Rows[AddRow(text, row)].Tag = row;
                if (!IsWarehouse || UsableStockTable == null) continue;
                DataRow stock = null;
                // The last matching stock row wins, and a blank Goods_No in the stock table or an
                // empty GoodsNo matches any goods; with no match the stock row is built from a
                // null source.
                foreach (DataRow item in UsableStockTable.Rows)
                {
                    if ((Value(item, "Goods_No") == "" || String.IsNullOrEmpty(GoodsNo) || Value(item, "Goods_No") == GoodsNo.Trim())
                        && Value(item, "ColorID") == Value(row, "ColorID") && Value(item, "Long") == Value(row, "Long")) stock = item;
                }
                DataGridViewRow stockRow = grid.Rows[AddRow("  " + BusinessCommon.Text("UsableStock", "可用库存"), stock)];
                stockRow.ReadOnly = true;
                stockRow.DefaultCellStyle.BackColor = Color.Gainsboro;
            }
        }

        private static string Value(DataRow row, string column)
        {
            return row != null && row.Table.Columns.Contains(column) ? ConvertService.ConvertToString(row[column]).Trim() : "";
        }

        private int AddRow(string caption, DataRow source)
        {
            int index = grid.Rows.Add();
            grid.Rows[index].Cells[0].Value = caption;
            // Columns 1 to Count-2 are the sizes, since column 0 is Color and the last is Total;
            // values are read by grid column name, so a column the source lacks yields an empty
            // string.
            for (int c = 1; c < grid.Columns.Count - 1; c++)
            {
                grid.Rows[index].Cells[c].Value = ConvertService.ConvertToInt(Value(source, grid.Columns[c].Name));
            }
            UpdateTotal(index);
            return index;
        }

        private bool IsSizeCell(int rowIndex, int columnIndex)
        {
            // True only for size cells of a real row; both validation and the total refresh depend
            // on this test.
            return rowIndex >= 0 && columnIndex > 0 && columnIndex < grid.Columns.Count - 1;
        }

        private void UpdateTotal(int rowIndex)
        {
            int total = 0;
            // Sums the grid cells rather than the table, so unsaved edits count; for example, 2, 0
            // and 3 give 5.
            for (int c = 1; c < grid.Columns.Count - 1; c++) total += ConvertService.ConvertToInt(grid.Rows[rowIndex].Cells[c].Value);
            grid.Rows[rowIndex].Cells[grid.Columns.Count - 1].Value = total;
        }

        private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Stock rows are read-only and are not validated.
            if (!IsSizeCell(e.RowIndex, e.ColumnIndex) || grid.Rows[e.RowIndex].ReadOnly) return;
            string text = Convert.ToString(e.FormattedValue).Trim();
            int value;
            // Blank is accepted; anything else must parse as an int of 0 or more, so -3 or 1.5
            // cancels and keeps the cell in edit with the row's error text set.
            e.Cancel = text != "" && !(int.TryParse(text, out value) && value >= 0);
            grid.Rows[e.RowIndex].ErrorText = e.Cancel ? BusinessCommon.Text("QuantityMustBeInteger", "数量必须是非负整数") : "";
        }

        // Ctrl+V here, before the grid: the grid would begin editing the current cell with it.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Pastes only when paste is allowed and the form is editable; otherwise the key goes
            // on to the grid.
            if (keyData == (Keys.Control | Keys.V) && AllowPaste && AllowEdit)
            {
                PasteText(Clipboard.GetText());
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>从当前单元格起粘贴制表符分隔的数量，每行文字对应一个颜色行（跳过库存行）</summary>
        public void PasteText(string text)
        {
            // EndEdit must succeed first, so an invalid value still being edited blocks the paste.
            if (!AllowPaste || !AllowEdit || grid.CurrentCell == null || String.IsNullOrEmpty(text) || !grid.EndEdit()) return;
            int rowIndex = grid.CurrentCell.RowIndex;
            // Starting on the Color column pastes from the first size column.
            int columnIndex = Math.Max(1, grid.CurrentCell.ColumnIndex);
            // Line breaks are normalised and trailing ones dropped, so copied text ending in a
            // newline adds no empty line.
            foreach (string line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
            {
                while (rowIndex < grid.Rows.Count && grid.Rows[rowIndex].Tag == null) rowIndex++;
                // Stock rows are skipped before each line, and lines past the last row are
                // dropped.
                if (rowIndex >= grid.Rows.Count) break;
                string[] cells = line.Split('\t');
                // Cells past the last size column are ignored, and a cell that is not a
                // non-negative integer keeps the old value. Example: at row 0, column 2, text
                // 1\t2\n3 sets row 0 columns 2 and 3 to 1 and 2, skips stock row 1, and sets row 2
                // column 2 to 3.
                for (int j = 0; j < cells.Length && IsSizeCell(rowIndex, columnIndex + j); j++)
                {
                    int value;
                    if (int.TryParse(cells[j].Trim(), out value) && value >= 0) grid.Rows[rowIndex].Cells[columnIndex + j].Value = value;
                }
                UpdateTotal(rowIndex++);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (AllowEdit)
            {
                // An invalid pending edit keeps the form open.
                if (!grid.EndEdit()) return;
                foreach (DataGridViewRow gridRow in grid.Rows)
                {
                    DataRow row = gridRow.Tag as DataRow;
                    for (int c = 1; row != null && c < grid.Columns.Count - 1; c++)
                    {
                        // Values are written by grid column name, so hidden sizes keep their
                        // values, and stock rows have no Tag and are skipped.
                        row[grid.Columns[c].Name] = ConvertService.ConvertToInt(gridRow.Cells[c].Value);
                    }
                }
            }
            // In browse mode the form closes with OK without writing anything.
            DialogResult = DialogResult.OK;
        }
    }
}

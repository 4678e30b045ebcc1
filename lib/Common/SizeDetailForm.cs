using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Core;

namespace Torvoza.Common
{
    /// <summary>
    /// 尺码数量录入窗体：行为颜色，列为尺码类别的尺码及合计
    /// </summary>
    public class SizeDetailForm : XtraForm
    {
        private readonly DataGridView grid;

        public SizeDetailForm()
        {
            grid = new DataGridView();
            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowHeadersWidth = 24;
            grid.BackgroundColor = SystemColors.Window;
            grid.CellValidating += grid_CellValidating;
            grid.CellValueChanged += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0 && e.ColumnIndex > 0 && e.ColumnIndex < grid.Columns.Count - 1) UpdateTotal(e.RowIndex); };
            grid.KeyDown += grid_KeyDown;

            SimpleButton btnOK = new SimpleButton();
            btnOK.Name = "btnOK";
            btnOK.Text = LanguageManager.GetLanguage("Common", "OK", "确定");
            btnOK.Click += btnOK_Click;
            SimpleButton btnCancel = new SimpleButton();
            btnCancel.Name = "btnCancel";
            btnCancel.Text = LanguageManager.GetLanguage("Common", "Cancel", "取消");
            btnCancel.DialogResult = DialogResult.Cancel;
            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 40;
            bottom.Controls.Add(btnOK);
            bottom.Controls.Add(btnCancel);
            bottom.Layout += delegate
            {
                btnCancel.SetBounds(bottom.Width - 90, 8, 80, 25);
                btnOK.SetBounds(bottom.Width - 180, 8, 80, 25);
            };

            Controls.Add(grid);
            Controls.Add(bottom);
            CancelButton = btnCancel;
            ClientSize = new Size(620, 300);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            Text = LanguageManager.GetLanguage("Common", "SizeDetail", "尺码数量");
        }

        /// <summary>
        /// 是否显示库存（与 UsableStockTable 一起使用）
        /// </summary>
        public bool IsWarehouse { get; set; }

        /// <summary>
        /// 可用库存（Goods_No, ColorID, Long, S1..Sn），设置后在每个颜色行下显示，只读
        /// </summary>
        public DataTable UsableStockTable { get; set; }

        /// <summary>
        /// 是否可编辑（单据编辑状态）
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// 是否允许粘贴制表符分隔的数量（Ctrl+V）
        /// </summary>
        public bool AllowPaste { get; set; }

        /// <summary>
        /// 货号（用于匹配库存）
        /// </summary>
        public string GoodsNo { get; set; }

        /// <summary>
        /// 尺码名称，下标 0 对应 S1
        /// </summary>
        public string[] SizeNames { get; set; }

        /// <summary>
        /// 尺码数量表（ColorID, Color, Long, S1..Sn），确定时写回 S1..Sn
        /// </summary>
        public DataTable SizeTable { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BuildGrid();
        }

        private void BuildGrid()
        {
            grid.Columns.Clear();
            grid.Rows.Clear();
            if (SizeTable == null) return;
            string[] names = SizeNames ?? new string[0];
            bool anyName = Array.Exists(names, delegate(string n) { return !String.IsNullOrEmpty(n); });

            grid.Columns.Add("Color", LanguageManager.GetLanguage("Common", "Color", "颜色"));
            for (int i = 1; SizeTable.Columns.Contains("S" + i); i++)
            {
                string name = i <= names.Length ? names[i - 1] : "";
                if (anyName && String.IsNullOrEmpty(name)) continue;
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = "S" + i;
                column.HeaderText = String.IsNullOrEmpty(name) ? "S" + i : name;
                column.ValueType = typeof(int);
                column.Width = 60;
                grid.Columns.Add(column);
            }
            grid.Columns.Add("Total", LanguageManager.GetLanguage("Common", "Total", "合计"));
            grid.Columns["Color"].Width = 120;
            grid.Columns["Total"].Width = 70;

            bool showStock = IsWarehouse && UsableStockTable != null;
            grid.ReadOnly = !AllowEdit;
            grid.Columns["Color"].ReadOnly = true;
            grid.Columns["Total"].ReadOnly = true;
            foreach (DataRow row in SizeTable.Rows)
            {
                string color = ConvertService.ConvertToString(Value(row, "Color")).Trim();
                string colorText = ConvertService.ConvertToString(row["ColorID"]).Trim() + (color == "" ? "" : " " + color);
                string length = ConvertService.ConvertToString(Value(row, "Long")).Trim();
                int index = AddRow(colorText + (length == "" ? "" : " " + length), row);
                grid.Rows[index].Tag = row;
                if (showStock)
                {
                    DataRow stock = FindStock(row);
                    index = AddRow("  " + LanguageManager.GetLanguage("Common", "UsableStock", "可用库存"), stock);
                    grid.Rows[index].ReadOnly = true;
                    grid.Rows[index].DefaultCellStyle.BackColor = Color.Gainsboro;
                }
            }
        }

        private static object Value(DataRow row, string column)
        {
            return row != null && row.Table.Columns.Contains(column) ? row[column] : null;
        }

        private int AddRow(string caption, DataRow source)
        {
            int index = grid.Rows.Add();
            grid.Rows[index].Cells["Color"].Value = caption;
            for (int c = 1; c < grid.Columns.Count - 1; c++)
            {
                grid.Rows[index].Cells[c].Value = ConvertService.ConvertToInt(Value(source, grid.Columns[c].Name));
            }
            UpdateTotal(index);
            return index;
        }

        private DataRow FindStock(DataRow row)
        {
            foreach (DataRow stock in UsableStockTable.Rows)
            {
                if (UsableStockTable.Columns.Contains("Goods_No") && !String.IsNullOrEmpty(GoodsNo)
                    && ConvertService.ConvertToString(stock["Goods_No"]).Trim() != GoodsNo.Trim()) continue;
                if (ConvertService.ConvertToString(Value(stock, "ColorID")).Trim() != ConvertService.ConvertToString(row["ColorID"]).Trim()) continue;
                if (ConvertService.ConvertToString(Value(stock, "Long")).Trim() != ConvertService.ConvertToString(Value(row, "Long")).Trim()) continue;
                return stock;
            }
            return null;
        }

        private void UpdateTotal(int rowIndex)
        {
            if (grid.Columns.Count < 2 || rowIndex >= grid.Rows.Count) return;
            int total = 0;
            for (int c = 1; c < grid.Columns.Count - 1; c++)
            {
                total += ConvertService.ConvertToInt(grid.Rows[rowIndex].Cells[c].Value);
            }
            grid.Rows[rowIndex].Cells["Total"].Value = total;
        }

        private void grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex <= 0 || e.ColumnIndex >= grid.Columns.Count - 1 || grid.Rows[e.RowIndex].ReadOnly) return;
            string text = Convert.ToString(e.FormattedValue).Trim();
            int value;
            bool valid = text == "" || (int.TryParse(text, out value) && value >= 0);
            grid.Rows[e.RowIndex].ErrorText = valid ? "" : LanguageManager.GetLanguage("Common", "QuantityMustBeInteger", "数量必须是非负整数");
            e.Cancel = !valid;
        }

        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.V && AllowPaste && AllowEdit)
            {
                PasteText(Clipboard.GetText());
                e.Handled = true;
            }
        }

        /// <summary>
        /// 从当前单元格起粘贴制表符分隔的数量（每行文字对应一个颜色行，跳过库存行）
        /// </summary>
        public void PasteText(string text)
        {
            if (!AllowPaste || !AllowEdit || grid.CurrentCell == null || String.IsNullOrEmpty(text)) return;
            int rowIndex = grid.CurrentCell.RowIndex;
            int columnIndex = Math.Max(1, grid.CurrentCell.ColumnIndex);
            foreach (string line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
            {
                while (rowIndex < grid.Rows.Count && grid.Rows[rowIndex].Tag == null) rowIndex++;
                if (rowIndex >= grid.Rows.Count) break;
                string[] cells = line.Split('\t');
                for (int j = 0; j < cells.Length && columnIndex + j < grid.Columns.Count - 1; j++)
                {
                    int value;
                    if (int.TryParse(cells[j].Trim(), out value) && value >= 0)
                    {
                        grid.Rows[rowIndex].Cells[columnIndex + j].Value = value;
                    }
                }
                UpdateTotal(rowIndex);
                rowIndex++;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (AllowEdit)
            {
                if (!grid.EndEdit()) return;
                foreach (DataGridViewRow gridRow in grid.Rows)
                {
                    DataRow row = gridRow.Tag as DataRow;
                    if (row == null) continue;
                    for (int c = 1; c < grid.Columns.Count - 1; c++)
                    {
                        row[grid.Columns[c].Name] = ConvertService.ConvertToInt(gridRow.Cells[c].Value);
                    }
                }
            }
            DialogResult = DialogResult.OK;
        }
    }
}

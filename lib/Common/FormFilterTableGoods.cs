/*
 * Modal picker that returns one DataRow. Without a table, every change of the filter text queries
 * Goods for up to 500 rows whose number, name or mnemonic contains the text, and rebinds the grid.
 * With a table, OnLoad binds it once and the filter text becomes a RowFilter over all its columns.
 * Enter, double-click or the OK button call Accept, which stores the current row in DataRowReturn
 * and closes with OK. Up and Down in the filter box move the grid's current row, so the user can
 * stay in the box.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 选择列表：无参构造时按货号、名称或助记码查找货品；传入表时按所有字段过滤该表
    /// </summary>
    public class FormFilterTableGoods : XtraForm
    {
        /// <summary>
        /// Source for table mode; null selects goods-search mode.
        /// </summary>
        private readonly DataTable _Table;
        private readonly Label lblFilter = new Label();
        private readonly TextBox txtFilter = new TextBox();
        private readonly DataGridView grid = GridViewerForm.CreateGrid();
        /// <summary>
        /// Filtered view returned by BindColumns in OnLoad; ApplyFilter uses it only in table mode.
        /// </summary>
        private DataView _View;

        public FormFilterTableGoods() : this(null)
        {
        }

        public FormFilterTableGoods(DataTable table)
        {
            _Table = table;
            lblFilter.AutoSize = true;
            lblFilter.Location = new Point(8, 11);
            txtFilter.Name = "txtFilter";
            // Fires on every keystroke, so in goods mode each keystroke is a database query.
            txtFilter.TextChanged += delegate { ApplyFilter(); };
            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 36;
            top.Controls.Add(lblFilter);
            top.Controls.Add(txtFilter);
            // Keeps the filter box to the right of the label, stretched to the panel's width but
            // at least 60 pixels wide.
            top.Layout += delegate { txtFilter.SetBounds(lblFilter.Right + 6, 8, Math.Max(60, top.Width - lblFilter.Right - 14), 22); };
            grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) Accept(); };

            Controls.Add(grid);
            Controls.Add(top);
            // OK uses DialogResult.None so the form closes only when Accept finds a row.
            SimpleButton[] buttons = GridViewerForm.AddButtons(this, "btnOK", BusinessCommon.Text("OK", "确定"), DialogResult.None,
                                                               "btnCancel", BusinessCommon.Text("Cancel", "取消"), DialogResult.Cancel);
            buttons[0].Click += delegate { Accept(); };
            CancelButton = buttons[1];
            ClientSize = new Size(600, 420);
        }

        /// <summary>调用窗体标识</summary>
        public string FormID { get; set; }

        /// <summary>过滤框的提示文字</summary>
        public string FilterTagID
        {
            get { return lblFilter.Text; }
            set { lblFilter.Text = value; }
        }

        /// <summary>选中的行（货品选择时含 GoodsID、Goods_No、Goods_Name、Size_Class、DpPrice）</summary>
        public DataRow DataRowReturn { get; private set; }

        /// <summary>从表中选择一行，取消时返回 null</summary>
        public static DataRow Pick(string title, DataTable table)
        {
            using (FormFilterTableGoods form = new FormFilterTableGoods(table))
            {
                form.Text = title;
                form.FilterTagID = BusinessCommon.Text("Filter", "过滤");
                return form.ShowDialog() == DialogResult.OK ? form.DataRowReturn : null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In table mode ApplyFilter returns early until _View is set here.
            _View = GridViewerForm.BindColumns(grid, _Table, null, null);
            ApplyFilter();
            txtFilter.Focus();
        }

        private void ApplyFilter()
        {
            string text = txtFilter.Text.Trim();
            if (_Table == null)
            {
                // The text is passed as a parameter wrapped in % so it matches anywhere in each
                // field, and only the four named columns are passed with captions.
                DataTable goods = DbHelper.Query("SELECT Goods_No AS GoodsID, Goods_No, Goods_Name, Size_Class, DpPrice FROM Goods WHERE Goods_No LIKE @p0 " +
                                                 "OR Goods_Name LIKE @p0 OR IFNULL(Mnemonic, '') LIKE @p0 ORDER BY Goods_No LIMIT 500", "%" + text + "%");
                GridViewerForm.BindColumns(grid, goods, new string[] { "Goods_No", "Goods_Name", "Size_Class", "DpPrice" },
                                           new string[] { "货号", "货品名称", "尺码类别", "吊牌价" });
                return;
            }
            if (_View == null) return;
            StringBuilder filter = new StringBuilder();
            StringBuilder pattern = new StringBuilder();
            foreach (char c in text)
            {
                // Wildcard characters are bracketed so they match literally, and quotes are
                // doubled for the expression literal; for example, a*b'c becomes a[*]b''c.
                if (c == '*' || c == '%' || c == '[' || c == ']') pattern.Append('[').Append(c).Append(']');
                else pattern.Append(c == '\'' ? "''" : c.ToString());
            }
            foreach (DataColumn column in _Table.Columns)
            {
                // Empty text leaves the filter empty, which shows every row.
                if (text == "") break;
                if (filter.Length > 0) filter.Append(" OR ");
                // Each column is converted to text so numbers and dates match too, and a ']' in a
                // column name is escaped. For column Name and text 12 this gives CONVERT([Name],
                // 'System.String') LIKE '%12%'.
                filter.AppendFormat("CONVERT([{0}], 'System.String') LIKE '%{1}%'", column.ColumnName.Replace("]", "\\]"), pattern);
            }
            _View.RowFilter = filter.ToString();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == Keys.Down || keyData == Keys.Up) && txtFilter.Focused && grid.Rows.Count > 0)
            {
                // With no current row the first row is chosen; otherwise the selection moves one
                // step down or up, clamped to the first and last row.
                int index = grid.CurrentRow == null ? 0 : grid.CurrentRow.Index + (keyData == Keys.Down ? 1 : -1);
                grid.CurrentCell = grid.Rows[Math.Max(0, Math.Min(grid.Rows.Count - 1, index))].Cells[0];
                return true;
            }
            // Enter is taken here so it picks a row instead of reaching the grid or a default
            // button.
            if (keyData == Keys.Enter && (txtFilter.Focused || grid.ContainsFocus))
            {
                Accept();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>取当前行（没有时取第一行）并以 OK 关闭</summary>
        private void Accept()
        {
            // Falls back to the first row, so typing a filter and pressing Enter picks the top
            // match.
            DataGridViewRow row = grid.CurrentRow ?? (grid.Rows.Count > 0 ? grid.Rows[0] : null);
            DataRowView item = row == null ? null : row.DataBoundItem as DataRowView;
            // With no bound row, as in an empty grid, the form stays open.
            if (item == null) return;
            DataRowReturn = item.Row;
            DialogResult = DialogResult.OK;
        }
    }
}

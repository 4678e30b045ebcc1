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
    /// 选择列表窗体：无参构造时按货号、名称或助记码查找货品；传入表时按所有字段过滤该表
    /// </summary>
    public class FormFilterTableGoods : XtraForm
    {
        private readonly DataTable _Table;
        private readonly Label lblFilter;
        private readonly TextBox txtFilter;
        private readonly DataGridView grid;
        private DataView _View;

        /// <summary>
        /// 货品选择
        /// </summary>
        public FormFilterTableGoods() : this(null)
        {
        }

        /// <summary>
        /// 从指定表中选择一行
        /// </summary>
        public FormFilterTableGoods(DataTable table)
        {
            _Table = table;
            lblFilter = new Label();
            lblFilter.AutoSize = true;
            lblFilter.Location = new Point(8, 11);
            txtFilter = new TextBox();
            txtFilter.Name = "txtFilter";
            txtFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtFilter.TextChanged += delegate { ApplyFilter(); };
            txtFilter.KeyDown += txtFilter_KeyDown;

            Panel top = new Panel();
            top.Dock = DockStyle.Top;
            top.Height = 36;
            top.Controls.Add(lblFilter);
            top.Controls.Add(txtFilter);
            top.Layout += delegate { txtFilter.SetBounds(lblFilter.Right + 6, 8, Math.Max(60, top.Width - lblFilter.Right - 14), 22); };

            grid = GridViewerForm.CreateGrid("grid");
            grid.Dock = DockStyle.Fill;
            grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) Accept(); };

            SimpleButton btnOK = new SimpleButton();
            btnOK.Name = "btnOK";
            btnOK.Text = LanguageManager.GetLanguage("Common", "OK", "确定");
            btnOK.Click += delegate { Accept(); };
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
            Controls.Add(top);
            Controls.Add(bottom);
            CancelButton = btnCancel;
            ClientSize = new Size(600, 420);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
        }

        /// <summary>
        /// 调用窗体标识
        /// </summary>
        public string FormID { get; set; }

        /// <summary>
        /// 过滤框的提示文字
        /// </summary>
        public string FilterTagID
        {
            get { return lblFilter.Text; }
            set { lblFilter.Text = value; }
        }

        /// <summary>
        /// 选中的行（货品选择时含 GoodsID、Goods_No、Goods_Name、Size_Class、DpPrice）
        /// </summary>
        public DataRow DataRowReturn { get; private set; }

        /// <summary>
        /// 从表中选择一行，取消时返回 null
        /// </summary>
        public static DataRow Pick(string title, DataTable table)
        {
            using (FormFilterTableGoods form = new FormFilterTableGoods(table))
            {
                form.Text = title;
                form.FilterTagID = LanguageManager.GetLanguage("Common", "Filter", "过滤");
                return form.ShowDialog() == DialogResult.OK ? form.DataRowReturn : null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_Table != null)
            {
                _View = GridViewerForm.BindColumns(grid, _Table, null, null);
            }
            ApplyFilter();
            txtFilter.Focus();
        }

        private void ApplyFilter()
        {
            string text = txtFilter.Text.Trim();
            if (_Table == null)
            {
                DataTable goods = DbHelper.Query(
                    "SELECT Goods_No AS GoodsID, Goods_No, Goods_Name, Size_Class, DpPrice FROM Goods " +
                    "WHERE Goods_No LIKE @p0 OR Goods_Name LIKE @p0 OR IFNULL(Mnemonic, '') LIKE @p0 ORDER BY Goods_No LIMIT 500",
                    "%" + text + "%");
                string[] fields = { "Goods_No", "Goods_Name", "Size_Class", "DpPrice" };
                string[] captions = { "货号", "货品名称", "尺码类别", "吊牌价" };
                _View = GridViewerForm.BindColumns(grid, goods, fields, captions);
                return;
            }
            if (_View == null) return;
            StringBuilder filter = new StringBuilder();
            if (text != "")
            {
                string pattern = EscapeLike(text);
                foreach (DataColumn column in _Table.Columns)
                {
                    if (filter.Length > 0) filter.Append(" OR ");
                    filter.AppendFormat("CONVERT([{0}], 'System.String') LIKE '%{1}%'", column.ColumnName.Replace("]", "\\]"), pattern);
                }
            }
            _View.RowFilter = filter.ToString();
        }

        private static string EscapeLike(string text)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']') builder.Append('[').Append(c).Append(']');
                else if (c == '\'') builder.Append("''");
                else builder.Append(c);
            }
            return builder.ToString();
        }

        private void txtFilter_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) && grid.Rows.Count > 0)
            {
                int index = grid.CurrentRow == null ? 0 : grid.CurrentRow.Index + (e.KeyCode == Keys.Down ? 1 : -1);
                index = Math.Max(0, Math.Min(grid.Rows.Count - 1, index));
                grid.CurrentCell = grid.Rows[index].Cells[0];
                e.Handled = true;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter && (txtFilter.Focused || grid.ContainsFocus))
            {
                Accept();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// 取当前行并以 OK 关闭
        /// </summary>
        private void Accept()
        {
            DataGridViewRow row = grid.CurrentRow;
            if (row == null && grid.Rows.Count > 0) row = grid.Rows[0];
            DataRowView item = row == null ? null : row.DataBoundItem as DataRowView;
            if (item == null) return;
            DataRowReturn = item.Row;
            DialogResult = DialogResult.OK;
        }
    }
}

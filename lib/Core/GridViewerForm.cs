using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Torvoza.Core
{
    /// <summary>
    /// 只读表格查看窗体（审核失败列表、库存不足列表、档案资料等）
    /// </summary>
    public class GridViewerForm : XtraForm
    {
        private readonly DataTable _Table;
        private readonly DataGridView grid;

        public GridViewerForm(DataTable table)
        {
            _Table = table;
            grid = CreateGrid("grid");
            grid.Dock = DockStyle.Fill;

            SimpleButton btnClose = new SimpleButton();
            btnClose.Name = "btnClose";
            btnClose.Text = LanguageManager.GetLanguage("Common", "Close", "关闭");
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Click += delegate { Close(); };

            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 40;
            btnClose.SetBounds(bottom.Width - 90, 8, 80, 25);
            bottom.Controls.Add(btnClose);

            Controls.Add(grid);
            Controls.Add(bottom);
            CancelButton = btnClose;
            ClientSize = new Size(640, 400);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// 显示的字段，逗号分隔（为空时显示全部字段）
        /// </summary>
        public string FieldListStrings { get; set; }

        /// <summary>
        /// 显示字段的标题，逗号分隔，与 FieldListStrings 对应
        /// </summary>
        public string FieldCaptionListStrings { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BindColumns(grid, _Table, Split(FieldListStrings), Split(FieldCaptionListStrings));
        }

        private static string[] Split(string text)
        {
            if (String.IsNullOrEmpty(text)) return new string[0];
            string[] items = text.Split(',');
            for (int i = 0; i < items.Length; i++) items[i] = items[i].Trim();
            return items;
        }

        /// <summary>
        /// 创建只读、整行选择的表格
        /// </summary>
        internal static DataGridView CreateGrid(string name)
        {
            DataGridView grid = new DataGridView();
            grid.Name = name;
            grid.AutoGenerateColumns = false;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.MultiSelect = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.RowHeadersWidth = 24;
            grid.BackgroundColor = SystemColors.Window;
            return grid;
        }

        /// <summary>
        /// 按字段列表生成列并绑定到表的新视图（返回该视图）；fields 为空时显示表的全部字段
        /// </summary>
        internal static DataView BindColumns(DataGridView grid, DataTable table, string[] fields, string[] captions)
        {
            grid.Columns.Clear();
            if (table == null) return null;
            if (fields == null || fields.Length == 0)
            {
                fields = new string[table.Columns.Count];
                for (int i = 0; i < fields.Length; i++) fields[i] = table.Columns[i].ColumnName;
            }
            for (int i = 0; i < fields.Length; i++)
            {
                if (!table.Columns.Contains(fields[i])) continue;
                DataGridViewColumn column = table.Columns[fields[i]].DataType == typeof(bool)
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn()
                    : new DataGridViewTextBoxColumn();
                column.Name = fields[i];
                column.DataPropertyName = fields[i];
                column.HeaderText = captions != null && i < captions.Length && captions[i] != "" ? captions[i] : fields[i];
                grid.Columns.Add(column);
            }
            DataView view = new DataView(table);
            grid.DataSource = view;
            return view;
        }
    }
}

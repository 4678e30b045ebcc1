/*
 * Shows a DataTable in a read-only grid dialog with a Close button. The columns are built in
 * OnLoad, so the field and caption lists set after construction are used. Its static helpers build
 * the grid, the bottom button row and the bound columns.
 */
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
        private readonly DataGridView grid = CreateGrid();

        public GridViewerForm(DataTable table)
        {
            _Table = table;
            // The grid is added before the button panel, so the docked panel takes the bottom
            // strip and the grid fills the rest.
            Controls.Add(grid);
            SimpleButton btnClose = AddButtons(this, "btnClose", LanguageManager.GetLanguage("Common", "Close", "关闭"), DialogResult.Cancel)[0];
            btnClose.Click += delegate { Close(); };
            // As CancelButton, Close also answers the Esc key.
            CancelButton = btnClose;
            ClientSize = new Size(640, 400);
        }

        /// <summary>显示的字段，逗号分隔（为空时显示全部字段）</summary>
        public string FieldListStrings { get; set; }

        /// <summary>显示字段的标题，逗号分隔，与 FieldListStrings 对应</summary>
        public string FieldCaptionListStrings { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            BindColumns(grid, _Table, Split(FieldListStrings), Split(FieldCaptionListStrings));
        }

        private static string[] Split(string text)
        {
            // An empty or null list gives no items, which BindColumns treats as showing all
            // fields. "a, b" gives "a" and "b".
            string[] items = String.IsNullOrEmpty(text) ? new string[0] : text.Split(',');
            for (int i = 0; i < items.Length; i++) items[i] = items[i].Trim();
            return items;
        }

        /// <summary>只读、整行选择、填满窗体的表格（Name "grid"）</summary>
        internal static DataGridView CreateGrid()
        {
            DataGridView grid = new DataGridView();
            grid.Name = "grid";
            grid.Dock = DockStyle.Fill;
            // With AutoGenerateColumns off, only the columns added by BindColumns appear.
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

        /// <summary>在窗体底部右侧放按钮，参数为 名称、文字、DialogResult 的依次组合</summary>
        internal static SimpleButton[] AddButtons(Form form, params object[] items)
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Bottom;
            panel.Height = 40;
            // Each button takes three items: name, text and DialogResult. Leftover items are
            // ignored. A wrong type in an item makes its cast throw.
            SimpleButton[] buttons = new SimpleButton[items.Length / 3];
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = new SimpleButton();
                buttons[i].Name = (string)items[i * 3];
                buttons[i].Text = (string)items[i * 3 + 1];
                buttons[i].DialogResult = (DialogResult)items[i * 3 + 2];
                panel.Controls.Add(buttons[i]);
            }
            panel.Layout += delegate
            {
                // Buttons are right-aligned at 90-pixel steps. For two buttons on a 400-wide
                // panel, they start at x = 220 and x = 310, each 80 wide.
                for (int i = 0; i < buttons.Length; i++) buttons[i].SetBounds(panel.Width - 90 * (buttons.Length - i), 8, 80, 25);
            };
            form.Controls.Add(panel);
            form.StartPosition = FormStartPosition.CenterParent;
            form.ShowInTaskbar = false;
            form.MinimizeBox = false;
            return buttons;
        }

        /// <summary>按字段列表生成列并绑定到表的新视图（返回该视图）；fields 为空时显示全部字段</summary>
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
                // Fields missing from the table are skipped, but captions keep following the field
                // index, so each caption stays paired with its field.
                if (!table.Columns.Contains(fields[i])) continue;
                DataGridViewColumn column = table.Columns[fields[i]].DataType == typeof(bool)
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                column.Name = column.DataPropertyName = fields[i];
                // A missing or empty caption falls back to the field name.
                column.HeaderText = captions != null && i < captions.Length && captions[i] != "" ? captions[i] : fields[i];
                grid.Columns.Add(column);
            }
            // Binding to a new DataView keeps sorting in the grid from changing the table's
            // DefaultView.
            DataView view = new DataView(table);
            grid.DataSource = view;
            return view;
        }
    }
}

/*
 * Holds a code (Value) and a name (Display) and shows them as one text, code + Separator + name. A
 * row can be chosen from a pick list through the button, or by typing a code that is looked up in
 * DataSource when the editor validates. Choosing or typing writes both code and name back to the
 * current row of each data binding. Both setters skip unchanged values, so change events fire only
 * on real changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Torvoza.Common;
using Torvoza.Core;

namespace Torvoza.Controls
{
    /// <summary>
    /// 选择控件：显示“编号/名称”，按钮或 F4 打开选择列表，也可直接输入编号
    /// </summary>
    public class SelectControl : ButtonEdit
    {
        private string _Value = "";
        private string _Display = "";

        public event EventHandler ValueChanged;
        public event EventHandler DisplayChanged;

        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public string Separator { get; set; }
        public DataRow CurrentRow { get; set; }

        [Bindable(true)]
        public string Value
        {
            get { return _Value; }
            set
            {
                // null and DBNull become "", so clearing the value compares equal to an already
                // empty value.
                string text = ConvertService.ConvertToString(value);
                if (text == _Value) return;
                _Value = text;
                ShowText();
                if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        [Bindable(true)]
        public string Display
        {
            get { return _Display; }
            set
            {
                string text = ConvertService.ConvertToString(value);
                if (text == _Display) return;
                _Display = text;
                ShowText();
                if (DisplayChanged != null) DisplayChanged(this, EventArgs.Empty);
            }
        }

        private string FormattedText
        {
            // With Value "W01", Separator "-" and Display "Main" this gives "W01-Main"; with an
            // empty Display it gives just "W01".
            get { return _Display == "" ? _Value : _Value + Separator + _Display; }
        }

        private void ShowText()
        {
            EditValue = FormattedText;
        }

        protected override void OnClickButton(EditorButton button)
        {
            base.OnClickButton(button);
            DataTable table = DataSource as DataTable;
            // The pick list opens only for an editable control whose DataSource is a DataTable; a
            // null result from Pick leaves the value unchanged.
            if (Properties.ReadOnly || table == null) return;
            DataRow row = FormFilterTableGoods.Pick(Name, table);
            if (row != null) SetCurrentRow(row);
        }

        /// <summary>
        /// 输入编号后按编号查找
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            string text = Text.Trim();
            // Text still equal to the shown code and name means nothing was typed, so no lookup is
            // done.
            if (Properties.ReadOnly || text == FormattedText) return;
            // Only the part before the first Separator is taken as the code: "W01-Main" gives
            // "W01". Without a separator the whole text is the code.
            string code = string.IsNullOrEmpty(Separator) || text.IndexOf(Separator, StringComparison.Ordinal) < 0 ? text : text.Substring(0, text.IndexOf(Separator, StringComparison.Ordinal));
            DataTable table = DataSource as DataTable;
            // Single quotes are doubled so the typed code stays one string literal in the filter
            // expression. An empty code or a missing table finds no rows.
            DataRow[] rows = table == null || code == "" ? new DataRow[0] : table.Select(ValueMember + " = '" + code.Replace("'", "''") + "'");
            if (rows.Length > 0)
            {
                SetCurrentRow(rows[0]);
                return;
            }
            // A code that is not found is kept as typed, with an empty name and no current row,
            // and is still written to the bindings.
            CurrentRow = null;
            Value = code;
            Display = "";
            WriteBindings();
        }

        private void SetCurrentRow(DataRow row)
        {
            CurrentRow = row;
            // Value is set before Display, so ValueChanged handlers still see the old name.
            Value = ConvertService.ConvertToString(row[ValueMember]);
            Display = ConvertService.ConvertToString(row[DisplayMember]);
            WriteBindings();
        }

        /// <summary>
        /// 编号与名称一起写回绑定的数据行
        /// </summary>
        private void WriteBindings()
        {
            string value = _Value;
            string display = _Display;
            // A binding on the "Value" property gets the code; a binding on any other property
            // gets the name.
            foreach (Binding binding in DataBindings)
            {
                // Managers with no rows are skipped because they have no current row to write to.
                if (binding.BindingManagerBase == null || binding.BindingManagerBase.Count == 0) continue;
                DataRowView rowView = binding.BindingManagerBase.Current as DataRowView;
                if (rowView != null) rowView.Row[binding.BindingMemberInfo.BindingField] = binding.PropertyName == "Value" ? value : display;
            }
        }
    }
}

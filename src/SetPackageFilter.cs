/*
 * Lays out six labelled query editors and turns their contents into named query parameters, where
 * null means the condition is not applied. GetFilter reads the editors at the time of the call and
 * adds GlobalObject.UserID, so that value must be set first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Torvoza.Core;

namespace Torvoza.Eip
{
    /// <summary>
    /// 组合商品包装单查询条件：日期范围、单号、仓库编号、供应商编号、审核状态
    /// </summary>
    public class SetPackageFilter : XtraUserControl
    {
        private DateEdit deBeginDate = new DateEdit();
        private DateEdit deEndDate = new DateEdit();
        private TextEdit txtSetPackageID = new TextEdit();
        private TextEdit txtWarehouse_No = new TextEdit();
        private TextEdit txtSupply_No = new TextEdit();
        private ComboBox cboPosted = new ComboBox();

        public DataTable dtFilter { get; set; }
        public DataTable FilterData { get; set; }
        public string ModuleID { get; set; }
        public string UserID { get; set; }

        public SetPackageFilter()
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.Dock = DockStyle.Fill;
            // Six columns hold three label-editor pairs per row, and the six fields fill two of
            // the three rows.
            panel.ColumnCount = 6;
            panel.RowCount = 3;
            cboPosted.DropDownStyle = ComboBoxStyle.DropDownList;
            // GetFilter reads the index as 0 all, 1 unposted and 2 posted, so this order must stay
            // as it is.
            cboPosted.Items.AddRange(new object[] { "全部", "未审核", "已审核" });
            cboPosted.SelectedIndex = 0;
            AddField(panel, "开始日期", deBeginDate, "deBeginDate");
            AddField(panel, "结束日期", deEndDate, "deEndDate");
            AddField(panel, "单号", txtSetPackageID, "txtSetPackageID");
            AddField(panel, "仓库编号", txtWarehouse_No, "txtWarehouse_No");
            AddField(panel, "供应商编号", txtSupply_No, "txtSupply_No");
            AddField(panel, "审核", cboPosted, "cboPosted");
            Controls.Add(panel);
        }

        private static void AddField(TableLayoutPanel panel, string caption, Control editor, string name)
        {
            Label label = new Label();
            label.Text = caption;
            label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label.Dock = DockStyle.Fill;
            editor.Name = name;
            editor.Dock = DockStyle.Fill;
            // Each field adds two controls, so half the count gives the field's position: the
            // fifth field (index 4) lands in row 1, columns 2 and 3. Any other control already in
            // the panel would shift these positions.
            int index = panel.Controls.Count / 2;
            panel.Controls.Add(label, index % 3 * 2, index / 3);
            panel.Controls.Add(editor, index % 3 * 2 + 1, index / 3);
        }

        /// <summary>
        /// 查询参数，空的条件不限制
        /// </summary>
        public Dictionary<string, object> GetFilter()
        {
            Dictionary<string, object> filter = new Dictionary<string, object>();
            // An empty date edit reads as DateTime.MinValue, which becomes null.
            filter.Add("BeginDate", deBeginDate.DateTime == DateTime.MinValue ? null : (object)deBeginDate.DateTime.Date);
            // Extends to one second before the next midnight so the chosen day is included in
            // full; a time later within that last second falls outside the range.
            filter.Add("EndDate", deEndDate.DateTime == DateTime.MinValue ? null : (object)deEndDate.DateTime.Date.AddDays(1).AddSeconds(-1));
            filter.Add("SetPackageID", TextOrNull(txtSetPackageID));
            filter.Add("Warehouse_No", TextOrNull(txtWarehouse_No));
            filter.Add("Supply_No", TextOrNull(txtSupply_No));
            // Index 2 gives true, index 1 gives false and index 0 gives null.
            filter.Add("Posted", cboPosted.SelectedIndex == 0 ? null : (object)(cboPosted.SelectedIndex == 2));
            filter.Add("UserID", GlobalObject.UserID);
            return filter;
        }

        private static object TextOrNull(TextEdit edit)
        {
            string text = edit.Text.Trim();
            return text == "" ? null : text;
        }
    }
}

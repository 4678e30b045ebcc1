/*
 * Marks a form's required controls and runs the checks done before a bill is saved. ItemAddStar
 * reads the control names for a module from BillRequiredField, finds those controls anywhere on
 * the form, and appends "*" to the label one cell to their left in a TableLayoutPanel. IsRequired
 * later reads those marks back from the same weak table. ValidateForSave stops at the first failed
 * check, in this order: the bill has data, the bill date is set, a modified bill is not posted,
 * and the date passes the warehouse stock date check.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 验证类型
    /// </summary>
    public enum ValidatorType
    {
        Save,
        SaveAndPost
    }

    /// <summary>
    /// 单据验证参数
    /// </summary>
    public class ValidatorParameters
    {
        /// <summary>
        /// ModuleID is not read in this code; ItemAddStar takes the module ID as its own argument.
        /// </summary>
        public string ModuleID { get; set; }
        public Form Form { get; set; }
        public DataSet DsMain { get; set; }
        public string LanguageModuleID { get; set; }
        /// <summary>
        /// The control with this name is searched for among all descendants of Form, and it is used
        /// only if it is a DateEdit.
        /// </summary>
        public string BillDateControlName { get; set; }
        public ValidatorType ValidatorType { get; set; }
        public string BillIDField { get; set; }
        public string BillID { get; set; }
        /// <summary>
        /// MainTable holds a table name, and BillIDField a column name; with BillID they identify
        /// the bill passed to the posted check. They are unrelated to the DataTable argument of
        /// ValidateForSave.
        /// </summary>
        public string MainTable { get; set; }
        public bool IsJzModify { get; set; }
        public FormBill.EditStatus CurrentEditStatus { get; set; }
        public string WarehouseNo { get; set; }
        public string SupplyNo { get; set; }
    }

    /// <summary>
    /// 单据验证：必填控件标记及保存前检查
    /// </summary>
    public static class Validator
    {
        /// <summary>必填控件 → 旁边的标签（可为 null）</summary>
        private static readonly ConditionalWeakTable<Control, Label[]> _Required = new ConditionalWeakTable<Control, Label[]>();

        /// <summary>按 BillRequiredField 标记窗体上的必填控件，并在其左边的标签后加 "*"</summary>
        public static void ItemAddStar(string table, Form form)
        {
            // The table argument is passed as @p0 and matched against ModuleID.
            DataTable fields = DbHelper.Query("SELECT ControlName FROM BillRequiredField WHERE ModuleID = @p0", table);
            foreach (DataRow field in fields.Rows)
            {
                foreach (Control control in form.Controls.Find(ConvertService.ConvertToString(field["ControlName"]).Trim(), true))
                {
                    Label[] marked;
                    // Skipping controls that are already marked lets ItemAddStar run again on the
                    // same form: a second Add of the same key would throw, and the label would
                    // gain another star.
                    if (_Required.TryGetValue(control, out marked)) continue;
                    // The control is recorded as required even when no label is found.
                    Label label = LabelBeside(control);
                    _Required.Add(control, new Label[] { label });
                    // The EndsWith test stops a second star when two required controls share one
                    // label.
                    if (label != null && !label.Text.EndsWith("*")) label.Text += "*";
                }
            }
        }

        internal static bool IsRequired(Control control, out Label label)
        {
            Label[] marked;
            bool required = _Required.TryGetValue(control, out marked);
            // When the control is not marked, label is null and the result is false.
            label = required ? marked[0] : null;
            return required;
        }

        /// <summary>
        /// A label is found only inside a TableLayoutPanel, in the same row and one column to the
        /// left. For example, a control at column 2, row 3 gets the Label at column 1, row 3. The
        /// first such label in Controls order wins.
        /// </summary>
        private static Label LabelBeside(Control control)
        {
            TableLayoutPanel panel = control.Parent as TableLayoutPanel;
            if (panel == null) return null;
            TableLayoutPanelCellPosition position = CellOf(panel, control);
            foreach (Control item in panel.Controls)
            {
                TableLayoutPanelCellPosition itemPosition = CellOf(panel, item);
                if (item is Label && itemPosition.Row == position.Row && itemPosition.Column == position.Column - 1) return (Label)item;
            }
            return null;
        }

        private static TableLayoutPanelCellPosition CellOf(TableLayoutPanel panel, Control control)
        {
            TableLayoutPanelCellPosition position = panel.GetCellPosition(control);
            // GetCellPosition gives -1 for a control with no explicit cell, so the cell it was
            // actually placed in is read instead.
            return position.Column >= 0 && position.Row >= 0 ? position : panel.GetPositionFromControl(control);
        }

        /// <summary>保存前验证：单据日期不为空；修改的单据未被审核；日期大于仓库库存结转日期</summary>
        public static bool ValidateForSave(ValidatorParameters parameters, DataTable mainTable)
        {
            if (mainTable == null || mainTable.Rows.Count == 0)
            {
                BusinessCommon.ShowMessage(BusinessCommon.Text("NoBillData", "没有单据数据"));
                return false;
            }

            // billDate stays MinValue when no date control is found, and that also turns off the
            // warehouse check below.
            DateTime billDate = DateTime.MinValue;
            Control[] dateControls = parameters.Form == null || String.IsNullOrEmpty(parameters.BillDateControlName)
                ? new Control[0] : parameters.Form.Controls.Find(parameters.BillDateControlName, true);
            DateEdit dateEdit = dateControls.Length > 0 ? dateControls[0] as DateEdit : null;
            if (dateEdit != null)
            {
                billDate = dateEdit.DateTime;
                // A DateTime of MinValue is treated as an empty date. Focus moves to the editor so
                // the user can fill it in.
                if (billDate == DateTime.MinValue)
                {
                    BusinessCommon.ShowMessage(BusinessCommon.Text("BillDateIsNull", "单据日期不能为空"));
                    dateEdit.Focus();
                    return false;
                }
            }

            // The posted check runs only in Modify status with a non-blank BillID, and the ID is
            // trimmed before the lookup.
            if (parameters.CurrentEditStatus == FormBill.EditStatus.Modify && !String.IsNullOrWhiteSpace(parameters.BillID)
                && Generic.IsPosted(parameters.MainTable, parameters.BillIDField, parameters.BillID.Trim()))
            {
                BusinessCommon.ShowMessage(BusinessCommon.Text("BillIsPosted", "单据已审核，不允许操作"));
                return false;
            }

            // The warehouse check needs both a date read from the form and a WarehouseNo.
            if (billDate != DateTime.MinValue && !String.IsNullOrEmpty(parameters.WarehouseNo)
                && !BusinessCommon.BillCheckWareStockDate(billDate, parameters.WarehouseNo))
            {
                BusinessCommon.ShowMessage(BusinessCommon.Text("CheckWarehouseStockDate", "单据日期必须大于仓库库存结转日期"));
                return false;
            }
            return true;
        }
    }
}

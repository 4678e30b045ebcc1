/*
 * Allows an edit only when the user has a UserWarehouse row for every warehouse number given, and
 * warns about the first warehouse that fails.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Regent.Common
{
    /// <summary>
    /// 权限验证类别
    /// </summary>
    public enum AuthenticationType
    {
        Warehouse
    }

    public static class Utility
    {
        /// <summary>
        /// 编辑权限：所列仓库都须是用户有权限的仓库（UserWarehouse），空仓库不检查；无权限时提示并返回 false
        /// </summary>
        public static bool IsHasRightByEdit(Dictionary<AuthenticationType, string[]> dictionary, string userID)
        {
            // A missing dictionary means there is nothing to check, so editing is allowed.
            if (dictionary == null) return true;
            foreach (KeyValuePair<AuthenticationType, string[]> item in dictionary)
            {
                if (item.Key != AuthenticationType.Warehouse || item.Value == null) continue;
                foreach (string value in item.Value)
                {
                    // Numbers are trimmed and blanks skipped, so { " W01 ", "", null } checks only
                    // "W01".
                    string warehouseNo = (value ?? "").Trim();
                    if (warehouseNo == "") continue;
                    object count = DbHelper.Scalar("SELECT COUNT(*) FROM UserWarehouse WHERE UserID = @p0 AND Warehouse_No = @p1", userID ?? "", warehouseNo);
                    // The first warehouse with no matching row shows the warning and returns
                    // false, and the remaining warehouses are not checked.
                    if (ConvertService.ConvertToInt(count) == 0)
                    {
                        XtraMessageBox.Show(string.Format("您没有仓库[{0}]的编辑权限", warehouseNo),
                            LanguageManager.GetLanguage("Common", "Message", "提示"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

/*
 * Applies stored per-user column layout, translated column captions and toolbar access rights to
 * DevExpress views. Layout rows come from GridViewProperty, keyed by user, form and view. Captions
 * go through GetLanguage. Rights are checked for each ToolbarItems value against buttons that a
 * ToolbarManager has already created, so SetAccessRight has an effect only after the toolbar is
 * built.
 */
using System.Collections.Generic;
using System.Data;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using Torvoza.Fgs.Agent;

namespace Torvoza.Core
{
    /// <summary>
    /// 表格列布局：按用户与表格取保存的列显示、顺序与宽度
    /// </summary>
    public static class PropertisManager
    {
        public static void GetGridViewPropertis(string formName, string userID, GridView view, string viewName)
        {
            DataTable table = DbHelper.Query("SELECT FieldName, Visible, VisibleIndex, Width FROM GridViewProperty WHERE UserID = @p0 AND FormName = @p1 AND ViewName = @p2 ORDER BY VisibleIndex",
                userID, formName, viewName);
            foreach (DataRow row in table.Rows)
            {
                GridColumn column = view.Columns[ConvertService.ConvertToString(row["FieldName"])];
                // Stored fields that have no matching column in the view are skipped.
                if (column == null) continue;
                column.VisibleIndex = ConvertService.ConvertToInt(row["VisibleIndex"]);
                column.Visible = ConvertService.ConvertToBool(row["Visible"]);
                // A stored width of zero or less leaves the column's current width.
                if (ConvertService.ConvertToInt(row["Width"]) > 0) column.Width = ConvertService.ConvertToInt(row["Width"]);
            }
        }
    }

    public static partial class LanguageManager
    {
        /// <summary>
        /// 设置表格列标题，语言表中没有的用传入的标题
        /// </summary>
        public static void GridViewSetCaption(GridView view, string module, Dictionary<string, string> captions, bool useDefault)
        {
            foreach (KeyValuePair<string, string> item in captions)
            {
                GridColumn column = view.Columns[item.Key];
                // Keys that name no column are ignored, and the dictionary value is the fallback
                // caption.
                if (column != null) column.Caption = GetLanguage(module, item.Key, item.Value);
            }
        }
    }

    public static partial class AccessRightManager
    {
        /// <summary>
        /// 隐藏用户没有权限（模块ID.按钮）的工具栏按钮
        /// </summary>
        public static void SetAccessRight(ToolbarManager manager, string moduleID)
        {
            foreach (ToolbarItems item in System.Enum.GetValues(typeof(ToolbarItems)))
            {
                BarItem barItem = manager.GetBarItem(item);
                // The right key is the module id, a dot and the enum name, for example
                // "M01.Delete"; buttons that were never created come back null and are skipped.
                if (barItem != null && !IsHaveRight(moduleID + "." + item))
                {
                    // The button is hidden rather than disabled, so a later enable by
                    // SetBarItemStatus does not bring it back.
                    barItem.Visibility = BarItemVisibility.Never;
                }
            }
        }
    }
}

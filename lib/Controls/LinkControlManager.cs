/*
 * Opens a modal read-only grid with the warehouse or supplier record for a clicked code. A
 * LinkLabel link reads its SelectControl's Value at click time. Grid columns are registered per
 * view by field name, and one shared RowCellClick handler looks up the clicked column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Controls
{
    /// <summary>
    /// 链接：点击仓库编号、供应商编号显示其资料
    /// </summary>
    public class LinkControlManager
    {
        public enum LinkType
        {
            Warehouse,
            Supply
        }

        /// <summary>
        /// For each view, maps a column FieldName to the kind of record it links to.
        /// </summary>
        private Dictionary<GridView, Dictionary<string, LinkType>> _ViewLinks = new Dictionary<GridView, Dictionary<string, LinkType>>();

        public void Add(LinkLabel label, SelectControl select, LinkType type)
        {
            label.LinkClicked += delegate { ShowRecord(type, select.Value); };
        }

        public void Add(GridView view, LinkType[] types, string[] columns)
        {
            // The click handler is attached only on the first registration of a view. Later calls
            // add columns or replace their link type.
            if (!_ViewLinks.ContainsKey(view))
            {
                _ViewLinks[view] = new Dictionary<string, LinkType>();
                view.RowCellClick += View_RowCellClick;
            }
            for (int i = 0; i < columns.Length; i++)
            {
                _ViewLinks[view][columns[i]] = types[i];
            }
        }

        private void View_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            GridView view = (GridView)sender;
            LinkType type;
            // Clicks on rows with negative handles, and on unregistered columns, do nothing.
            if (e.Column == null || e.RowHandle < 0 || !_ViewLinks[view].TryGetValue(e.Column.FieldName, out type)) return;
            ShowRecord(type, ConvertService.ConvertToString(view.GetRowCellValue(e.RowHandle, e.Column)));
        }

        private static void ShowRecord(LinkType type, string value)
        {
            // An empty code opens no dialog.
            if (string.IsNullOrEmpty(value)) return;
            DataTable table = type == LinkType.Warehouse
                ? Generic.GetDataTable("Warehouse", "Warehouse_No", value)
                : Generic.GetDataTable("Supply", "Supply_No", value);
            GridViewerForm form = new GridViewerForm(table);
            form.Text = type == LinkType.Warehouse ? "仓库资料" : "供应商资料";
            form.ShowDialog();
        }
    }
}

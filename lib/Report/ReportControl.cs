/*
 * Hosts a DevExpress grid that fills the control, binds a DataTable to it with every column
 * read-only except Select, and re-raises the grid's focused-row change as the control's own event.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Torvoza.Report.Core
{
    /// <summary>
    /// 报表列表控件：只有选择列 Select 可编辑
    /// </summary>
    public class ReportControl : UserControl
    {
        public delegate void FocusedRowChangedEvent(object sender, EventArgs e);

        public event FocusedRowChangedEvent FocusedRowChanged;

        private GridControl gridControl;
        private GridView gridView;
        private DataTable _DataSource;

        public ReportControl()
        {
            gridControl = new GridControl();
            gridView = new GridView();
            gridView.Name = "gridView1";
            gridControl.Dock = DockStyle.Fill;
            gridControl.MainView = gridView;
            gridView.GridControl = gridControl;
            gridView.OptionsView.ShowGroupPanel = false;
            // Subscribed once here, so the forwarded event works for every data source set later.
            gridView.FocusedRowChanged += GridView_FocusedRowChanged;
            Controls.Add(gridControl);
        }

        public GridView GridView
        {
            get { return gridView; }
        }

        public DataTable DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                gridControl.DataSource = value;
                // Runs after binding, over the columns the view has at that point; only a field
                // named exactly "Select" stays editable, and columns added afterwards keep their
                // own setting.
                foreach (GridColumn column in gridView.Columns)
                {
                    column.OptionsColumn.AllowEdit = column.FieldName == "Select";
                }
            }
        }

        public string ColorIDFieldName { get; set; }
        public Color EvenRowColor { get; set; }
        public Color OddRowColor { get; set; }
        public DevExpress.XtraGrid.Columns.FilterPopupMode FilterPopupMode { get; set; }
        public bool HideRemoveColumn { get; set; }
        public bool ShowColumnChooser { get; set; }

        private void GridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // The sender becomes this control rather than the grid view; e is the grid's
            // FocusedRowChangedEventArgs passed as EventArgs, so handlers cast it to read row
            // handles.
            if (FocusedRowChanged != null) FocusedRowChanged(this, e);
        }
    }
}

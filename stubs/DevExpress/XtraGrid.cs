// Stand-in for DevExpress WinForms (not available here): GridControl hosting a DataGridView, grid columns and the GridView over a DataView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class ViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView v in views)
            {
                if (!Contains(v))
                {
                    Add(v);
                }
            }
        }
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private readonly GridDataGridView grid;
        private readonly ViewCollection viewCollection = new ViewCollection();
        internal readonly Panel Footer = new Panel();
        private BaseView mainView;
        private object dataSource;

        public event EventHandler DataSourceChanged;

        public GridControl()
        {
            grid = new GridDataGridView(this);
            grid.Name = "InnerGrid";
            grid.Dock = DockStyle.Fill;
            Footer.Name = "Footer";
            Footer.Dock = DockStyle.Bottom;
            Footer.Height = 22;
            Footer.Visible = false;
            Controls.Add(grid);
            Controls.Add(Footer);
        }

        public DataGridView InnerGrid
        {
            get { return grid; }
        }

        public ViewCollection ViewCollection
        {
            get { return viewCollection; }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView == value)
                {
                    return;
                }
                mainView = value;
                if (value == null)
                {
                    return;
                }
                if (!viewCollection.Contains(value))
                {
                    viewCollection.Add(value);
                }
                value.SetGridControl(this);
                GridView gv = value as GridView;
                if (gv != null)
                {
                    gv.Attach(grid);
                    if (dataSource != null)
                    {
                        gv.SetDataSource(dataSource);
                    }
                }
            }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                GridView gv = mainView as GridView;
                if (gv != null)
                {
                    gv.SetDataSource(value);
                }
                OnDataSourceChanged(EventArgs.Empty);
            }
        }

        public new bool Focused
        {
            get { return ContainsFocus; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected virtual void OnDataSourceChanged(EventArgs e)
        {
            if (DataSourceChanged != null)
            {
                DataSourceChanged(this, e);
            }
        }

        private class GridDataGridView : DataGridView
        {
            private readonly GridControl owner;

            public GridDataGridView(GridControl owner)
            {
                this.owner = owner;
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                GridView v = owner.MainView as GridView;
                return (v != null && v.ProcessGridKey(keyData)) || base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FilterPopupMode { Default, List, CheckedList, Date, DateSmart, DateAlt, Excel }

    public class OptionsColumn
    {
        private readonly GridColumn owner;
        private bool allowEdit = true;
        private bool readOnly;

        internal OptionsColumn(GridColumn owner)
        {
            this.owner = owner;
            AllowFocus = true;
        }

        public bool AllowEdit
        {
            get { return allowEdit; }
            set { allowEdit = value; owner.Changed(); }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; owner.Changed(); }
        }

        public bool AllowFocus { get; set; }
    }

    public class SummaryItem
    {
        private readonly GridColumn owner;
        private SummaryItemType summaryType = SummaryItemType.None;
        private string displayFormat = "";

        internal SummaryItem(GridColumn owner)
        {
            this.owner = owner;
            FieldName = "";
        }

        public SummaryItemType SummaryType
        {
            get { return summaryType; }
            set { summaryType = value; owner.Changed(); }
        }

        public string DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value ?? ""; owner.Changed(); }
        }

        public string FieldName { get; set; }

        public object SummaryValue { get; internal set; }
    }

    public class GridColumn
    {
        private string caption = "";
        private int width = 75;
        internal int visibleIndex = -1;

        public GridColumn()
        {
            FieldName = "";
            Name = "";
            OptionsColumn = new OptionsColumn(this);
            SummaryItem = new SummaryItem(this);
            DisplayFormat = new FormatInfo();
            AppearanceCell = new AppearanceObject();
            SummaryText = "";
        }

        public string FieldName { get; set; }
        public string Name { get; set; }
        public OptionsColumn OptionsColumn { get; private set; }
        public SummaryItem SummaryItem { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }
        public RepositoryItem ColumnEdit { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public AppearanceObject AppearanceCell { get; private set; }
        public GridView View { get; internal set; }
        public string SummaryText { get; internal set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (value != Visible)
                {
                    VisibleIndex = value ? int.MaxValue : -1;
                }
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                if (View != null)
                {
                    View.MoveColumn(this, value);
                }
                else
                {
                    visibleIndex = value < 0 ? -1 : value;
                }
            }
        }

        internal void Changed()
        {
            if (View != null)
            {
                View.ApplyColumns();
            }
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> list = new List<GridColumn>();
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
        }

        public GridColumn this[string fieldName]
        {
            get { return ColumnByFieldName(fieldName); }
        }

        public GridColumn this[int index]
        {
            get { return list[index]; }
        }

        public int Count
        {
            get { return list.Count; }
        }

        internal List<GridColumn> List
        {
            get { return list; }
        }

        public GridColumn ColumnByFieldName(string fieldName)
        {
            return list.FirstOrDefault(c => c.FieldName == fieldName)
                ?? list.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));
        }

        public GridColumn AddField(string fieldName)
        {
            GridColumn c = new GridColumn();
            c.FieldName = fieldName;
            c.Name = "col" + fieldName;
            Add(c);
            return c;
        }

        public void Add(GridColumn column)
        {
            column.View = view;
            list.Add(column);
            view.MoveColumn(column, column.visibleIndex);
        }

        public void Clear()
        {
            list.Clear();
            view.ApplyColumns();
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return list.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }

    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                if (value != null && value.MainView == null)
                {
                    value.MainView = this;
                }
                else
                {
                    gridControl = value;
                }
            }
        }

        internal void SetGridControl(GridControl value)
        {
            gridControl = value;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class ColumnView : BaseView
    {
    }

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int listSourceRowIndex)
        {
            Column = column;
            Value = value;
            DisplayText = displayText;
            ListSourceRowIndex = listSourceRowIndex;
        }

        public GridColumn Column { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; private set; }
    }

    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

    public class RowCellClickEventArgs : EventArgs
    {
        public RowCellClickEventArgs(int rowHandle, GridColumn column, MouseButtons button, int clicks)
        {
            RowHandle = rowHandle;
            Column = column;
            Button = button;
            Clicks = clicks;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public MouseButtons Button { get; private set; }
        public int Clicks { get; private set; }
    }

    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
}

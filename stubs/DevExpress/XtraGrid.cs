// Stand-in for DevExpress WinForms (not available here): GridControl hosting a DataGridView, grid columns, GridView over a DataView, grid event args.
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
            foreach (BaseView v in views.Where(x => !Contains(x))) Add(v);
        }
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private readonly GridDataGridView grid;
        internal readonly Panel Footer = new Panel { Name = "Footer", Dock = DockStyle.Bottom, Height = 22, Visible = false };
        private BaseView mainView;
        private object dataSource;

        public event EventHandler DataSourceChanged;

        public GridControl()
        {
            grid = new GridDataGridView(this) { Name = "InnerGrid", Dock = DockStyle.Fill };
            Controls.Add(grid);
            Controls.Add(Footer);
        }

        public DataGridView InnerGrid => grid;
        public ViewCollection ViewCollection { get; } = new ViewCollection();
        // Focused also while a dialog opened from the grid is up: the grid stays its form's active control.
        public new bool Focused
        {
            get
            {
                Form form = FindForm();
                return ContainsFocus || form != null && form.ActiveControl != null && (form.ActiveControl == this || Contains(form.ActiveControl));
            }
        }

        public BaseView MainView
        {
            get => mainView;
            set
            {
                if (mainView == value || value == null) return;
                mainView = value;
                if (!ViewCollection.Contains(value)) ViewCollection.Add(value);
                value.SetGridControl(this);
                (value as GridView)?.Attach(grid);
                if (dataSource != null) (value as GridView)?.SetDataSource(dataSource);
            }
        }

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                (mainView as GridView)?.SetDataSource(value);
                OnDataSourceChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both methods do nothing in this stub. In DevExpress, changes made between BeginInit and
        /// EndInit are held back and applied together at EndInit; here each property setter applies
        /// its change at once.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected virtual void OnDataSourceChanged(EventArgs e) => DataSourceChanged?.Invoke(this, e);

        private class GridDataGridView : DataGridView
        {
            private readonly GridControl owner;

            public GridDataGridView(GridControl owner) => this.owner = owner;

            // A click gives the grid the keyboard, also when it changes no cell (Mono focuses only on a cell change).
            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (!Focused) Focus();
                base.OnMouseDown(e);
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
                => (owner.MainView as GridView)?.ProcessGridKey(keyData) == true || base.ProcessCmdKey(ref msg, keyData);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FilterPopupMode { Default, List, CheckedList, Date, DateSmart, DateAlt, Excel }

    public class OptionsColumn
    {
        private readonly GridColumn owner;
        private bool allowEdit = true, readOnly;

        internal OptionsColumn(GridColumn owner) => this.owner = owner;

        public bool AllowEdit { get => allowEdit; set { allowEdit = value; owner.Changed(); } }
        public bool ReadOnly { get => readOnly; set { readOnly = value; owner.Changed(); } }
        public bool AllowFocus { get; set; } = true;
    }

    public class SummaryItem
    {
        private readonly GridColumn owner;
        private SummaryItemType summaryType = SummaryItemType.None;
        private string displayFormat = "";

        internal SummaryItem(GridColumn owner) => this.owner = owner;

        public SummaryItemType SummaryType { get => summaryType; set { summaryType = value; owner.Changed(); } }
        public string DisplayFormat { get => displayFormat; set { displayFormat = value ?? ""; owner.Changed(); } }
        public string FieldName { get; set; } = "";
        public object SummaryValue { get; internal set; }
    }

    public class GridColumn
    {
        private string caption = "";
        private int width = 75;
        internal int visibleIndex = -1;

        public GridColumn()
        {
            OptionsColumn = new OptionsColumn(this);
            SummaryItem = new SummaryItem(this);
        }

        public string FieldName { get; set; } = "";
        public string Name { get; set; } = "";
        public OptionsColumn OptionsColumn { get; }
        public SummaryItem SummaryItem { get; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        /// <summary>
        /// Only two kinds of item change anything in this stub. A check edit on a bool column gives
        /// a checkbox cell, and a hyperlink edit only recolors and underlines the text. Every other
        /// repository item gets a plain text box cell, whereas DevExpress uses the item as the
        /// cell's in-place editor.
        /// </summary>
        public RepositoryItem ColumnEdit { get; set; }
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public GridView View { get; internal set; }
        public string SummaryText { get; internal set; } = "";
        public string Caption { get => caption; set { caption = value ?? ""; Changed(); } }
        public int Width { get => width; set { width = value; Changed(); } }

        public bool Visible
        {
            get => visibleIndex >= 0;
            set
            {
                if (value != Visible) VisibleIndex = value ? int.MaxValue : -1;
            }
        }

        public int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                if (View != null) View.MoveColumn(this, value);
                else visibleIndex = value < 0 ? -1 : value;
            }
        }

        internal void Changed() => View?.ApplyColumns();
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view) => this.view = view;

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);
        public GridColumn this[int index] => List[index];
        public int Count => List.Count;
        internal List<GridColumn> List { get; } = new List<GridColumn>();

        public GridColumn ColumnByFieldName(string fieldName)
            => List.FirstOrDefault(c => c.FieldName == fieldName) ?? List.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));

        public GridColumn AddField(string fieldName)
        {
            GridColumn c = new GridColumn { FieldName = fieldName, Name = "col" + fieldName };
            Add(c);
            return c;
        }

        public void Add(GridColumn column)
        {
            column.View = view;
            List.Add(column);
            view.MoveColumn(column, column.visibleIndex);
        }

        public void Clear()
        {
            List.Clear();
            view.ApplyColumns();
        }

        public IEnumerator<GridColumn> GetEnumerator() => List.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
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
            get => gridControl;
            set
            {
                if (value != null && value.MainView == null) value.MainView = this;
                else gridControl = value;
            }
        }

        internal void SetGridControl(GridControl value) => gridControl = value;

        /// <summary>
        /// These do nothing here, unlike DevExpress, where a view holds back its updates until
        /// EndInit.
        /// </summary>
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

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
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

        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
        public int ListSourceRowIndex { get; }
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

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public MouseButtons Button { get; }
        public int Clicks { get; }
    }

    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public AppearanceObject Appearance { get; }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle) => RowHandle = rowHandle;

        public int RowHandle { get; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class BaseOptions
    {
        internal GridView View;

        internal void Changed() => View?.ApplyColumns();
    }

    public class GridOptionsBehavior : BaseOptions
    {
        private bool editable = true, readOnly;

        public bool Editable { get => editable; set { editable = value; Changed(); } }
        public bool ReadOnly { get => readOnly; set { readOnly = value; Changed(); } }
        public EditorShowMode EditorShowMode { get; set; }
    }

    /// <summary>
    /// These options are only stored in this stub, and nothing reads them. In DevExpress,
    /// AllowSort, AllowColumnMoving, AllowGroup and AllowFilter let a user sort, drag, group and
    /// filter by column headers by default. Here none of that exists.
    /// </summary>
    public class GridOptionsCustomization
    {
        public bool AllowSort { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
        public bool EnterMoveNextColumn { get; set; }
    }

    public class GridOptionsSelection : BaseOptions
    {
        private bool multiSelect;

        public bool InvertSelection { get; set; }
        public bool MultiSelect { get => multiSelect; set { multiSelect = value; Changed(); } }
    }

    public class GridOptionsView : BaseOptions
    {
        private bool showFooter;

        public bool ShowFooter { get => showFooter; set { showFooter = value; Changed(); } }
        /// <summary>
        /// ShowGroupPanel, ColumnAutoWidth, ShowGroupedColumns and ShowFilterPanelMode are never
        /// read in this stub. No group panel is drawn, and columns keep their own Width. In
        /// DevExpress, the group panel shows by default and ColumnAutoWidth stretches the columns
        /// to fill the view's width.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowGroupedColumns { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    // Row handles are positions in the view's DataView. The DataGridView runs in virtual mode and only
    // displays that DataView; changes to the rows are copied to it (SyncGrid), deferred while the
    // DataGridView is inside one of its own events.
    public class GridView : ColumnView
    {
        private DataGridView grid;
        private DataView view;
        private string filter = "";
        private int focusedHandle = GridControl.InvalidRowHandle;
        private DataRow focusedRow;
        private GridColumn focusedColumn;
        private DataRowView pendingNew;
        private int busy, suppress;
        private bool syncPending, inValidate, inPush, hideRequested, modified, pushValue;
        private string editStartText;
        private object editingValue, editValue;
        private DataRowView editRow;
        private GridColumn editColumn;
        private Font linkFont;

        public event InitNewRowEventHandler InitNewRow;
        public event CellValueChangedEventHandler CellValueChanged;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event KeyEventHandler KeyDown;
        public event EventHandler DoubleClick;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event RowCellClickEventHandler RowCellClick;
        public event RowCellStyleEventHandler RowCellStyle;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            OptionsBehavior.View = OptionsSelection.View = OptionsView.View = this;
        }

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridColumnCollection Columns { get; }
        public object DataSource => view;
        public int RowCount => view == null ? 0 : view.Count;
        public bool IsLastRow => RowCount > 0 && focusedHandle == RowCount - 1;
        public bool EditingValueModified => inValidate ? modified : IsEditing && grid.EditingControl != null && grid.EditingControl.Text != editStartText;
        public object EditingValue => inValidate ? editingValue : IsEditing ? grid.EditingControl?.Text : null;
        private bool IsEditing => grid != null && grid.IsCurrentCellInEditMode;

        public int FocusedRowHandle
        {
            get => focusedHandle;
            set
            {
                if (RowCount == 0 || value < 0 || !EndEdit()) return;
                Run(() => MoveFocus(Math.Min(value, RowCount - 1)));
            }
        }

        public GridColumn FocusedColumn
        {
            get => focusedColumn ?? Columns.List.Where(c => c.Visible).OrderBy(c => c.visibleIndex).FirstOrDefault() ?? Columns.List.FirstOrDefault();
            set
            {
                focusedColumn = value;
                Run(null);
            }
        }

        /// <summary>
        /// The string goes straight to DataView.RowFilter, so it follows that syntax. DevExpress
        /// reads it in its own criteria language. A string that RowFilter rejects is dropped
        /// silently: the rows stay filtered by the last accepted filter, while the getter returns
        /// the rejected string.
        /// </summary>
        public string ActiveFilterString
        {
            get => filter;
            set
            {
                filter = value ?? "";
                if (view != null) Run(ApplyFilter);
            }
        }

        // A typed new row is posted as its value is pushed (OnCellValuePushed).
        public void PostEditor() => EndEdit();

        public bool UpdateCurrentRow()
        {
            bool ok = EndEdit();
            if (ok) Run(() => ok = CommitPending());
            return ok;
        }

        public void HideEditor()
        {
            if (inValidate) hideRequested = true;
            if (!IsEditing || inValidate || inPush) return;
            hideRequested = true;
            Run(() =>
            {
                grid.CancelEdit();
                grid.EndEdit();
            });
            hideRequested = false;
        }

        public void ShowEditor()
        {
            if (grid == null || focusedHandle < 0 || IsEditing) return;
            if (syncPending) SyncGrid();
            PushFocus();
            if (grid.CurrentCell != null && grid.CurrentCell.RowIndex == focusedHandle) grid.BeginEdit(true);
        }

        public int[] GetSelectedRows()
        {
            List<int> rows = grid == null ? new List<int>() : grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Where(i => i < RowCount).ToList();
            if (rows.Count == 0 && focusedHandle >= 0) rows.Add(focusedHandle);
            rows.Sort();
            return rows.ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (grid != null && rowHandle >= 0 && rowHandle < grid.RowCount) grid.Rows[rowHandle].Selected = true;
        }

        public void ClearSelection() => grid?.ClearSelection();

        public void DeleteRow(int rowHandle)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null) return;
            if (editRow != null && editRow.Row == r) HideEditor();
            Run(() =>
            {
                DataRowView p = pendingNew != null && pendingNew.Row == r && pendingNew.IsNew ? pendingNew : null;
                if (p != null) pendingNew = null;
                if (p != null) p.CancelEdit();
                else r.Delete();
            });
        }

        public DataRow GetDataRow(int rowHandle) => view != null && rowHandle >= 0 && rowHandle < view.Count ? view[rowHandle].Row : null;

        public DataRow GetFocusedDataRow() => GetDataRow(focusedHandle);

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            DataRow r = GetDataRow(rowHandle);
            return r == null || fieldName == null || !r.Table.Columns.Contains(fieldName) ? null : r[fieldName];
        }

        public object GetRowCellValue(int rowHandle, GridColumn column) => GetRowCellValue(rowHandle, column?.FieldName);

        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focusedHandle, fieldName);

        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(focusedHandle, column);

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null || fieldName == null || !r.Table.Columns.Contains(fieldName)) return;
            Run(() =>
            {
                object v = value ?? DBNull.Value;
                Safe(() => v = BaseEdit.ToType(value, r.Table.Columns[fieldName].DataType));
                r[fieldName] = v;
                GridColumn c = Columns[fieldName];
                if (c != null) CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(IndexOfRow(r), c, v));
            });
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value) => SetRowCellValue(rowHandle, column?.FieldName, value);


        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
            => column == null || GetDataRow(rowHandle) == null ? "" : DisplayText(column, rowHandle, GetRowCellValue(rowHandle, column));

        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns[fieldName]);

        public void AddNewRow()
        {
            if (view == null || !EndEdit()) return;
            Run(() =>
            {
                CommitPending();
                pendingNew = view.AddNew();
                int old = focusedHandle;
                focusedRow = pendingNew.Row;
                focusedHandle = IndexOfRow(focusedRow);
                if (old != focusedHandle) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, focusedHandle));
                InitNewRow?.Invoke(this, new InitNewRowEventArgs(focusedHandle));
            });
        }

        protected virtual void OnKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

        internal void Attach(DataGridView g)
        {
            grid = g;
            g.VirtualMode = true;
            g.AllowUserToAddRows = g.AllowUserToDeleteRows = g.AllowUserToResizeRows = g.AutoGenerateColumns = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.RowHeadersWidth = 24;
            g.CellValueNeeded += OnCellValueNeeded;
            g.CellValuePushed += OnCellValuePushed;
            g.CellFormatting += OnCellFormatting;
            g.CellBeginEdit += OnCellBeginEdit;
            g.EditingControlShowing += OnEditingControlShowing;
            g.CellValidating += OnCellValidating;
            g.CellEndEdit += (s, e) => editRow = null;
            g.CurrentCellChanged += OnCurrentCellChanged;
            g.CellMouseClick += OnCellMouseClick;
            g.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) DoubleClick?.Invoke(this, EventArgs.Empty); };
            g.DataError += (s, e) => e.ThrowException = false;
            g.ColumnWidthChanged += (s, e) => LayoutFooter();
            g.Scroll += (s, e) => LayoutFooter();
            g.Resize += (s, e) => LayoutFooter();
            RebuildGridColumns();
        }

        /// <summary>
        /// A DataView given as source is not used itself. The view builds a new DataView over the
        /// same table, which DataSource then returns. It takes the given RowFilter only when
        /// ActiveFilterString is empty and drops its Sort. Any source that is neither a DataTable
        /// nor a DataView leaves the view with no rows, whereas DevExpress binds the list it is
        /// given, including any IList.
        /// </summary>
        internal void SetDataSource(object ds)
        {
            DataView src = ds as DataView;
            DataTable table = src != null ? src.Table : ds as DataTable;
            HideEditor();
            Run(() =>
            {
                if (view != null && view.Table == table) return;
                if (view != null)
                {
                    view.ListChanged -= OnListChanged;
                    view.Table.ColumnChanged -= OnColumnChanged;
                }
                if (pendingNew != null && pendingNew.IsNew) pendingNew.CancelEdit();
                pendingNew = null;
                view = table == null ? null : new DataView(table);
                if (view == null) return;
                if (src != null && filter.Length == 0) filter = src.RowFilter;
                ApplyFilter();
                view.ListChanged += OnListChanged;
                table.ColumnChanged += OnColumnChanged;
            });
            Run(() =>
            {
                AddMissingColumns();
                RebuildGridColumns();
                RowsChanged();
            });
        }

        internal void MoveColumn(GridColumn column, int index)
        {
            List<GridColumn> visible = Columns.List.Where(c => c.visibleIndex >= 0 && c != column).OrderBy(c => c.visibleIndex).ToList();
            column.visibleIndex = -1;
            if (index >= 0) visible.Insert(Math.Min(index, visible.Count), column);
            for (int i = 0; i < visible.Count; i++) visible[i].visibleIndex = i;
            ApplyColumns();
        }

        internal void ApplyColumns()
        {
            if (grid == null) return;
            if (grid.Columns.Count != Columns.Count)
            {
                RebuildGridColumns();
                return;
            }
            grid.MultiSelect = OptionsSelection.MultiSelect;
            Run(() =>
            {
                suppress++;
                foreach (GridColumn c in Columns.List.OrderBy(x => x.visibleIndex < 0 ? int.MaxValue : x.visibleIndex))
                {
                    DataGridViewColumn gc = GridCol(c);
                    gc.HeaderText = c.Caption.Length > 0 ? c.Caption : c.FieldName;
                    gc.Width = Math.Max(c.Width, 5);
                    gc.ReadOnly = !CanEdit(c);
                    Safe(() => gc.Visible = c.Visible);
                    // Moving each column to the end in order gives the same order on .NET and Mono.
                    if (!Safe(() => gc.DisplayIndex = 10000)) Safe(() => gc.DisplayIndex = grid.Columns.Count - 1);
                }
                suppress--;
                UpdateFooter();
            });
        }

        internal bool ProcessGridKey(Keys keyData)
        {
            Keys code = keyData & Keys.KeyCode;
            if (code == Keys.ShiftKey || code == Keys.ControlKey || code == Keys.Menu) return false;
            if (IsEditing && code != Keys.Enter && code != Keys.Down && code != Keys.Up && (keyData & Keys.Control) == 0 && (code < Keys.F1 || code > Keys.F24)) return false;
            KeyEventArgs e = new KeyEventArgs(keyData);
            OnKeyDown(e);
            if (e.Handled || e.SuppressKeyPress) return true;
            if (keyData != Keys.Enter) return false;
            if (!EndEdit()) return true;
            List<GridColumn> visible = Columns.List.Where(c => c.Visible).OrderBy(c => c.visibleIndex).ToList();
            int next = visible.IndexOf(FocusedColumn) + 1;
            if (OptionsNavigation.EnterMoveNextColumn && next > 0 && next < visible.Count)
            {
                FocusedColumn = visible[next];
            }
            else if (focusedHandle >= 0 && focusedHandle < RowCount - 1)
            {
                if (OptionsNavigation.EnterMoveNextColumn && visible.Count > 0) focusedColumn = visible[0];
                FocusedRowHandle = focusedHandle + 1;
            }
            return true;
        }

        // Runs an action with DataGridView row updates deferred; afterwards brings the DataGridView up to date.
        private void Run(Action action, bool fromGrid = false)
        {
            busy++;
            try
            {
                action?.Invoke();
            }
            finally
            {
                busy--;
            }
            if (busy > 0) return;
            if (!fromGrid && syncPending) SyncGrid();
            else if (!fromGrid) PushFocus();
            else if (syncPending && grid != null && grid.IsHandleCreated) grid.BeginInvoke(new MethodInvoker(() => { if (syncPending && busy == 0) SyncGrid(); }));
        }

        private static bool Safe(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool EndEdit()
        {
            bool ok = true;
            if (IsEditing && !inValidate && !inPush) Run(() => ok = Safe(() => grid.EndEdit()) && !grid.IsCurrentCellInEditMode);
            return ok;
        }

        private bool CommitPending()
        {
            bool ok = pendingNew == null || !pendingNew.IsNew || Safe(pendingNew.EndEdit);
            if (ok) pendingNew = null;
            return ok;
        }

        private void ApplyFilter() => Safe(() => view.RowFilter = filter);

        private void AddMissingColumns()
        {
            foreach (DataColumn dc in view == null ? new DataColumn[0] : view.Table.Columns.Cast<DataColumn>().ToArray())
            {
                if (Columns[dc.ColumnName] != null) continue;
                GridColumn c = new GridColumn { FieldName = dc.ColumnName, Name = "col" + dc.ColumnName, View = this };
                c.visibleIndex = Columns.List.Count(x => x.visibleIndex >= 0);
                Columns.List.Add(c);
            }
        }

        private int IndexOfRow(DataRow r)
        {
            for (int i = 0; r != null && i < RowCount; i++)
            {
                if (view[i].Row == r) return i;
            }
            return -1;
        }

        private void MoveFocus(int h)
        {
            int old = focusedHandle;
            focusedRow = view[h].Row;
            focusedHandle = h;
            if (pendingNew != null && pendingNew.Row != focusedRow) CommitPending();
            if (old != focusedHandle) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, focusedHandle));
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            Run(() =>
            {
                if (e.ListChangedType != ListChangedType.ItemChanged) RowsChanged();
                grid?.Invalidate();
                UpdateFooter();
            }, inValidate || inPush || suppress > 0);
        }

        // A value that code writes is drawn at once, also in a new row, of which the DataView tells nothing; an open editor
        // on its cell shows it too, while text a user typed over the old value stays.
        private void OnColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            grid?.Invalidate();
            if (inValidate || inPush || !IsEditing || editRow == null || e.Row != editRow.Row || e.Column.ColumnName != editColumn.FieldName) return;
            string text = EditText(grid.CurrentCell.ColumnIndex, e.Row[e.Column]);
            if (grid.EditingControl != null && grid.EditingControl.Text == editStartText) grid.EditingControl.Text = text;
            editStartText = text;
        }

        private void RowsChanged()
        {
            int old = focusedHandle;
            DataRow oldRow = focusedRow;
            int h = IndexOfRow(focusedRow);
            if (h < 0) h = RowCount == 0 ? GridControl.InvalidRowHandle : Math.Min(Math.Max(old, 0), RowCount - 1);
            focusedHandle = h;
            focusedRow = GetDataRow(h);
            syncPending = true;
            UpdateFooter();
            if (h != old || focusedRow != oldRow) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, h));
        }

        private void SyncGrid()
        {
            syncPending = false;
            if (grid == null || grid.Columns.Count == 0) return;
            suppress++;
            hideRequested = true;
            Safe(() =>
            {
                if (grid.RowCount == RowCount) return;
                if (grid.IsCurrentCellInEditMode && grid.CancelEdit()) grid.EndEdit();
                if (RowCount == 0) grid.Rows.Clear();
                else grid.RowCount = RowCount;
            });
            grid.Invalidate();
            hideRequested = false;
            suppress--;
            PushFocus();
            LayoutFooter();
        }

        private void PushFocus()
        {
            if (grid == null || focusedHandle < 0 || focusedHandle >= grid.RowCount) return;
            DataGridViewColumn gc = GridCol(FocusedColumn);
            if (gc == null || !gc.Visible) gc = grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            DataGridViewCell cur = grid.CurrentCell;
            if (gc == null || (cur != null && cur.RowIndex == focusedHandle && cur.ColumnIndex == gc.Index)) return;
            suppress++;
            Safe(() => grid.CurrentCell = grid[gc.Index, focusedHandle]);
            suppress--;
        }

        private void RebuildGridColumns()
        {
            if (grid == null) return;
            suppress++;
            if (grid.IsCurrentCellInEditMode) grid.CancelEdit();
            grid.Rows.Clear();
            grid.Columns.Clear();
            foreach (GridColumn c in Columns.List)
            {
                DataColumn dc = DataColumnOf(c);
                bool check = dc != null && dc.DataType == typeof(bool) && (c.ColumnEdit == null || c.ColumnEdit is RepositoryItemCheckEdit);
                DataGridViewColumn gc = check ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                gc.Name = c.FieldName;
                gc.ValueType = check ? typeof(bool) : typeof(string);
                // Header clicks never sort in this stub, whatever OptionsCustomization.AllowSort
                // says. DevExpress sorts a column on a header click by default.
                gc.SortMode = DataGridViewColumnSortMode.NotSortable;
                gc.Tag = c;
                grid.Columns.Add(gc);
            }
            suppress--;
            syncPending = true;
            ApplyColumns();
        }

        private DataColumn DataColumnOf(GridColumn c) => view != null && c != null && view.Table.Columns.Contains(c.FieldName) ? view.Table.Columns[c.FieldName] : null;

        private bool CanEdit(GridColumn c)
        {
            DataColumn dc = DataColumnOf(c);
            return OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && c.OptionsColumn.AllowEdit && !c.OptionsColumn.ReadOnly && c.OptionsColumn.AllowFocus
                && dc != null && !dc.ReadOnly;
        }

        private GridColumn ColOf(int index) => grid != null && index >= 0 && index < grid.Columns.Count ? grid.Columns[index].Tag as GridColumn : null;

        private DataGridViewColumn GridCol(GridColumn c) => grid?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c && c != null);

        private bool IsCheckColumn(int index) => grid.Columns[index] is DataGridViewCheckBoxColumn;

        private string DisplayText(GridColumn c, int h, object value)
        {
            // ListSourceRowIndex gets the row handle h, which is a position among the filtered
            // rows. In DevExpress it is the row's index in the data source, so the two differ here
            // once a filter hides rows.
            CustomColumnDisplayTextEventArgs a = new CustomColumnDisplayTextEventArgs(c, value,
                FormatInfo.Format(value, c.DisplayFormat.FormatType == FormatType.None ? null : c.DisplayFormat.FormatString), h);
            CustomColumnDisplayText?.Invoke(this, a);
            return a.DisplayText ?? "";
        }

        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            object v = GetRowCellValue(e.RowIndex, ColOf(e.ColumnIndex));
            e.Value = IsCheckColumn(e.ColumnIndex) ? v is bool && (bool)v : v;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn c = ColOf(e.ColumnIndex);
            if (c == null || e.RowIndex < 0 || e.RowIndex >= RowCount) return;
            // Only BackColor and ForeColor are read back from the appearance after RowCellStyle. A
            // font or other appearance setting made by a handler is ignored, unlike DevExpress,
            // which applies them to the cell.
            AppearanceObject appearance = new AppearanceObject { BackColor = c.AppearanceCell.BackColor, ForeColor = c.AppearanceCell.ForeColor };
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(e.RowIndex, c, appearance));
            if (!appearance.BackColor.IsEmpty) e.CellStyle.BackColor = appearance.BackColor;
            if (!appearance.ForeColor.IsEmpty) e.CellStyle.ForeColor = appearance.ForeColor;
            RepositoryItemHyperLinkEdit link = c.ColumnEdit as RepositoryItemHyperLinkEdit;
            if (link != null)
            {
                e.CellStyle.ForeColor = link.LinkColor.IsEmpty ? Color.Blue : link.LinkColor;
                e.CellStyle.Font = linkFont ?? (linkFont = new Font(grid.Font, FontStyle.Underline));
            }
            if (IsCheckColumn(e.ColumnIndex)) return;
            e.Value = DisplayText(c, e.RowIndex, GetRowCellValue(e.RowIndex, c));
            e.FormattingApplied = true;
        }

        private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            GridColumn c = ColOf(e.ColumnIndex);
            e.Cancel = c == null || e.RowIndex >= RowCount || !CanEdit(c);
            if (e.Cancel) return;
            editRow = view[e.RowIndex];
            editColumn = c;
            editStartText = EditText(e.ColumnIndex, GetRowCellValue(e.RowIndex, c));
        }

        // The text an editor starts with for a cell value, against which a typed change is told.
        private string EditText(int columnIndex, object v) => IsCheckColumn(columnIndex) ? (v is bool && (bool)v).ToString() : FormatInfo.Format(v, null);

        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            e.Control.Text = editStartText;
            e.Control.DoubleClick -= OnEditorDoubleClick;
            e.Control.DoubleClick += OnEditorDoubleClick;
        }

        private void OnEditorDoubleClick(object sender, EventArgs e) => DoubleClick?.Invoke(this, EventArgs.Empty);

        private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            pushValue = false;
            if (!IsEditing || editRow == null || hideRequested || inValidate) return;
            object formatted = e.FormattedValue is CheckState ? (CheckState)e.FormattedValue == CheckState.Checked : e.FormattedValue;
            string text = Convert.ToString(formatted, CultureInfo.CurrentCulture);
            modified = text != editStartText;
            if (!modified) return;
            BaseContainerValidateEditorEventArgs args = new BaseContainerValidateEditorEventArgs(formatted is bool ? formatted : text);
            inValidate = true;
            try
            {
                Run(() =>
                {
                    editingValue = args.Value;
                    ValidatingEditor?.Invoke(this, args);
                    if (hideRequested) return;
                    DataColumn dc = DataColumnOf(editColumn);
                    if (args.Valid && !Safe(() => editValue = dc == null ? args.Value : BaseEdit.ToType(args.Value, dc.DataType))) args.Valid = false;
                    e.Cancel = !args.Valid;
                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ErrorText = args.Valid ? "" : string.IsNullOrEmpty(args.ErrorText) ? "Invalid value" : args.ErrorText;
                    pushValue = args.Valid;
                }, true);
            }
            finally
            {
                inValidate = hideRequested = false;
            }
        }

        private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            DataRowView drv = editRow;
            if (!pushValue || drv == null) return;
            pushValue = false;
            inPush = true;
            Run(() =>
            {
                bool posted = Safe(() => drv.Row[editColumn.FieldName] = editValue);
                if (posted) CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(IndexOfRow(drv.Row), editColumn, editValue));
                // A typed value posts a new row; the row then counts as newly focused, as a posted new row does.
                if (posted && pendingNew != null && pendingNew.Row == drv.Row && CommitPending()) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(focusedHandle, focusedHandle));
            }, true);
            inPush = false;
        }

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewCell cur = grid.CurrentCell;
            if (suppress > 0 || cur == null) return;
            focusedColumn = ColOf(cur.ColumnIndex) ?? focusedColumn;
            if (cur.RowIndex < RowCount && cur.RowIndex != focusedHandle) Run(() => MoveFocus(cur.RowIndex), true);
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= RowCount) return;
            GridColumn c = ColOf(e.ColumnIndex);
            RowCellClick?.Invoke(this, new RowCellClickEventArgs(e.RowIndex, c, e.Button, e.Clicks));
            DataGridViewCell cur = grid.CurrentCell;
            if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None && c != null && CanEdit(c) && !IsEditing
                && cur != null && cur.RowIndex == e.RowIndex && cur.ColumnIndex == e.ColumnIndex) grid.BeginEdit(true);
        }

        private void UpdateFooter()
        {
            if (GridControl == null) return;
            GridControl.Footer.Visible = OptionsView.ShowFooter;
            foreach (GridColumn c in Columns.List)
            {
                SummaryItemType t = c.SummaryItem.SummaryType;
                DataColumn dc = DataColumnOf(c);
                List<decimal> values = new List<decimal>();
                for (int i = 0; dc != null && i < RowCount; i++)
                {
                    object v = view[i].Row[dc];
                    if (!(v is DBNull || v is string || v is bool || v is DateTime)) values.Add(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                }
                // A Custom summary always gives null here, because no event asks for its value, as
                // DevExpress's CustomSummaryCalculate does. Values that are DateTime, string or
                // bool are skipped, so Min and Max on a date column give null where DevExpress
                // computes them.
                object value = dc == null || t == SummaryItemType.None || t == SummaryItemType.Custom ? null
                    : t == SummaryItemType.Count ? RowCount : t == SummaryItemType.Sum ? values.Sum()
                    : values.Count == 0 ? (object)null : t == SummaryItemType.Min ? values.Min() : t == SummaryItemType.Max ? values.Max() : (object)values.Average();
                c.SummaryItem.SummaryValue = value;
                string format = c.SummaryItem.DisplayFormat.Length > 0 ? c.SummaryItem.DisplayFormat : c.DisplayFormat.FormatType != FormatType.None ? c.DisplayFormat.FormatString : null;
                c.SummaryText = FormatInfo.Format(value, format);
            }
            LayoutFooter();
        }

        private void LayoutFooter()
        {
            if (grid == null || GridControl == null || !OptionsView.ShowFooter) return;
            Panel p = GridControl.Footer;
            HashSet<string> used = new HashSet<string>();
            int x = (grid.RowHeadersVisible ? grid.RowHeadersWidth : 0) - grid.HorizontalScrollingOffset;
            foreach (DataGridViewColumn gc in grid.Columns.Cast<DataGridViewColumn>().Where(k => k.Visible).OrderBy(k => k.DisplayIndex))
            {
                GridColumn c = gc.Tag as GridColumn;
                if (c != null && c.SummaryText.Length > 0)
                {
                    string name = "Footer_" + c.FieldName;
                    Label l = p.Controls[name] as Label;
                    if (l == null) p.Controls.Add(l = new Label { Name = name, TextAlign = ContentAlignment.MiddleRight });
                    l.Bounds = new Rectangle(x, 2, gc.Width, p.Height - 4);
                    l.Text = c.SummaryText;
                    used.Add(name);
                }
                x += gc.Width;
            }
            foreach (Control l in p.Controls.Cast<Control>().Where(l => !used.Contains(l.Name)).ToList()) l.Dispose();
        }
    }
}

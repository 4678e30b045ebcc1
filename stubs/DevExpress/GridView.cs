// Stand-in for DevExpress WinForms (not available here): GridView over a DataView shown in the GridControl's DataGridView, with its options.
using System;
using System.Collections.Generic;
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

namespace DevExpress.XtraGrid.Views.Grid
{
    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; private set; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class BaseOptions
    {
        internal GridView View;

        internal void Changed()
        {
            if (View != null)
            {
                View.ApplyColumns();
            }
        }
    }

    public class GridOptionsBehavior : BaseOptions
    {
        private bool editable = true;
        private bool readOnly;

        public bool Editable
        {
            get { return editable; }
            set { editable = value; Changed(); }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; Changed(); }
        }

        public EditorShowMode EditorShowMode { get; set; }
    }

    public class GridOptionsCustomization
    {
        public GridOptionsCustomization()
        {
            AllowSort = AllowQuickHideColumns = AllowColumnMoving = AllowGroup = AllowFilter = true;
        }

        public bool AllowSort { get; set; }
        public bool AllowQuickHideColumns { get; set; }
        public bool AllowColumnMoving { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowFilter { get; set; }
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

        public bool MultiSelect
        {
            get { return multiSelect; }
            set { multiSelect = value; Changed(); }
        }
    }

    public class GridOptionsView : BaseOptions
    {
        private bool showFooter;

        public GridOptionsView()
        {
            ShowGroupPanel = ColumnAutoWidth = true;
        }

        public bool ShowFooter
        {
            get { return showFooter; }
            set { showFooter = value; Changed(); }
        }

        public bool ShowGroupPanel { get; set; }
        public bool ColumnAutoWidth { get; set; }
        public bool ShowGroupedColumns { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    public class GridOptionsMenu
    {
        public GridOptionsMenu()
        {
            EnableColumnMenu = true;
        }

        public bool EnableColumnMenu { get; set; }
    }

    public class GridView : ColumnView
    {
        private readonly GridColumnCollection columns;
        private DataGridView grid;
        private DataView view;
        private string filter = "";
        private int focusedHandle = GridControl.InvalidRowHandle;
        private DataRow focusedRow;
        private GridColumn focusedColumn;
        private DataRowView pendingNew;
        private int busy;
        private bool syncPending;
        private int suppress;
        private bool inValidate;
        private bool inPush;
        private bool hideRequested;
        private bool modified;
        private bool pushValue;
        private bool posted;
        private string editStartText;
        private object editingValue;
        private object editValue;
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

        public GridView()
        {
            columns = new GridColumnCollection(this);
            OptionsBehavior = new GridOptionsBehavior();
            OptionsSelection = new GridOptionsSelection();
            OptionsView = new GridOptionsView();
            OptionsBehavior.View = OptionsSelection.View = OptionsView.View = this;
            OptionsCustomization = new GridOptionsCustomization();
            OptionsNavigation = new GridOptionsNavigation();
            OptionsMenu = new GridOptionsMenu();
        }

        public GridOptionsBehavior OptionsBehavior { get; private set; }
        public GridOptionsCustomization OptionsCustomization { get; private set; }
        public GridOptionsNavigation OptionsNavigation { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridOptionsView OptionsView { get; private set; }
        public GridOptionsMenu OptionsMenu { get; private set; }

        public GridColumnCollection Columns
        {
            get { return columns; }
        }

        public object DataSource
        {
            get { return view; }
        }

        public int RowCount
        {
            get { return view == null ? 0 : view.Count; }
        }

        public bool IsLastRow
        {
            get { return RowCount > 0 && focusedHandle == RowCount - 1; }
        }

        public int FocusedRowHandle
        {
            get { return focusedHandle; }
            set
            {
                if (RowCount == 0 || value < 0 || !EndEdit())
                {
                    return;
                }
                Enter();
                try
                {
                    MoveFocus(Math.Min(value, RowCount - 1));
                }
                finally
                {
                    Leave(false);
                }
            }
        }

        public GridColumn FocusedColumn
        {
            get
            {
                return focusedColumn ?? columns.List.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault()
                    ?? columns.List.FirstOrDefault();
            }
            set
            {
                focusedColumn = value;
                Enter();
                Leave(false);
            }
        }

        public string ActiveFilterString
        {
            get { return filter; }
            set
            {
                filter = value ?? "";
                if (view != null)
                {
                    Enter();
                    try
                    {
                        ApplyFilter();
                    }
                    finally
                    {
                        Leave(false);
                    }
                }
            }
        }

        public bool EditingValueModified
        {
            get { return inValidate ? modified : IsEditing && grid.EditingControl != null && grid.EditingControl.Text != editStartText; }
        }

        public object EditingValue
        {
            get { return inValidate ? editingValue : IsEditing && grid.EditingControl != null ? grid.EditingControl.Text : null; }
        }

        private bool IsEditing
        {
            get { return grid != null && grid.IsCurrentCellInEditMode; }
        }

        public void PostEditor()
        {
            bool wasEditing = IsEditing && !inValidate && !inPush;
            posted = false;
            if (EndEdit() && wasEditing && posted)
            {
                Enter();
                try
                {
                    CommitPending();
                }
                finally
                {
                    Leave(false);
                }
            }
        }

        public bool UpdateCurrentRow()
        {
            if (!EndEdit())
            {
                return false;
            }
            Enter();
            try
            {
                DataRow r = GetFocusedDataRow();
                if (r != null && r.RowState != DataRowState.Detached && r.HasVersion(DataRowVersion.Proposed))
                {
                    r.EndEdit();
                }
                return CommitPending();
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Leave(false);
            }
        }

        public void HideEditor()
        {
            if (inValidate)
            {
                hideRequested = true;
                return;
            }
            if (!IsEditing || inPush)
            {
                return;
            }
            Enter();
            try
            {
                hideRequested = true;
                grid.CancelEdit();
                if (grid.IsCurrentCellInEditMode)
                {
                    grid.EndEdit();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                hideRequested = false;
                Leave(false);
            }
        }

        public void ShowEditor()
        {
            if (grid == null || focusedHandle < 0 || IsEditing)
            {
                return;
            }
            if (syncPending)
            {
                SyncGrid();
            }
            PushFocus();
            if (grid.CurrentCell != null && grid.CurrentCell.RowIndex == focusedHandle)
            {
                grid.BeginEdit(true);
            }
        }

        public int[] GetSelectedRows()
        {
            List<int> rows = new List<int>();
            if (grid != null)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    if (row.Index < RowCount)
                    {
                        rows.Add(row.Index);
                    }
                }
            }
            if (rows.Count == 0 && focusedHandle >= 0)
            {
                rows.Add(focusedHandle);
            }
            rows.Sort();
            return rows.ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (grid != null && rowHandle >= 0 && rowHandle < grid.RowCount)
            {
                grid.Rows[rowHandle].Selected = true;
            }
        }

        public void ClearSelection()
        {
            if (grid != null)
            {
                grid.ClearSelection();
            }
        }

        public void DeleteRow(int rowHandle)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null)
            {
                return;
            }
            if (editRow != null && editRow.Row == r)
            {
                HideEditor();
            }
            Enter();
            try
            {
                if (pendingNew != null && pendingNew.Row == r && pendingNew.IsNew)
                {
                    DataRowView p = pendingNew;
                    pendingNew = null;
                    p.CancelEdit();
                }
                else
                {
                    r.Delete();
                }
            }
            finally
            {
                Leave(false);
            }
        }

        public void DeleteSelectedRows()
        {
            foreach (DataRow r in GetSelectedRows().Select(h => GetDataRow(h)).ToList())
            {
                DeleteRow(IndexOfRow(r));
            }
        }

        public DataRow GetDataRow(int rowHandle)
        {
            return view != null && rowHandle >= 0 && rowHandle < view.Count ? view[rowHandle].Row : null;
        }

        public DataRow GetFocusedDataRow()
        {
            return GetDataRow(focusedHandle);
        }

        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            DataRow r = GetDataRow(rowHandle);
            return r == null || fieldName == null || !r.Table.Columns.Contains(fieldName) ? null : r[fieldName];
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            return column == null ? null : GetRowCellValue(rowHandle, column.FieldName);
        }

        public object GetFocusedRowCellValue(string fieldName)
        {
            return GetRowCellValue(focusedHandle, fieldName);
        }

        public object GetFocusedRowCellValue(GridColumn column)
        {
            return GetRowCellValue(focusedHandle, column);
        }

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            DataRow r = GetDataRow(rowHandle);
            if (r == null || fieldName == null || !r.Table.Columns.Contains(fieldName))
            {
                return;
            }
            Enter();
            try
            {
                object v = value ?? DBNull.Value;
                try
                {
                    v = BaseEdit.ToType(value, r.Table.Columns[fieldName].DataType);
                }
                catch (Exception)
                {
                }
                r[fieldName] = v;
                GridColumn c = columns[fieldName];
                if (c != null && CellValueChanged != null)
                {
                    CellValueChanged(this, new CellValueChangedEventArgs(IndexOfRow(r), c, v));
                }
            }
            finally
            {
                Leave(false);
            }
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            if (column != null)
            {
                SetRowCellValue(rowHandle, column.FieldName, value);
            }
        }

        public void SetFocusedRowCellValue(string fieldName, object value)
        {
            SetRowCellValue(focusedHandle, fieldName, value);
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            return column == null || GetDataRow(rowHandle) == null ? "" : DisplayText(column, rowHandle, GetRowCellValue(rowHandle, column));
        }

        public string GetRowCellDisplayText(int rowHandle, string fieldName)
        {
            return GetRowCellDisplayText(rowHandle, columns[fieldName]);
        }

        public void AddNewRow()
        {
            if (view == null || !EndEdit())
            {
                return;
            }
            Enter();
            try
            {
                CommitPending();
                DataRowView drv = view.AddNew();
                pendingNew = drv;
                int old = focusedHandle;
                focusedRow = drv.Row;
                focusedHandle = IndexOfRow(drv.Row);
                if (old != focusedHandle)
                {
                    OnFocusedRowChanged(old, focusedHandle);
                }
                if (InitNewRow != null)
                {
                    InitNewRow(this, new InitNewRowEventArgs(focusedHandle));
                }
            }
            finally
            {
                Leave(false);
            }
        }

        public void RefreshData()
        {
            Enter();
            try
            {
                RowsChanged();
            }
            finally
            {
                Leave(false);
            }
        }

        public void PopulateColumns()
        {
            columns.List.Clear();
            AddMissingColumns();
            RebuildGridColumns();
        }

        private void AddMissingColumns()
        {
            foreach (DataColumn dc in view == null ? new DataColumn[0] : view.Table.Columns.Cast<DataColumn>().ToArray())
            {
                if (columns[dc.ColumnName] == null)
                {
                    GridColumn c = new GridColumn();
                    c.FieldName = dc.ColumnName;
                    c.Name = "col" + dc.ColumnName;
                    c.View = this;
                    c.visibleIndex = columns.List.Count(x => x.visibleIndex >= 0);
                    columns.List.Add(c);
                }
            }
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            if (KeyDown != null)
            {
                KeyDown(this, e);
            }
        }

        internal void Attach(DataGridView g)
        {
            grid = g;
            g.VirtualMode = true;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.AllowUserToResizeRows = false;
            g.AutoGenerateColumns = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.RowHeadersWidth = 24;
            g.CellValueNeeded += OnCellValueNeeded;
            g.CellValuePushed += OnCellValuePushed;
            g.CellFormatting += OnCellFormatting;
            g.CellBeginEdit += OnCellBeginEdit;
            g.EditingControlShowing += OnEditingControlShowing;
            g.CellValidating += OnCellValidating;
            g.CellEndEdit += delegate { editRow = null; editColumn = null; modified = false; };
            g.CurrentCellChanged += OnCurrentCellChanged;
            g.CellMouseClick += OnCellMouseClick;
            g.CellDoubleClick += delegate(object s, DataGridViewCellEventArgs e) { if (e.RowIndex >= 0) OnDoubleClick(); };
            g.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            g.ColumnWidthChanged += delegate { LayoutFooter(); };
            g.Scroll += delegate { LayoutFooter(); };
            g.Resize += delegate { LayoutFooter(); };
            RebuildGridColumns();
        }

        internal void SetDataSource(object ds)
        {
            DataView src = ds as DataView;
            DataTable table = src != null ? src.Table : ds as DataTable;
            HideEditor();
            Enter();
            try
            {
                if (view == null || table == null || view.Table != table)
                {
                    if (view != null)
                    {
                        view.ListChanged -= OnListChanged;
                        if (pendingNew != null && pendingNew.IsNew)
                        {
                            pendingNew.CancelEdit();
                        }
                        pendingNew = null;
                    }
                    view = null;
                    if (table != null)
                    {
                        view = new DataView(table);
                        if (src != null && filter.Length == 0)
                        {
                            filter = src.RowFilter;
                        }
                        ApplyFilter();
                        view.ListChanged += OnListChanged;
                    }
                }
                AddMissingColumns();
                RebuildGridColumns();
                RowsChanged();
            }
            finally
            {
                Leave(false);
            }
        }

        internal void MoveColumn(GridColumn column, int index)
        {
            List<GridColumn> visible = columns.List.Where(c => c.visibleIndex >= 0 && c != column).OrderBy(c => c.visibleIndex).ToList();
            column.visibleIndex = -1;
            if (index >= 0)
            {
                visible.Insert(Math.Min(index, visible.Count), column);
            }
            for (int i = 0; i < visible.Count; i++)
            {
                visible[i].visibleIndex = i;
            }
            ApplyColumns();
        }

        internal void ApplyColumns()
        {
            if (grid == null)
            {
                return;
            }
            if (grid.Columns.Count != columns.Count)
            {
                RebuildGridColumns();
                return;
            }
            grid.MultiSelect = OptionsSelection.MultiSelect;
            Enter();
            suppress++;
            try
            {
                foreach (GridColumn c in columns.List.OrderBy(x => x.visibleIndex < 0 ? int.MaxValue : x.visibleIndex))
                {
                    DataGridViewColumn gc = GridCol(c);
                    gc.HeaderText = c.Caption.Length > 0 ? c.Caption : c.FieldName;
                    gc.Width = Math.Max(c.Width, 5);
                    gc.ReadOnly = !CanEdit(c);
                    try
                    {
                        gc.Visible = c.Visible;
                        MoveToEnd(gc);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                UpdateFooter();
            }
            finally
            {
                suppress--;
                Leave(false);
            }
        }

        private void MoveToEnd(DataGridViewColumn gc)
        {
            try
            {
                gc.DisplayIndex = 10000;
            }
            catch (ArgumentOutOfRangeException)
            {
                gc.DisplayIndex = grid.Columns.Count - 1;
            }
        }

        internal bool ProcessGridKey(Keys keyData)
        {
            Keys code = keyData & Keys.KeyCode;
            if (code == Keys.ShiftKey || code == Keys.ControlKey || code == Keys.Menu)
            {
                return false;
            }
            if (IsEditing && code != Keys.Enter && code != Keys.Down && code != Keys.Up && (keyData & Keys.Control) == 0 && (code < Keys.F1 || code > Keys.F24))
            {
                return false;
            }
            KeyEventArgs e = new KeyEventArgs(keyData);
            OnKeyDown(e);
            if (e.Handled || e.SuppressKeyPress)
            {
                return true;
            }
            if (keyData != Keys.Enter)
            {
                return false;
            }
            if (!EndEdit())
            {
                return true;
            }
            List<GridColumn> visible = columns.List.Where(c => c.Visible).OrderBy(c => c.visibleIndex).ToList();
            int next = visible.IndexOf(FocusedColumn) + 1;
            if (OptionsNavigation.EnterMoveNextColumn && next > 0 && next < visible.Count)
            {
                FocusedColumn = visible[next];
            }
            else if (focusedHandle >= 0 && focusedHandle < RowCount - 1)
            {
                if (OptionsNavigation.EnterMoveNextColumn && visible.Count > 0)
                {
                    focusedColumn = visible[0];
                }
                FocusedRowHandle = focusedHandle + 1;
            }
            return true;
        }

        private void Enter()
        {
            busy++;
        }

        private void Leave(bool fromGrid)
        {
            if (--busy > 0)
            {
                return;
            }
            if (!fromGrid)
            {
                if (syncPending)
                {
                    SyncGrid();
                }
                else
                {
                    PushFocus();
                }
            }
            else if (syncPending && grid != null && grid.IsHandleCreated)
            {
                grid.BeginInvoke(new MethodInvoker(delegate { if (syncPending && busy == 0) SyncGrid(); }));
            }
        }

        private bool EndEdit()
        {
            if (!IsEditing || inValidate || inPush)
            {
                return true;
            }
            Enter();
            try
            {
                return grid.EndEdit() && !grid.IsCurrentCellInEditMode;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Leave(false);
            }
        }

        private bool CommitPending()
        {
            DataRowView p = pendingNew;
            if (p == null || !p.IsNew)
            {
                pendingNew = null;
                return true;
            }
            try
            {
                p.EndEdit();
                pendingNew = null;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ApplyFilter()
        {
            try
            {
                view.RowFilter = filter;
            }
            catch (Exception)
            {
            }
        }

        private int IndexOfRow(DataRow r)
        {
            for (int i = 0; view != null && r != null && i < view.Count; i++)
            {
                if (view[i].Row == r)
                {
                    return i;
                }
            }
            return -1;
        }

        private void MoveFocus(int h)
        {
            if (h < 0 || h >= RowCount)
            {
                return;
            }
            int old = focusedHandle;
            focusedRow = view[h].Row;
            focusedHandle = h;
            if (pendingNew != null && pendingNew.Row != focusedRow)
            {
                CommitPending();
            }
            if (old != focusedHandle)
            {
                OnFocusedRowChanged(old, focusedHandle);
            }
        }

        private void OnFocusedRowChanged(int old, int h)
        {
            if (FocusedRowChanged != null)
            {
                FocusedRowChanged(this, new FocusedRowChangedEventArgs(old, h));
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            Enter();
            try
            {
                if (e.ListChangedType == ListChangedType.ItemChanged)
                {
                    if (grid != null)
                    {
                        grid.Invalidate();
                    }
                    UpdateFooter();
                }
                else
                {
                    RowsChanged();
                }
            }
            finally
            {
                Leave(inValidate || inPush || suppress > 0 || busy > 1);
            }
        }

        private void RowsChanged()
        {
            int old = focusedHandle;
            DataRow oldRow = focusedRow;
            int n = RowCount;
            int h = IndexOfRow(focusedRow);
            if (h < 0)
            {
                h = n == 0 ? GridControl.InvalidRowHandle : Math.Min(Math.Max(old, 0), n - 1);
            }
            focusedHandle = h;
            focusedRow = h >= 0 ? view[h].Row : null;
            syncPending = true;
            UpdateFooter();
            if (h != old || focusedRow != oldRow)
            {
                OnFocusedRowChanged(old, h);
            }
        }

        private void SyncGrid()
        {
            syncPending = false;
            if (grid == null || grid.Columns.Count == 0)
            {
                return;
            }
            int n = RowCount;
            suppress++;
            try
            {
                if (grid.RowCount != n)
                {
                    if (grid.IsCurrentCellInEditMode)
                    {
                        hideRequested = true;
                        grid.CancelEdit();
                        grid.EndEdit();
                        hideRequested = false;
                    }
                    if (n == 0)
                    {
                        grid.Rows.Clear();
                    }
                    else
                    {
                        grid.RowCount = n;
                    }
                }
                grid.Invalidate();
            }
            catch (Exception)
            {
            }
            finally
            {
                suppress--;
            }
            PushFocus();
            LayoutFooter();
        }

        private void PushFocus()
        {
            if (grid == null || focusedHandle < 0 || focusedHandle >= grid.RowCount)
            {
                return;
            }
            DataGridViewColumn gc = GridCol(FocusedColumn);
            if (gc == null || !gc.Visible)
            {
                gc = grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            }
            DataGridViewCell cur = grid.CurrentCell;
            if (gc == null || (cur != null && cur.RowIndex == focusedHandle && cur.ColumnIndex == gc.Index))
            {
                return;
            }
            suppress++;
            try
            {
                grid.CurrentCell = grid[gc.Index, focusedHandle];
            }
            catch (Exception)
            {
            }
            finally
            {
                suppress--;
            }
        }

        private void RebuildGridColumns()
        {
            if (grid == null)
            {
                return;
            }
            suppress++;
            try
            {
                if (grid.IsCurrentCellInEditMode)
                {
                    grid.CancelEdit();
                }
                grid.Rows.Clear();
                grid.Columns.Clear();
                foreach (GridColumn c in columns.List)
                {
                    DataColumn dc = DataColumnOf(c);
                    bool check = dc != null && dc.DataType == typeof(bool) && (c.ColumnEdit == null || c.ColumnEdit is RepositoryItemCheckEdit);
                    DataGridViewColumn gc = check ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    gc.Name = c.FieldName;
                    gc.ValueType = check ? typeof(bool) : typeof(string);
                    gc.SortMode = DataGridViewColumnSortMode.NotSortable;
                    gc.Tag = c;
                    grid.Columns.Add(gc);
                }
            }
            finally
            {
                suppress--;
            }
            syncPending = true;
            ApplyColumns();
        }

        private DataColumn DataColumnOf(GridColumn c)
        {
            return view != null && c != null && view.Table.Columns.Contains(c.FieldName) ? view.Table.Columns[c.FieldName] : null;
        }

        private bool CanEdit(GridColumn c)
        {
            DataColumn dc = DataColumnOf(c);
            return OptionsBehavior.Editable && !OptionsBehavior.ReadOnly && c.OptionsColumn.AllowEdit && !c.OptionsColumn.ReadOnly
                && c.OptionsColumn.AllowFocus && (dc == null || !dc.ReadOnly);
        }

        private GridColumn ColOf(int index)
        {
            return grid != null && index >= 0 && index < grid.Columns.Count ? grid.Columns[index].Tag as GridColumn : null;
        }

        private DataGridViewColumn GridCol(GridColumn c)
        {
            return grid == null || c == null ? null : grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c);
        }

        private string DisplayText(GridColumn c, int h, object value)
        {
            string text = FormatInfo.Format(value, c.DisplayFormat.FormatType == FormatType.None ? null : c.DisplayFormat.FormatString);
            if (CustomColumnDisplayText != null)
            {
                CustomColumnDisplayTextEventArgs a = new CustomColumnDisplayTextEventArgs(c, value, text, h);
                CustomColumnDisplayText(this, a);
                text = a.DisplayText;
            }
            return text ?? "";
        }

        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            object v = GetRowCellValue(e.RowIndex, ColOf(e.ColumnIndex));
            e.Value = grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn ? (object)(v is bool && (bool)v) : v;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn c = ColOf(e.ColumnIndex);
            if (c == null || e.RowIndex < 0 || e.RowIndex >= RowCount)
            {
                return;
            }
            if (!c.AppearanceCell.BackColor.IsEmpty)
            {
                e.CellStyle.BackColor = c.AppearanceCell.BackColor;
            }
            if (!c.AppearanceCell.ForeColor.IsEmpty)
            {
                e.CellStyle.ForeColor = c.AppearanceCell.ForeColor;
            }
            RepositoryItemHyperLinkEdit link = c.ColumnEdit as RepositoryItemHyperLinkEdit;
            if (link != null)
            {
                linkFont = linkFont ?? new Font(grid.Font, FontStyle.Underline);
                e.CellStyle.ForeColor = link.LinkColor.IsEmpty ? Color.Blue : link.LinkColor;
                e.CellStyle.Font = linkFont;
            }
            if (!(grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn))
            {
                e.Value = DisplayText(c, e.RowIndex, GetRowCellValue(e.RowIndex, c));
                e.FormattingApplied = true;
            }
        }

        private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            GridColumn c = ColOf(e.ColumnIndex);
            if (c == null || e.RowIndex >= RowCount || !CanEdit(c))
            {
                e.Cancel = true;
                return;
            }
            editRow = view[e.RowIndex];
            editColumn = c;
            object v = GetRowCellValue(e.RowIndex, c);
            editStartText = grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn ? (v is bool && (bool)v).ToString() : FormatInfo.Format(v, null);
        }

        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (editColumn != null)
            {
                e.Control.Text = editStartText;
            }
            e.Control.DoubleClick -= OnEditorDoubleClick;
            e.Control.DoubleClick += OnEditorDoubleClick;
        }

        private void OnEditorDoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick();
        }

        private void OnDoubleClick()
        {
            if (DoubleClick != null)
            {
                DoubleClick(this, EventArgs.Empty);
            }
        }

        private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            pushValue = false;
            if (!IsEditing || editColumn == null || editRow == null || hideRequested || inValidate)
            {
                return;
            }
            object formatted = e.FormattedValue;
            if (formatted is CheckState)
            {
                formatted = (CheckState)formatted == CheckState.Checked;
            }
            string text = Convert.ToString(formatted, CultureInfo.CurrentCulture);
            modified = text != editStartText;
            if (!modified)
            {
                return;
            }
            DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            BaseContainerValidateEditorEventArgs args = new BaseContainerValidateEditorEventArgs(formatted is bool ? formatted : text);
            Enter();
            inValidate = true;
            try
            {
                editingValue = args.Value;
                if (ValidatingEditor != null)
                {
                    ValidatingEditor(this, args);
                }
                if (hideRequested)
                {
                    modified = false;
                    return;
                }
                if (args.Valid)
                {
                    try
                    {
                        DataColumn dc = DataColumnOf(editColumn);
                        editValue = dc == null ? args.Value : BaseEdit.ToType(args.Value, dc.DataType);
                    }
                    catch (Exception)
                    {
                        args.Valid = false;
                        args.ErrorText = "Invalid value";
                    }
                }
                e.Cancel = !args.Valid;
                cell.ErrorText = args.Valid ? "" : (string.IsNullOrEmpty(args.ErrorText) ? "Invalid value" : args.ErrorText);
                pushValue = args.Valid;
            }
            finally
            {
                inValidate = false;
                hideRequested = false;
                Leave(true);
            }
        }

        private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            DataRowView drv = editRow;
            GridColumn c = editColumn;
            if (!pushValue || drv == null || c == null)
            {
                return;
            }
            pushValue = false;
            Enter();
            inPush = true;
            try
            {
                drv.Row[c.FieldName] = editValue;
                posted = true;
                if (CellValueChanged != null)
                {
                    CellValueChanged(this, new CellValueChangedEventArgs(IndexOfRow(drv.Row), c, editValue));
                }
            }
            catch (Exception ex)
            {
                if (e.RowIndex < grid.RowCount)
                {
                    grid.Rows[e.RowIndex].ErrorText = ex.Message;
                }
            }
            finally
            {
                inPush = false;
                Leave(true);
            }
        }

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewCell cur = grid.CurrentCell;
            if (suppress > 0 || cur == null)
            {
                return;
            }
            GridColumn c = ColOf(cur.ColumnIndex);
            if (c != null)
            {
                focusedColumn = c;
            }
            if (cur.RowIndex < RowCount && cur.RowIndex != focusedHandle)
            {
                Enter();
                try
                {
                    MoveFocus(cur.RowIndex);
                }
                finally
                {
                    Leave(true);
                }
            }
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= RowCount)
            {
                return;
            }
            GridColumn c = ColOf(e.ColumnIndex);
            if (RowCellClick != null)
            {
                RowCellClick(this, new RowCellClickEventArgs(e.RowIndex, c, e.Button, e.Clicks));
            }
            if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.None && c != null && CanEdit(c) && !IsEditing
                && grid.CurrentCell != null && grid.CurrentCell.RowIndex == e.RowIndex && grid.CurrentCell.ColumnIndex == e.ColumnIndex)
            {
                grid.BeginEdit(true);
            }
        }

        private void UpdateFooter()
        {
            if (GridControl == null)
            {
                return;
            }
            GridControl.Footer.Visible = OptionsView.ShowFooter;
            foreach (GridColumn c in columns.List)
            {
                SummaryItemType t = c.SummaryItem.SummaryType;
                DataColumn dc = DataColumnOf(c);
                if (t == SummaryItemType.None || t == SummaryItemType.Custom || dc == null)
                {
                    c.SummaryItem.SummaryValue = null;
                    c.SummaryText = "";
                    continue;
                }
                decimal sum = 0;
                decimal? min = null;
                decimal? max = null;
                int count = 0;
                for (int i = 0; i < view.Count; i++)
                {
                    object v = view[i].Row[dc];
                    if (v is DBNull || v is string || v is bool || v is DateTime)
                    {
                        continue;
                    }
                    decimal d = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                    sum += d;
                    count++;
                    min = min == null || d < min ? d : min;
                    max = max == null || d > max ? d : max;
                }
                object value = t == SummaryItemType.Sum ? sum : t == SummaryItemType.Count ? view.Count : t == SummaryItemType.Min ? min
                    : t == SummaryItemType.Max ? max : (object)(count == 0 ? 0m : sum / count);
                c.SummaryItem.SummaryValue = value;
                string format = c.SummaryItem.DisplayFormat.Length > 0 ? c.SummaryItem.DisplayFormat
                    : c.DisplayFormat.FormatType != FormatType.None ? c.DisplayFormat.FormatString : null;
                c.SummaryText = FormatInfo.Format(value, format);
            }
            LayoutFooter();
        }

        private void LayoutFooter()
        {
            if (grid == null || GridControl == null || !OptionsView.ShowFooter)
            {
                return;
            }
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
                    if (l == null)
                    {
                        l = new Label();
                        l.Name = name;
                        l.TextAlign = ContentAlignment.MiddleRight;
                        p.Controls.Add(l);
                    }
                    l.Bounds = new Rectangle(x, 2, gc.Width, p.Height - 4);
                    l.Text = c.SummaryText;
                    used.Add(name);
                }
                x += gc.Width;
            }
            for (int i = p.Controls.Count - 1; i >= 0; i--)
            {
                if (!used.Contains(p.Controls[i].Name))
                {
                    p.Controls[i].Dispose();
                }
            }
        }
    }
}

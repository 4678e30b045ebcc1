/*
 * Drives the set-package form through each user job on the seed data, using the FormTest helpers
 * that query, pick list rows, press toolbar items, type into grid cells and answer dialogs ahead
 * of time. Answer must be called before the step that opens a dialog, because the queued replies
 * are used in order as message boxes or forms appear. JobTests runs as the default user, whose
 * stored grid layout is keyed 'admin'. ClerkTests passes "clerk" to the base constructor, so the
 * same form runs with fewer rights and the tests check what it hides or refuses.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Report.Core;
using Xunit;

namespace Torvoza.Tests
{
    /// <summary>One test per job of the form, on the seed data.</summary>
    public class JobTests : FormTest
    {
        /// <summary>
        /// On opening, the list tab is selected and both header selectors hold the two seed
        /// warehouses and two suppliers. Approval is visible, printing is hidden, and Save stays
        /// disabled while nothing is being edited.
        /// </summary>
        [Fact]
        public void StartShowsListTabToolbarAndFilledSelectors()
        {
            Assert.Equal(0, Get<DevExpress.XtraTab.XtraTabControl>("xtraTabControl1").SelectedTabPageIndex);
            Assert.Equal(2, ((DataTable)Get<SelectControl>("selWarehouse_No").DataSource).Rows.Count);
            Assert.Equal(2, ((DataTable)Get<SelectControl>("selSupply").DataSource).Rows.Count);
            ToolbarManager bar = Get<ToolbarManager>("_BarManager");
            Assert.Equal(BarItemVisibility.Always, bar.GetBarItem(ToolbarItems.Post).Visibility);
            Assert.Equal(BarItemVisibility.Never, bar.GetBarItem(ToolbarItems.Print).Visibility);
            Assert.False(bar.GetBarItem(ToolbarItems.Save).Enabled);
        }

        [Fact]
        public void QueryListsSlipsAndFocusShowsTheSlipInTheUsersLayout()
        {
            // This layout row for admin on the parent grid is what hides Quantity further down. It
            // is inserted before the first query so that it already exists when the slip is
            // loaded.
            Torvoza.Fgs.Agent.DbHelper.Execute("INSERT INTO GridViewProperty VALUES ('admin', 'SetPackageForm', 'gvParentGoods', 'Quantity', 0, 3, 80)");
            Query();
            ReportControl list = Get<ReportControl>("reportControl1");
            // The seed data holds two slips, and the list's warehouse number column carries an
            // editor.
            Assert.Equal(2, list.GridView.RowCount);
            Assert.NotNull(list.GridView.Columns["仓库编号"].ColumnEdit);
            // Focusing the posted seed slip loads its header, its bundle rows and the components
            // of the focused bundle. The status bar operator caption comes from the slip.
            ListRow("SP20260106001");
            Assert.Equal("SP20260106001", Get<TextEdit>("txtSetPackageID").Text);
            Assert.True(Get<CheckEdit>("chkPosted").Checked);
            Assert.Equal("W02", Get<SelectControl>("selWarehouse_No").Value);
            Assert.Equal("clerk/录入员", Get<ToolbarManager>("_BarManager").GetBarItem(StatusbarItems.StaticOperator).Caption);
            GridView parent = View("gvParentGoods"), child = View("gvChildGoods");
            Assert.Equal("TZ002", parent.GetRowCellValue(0, "Goods_No"));
            Assert.False(parent.Columns["Quantity"].Visible);
            Assert.Equal(2, child.RowCount);
            // Every component row shown belongs to the focused bundle TZ002, so the child grid is
            // limited to one bundle at a time.
            Assert.All(Enumerable.Range(0, child.RowCount), i => Assert.Equal("TZ002", child.GetRowCellValue(i, "ParentGoods_No")));
            // Narrowing the query to warehouse W01 leaves no slip to show, so the id and warehouse
            // go empty and the posted box is cleared.
            Form.Controls.Find("txtWarehouse_No", true)[0].Text = "W01";
            Query();
            Assert.Equal("", Get<TextEdit>("txtSetPackageID").Text);
            Assert.Equal("", Get<SelectControl>("selWarehouse_No").Text);
            Assert.False(Get<CheckEdit>("chkPosted").Checked);
        }

        [Fact]
        public void NewSlipWithBundleAndComponentsSavesWithServerId()
        {
            Query();
            // Each size string uses tabs between sizes and newlines between rows. The bundle TZ001
            // gets 1+1+0+1 = 3, T001 gets 1+1+1+0+1+1 = 5, and K001 gets 0+1+2 = 3.
            NewSlip("W02", "S02", "TZ001", "1\t1\n0\t1", "T001", "1\t1\t1\n0\t1\t1", "K001", "0\t1\t2");
            GridView parent = View("gvParentGoods"), child = View("gvChildGoods");
            Assert.Equal("休闲套装A", parent.GetRowCellValue(0, "Goods_Name"));
            Assert.Equal(3, parent.GetRowCellValue(0, "Quantity"));
            Assert.Equal("TZ001", child.GetFocusedRowCellValue("ParentGoods_No"));
            // The bundle price is the component money divided by the bundle quantity: (45×5 +
            // 60×3) / 3 = 405 / 3 = 135.
            Assert.Equal(Math.Round((45m * 5 + 60m * 3) / 3, 2), parent.GetRowCellValue(0, "UnitPrice"));
            // The default user may edit the date on a new slip; ClerkTests checks the opposite.
            Assert.False(Get<DateEdit>("deDate").Properties.ReadOnly);
            // Moving down past the last bundle row adds a second bundle, TZ002. Enter on the child
            // goods cell followed by Down then starts a component row for that bundle.
            Key(parent, Keys.Down);
            Type(parent, "Goods_No", "TZ002");
            child.FocusedColumn = child.Columns["Goods_No"];
            Key(child, Keys.Enter);
            Key(child, Keys.Down);
            Type(child, "Goods_No", "W001");
            Sizes(child, "1");
            Sizes(parent, "1");
            // Saving replaces the placeholder id with the server's id, made of SP, today as
            // yyyyMMdd and the sequence 001. Three component rows are stored, one of them under
            // TZ002.
            Toolbar(ToolbarItems.Save);
            string id = Get<TextEdit>("txtSetPackageID").Text;
            Assert.Equal(3L, Scalar("SELECT COUNT(*) FROM SetPackageChildGoods WHERE SetPackageID = @p0", id));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM SetPackageChildGoods WHERE SetPackageID = @p0 AND ParentGoods_No = 'TZ002'", id));
            Assert.Equal("SP" + DateTime.Today.ToString("yyyyMMdd") + "001", id);
            // T001's size rows still add up to the 5 entered before the second bundle was added.
            Assert.Equal(5m, Convert.ToDecimal(Scalar("SELECT SUM(Quantity) FROM SetPackageChildDetail WHERE SetPackageID = @p0 AND SetPackageChildGoodsID IN (SELECT SetPackageChildGoodsID FROM SetPackageChildGoods WHERE Goods_No = 'T001')", id)));
            // After saving, the new slip is the focused list row and carries today's date.
            Assert.Equal(id, Get<ReportControl>("reportControl1").GridView.GetFocusedRowCellValue("单号"));
            Assert.Equal(DateTime.Today, Get<ReportControl>("reportControl1").GridView.GetFocusedRowCellValue("日期"));
            Assert.Equal(5, Messages.Count);
        }

        [Fact]
        public void ModifySavesAndCancelReturnsToStoredSlipAndBothAreLogged()
        {
            // Modify then Save writes M-1. A second Modify followed by Cancel, with the discard
            // question answered Yes, reloads the stored M-1 and returns to browsing.
            Query();
            ListRow("SP20260105001");
            Toolbar(ToolbarItems.Modify);
            Get<TextEdit>("txtManual_ID").Text = "M-1";
            Toolbar(ToolbarItems.Save);
            Assert.Equal("M-1", Scalar("SELECT Manual_ID FROM SetPackage WHERE SetPackageID = 'SP20260105001'"));
            Toolbar(ToolbarItems.Modify);
            Get<TextEdit>("txtManual_ID").Text = "M-2";
            Answer("Yes");
            Toolbar(ToolbarItems.Cancel);
            Assert.Equal("M-1", Get<TextEdit>("txtManual_ID").Text);
            Assert.Equal(FormBill.EditStatus.Browse, Form.CurrentEditStatus);
            // Each of the two Modify steps writes a log entry, while the single Save adds exactly
            // one save entry.
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM OperateLog WHERE BillID = 'SP20260105001' AND Operate = '修改'"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM OperateLog WHERE BillID = 'SP20260105001' AND Operate = '保存'"));
        }

        [Fact]
        public void DeleteRemovesTheShownSlip()
        {
            // Deleting the unposted seed slip after confirming removes its header and its size
            // rows. The list then drops to the one remaining slip.
            Query();
            ListRow("SP20260105001");
            Answer("Yes");
            Toolbar(ToolbarItems.Delete);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM SetPackage WHERE SetPackageID = 'SP20260105001'"));
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM SetPackageChildDetail WHERE SetPackageID = 'SP20260105001'"));
            Assert.Equal(1, Get<ReportControl>("reportControl1").GridView.RowCount);
        }

        [Fact]
        public void ApproveMovesStockComponentsOutBundlesIn()
        {
            // Approving the unposted W02 slip checks the posted box and disables Modify. It also
            // moves stock: the bundle TZ001 reaches 3, while its components T001 and K001 drop to
            // 0.
            Query();
            ListRow("SP20260105001");
            Answer("Yes");
            Toolbar(ToolbarItems.Post);
            Assert.True(Get<CheckEdit>("chkPosted").Checked);
            Assert.False(Get<ToolbarManager>("_BarManager").GetBarItem(ToolbarItems.Modify).Enabled);
            Assert.Equal(3, Stock("W02", "TZ001"));
            Assert.Equal(0, Stock("W02", "T001"));
            Assert.Equal(0, Stock("W02", "K001"));
        }

        [Fact]
        public void SizeDialogIsReadOnlyWhenBrowsingAndShowsUsableStockForComponentsWhenEditing()
        {
            Query();
            ListRow("SP20260105001");
            // The queued handler runs when the size dialog opens. While the slip is only being
            // browsed, the dialog grid is read-only, and Cancel leaves the component quantity at
            // 2.
            Form dialog = null;
            bool readOnly = false;
            Answer(new Action<Form>(f => { readOnly = ((DataGridView)f.Controls.Find("grid", true)[0]).ReadOnly; Click(f, "btnCancel"); }));
            DoubleClickQuantity(View("gvChildGoods"));
            Assert.Equal(2, View("gvChildGoods").GetFocusedRowCellValue("Quantity"));
            Assert.True(readOnly);
            Toolbar(ToolbarItems.Modify);
            // Pasted while black's S cell is being edited with 9 typed in it.
            Answer(new Action<Form>(f =>
            {
                dialog = f;
                DataGridView grid = (DataGridView)f.Controls.Find("grid", true)[0];
                grid.CurrentCell = grid[1, 0];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "9";
                // PasteText is invoked through reflection with a single tab-separated row of three
                // sizes.
                f.GetType().GetMethod("PasteText").Invoke(f, new object[] { "1\t2\t3" });
                Click(f, "btnOK");
            }));
            // In edit mode the dialog also carries the usable stock table. The pasted row replaces
            // the typed 9, giving a quantity of 1 + 2 + 3 = 6.
            DoubleClickQuantity(View("gvChildGoods"));
            Assert.NotNull(((Torvoza.Common.SizeDetailForm)dialog).UsableStockTable);
            Assert.Equal(6, View("gvChildGoods").GetFocusedRowCellValue("Quantity"));
        }

        [Fact]
        public void EnterOnEmptyGoodsCellOpensTheGoodsPickerAndFillsTheRow()
        {
            // Enter on an empty goods cell only reaches the picker when the grid really holds
            // keyboard focus. The test therefore activates the form, focuses the inner grid and
            // pumps messages before checking Focused.
            Toolbar(ToolbarItems.New);
            Header("W02", "S02");
            DevGridView parent = (DevGridView)View("gvParentGoods");
            parent.FocusedColumn = parent.Columns["Goods_No"];
            Form.Activate();
            Application.DoEvents();
            parent.GridControl.InnerGrid.Focus();
            Application.DoEvents();
            Assert.True(parent.GridControl.Focused);
            // The picker is answered with a filter text and OK. The picked TZ002 lands in the cell
            // value, the open editor's text and the name column, and the parent detail table ends
            // up with exactly one row.
            Answer(new Action<Form>(f => { f.Controls.Find("txtFilter", true)[0].Text = "运动套"; Click(f, "btnOK"); }));
            parent.ShowEditor();
            Key(parent, Keys.Enter);
            Assert.Equal("TZ002", parent.GetFocusedRowCellValue("Goods_No"));
            Assert.Equal("TZ002", parent.GridControl.InnerGrid.EditingControl.Text);
            Assert.Equal("运动套装B", parent.GetFocusedRowCellValue("Goods_Name"));
            Assert.Equal(1, Get<DataSet>("_DsMain").Tables["SetPackageParentDetail"].Rows.Count);
            // A blank row above TZ001: the picker fills it and keeps TZ001.
            Key(parent, Keys.Down);
            Key(parent, Keys.Down);
            Type(parent, "Goods_No", "TZ001");
            parent.FocusedRowHandle = 1;
            Answer(new Action<Form>(f => { f.Controls.Find("txtFilter", true)[0].Text = "休闲短裤"; Click(f, "btnOK"); }));
            Key(parent, Keys.Enter);
            // This order shows that the pick into the middle row neither inserted an extra row nor
            // overwrote TZ001.
            Assert.Equal("TZ002 K001 TZ001", string.Join(" ", Enumerable.Range(0, parent.RowCount).Select(i => parent.GetRowCellValue(i, "Goods_No"))));
            // A pick into a new row, of which the DataView tells nothing, is drawn at once.
            parent.FocusedRowHandle = 2;
            Key(parent, Keys.Down);
            DataGridView inner = parent.GridControl.InnerGrid;
            Rectangle drawn = Rectangle.Empty;
            // Invalidated areas are only collected after row 3 shows the picked name, so the union
            // covers the redraw caused by the pick. The name cell of that row must lie inside the
            // union.
            inner.Invalidated += (s, e) => { if (Equals(parent.GetRowCellValue(3, "Goods_Name"), "运动袜")) drawn = Rectangle.Union(drawn, e.InvalidRect); };
            Answer(new Action<Form>(f => { f.Controls.Find("txtFilter", true)[0].Text = "运动袜"; Click(f, "btnOK"); }));
            Key(parent, Keys.Enter);
            Assert.Equal("W001", parent.GetRowCellValue(3, "Goods_No"));
            Assert.True(drawn.Contains(inner.GetCellDisplayRectangle(inner.Columns["Goods_Name"].Index, 3, false)));
        }

        [Fact]
        public void WarehouseLabelAndSupplierListCellShowTheirRecords()
        {
            Query();
            ListRow("SP20260105001");
            string warehouse = null, supply = null;
            // Two handlers are queued in order. The first reads the warehouse record dialog opened
            // from the link label, and the second reads the supplier record dialog opened from the
            // list cell. Each keeps the dialog's first row and then closes it.
            Answer(new Action<Form>(f => { warehouse = FirstRow(f); Click(f, "btnClose"); }), new Action<Form>(f => { supply = FirstRow(f); Click(f, "btnClose"); }));
            LinkLabel label = Get<LinkLabel>("linkLabel1");
            // OnLinkClicked and OnCellMouseClick are protected, so reflection calls them directly
            // to raise the same click events.
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) });
            DataGridView list = Get<ReportControl>("reportControl1").GridView.GridControl.InnerGrid;
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            // This is a single left click on row 0 of the supplier number column.
            typeof(DataGridView).GetMethod("OnCellMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(list, new object[] { new DataGridViewCellMouseEventArgs(list.Columns["供应商编号"].Index, 0, 1, 1, click) });
            Assert.StartsWith("W02 副仓", warehouse);
            Assert.StartsWith("S02 ", supply);
        }

        [Fact]
        public void ClosingReleasesTheList()
        {
            // Closing the form clears its DataSource, so the queried list is no longer held after
            // close.
            Query();
            Assert.NotNull(Form.DataSource);
            Form.Close();
            Assert.Null(Form.DataSource);
        }
    }

    /// <summary>
    /// Runs the form as the clerk user, whose rights differ from those of the default user.
    /// </summary>
    public class ClerkTests : FormTest
    {
        public ClerkTests() : base("clerk")
        {
        }

        [Fact]
        public void ClerkSeesNoApprovalNoPurchasePricesAndCannotEditTheDate()
        {
            // For the clerk, approval is hidden, the purchase price and money columns are hidden
            // on a loaded slip, and a new slip's date is read-only.
            Assert.Equal(BarItemVisibility.Never, Get<ToolbarManager>("_BarManager").GetBarItem(ToolbarItems.Post).Visibility);
            Query();
            ListRow("SP20260105001");
            Assert.False(View("gvParentGoods").Columns["UnitPrice"].Visible);
            Assert.False(View("gvChildGoods").Columns["Money"].Visible);
            Toolbar(ToolbarItems.New);
            Assert.True(Get<DateEdit>("deDate").Properties.ReadOnly);
        }

        [Fact]
        public void EditingNeedsTheRightToTheSlipsWarehouse()
        {
            // Turning the posted slip into an unposted W01 slip gives one checked slip in each
            // warehouse. Once the clerk's W01 right is removed, the delete is refused and both
            // slips remain.
            Torvoza.Fgs.Agent.DbHelper.Execute("UPDATE SetPackage SET Posted = 0, Warehouse_No = 'W01' WHERE SetPackageID = 'SP20260106001'");
            Query();
            ListRow("SP20260106001", true);
            ListRow("SP20260105001", true);
            Torvoza.Fgs.Agent.DbHelper.Execute("DELETE FROM UserWarehouse WHERE UserID = 'clerk' AND Warehouse_No = 'W01'");
            Answer("Yes");
            Toolbar(ToolbarItems.Delete);
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM SetPackage"));
            // With the W02 right also removed, Modify leaves the form in Browse. Each refusal
            // message names the warehouse the clerk lacked.
            Torvoza.Fgs.Agent.DbHelper.Execute("DELETE FROM UserWarehouse WHERE UserID = 'clerk' AND Warehouse_No = 'W02'");
            Toolbar(ToolbarItems.Modify);
            Assert.Equal(FormBill.EditStatus.Browse, Form.CurrentEditStatus);
            Assert.Contains("W01", Messages[1]);
            Assert.Contains("W02", Messages.Last());
        }
    }
}

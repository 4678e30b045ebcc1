using System;
using System.Data;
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
        public void QueryListsSlipsAndFocusShowsTheSlip()
        {
            Query();
            ReportControl list = Get<ReportControl>("reportControl1");
            Assert.Equal(2, list.GridView.RowCount);
            Assert.NotNull(list.GridView.Columns["仓库编号"].ColumnEdit);
            ListRow("SP20260106001");
            Assert.Equal("SP20260106001", Get<TextEdit>("txtSetPackageID").Text);
            Assert.True(Get<CheckEdit>("chkPosted").Checked);
            Assert.Equal("W02", Get<SelectControl>("selWarehouse_No").Value);
            Assert.Equal("clerk/录入员", Get<ToolbarManager>("_BarManager").GetBarItem(StatusbarItems.StaticOperator).Caption);
            GridView parent = View("gvParentGoods"), child = View("gvChildGoods");
            Assert.Equal("TZ002", parent.GetRowCellValue(0, "Goods_No"));
            Assert.Equal(2, child.RowCount);
            Assert.All(Enumerable.Range(0, child.RowCount), i => Assert.Equal("TZ002", child.GetRowCellValue(i, "ParentGoods_No")));
        }

        [Fact]
        public void NewSlipWithBundleAndComponentsSavesWithServerId()
        {
            Query();
            Toolbar(ToolbarItems.New);
            Assert.Equal("新增状态", Get<TextEdit>("txtSetPackageID").Text);
            Assert.Equal(DateTime.Today, Get<DateEdit>("deDate").DateTime);
            Header("W02", "S02");
            GridView parent = View("gvParentGoods"), child = View("gvChildGoods");
            Type(parent, "Goods_No", "TZ001");
            Assert.Equal("休闲套装A", parent.GetFocusedRowCellValue("Goods_Name"));
            Assert.Equal(100m, parent.GetFocusedRowCellValue("UnitPrice"));
            Sizes(parent, "1\t1\n0\t1");
            Assert.Equal(3, parent.GetFocusedRowCellValue("Quantity"));
            Type(child, "Goods_No", "T001");
            Sizes(child, "1\t1\t1\n0\t1\t1");
            child.AddNewRow();
            Type(child, "Goods_No", "K001");
            Sizes(child, "0\t1\t2");
            Assert.Equal("TZ001", child.GetFocusedRowCellValue("ParentGoods_No"));
            Assert.Equal(Math.Round((45m * 5 + 60m * 3) / 3, 2), parent.GetRowCellValue(0, "UnitPrice"));
            Toolbar(ToolbarItems.Save);
            string id = Get<TextEdit>("txtSetPackageID").Text;
            Assert.Equal("SP" + DateTime.Today.ToString("yyyyMMdd") + "001", id);
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM SetPackageChildGoods WHERE SetPackageID = @p0", id));
            Assert.Equal(5m, Convert.ToDecimal(Scalar("SELECT SUM(Quantity) FROM SetPackageChildDetail WHERE SetPackageID = @p0 AND SetPackageChildGoodsID IN (SELECT SetPackageChildGoodsID FROM SetPackageChildGoods WHERE Goods_No = 'T001')", id)));
            Assert.Equal(id, Get<ReportControl>("reportControl1").GridView.GetFocusedRowCellValue("单号"));
            Assert.Equal(3, Messages.Count);
        }
    }
}

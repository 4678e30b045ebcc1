/*
 * Checks the rules under the form's jobs: save validation, date and stock checks, single and batch
 * approval and delete, price and discount derivation, and the data layer. Most tests first change
 * the seed data with DbHelper. They then act through the same FormTest helpers as the job tests
 * and compare the collected Messages in order. A few call
 * SetPackageForm.BillGetStockDifferentDataSet directly, a form method through Call, or
 * SetPackage's static methods, with no grid interaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Core;
using Torvoza.Eip;
using Torvoza.Fgs.Agent;
using Torvoza.Report.Core;
using Xunit;

namespace Torvoza.Tests
{
    /// <summary>The rules, branches and error paths the jobs rest on.</summary>
    public class RuleTests : FormTest
    {
        /// <summary>
        /// A slip counts as saved once the id box no longer shows the placeholder text that a new
        /// slip carries.
        /// </summary>
        private bool Saved
        {
            get { return Get<TextEdit>("txtSetPackageID").Text != "新增状态"; }
        }

        [Fact]
        public void SaveRefusesEmptyWarehouseOrSupplierAndZeroOrShortQuantities()
        {
            // Each Save is tried with one more field fixed, so the refusals are recorded in order.
            // They are: empty date, empty warehouse, empty supplier, bundle quantity 0, and
            // finally a bundle of 2 against a component of 1.
            Toolbar(ToolbarItems.New);
            Get<DateEdit>("deDate").EditValue = null;
            Toolbar(ToolbarItems.Save);
            Get<DateEdit>("deDate").DateTime = DateTime.Today;
            Toolbar(ToolbarItems.Save);
            Header("W02", "");
            Toolbar(ToolbarItems.Save);
            Header("W02", "S02");
            GridView parent = View("gvParentGoods");
            Type(parent, "Goods_No", "TZ001", false);
            Toolbar(ToolbarItems.Save);
            Sizes(parent, "1\t1");
            Type(View("gvChildGoods"), "Goods_No", "T001");
            Sizes(View("gvChildGoods"), "1");
            Toolbar(ToolbarItems.Save);
            Assert.Equal(new[] { "日期 不能为空", "仓库为空，不允许保存。", "供应商为空，不允许保存。", "组合商品[TZ001]数量为0,请检查!", "", "", "组合商品[TZ001]数量不应大于子商品的数量,请检查!" }, Messages);
            Assert.False(Saved);
        }

        [Fact]
        public void SaveRefusesDatesUpToTheSupplierAccountDateOrTheClosedStockDate()
        {
            // A past date is refused first because of supplier S01's account closing date. With
            // S02 it is refused because of the closed stock date. Two earlier messages come before
            // these.
            NewSlip("W01", "S01", "TZ001", "1", "T001", "1");
            Get<DateEdit>("deDate").DateTime = new DateTime(2024, 1, 15);
            Toolbar(ToolbarItems.Save);
            Header("W01", "S02");
            Toolbar(ToolbarItems.Save);
            Assert.StartsWith("单据日期必须大于供应商结账日期", Messages[2]);
            Assert.Equal("库存日期已结账，不允许操作", Messages[3]);
            Assert.False(Saved);
        }

        [Fact]
        public void StockShortageStopsOrAsksByWarehouseOptionAndNegativeStockGoesOn()
        {
            // The component W001 needs 1 in W01, which has none. Under the warehouse's starting
            // mode the save stops and shows a shortage list whose first row is W001.
            NewSlip("W01", "S02", "TZ001", "1", "W001", "0\n1");
            string shortage = null;
            Answer(new Action<Form>(f => { shortage = FirstRow(f); Click(f, "btnClose"); }));
            Toolbar(ToolbarItems.Save);
            Assert.StartsWith("W001 运动袜 03", shortage);
            Assert.False(Saved);
            // Mode 1 asks a question after the list, and answering No keeps the slip unsaved. Mode
            // 2 with negative stock allowed lets the save through.
            DbHelper.Execute("UPDATE Warehouse SET Ware_StockOverControlMode = '1' WHERE Warehouse_No = 'W01'");
            Answer("btnClose", "No");
            Toolbar(ToolbarItems.Save);
            Assert.False(Saved);
            DbHelper.Execute("UPDATE Warehouse SET Ware_StockOverControlMode = '2', AllowMinusStock = 1 WHERE Warehouse_No = 'W01'");
            Toolbar(ToolbarItems.Save);
            Assert.True(Saved);
            Assert.Equal(5, Messages.Count);
        }

        [Fact]
        public void SingleApprovalOfACheckedRowChecksThatRowsStockDateBeforeAnyStockQuery()
        {
            // Moves the unposted slip into W01 with an early date, clears W01 stock and marks
            // every slip unposted. Approving it could then fail on either the stock date or the
            // stock.
            DbHelper.Execute("UPDATE SetPackage SET Warehouse_No = 'W01', Pack_Date = '2024-01-10' WHERE SetPackageID = 'SP20260105001'; UPDATE Stock SET S2 = 0, S3 = 0 WHERE Warehouse_No = 'W01'; UPDATE SetPackage SET Posted = 0");
            Query();
            ListRow("SP20260105001", true);
            ListRow("SP20260106001");
            Answer("Yes");
            // Only the checked row is approved. The confirmation and the stock date refusal are
            // the only two messages, so no shortage list opened before the date check.
            Toolbar(ToolbarItems.Post);
            Assert.Equal("库存日期已结账，不允许操作", Messages.Last());
            Assert.Equal(2, Messages.Count);
            Assert.False(Generic.IsPosted("SetPackage", "SetPackageID", "SP20260105001"));
        }

        [Fact]
        public void BatchApprovalSkipsApprovedSlipsAndMovesStockOnce()
        {
            // Both slips are checked and one is already posted. The batch skips it, so W02 TZ001
            // ends at 3, just as after a single approval.
            Query();
            ListRow("SP20260106001", true);
            ListRow("SP20260105001", true);
            Answer("Yes", "OK");
            Toolbar(ToolbarItems.Post);
            Assert.Equal("批量审核成功!", Messages.Last());
            Assert.Equal(3, Stock("W02", "TZ001"));
        }

        [Fact]
        public void BatchApprovalWithoutMultiplePostRightListsEachSlipAndStepsProgressOncePerSlip()
        {
            // Without the multiple-post right, each checked slip is approved separately. When the
            // failure list opens, the waiting form's progress has stepped once per slip, to 2, and
            // the unposted slip is listed as failed.
            DbHelper.Execute("DELETE FROM UserRight WHERE RightID = 'WSetPackage.MultiplePost'");
            Query();
            ListRow("SP20260106001", true);
            ListRow("SP20260105001", true);
            int progress = 0;
            string failed = null;
            Answer("Yes", new Action<Form>(f => { progress = Application.OpenForms.OfType<FormWaiting>().Single().ProgressValue; failed = FirstRow(f); Click(f, "btnClose"); }));
            Toolbar(ToolbarItems.Post);
            Assert.Equal(2, progress);
            Assert.Equal("SP20260105001", failed.Trim());
            Assert.False(Generic.IsPosted("SetPackage", "SetPackageID", "SP20260105001"));
        }

        [Fact]
        public void DeleteRefusesAnApprovedCheckedSlipAndBatchDeleteSkipsIt()
        {
            // With the posted slip checked and the other focused, Delete is refused because of the
            // approved slip. Checking both then deletes only the unposted one, leaving the single
            // posted slip.
            Query();
            ListRow("SP20260106001", true);
            ListRow("SP20260105001");
            Answer("Yes");
            Toolbar(ToolbarItems.Delete);
            Assert.Equal("单据已审核，不允许操作", Messages.Last());
            ListRow("SP20260105001", true);
            Answer("Yes", "OK");
            Toolbar(ToolbarItems.Delete);
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM SetPackage"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM SetPackage WHERE Posted"));
        }

        [Fact]
        public void SavedSlipJoinsTheListWithItsDateForApprovalFromTheList()
        {
            Query();
            // A freshly saved slip joins the list with its date, so it can be checked and approved
            // from there. Its bundle TZ002 then reaches stock 1 in W02.
            NewSlip("W02", "S01", "TZ002", "1", "T001", "1");
            Toolbar(ToolbarItems.Save);
            ListRow(Get<TextEdit>("txtSetPackageID").Text, true);
            ListRow("SP20260105001");
            Answer("Yes");
            Toolbar(ToolbarItems.Post);
            Assert.Equal(1, Stock("W02", "TZ002"));
        }

        [Fact]
        public void ShownComponentsPlaceGoodsNameAfterTheirOwnGoodsNo()
        {
            Query();
            ListRow("SP20260105001");
            DataTable child = Get<DataSet>("_DsMain").Tables["SetPackageChildGoods"];
            Assert.Equal(child.Columns["Goods_No"].Ordinal + 1, child.Columns["Goods_Name"].Ordinal);
        }

        [Fact]
        public void DeletingBundlesRemovesEachComponentWithItsSizeRows()
        {
            // Adds a second bundle, TZ002, with one W001 component and its size row. Deleting both
            // bundles must then remove two components and their size rows.
            DbHelper.Execute("INSERT INTO SetPackageParentGoods (SetPackageParentGoodsID, SetPackageID, Goods_No, Size_Class, Quantity) VALUES ('X1', 'SP20260105001', 'TZ002', '01', 1);" +
                "INSERT INTO SetPackageChildGoods (SetPackageChildGoodsID, SetPackageID, ParentGoods_No, Goods_No, Size_Class, Quantity) VALUES ('X2', 'SP20260105001', 'TZ002', 'W001', '01', 1);" +
                "INSERT INTO SetPackageChildDetail (SetPackageChildGoodsID, SetPackageID, ColorID, `Long`, Quantity, S1) VALUES ('X2', 'SP20260105001', '01', '', 1, 1)");
            Query();
            ListRow("SP20260105001");
            Toolbar(ToolbarItems.Modify);
            View("gvParentGoods").SelectRow(0);
            View("gvParentGoods").SelectRow(1);
            Answer("Yes");
            // Ctrl+Delete on the selected bundles, once confirmed, empties the component and size
            // tables in the dataset. The later save carries the removal to the database.
            Key(View("gvParentGoods"), Keys.Control | Keys.Delete);
            DataSet ds = Get<DataSet>("_DsMain");
            Assert.Empty(ds.Tables["SetPackageChildGoods"].Select());
            Assert.Empty(ds.Tables["SetPackageChildDetail"].Select());
            Toolbar(ToolbarItems.Save);
            Assert.Equal(0L, Scalar("SELECT COUNT(*) FROM SetPackageChildDetail WHERE SetPackageID = 'SP20260105001'"));
        }

        [Fact]
        public void StockDifferenceListsShortAndUnstockedColoursOnly()
        {
            // Stock per colour is 01: 1, 02: 5, 04: 5. Requested amounts sum to 01: 2+2 = 4, 02:
            // 3+3 = 6, 03: 1, 04: 2+2 = 4. Colour 04 is covered, 02 is short, and 03 has no stock
            // row. Colour 01 is short too: its total column holds 4 and its difference is 1 − 4 =
            // −3.
            DataTable stock = Table("Goods_No,ColorID,Long,S1", "A,01,,1", "A,02,,5", "A,04,,5");
            DataTable goods = Table("ID,Goods_No,Goods_Name,Size_Class", "g,A,a,01");
            DataTable sizes = Table("ID,ColorID,Color,Long,Quantity,S1", "g,01,黑,,2,2", "g,01,黑,,2,2", "g,04,绿,,2,2", "g,02,白,,3,3", "g,03,红,,1,1", "g,02,白,,3,3", "g,04,绿,,2,2");
            DataTable lack = SetPackageForm.BillGetStockDifferentDataSet(stock, goods, sizes, 1, "ID").Tables[0];
            Assert.Equal(new[] { "01", "02", "03" }, lack.Rows.Cast<DataRow>().Select(r => r["ColorID"].ToString()));
            Assert.Equal(4, lack.Rows[0]["当前数量$合计"]);
            Assert.Equal(-3, lack.Rows[0]["差异数$合计"]);
        }

        private static DataTable Table(string columns, params string[] rows)
        {
            // Every column is a string column and each row is split on commas, so an empty field
            // between commas becomes an empty string.
            DataTable table = new DataTable();
            foreach (string column in columns.Split(',')) table.Columns.Add(column);
            foreach (string row in rows) table.Rows.Add(row.Split(','));
            return table;
        }

        [Fact]
        public void PriceFollowsTheOptionAndComponentPricesSetTheBundlePrice()
        {
            // For T001, GetPurchasePriceType 1 gives 25, 2 gives 40 and 3 gives 0. Under option 4,
            // the unknown goods ZZ999 gets 0.
            foreach (string option in new[] { "1", "2", "3" })
            {
                DbHelper.Execute("UPDATE Options SET OptionValue = @p0 WHERE OptionName = 'GetPurchasePriceType'", option);
                Assert.Equal(option == "1" ? 25m : option == "2" ? 40m : 0m, Call("GetPrice", "T001"));
            }
            DbHelper.Execute("UPDATE Options SET OptionValue = '4' WHERE OptionName = 'GetPurchasePriceType'");
            Assert.Equal(0m, Call("GetPrice", "ZZ999"));
            // Every line has quantity 2. Typing 70 as the focused component's price recomputes the
            // bundle price to 115, and setting the bundle price to 99.5 gives a discount of 0.5.
            NewSlip("W02", "S02", "TZ001", "1\t1", "T001", "1\t1", "K001", "1\t1");
            GridView parent = View("gvParentGoods");
            Assert.Equal(0.53m, parent.GetRowCellValue(0, "Discount"));
            Type(View("gvChildGoods"), "UnitPrice", "70");
            Assert.Equal(115m, parent.GetRowCellValue(0, "UnitPrice"));
            parent.FocusedRowHandle = 0;
            Type(parent, "UnitPrice", "99.5");
            Assert.Equal(0.5m, parent.GetRowCellValue(0, "Discount"));
        }

        [Fact]
        public void DataLayerApprovesOnceAndRefusesChangingApprovedSlips()
        {
            // Posting twice, or posting an empty id, does not throw, and stock moves only once, so
            // TZ001 stays at 3. Deleting or saving the approved slip throws, and SelectByID
            // returns the warehouse name alongside the header.
            SetPackage.Post("SP20260105001", "admin");
            SetPackage.Post("SP20260105001", "admin");
            SetPackage.Post("", "admin");
            Assert.Throws<Exception>(() => SetPackage.DeleteByID("SP20260105001", "admin"));
            Assert.Equal(3, Stock("W02", "TZ001"));
            DataSet ds = SetPackage.SelectByID("SP20260105001");
            Assert.Equal("副仓", ds.Tables["SetPackage"].Rows[0]["Warehouse_Na"]);
            Assert.Throws<Exception>(() => SetPackage.Save(ds, true, "SP20260105001", "admin"));
        }
    }
}

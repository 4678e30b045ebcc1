/*
 * Maintains package bills that combine child goods into parent goods. The list tab is filled by
 * billListController.Query from the filter panel. The edit tab is bound to one bill held in
 * _DsMain, whose master table, parent and child goods tables and two per-size detail tables are
 * loaded by ShowData through SetPackage.SelectByID. Moving the list focus reloads the bill, and
 * toolbar handlers switch CurrentEditStatus between Browse, Append and Modify and then call
 * SetControlStatus. Save runs CheckBeforeSave (quantity rules, clean-up deletes, a stock check on
 * the child goods, the shared validator) before SetPackage.Save. Child lines hang under a parent
 * through ParentGoods_No, and child price changes roll up into the parent's unit price through
 * CalcParentUnitPrice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Torvoza.Core;
using Torvoza.Common;
using Torvoza.Controls;

using DevExpress.XtraGrid.Views.Grid;

using Torvoza.Fgs.Agent;

using Regent.Common;
 
using Torvoza.Report.Core;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid;
using DevExpress.Data;

using DevExpress.XtraEditors.Controls;

namespace Torvoza.Eip
{
    public partial class SetPackageForm : FormBillNormalEx
    {
        /// <summary>
        /// The single working DataSet for the shown bill, holding SetPackage,
        /// SetPackageParentGoods, SetPackageChildGoods, SetPackageParentDetail and
        /// SetPackageChildDetail. It is created by the first ShowData and bound to the header
        /// controls once. Later loads copy values into the same tables, so the bindings and the
        /// computed columns added in ShowData stay attached.
        /// </summary>
        private DataSet _DsMain;

        /// <summary>
        /// Module key passed to AccessRightManager when the toolbar is set up and to
        /// BusinessControlComm.OpenMultiplePostOperatForm during batch posting.
        /// </summary>
        private const string ModuleID = "WSetPackage";
        /// <summary>
        /// Name of the master table inside _DsMain; Generic.IsPosted and BillCheckIsPosed also
        /// receive it as the table to query, and the validator receives it as both module and main
        /// table.
        /// </summary>
        private const string MAINTABLE = "SetPackage";
        private const string GOODDETAILTABLE = "SetPackageParentGoods";
        /// <summary>
        /// Key column of the master table; the list grid shows the same value under the caption 单号.
        /// </summary>
        private const string BILLID = "SetPackageID";
        /// <summary>
        /// Key that ties a parent goods line to its rows in SetPackageParentDetail; the child side
        /// uses the literal SetPackageChildGoodsID instead.
        /// </summary>
        private const string GOODSDETAILID = "SetPackageParentGoodsID";

        /// <summary>
        /// ModuleName and FileName are only passed to BusinessCommon.RecordOperateLogData, with
        /// each New, Modify, Save, Delete and Post.
        /// </summary>
        private const string ModuleName = "组合商品包装单";
        private const string FileName = "Torvoza.Eip.SetPackage.dll";

        #region 报表相关属性
        /// <summary>
        /// 查找报表DLL
        /// </summary>
        public override string FindReportDll { get { return "Torvoza.Fgs.DAL.SetPackage"; } }
        /// <summary>
        /// 查找报表ModuleID 
        /// </summary>
        public override string FindReportModuleID { get { return "Torvoza.Fgs.DAL.SetPackageFind"; } }
        
        #endregion
        #region 变量声明
        /// <summary>
        /// Runs the list query, adds a freshly saved bill to the list data and drops its temporary
        /// data when the form closes; the constructors give it this form and reportControl1 before
        /// anything else uses it.
        /// </summary>
        BillListController billListController = new BillListController();

        /// <summary>
        /// 工具栏管理器
        /// </summary>
        private ToolbarManager _BarManager = null;//工具栏管理器

        /// <summary>
        /// Number of size columns (S1..Sn) appended to the detail tables; it stays 0 until Load
        /// copies CacheManager.MaxSizeCount into it.
        /// </summary>
        private int _MaxSizeCount = 0;//尺码最大个数

        /// <summary>
        /// Language module used by GetCaption and handed to the validator for its messages.
        /// </summary>
        private string LanguageModuleID = "FormSetPackage";
        #endregion

        /// <summary>
        /// Kept as a field because btnQuery_Click adds the list grid's warehouse and supplier
        /// columns to it on each query; SetData uses a separate local manager for the header link
        /// labels.
        /// </summary>
        LinkControlManager linkManager = new LinkControlManager();

        #region 初始处理

        #region Contructors
        /// <summary>
        /// Builds the controls, then subscribes the list's focus change so that each move in the
        /// list reloads that bill into the edit tab through ShowData.
        /// </summary>
        public SetPackageForm()
        {
            InitializeComponent();
            reportControl1.FocusedRowChanged += new ReportControl.FocusedRowChangedEvent(reportControl1_FocusedRowChanged);
            billListController.Bill = this;
            billListController.ReportControl = reportControl1;
            billListController.IsAddSelectField = true;
        }

        /// <summary>
        /// Wires the form exactly as the parameterless constructor does.
        /// </summary>
        public SetPackageForm(string billID)
        {
            InitializeComponent();
            reportControl1.FocusedRowChanged += new ReportControl.FocusedRowChangedEvent(reportControl1_FocusedRowChanged);
            billListController.Bill = this;
            billListController.ReportControl = reportControl1;
            billListController.IsAddSelectField = true;
        }
        #endregion
        /// <summary>
        /// Reloads the bill of the focused list row; passing an empty ID makes ShowData read 单号
        /// from the focused row itself. Cancel also calls it directly to discard pending edits.
        /// </summary>
        void reportControl1_FocusedRowChanged(object sender, EventArgs e)
        {
            this.ShowData("");
        }

        /// <summary>
        /// Restores the user's saved layout for the list grid and replaces its field names with the
        /// captions in languageItem.
        /// </summary>
        private void devGridControl1_DataSourceChanged(object sender, EventArgs e)
        {
            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID,
                            reportControl1.GridView, reportControl1.GridView.Name);

            Dictionary<string, string> languageItem = new Dictionary<string, string>
            {
                {BILLID , "单号"},
                {"Pack_Date" , "单据日期"},
                {"Manual_ID" , "手工单号"},
                {"Warehouse_No" , "仓库编号"},
                {"Warehouse_Na" , "仓库名称"},
                {"Supply_No" , "供应商编号"},
                {"Supply_Abv" , "供应商简称"},
                {"Remark" , "备注"},
                {"Posted" , "审核标志"},
                {"PostedDate" , "审核日期"},
                {"PostUser" , "审核人"},
            };

            LanguageManager.GridViewSetCaption(reportControl1.GridView, "", languageItem, true);

        }

        /// <summary>
        /// Looks up a text for the given key under this form's language module, as used for the
        /// invalid discount message.
        /// </summary>
        private string GetCaption(string id)
        {
            return LanguageManager.GetLanguage(LanguageModuleID, id);
        }

        /// <summary>
        /// 工具栏设置，注意工具栏按上，新增，修改，删除，保存，撤消键
        /// </summary>
        private void ToolbarSetting()
        {
            // The manager must exist before SetControlStatus runs, because that method always ends
            // with _BarManager.SetBarItemStatus; Load therefore calls ToolbarSetting first.
            _BarManager = new ToolbarManager(barNavigation, imageList1, barStatus);
            _BarManager.InitToolbarNormal();

            ///设置按钮权限
            AccessRightManager.SetAccessRight(_BarManager, ModuleID);
            // These four buttons are hidden after access rights are applied, so they stay hidden
            // whatever rights the user holds.
            _BarManager.GetBarItem(ToolbarItems.Up).Visibility = BarItemVisibility.Never;
            _BarManager.GetBarItem(ToolbarItems.Down).Visibility = BarItemVisibility.Never;
            _BarManager.GetBarItem(ToolbarItems.Export).Visibility = BarItemVisibility.Never;
            _BarManager.GetBarItem(ToolbarItems.Print).Visibility = BarItemVisibility.Never;

            // Only Save, New, Modify, Delete, Cancel and Post get handlers from this form; other
            // toolbar items keep whatever the base manager gives them.
            _BarManager.GetBarItem(ToolbarItems.Save).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarSave_Click);
            _BarManager.GetBarItem(ToolbarItems.New).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarNew_Click);
            _BarManager.GetBarItem(ToolbarItems.Modify).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarModify_Click);
            _BarManager.GetBarItem(ToolbarItems.Delete).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarDelete_Click);
            _BarManager.GetBarItem(ToolbarItems.Cancel).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarCancel_Click);
            _BarManager.GetBarItem(ToolbarItems.Post).ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ToolbarPost_Click);

        }

        /// <summary>
        /// 初始化右键菜单
        /// </summary>
        private void InitContextMenu()
        {
        }
        #endregion

        #region 事务处理
        #region  工具栏事件处理
        /// <summary>
        /// 撤消功能
        /// </summary>
        private void ToolbarCancel_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The question defaults to No, so pressing Enter keeps the unsaved edits.
            if (XtraMessageBox.Show("数据未保存，是否撤消？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // Clearing CurrentRow on both select controls before RejectChanges lets them take
                // the restored warehouse and supplier values from the binding.
                selSupply.CurrentRow = null;
                selWarehouse_No.CurrentRow = null;

                // Returns every table in _DsMain to the state of the last AcceptChanges, which
                // ShowData and Save both perform, so rows added or deleted since then are undone.
                _DsMain.RejectChanges();
                Reset();//撤消后复位
                CurrentEditStatus = FormBill.EditStatus.Browse;
                this.SetControlStatus(CurrentEditStatus);
                // Reloads the bill of the focused list row from the server so the edit tab matches
                // the list again.
                reportControl1_FocusedRowChanged(null, null);
            }
        }

        /// <summary>
        /// 保存完后存为初始状态
        /// </summary>
        private void Reset()
        {
        }

        /// <summary>
        /// Gate shared by single and batch posting: first the warehouse's stock date for the bill
        /// date, then a stock check on the child goods. With isBatch true the stock-date message is
        /// not shown and the flag is passed on to the stock check, so the caller decides how to
        /// report the failure.
        /// </summary>
        private bool CheckBeforePost(string billID, DateTime billDate, string warehouseNo, bool isBatch)
        {
            if (!BusinessCommon.BillCheckWareStockDate(billDate, warehouseNo))
            {
                if (!isBatch)   //非批量才提示
                {
                    BusinessCommon.ShowMessage(LanguageManager.GetLanguage("Common", "CheckWarehouseStockDate"));
                }
                return false;
            }

            // A non-empty billID makes CheckStock load the stored bill and its warehouse from the
            // server, so posting checks saved data rather than the edit tab.
            if (!CheckStock(true, billID, isBatch))     //审核前检查库存数据
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 审核功能
        /// </summary>
        private void ToolbarPost_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Defaults come from the header controls; they are replaced below when exactly one
            // list row is checked.
            string billID = txtSetPackageID.Text.Trim();
            string supplyNo = selSupply.Value;
            string warehouseNo = selWarehouse_No.Value;
            DateTime BillDate = deDate.DateTime;
            // Commits a pending checkbox edit in the list so the "Select" column includes the
            // user's last click before the checked rows are read.
            reportControl1.GridView.PostEditor();
            reportControl1.GridView.UpdateCurrentRow();
            DataTable dt = reportControl1.DataSource;
            // The checked list rows; their 单号, 供应商编号, 仓库编号 and 日期 columns drive posting instead of
            // the header.
            DataTable selectedData = GenericCommon.GetDataTableSelectData(dt, "Select");
            // Zero or one checked rows take the single-bill path; two or more take the batch path.
            // For example, three checked rows lead to the batch loop, one checked row posts that
            // row's bill, and none posts the bill in the header.
            if (!GenericCommon.IsHasRow(selectedData) || selectedData.Rows.Count <= 1)
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "PleaseConfirmIsPosted", "是否确认审核？"), LanguageManager.GetLanguage("Common", "Message", ""), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // With one checked row its own bill, supplier, warehouse and date override the
                    // header values, so the checked bill is posted even when another bill is
                    // shown.
                    if (selectedData.Rows.Count == 1)
                    {
                        billID = ConvertService.ConvertToString(selectedData.Rows[0]["单号"]);
                        supplyNo = selectedData.Rows[0]["供应商编号"].ToString().Trim();
                        warehouseNo = ConvertService.ConvertToString(selectedData.Rows[0]["仓库编号"]);
                        BillDate = ConvertService.ConvertToDateTime(selectedData.Rows[0]["日期"]);
                    }

                    // The supplier's account date is checked before any stock work; on failure the
                    // method returns here and skips the final ShowData.
                    if (!BusinessCommon.IsBillMaxSupplyAccountDate(BillDate, supplyNo))
                    {
                        return;
                    }
                    if (!CheckBeforePost(billID, BillDate, warehouseNo, false))
                    {
                        return;
                    }
                    // After the server post, the bill is reloaded so the 审核 checkbox and toolbar
                    // show the posted state, and the operation is logged.
                    Torvoza.Fgs.Agent.SetPackage.Post(billID, GlobalObject.UserID);
                    ShowData(billID);
                    BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "审核", billID, "");
                }
            }
            else
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "", "请确定是否批量审核"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    #region 批量审核
                    FormWaiting formWaiting = null;
                    try
                    {
                        formWaiting = new FormWaiting();
                        formWaiting.Show();
                        formWaiting.Refresh();
                        // Each checked row advances the progress bar exactly once, whether it is
                        // skipped, recorded as a failure or posted.
                        formWaiting.ProgressBarLength = selectedData.Rows.Count;
                        
                        // Becomes true after the first successful post; only then is the success
                        // message shown and the list requeried.
                        Boolean IsPosted = false;
                        // Remembered so focus can return to the same row handle after the requery
                        // rebuilds the list.
                        int selectedHandle = reportControl1.GridView.FocusedRowHandle;

                        // Collects the 单号 of every bill that could not be posted; shown in a
                        // dialog after the loop.
                        DataTable failTable = new DataTable();
                        failTable.Columns.Add("ID");    //添加列

                        foreach (DataRow row in selectedData.Rows)
                        {
                            billID = ConvertService.ConvertToString(row["单号"]);
                            string warehouse_no = ConvertService.ConvertToString(row["仓库编号"]);
                            supplyNo = ConvertService.ConvertToString(row["供应商编号"]);
                            BillDate = ConvertService.ConvertToDateTime(row["日期"]);

                            // Bills that are already posted are skipped silently and are not
                            // listed as failures.
                            if (Generic.IsPosted(MAINTABLE, BILLID, billID.Trim()) == true)
                            {
                                formWaiting.SetProgressValue();
                                continue;
                            }

                            // Each later check adds the bill to failTable, advances the progress
                            // bar and moves on without stopping the batch.
                            if (!BusinessCommon.IsBillMaxSupplyAccountDate(BillDate, supplyNo))
                            {
                                var newDataRow = failTable.NewRow();
                                newDataRow["ID"] = billID;
                                failTable.Rows.Add(newDataRow);

                                formWaiting.SetProgressValue();
                                continue;
                            }

                            // isBatch = true suppresses the stock-date prompt and the stock
                            // shortage list for each slip, so failures are only gathered into the
                            // failure list.
                            if (!CheckBeforePost(billID, BillDate, warehouse_no, true))
                            {
                                var newDataRow = failTable.NewRow();
                                newDataRow["ID"] = billID;
                                failTable.Rows.Add(newDataRow);

                                formWaiting.SetProgressValue();
                                continue;
                            }

                            String tempMessage;
                            // A false result with a message counts as a failure; a false result
                            // with an empty message falls through and the bill is still posted.
                            if (!BusinessControlComm.OpenMultiplePostOperatForm(ModuleID, billID, out tempMessage))  //打开批量审核
                            {
                                if (!String.IsNullOrEmpty(tempMessage))      //不让批量审核时记入失败列表
                                {
                                    var newDataRow = failTable.NewRow();
                                    newDataRow["ID"] = billID;
                                    failTable.Rows.Add(newDataRow);

                                    formWaiting.SetProgressValue();
                                    continue;
                                }
                            }

                            Torvoza.Fgs.Agent.SetPackage.Post(billID, GlobalObject.UserID);
                            IsPosted = true;
                            formWaiting.SetProgressValue();
                        }

                        // The failure list is shown as a modal dialog before the success message,
                        // with ID captioned as 单号.
                        if (GenericCommon.IsHasRow(failTable))
                        {
                            GridViewerForm viewForm = new GridViewerForm(failTable);
                            viewForm.Text = LanguageManager.GetLanguage("", "", "审核失败列表");
                            viewForm.FieldCaptionListStrings = "单号";
                            viewForm.FieldListStrings = "ID";
                            viewForm.ShowDialog();
                        }

                        if (IsPosted)
                        {
                            XtraMessageBox.Show("批量审核成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // Requeries the list so the posted flags refresh, then restores the
                            // remembered focus handle.
                            this.btnQuery_Click(null, null);    //审核完后刷新
                            reportControl1.GridView.FocusedRowHandle = selectedHandle;    //跳转原先选中行
                        }
                    }
                    finally
                    {
                        // The waiting form is closed even when a post throws, since the finally
                        // block runs on any exit from the try.
                        if (formWaiting != null)
                        {
                            formWaiting.Close();
                        }
                    }
                    #endregion 批量审核 
                }
            }
            // Reloads the focused list row after either path, so the edit tab shows the current
            // state of whatever row keeps focus.
            ShowData("");
        }

        /// <summary>
        /// 保存功能
        /// </summary>
        private void ToolbarSave_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The edit right is checked against the header warehouse, because BuildDictionary gets
            // no checked rows here.
            if (!Utility.IsHasRightByEdit(BuildDictionary(), GlobalObject.UserID)) return;   
            // Pending grid editors and the header binding are committed first so CheckBeforeSave
            // and Save see the values still inside the editors.
            gvParentGoods.PostEditor();
            gvChildGoods.PostEditor();
            BindingContext[_DsMain.Tables[MAINTABLE]].EndCurrentEdit();        //结束数据行编辑状态，将编辑数据保存到dataset中

            // Besides validating, CheckBeforeSave deletes blank child lines and zero-quantity size
            // rows, so the DataSet changes even when it then returns false.
            if (!CheckBeforeSave())
            {
                return;
            }

            // The bill always occupies row 0 of the master table; New and ShowData keep at most
            // one row there.
            DataRow dataRow = _DsMain.Tables[MAINTABLE].Rows[0];
            bool Isupdate = false;
            if (CurrentEditStatus == FormBill.EditStatus.Modify)
            {
                Isupdate = true;
                BusinessCommon.SetModi_OperatorAndDate(dataRow);
            }
            // AcceptChanges marks every row Unchanged and removes rows deleted in CheckBeforeSave,
            // so the DataSet passed to Save holds only surviving rows and a later Cancel can no
            // longer return to the state before saving.
            _DsMain.AcceptChanges();

            string billID;

            try
            {
                // Save returns the bill number; it is written back only while the ID box still
                // shows the placeholder 新增状态 set by New.
                billID = Torvoza.Fgs.Agent.SetPackage.Save(_DsMain, Isupdate, txtSetPackageID.Text, GlobalObject.UserID);
                if (txtSetPackageID.Text.Trim() == "新增状态")
                {
                    txtSetPackageID.Text = billID;
                }
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the edit status is left unchanged, so the
                // user can correct the data and save again.
                ExceptionHelper.ShowMessage(BusinessCommon.GetExceptionMessage(ex.Message), LanguageManager.GetLanguage("", "", "错误"), ex.ToString());
                return;         //保存失败 不改变状态
            }

            // A newly appended bill is added to the list data with these five captions, so it
            // appears without a requery; focus then moves to it when the list has a 单号 column.
            if (CurrentEditStatus == FormBill.EditStatus.Append)
            {
                DataTable dtTemp = billListController.BillListAddNewRow(this.DataSource,
                                                                  billID, BILLID,
                                                                  new string[] { "单号", "日期", "审核", "仓库编号", "供应商编号" },
                                                                  new object[] { billID, deDate.DateTime, chkPosted.Checked, selWarehouse_No.Value, selSupply.Value });
                if (dtTemp != null) this.DataSource = dtTemp;
                if (reportControl1.GridView.Columns["单号"] != null) BusinessCommon.SetGirdViewFocusRow(reportControl1.GridView, "单号", billID);
            }
            // Switching to Browse before ShowData disables editing and re-enables the list, then
            // the saved bill is reloaded from the server.
            CurrentEditStatus = FormBill.EditStatus.Browse;
            this.SetControlStatus(CurrentEditStatus);
            if (Isupdate)
            {
                ShowOperatInfo();
            }
            this.ShowData(txtSetPackageID.Text);

            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "保存", this.txtSetPackageID.Text.Trim(), "");

            Reset();
        }

        /// <summary>
        /// Builds the warehouse set used for the edit-right check. Without checked rows it holds
        /// the header warehouse and an empty string; with checked rows it holds one 仓库编号 per row,
        /// for example two checked rows give two warehouses.
        /// </summary>
        private Dictionary<Regent.Common.AuthenticationType, String[]> BuildDictionary(DataTable selectedData = null)
        {
            Dictionary<Regent.Common.AuthenticationType, String[]> dictionary = new Dictionary<Regent.Common.AuthenticationType, String[]>();
            String[] warehouseNos = new String[2]{ this.selWarehouse_No.Value,
                                                ""
                                          };
            // Checked list rows are checked against their own slips' warehouses.
            if (GenericCommon.IsHasRow(selectedData))
            {
                warehouseNos = new String[selectedData.Rows.Count];
                for (int i = 0; i < warehouseNos.Length; i++) warehouseNos[i] = ConvertService.ConvertToString(selectedData.Rows[i]["仓库编号"]);
            }

            // Only the warehouse type is filled in, so the edit right depends on warehouses alone.
            dictionary.Add(Regent.Common.AuthenticationType.Warehouse, warehouseNos); //库存仓库            

            return dictionary;
        }

        /// <summary>
        /// 删除功能
        /// </summary>
        private void ToolbarDelete_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // As in posting, the header bill is the default and one checked row replaces it.
            string billID = txtSetPackageID.Text.Trim();
            reportControl1.GridView.PostEditor();
            reportControl1.GridView.UpdateCurrentRow();
            DataTable dt = reportControl1.DataSource;
            DataTable selectedData = GenericCommon.GetDataTableSelectData(dt, "Select");
            if (!GenericCommon.IsHasRow(selectedData) || selectedData.Rows.Count <= 1)
            {
                if (XtraMessageBox.Show(LanguageManager.GetLanguage("", "PleaseConfirmIsDelete", "请确认是否删除？"), LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {

                    // Reached only when at most one row is checked; one row replaces the bill
                    // number with its own 单号.
                    if (selectedData.Rows.Count == 1)
                    {
                        billID = ConvertService.ConvertToString(selectedData.Rows[0]["单号"]);
                    }

                    // Refuses to continue for a posted bill; the helper is given the table and key
                    // field to look the bill up.
                    if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, billID, false))
                    {
                        return;
                    }

                    // Passing selectedData means a table with rows supplies the warehouse,
                    // otherwise the header warehouse is used.
                    if (!Utility.IsHasRightByEdit(BuildDictionary(selectedData), GlobalObject.UserID)) return;

                    // The deletion is logged before the server call and the list row is then
                    // removed in place, with no requery.
                    BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "删除", billID, "");
                    Torvoza.Fgs.Agent.SetPackage.DeleteByID(billID, GlobalObject.UserID);
                    BusinessCommon.DeleteListRow(reportControl1.GridView, "单号", billID);

                }
            }
            else
            {
                if (XtraMessageBox.Show("请确认是否批量删除", LanguageManager.GetLanguage("Common", "Message"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    #region 批量删除
                    // The right is checked once, before any deletion, against each checked slip's
                    // warehouse.
                    if (!Utility.IsHasRightByEdit(BuildDictionary(selectedData), GlobalObject.UserID)) return;

                    // Every checked bill that is not posted is deleted, logged and removed from
                    // the list; posted bills are skipped without any message.
                    FormWaiting formWaiting = null;
                    try
                    {
                        formWaiting = new FormWaiting();
                        formWaiting.Show();
                        formWaiting.Refresh();
                        formWaiting.ProgressBarLength = selectedData.Rows.Count;
                        int selectedHandle = reportControl1.GridView.FocusedRowHandle;
                        foreach (DataRow row in selectedData.Rows)
                        {
                            billID = ConvertService.ConvertToString(row["单号"]);
                            if (Generic.IsPosted(MAINTABLE, BILLID, billID.Trim()) == false)
                            {
                                Torvoza.Fgs.Agent.SetPackage.DeleteByID(billID.Trim(), GlobalObject.UserID);
                                BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "删除", billID.Trim(), "");
                                BusinessCommon.DeleteListRow(reportControl1.GridView, "单号", billID);
                            }
                            formWaiting.SetProgressValue();
                        }
                        // The success message is shown whether or not any bill was actually
                        // deleted, and the list is then requeried.
                        XtraMessageBox.Show("批量删除成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        btnQuery_Click(null, null);
                        reportControl1.GridView.FocusedRowHandle = selectedHandle;    //跳转原先选中行
                    }
                    finally
                    {
                        if (formWaiting != null)
                        {
                            formWaiting.Close();
                        }
                    }
                    #endregion 批量删除
                }
            }
            // After deletion the focus has moved, so the edit tab is reloaded from the newly
            // focused list row.
            ShowData("");
        }

        /// <summary>
        /// 新增功能
        /// </summary>
        private void ToolbarNew_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Clearing CurrentRow on both select controls empties them before the new master row
            // is bound.
            selSupply.CurrentRow = null;
            selWarehouse_No.CurrentRow = null;
            // _DsMain and its bindings only exist after the first ShowData, so a new bill loads
            // one first to get the table structure.
            if (_DsMain == null)
            {
                this.ShowData("");
            }
            CurrentEditStatus = FormBill.EditStatus.Append;
            this.SetControlStatus(CurrentEditStatus);
            // Switches to the second tab, which holds the header and the goods grids.
            this.xtraTabControl1.SelectedTabPageIndex = 1;
            // The master table is emptied and one fresh row added, so row 0 is the new bill; the
            // four detail tables are cleared rather than merged.
            _DsMain.Tables[MAINTABLE].Rows.Clear();
            DataRow drNew = _DsMain.Tables[MAINTABLE].NewRow();

            _DsMain.Tables[MAINTABLE].Rows.Add(drNew);
            _DsMain.Tables[GOODDETAILTABLE].Clear();//清空大表，不需要合并
            _DsMain.Tables["SetPackageChildGoods"].Clear();//清空大表，不需要合并

            _DsMain.Tables["SetPackageParentDetail"].Clear();
            _DsMain.Tables["SetPackageChildDetail"].Clear();

            // The new bill defaults to the current user, not posted, and the server's date without
            // time.
            drNew["Operator"] = GlobalObject.UserID;
            drNew["Posted"] = false;
            drNew["Pack_Date"] = Generic.GetServerDate().Date;

            this.txtManual_ID.Focus();

            // Each goods grid starts with one entry row; the child row takes its ParentGoods_No
            // from the focused parent in gvChildGoods_InitNewRow.
            gvParentGoods.NewRow();
            gvChildGoods.NewRow();

            this.ShowOperatInfo();

            // This placeholder is what ToolbarSave_Click looks for to replace with the number
            // returned by the server.
            this.txtSetPackageID.Text = "新增状态";
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "新增", this.txtSetPackageID.Text.Trim(), "");
        }

        /// <summary>
        /// 修改功能
        /// </summary>
        private void ToolbarModify_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Posted bills cannot be modified; the check uses the number in the ID box.
            if (!BusinessCommon.BillCheckIsPosed(MAINTABLE, BILLID, txtSetPackageID.Text, false)) {return;}

            if (!Utility.IsHasRightByEdit(BuildDictionary(), GlobalObject.UserID)) return;

            // The status changes before the table is touched, so SetControlStatus unlocks the
            // header and grids while the edit tab is shown.
            CurrentEditStatus = FormBill.EditStatus.Modify;

            this.SetControlStatus(CurrentEditStatus);
            this.xtraTabControl1.SelectedTabPageIndex = 1;

            this.txtManual_ID.Focus();
            if (_DsMain != null)
            {
                if (_DsMain.Tables[MAINTABLE].Rows.Count > 0)
                {
                    // The modifying user is recorded only when the master table has such a column.
                    if (_DsMain.Tables[MAINTABLE].Columns.Contains("ModifyOperator")) _DsMain.Tables[MAINTABLE].Rows[0]["ModifyOperator"] = GlobalObject.UserID;
                }
            }
            // As in New: _DsMain is created on the first ShowData.
            if (_DsMain == null) this.ShowData("");
            this.ShowOperatInfo();
            // Re-enables editing of the price and text columns in both grids, which the
            // DataSourceChanged handlers also set after each load.
            SetParentGoodsDetailColumnsEdit();
            SetChildGoodsDetailColumnsEdit();
            BusinessCommon.RecordOperateLogData(0, FileName, ModuleName, "修改", this.txtSetPackageID.Text.Trim(), "");
        }

        /// <summary>
        /// Makes Goods_No, UnitPrice, Discount and Explain editable and allows adding and deleting
        /// parent lines.
        /// </summary>
        private void SetParentGoodsDetailColumnsEdit()
        {
            BusinessCommon.GridViewSetColumnsEdit(gvParentGoods, new string[] { "Goods_No", "UnitPrice", "Discount", "Explain"}, true);
            gvParentGoods.AllowAddRow = true;
            gvParentGoods.AllowDeleteRow = true;
        }

        /// <summary>
        /// Same as the parent version, for the child goods grid.
        /// </summary>
        private void SetChildGoodsDetailColumnsEdit()
        {
            BusinessCommon.GridViewSetColumnsEdit(gvChildGoods, new string[] { "Goods_No", "UnitPrice", "Discount", "Explain" }, true);
            gvChildGoods.AllowAddRow = true;
            gvChildGoods.AllowDeleteRow = true;
        }
        #endregion

        /// <summary>
        /// 验证是否可以保存
        /// </summary>
        private bool ValidatorForSaveAndPost(ValidatorType type, string billID)
        {
            // Collects the form, data and bill context for the shared Validator; the bill number
            // falls back to the ID box when billID is blank.
            ValidatorParameters parameters = new ValidatorParameters();
            parameters.ModuleID = MAINTABLE;
            parameters.Form = this;
            parameters.DsMain = _DsMain;
            parameters.LanguageModuleID = LanguageModuleID;
            parameters.BillDateControlName = this.deDate.Name;
            parameters.ValidatorType = type;
            parameters.BillIDField = BILLID;
            parameters.BillID = string.IsNullOrWhiteSpace(billID) ? this.txtSetPackageID.Text : billID;
            parameters.MainTable = MAINTABLE;
            parameters.IsJzModify = false;
            parameters.CurrentEditStatus = this.CurrentEditStatus;

            parameters.WarehouseNo = selWarehouse_No.Value;
            // Only SaveAndPost passes the supplier on; CheckBeforeSave always asks for
            // SaveAndPost.
            switch (type)
            {
                case ValidatorType.Save:
                    break;
                case ValidatorType.SaveAndPost:
                    parameters.SupplyNo = selSupply.Value;
                    break;
            }

            // The shared validator decides the result from the master table; this method only maps
            // it to true or false.
            if (!Validator.ValidateForSave(parameters, _DsMain.Tables[MAINTABLE]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order matters: header checks, then per-parent quantity rules, then clean-up deletes,
        /// then the stock check on what remains, then the shared validator. A failure at any step
        /// stops the save with its own message.
        /// </summary>
        private bool CheckBeforeSave()
        {
            //用验证方法统一控制
            gvChildSizeDetail.PostEditor();
            gvChildGoods.PostEditor();

            // Validates the header controls laid out in tableLayoutPanel1.
            if (!GenericCommon.ValidatControls(tableLayoutPanel1.Controls))
            {
                return false;
            }

            if (String.IsNullOrEmpty(selWarehouse_No.Value))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "仓库为空，不允许保存。"));
                selWarehouse_No.Focus();
                return false;
            }

            if (String.IsNullOrEmpty(selSupply.Value))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "供应商为空，不允许保存。"));
                selSupply.Focus();
                return false;
            }
            // The bill date is checked against the supplier's account date, as posting also does.
            if (!BusinessCommon.IsBillMaxSupplyAccountDate(deDate.DateTime, selSupply.Value))
            {
                return false;
            }

            // Deleted parent lines are skipped. Each remaining parent needs a quantity above 0,
            // and each child with a goods number needs at least the parent's quantity; for example
            // parent 5 with child 3 is rejected, and child 5 or 6 passes.
            foreach (DataRow row in _DsMain.Tables[GOODDETAILTABLE].Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                if (!(ConvertService.ConvertToInt(row["Quantity"]) > 0))
                {
                    BusinessCommon.ShowMessage(
                        string.Format("组合商品[{0}]数量为0,请检查!", ConvertService.ConvertToString(row["Goods_No"]).Trim()));
                    return false;
                }
                
                // Children are matched to the parent by ParentGoods_No equal to the trimmed parent
                // Goods_No.
                DataRow[] rows = _DsMain.Tables["SetPackageChildGoods"].Select("ParentGoods_No = '" + ConvertService.ConvertToString(row["Goods_No"]).Trim() + "'");
                foreach (DataRow childrow in rows)
                {
                    if (childrow["Goods_No"] != null && ConvertService.ConvertToString(childrow["Goods_No"]).Trim() != "" &&
                        ConvertService.ConvertToInt(row["Quantity"]) > ConvertService.ConvertToInt(childrow["Quantity"]))
                    {
                        BusinessCommon.ShowMessage(
                            string.Format("组合商品[{0}]数量不应大于子商品的数量,请检查!", ConvertService.ConvertToString(row["Goods_No"]).Trim()));
                        return false;
                    }
                }
            }

            // Blank child lines and zero-quantity ones are deleted only after the per-parent
            // check, which already ignores children without a goods number.
            DataRow[] drs = _DsMain.Tables["SetPackageChildGoods"].Select("ISNULL(Goods_No,'') = '' OR Quantity = 0");
            foreach (DataRow drItem in drs)
            {
                drItem.Delete();
            }

            // Size rows with zero quantity are removed from both detail tables so they are not
            // saved.
            drs = _DsMain.Tables["SetPackageParentDetail"].Select("Quantity = 0");
            foreach (DataRow drItem in drs)
            {
                drItem.Delete();
            }

            drs = _DsMain.Tables["SetPackageChildDetail"].Select("Quantity = 0");
            foreach (DataRow drItem in drs)
            {
                drItem.Delete();
            }

            // With an empty bill number CheckStock uses the in-memory _DsMain and the header
            // warehouse, so unsaved child quantities are checked.
            if (!CheckStock(false, ""))     //保存前检查库存数据
            {
                return false;
            }

            return ValidatorForSaveAndPost(ValidatorType.SaveAndPost, "");
        }

        /// <summary>
        /// Browse locks the controls; Modify and Append unlock them and make the bill date editable
        /// only with the AllowEditBillBuildDate right.
        /// </summary>
        private void SetControlStatus(FormBill.EditStatus currentEditStatus)
        {
            switch (currentEditStatus)
            {
                case FormBill.EditStatus.Browse:
                    SetControlStatus(false);
                    break;
                case FormBill.EditStatus.Modify:
                    SetControlStatus(true);
                    this.deDate.Properties.ReadOnly = !AccessRightManager.IsHaveRight("AllowEditBillBuildDate");
                    break;
                case FormBill.EditStatus.Append:
                    SetControlStatus(true);
                    this.deDate.Properties.ReadOnly = !AccessRightManager.IsHaveRight("AllowEditBillBuildDate");
                    break;
                default:
                    break;
            }

            // The toolbar is updated for every status, including Browse.
            _BarManager.SetBarItemStatus(currentEditStatus);
        }

        /// <summary>
        /// 设置控件的编辑状态
        /// </summary>
        /// <param name="edit">true 为可编辑</param>
        private void SetControlStatus(bool edit)
        {
            // Controls passed alongside the header controls to GenericCommon.SetControlStatus,
            // together with the edit flag.
            Control[] ctrlList = new Control[] {
                chkPosted
                , dgParentGoods
                , reportControl1
                , btnQuery
                , this.txtSetPackageID
                , SetPackageFilter1
                , this.dgChildGoods
                , this.tableLayoutPanel2 //表格中有说明字段可输入
            };
            GenericCommon.SetControlStatus(this.tableLayoutPanel1.Controls, edit, ctrlList);
            // Grid editing follows the edit flag directly, independently of the header helper.
            gvParentGoods.OptionsBehavior.Editable = edit;
            gvChildGoods.OptionsBehavior.Editable = edit;
            gvParentGoods.OptionsBehavior.Editable = edit;
            // While editing, the list and the query button are disabled so that focusing another
            // list row cannot run ShowData over unsaved edits.
            reportControl1.Enabled = !edit;
            btnQuery.Enabled = !edit;
        }

        /// <summary>
        /// Starts loading the warehouse and supplier lookups on a worker thread and wires the two
        /// header link labels at once, without waiting for the lookups.
        /// </summary>
        private void SetData()
        {
            BackgroundWorker backWorkerInitData = new BackgroundWorker();

            backWorkerInitData.DoWork += backWorkerInitData_DoWork;
            backWorkerInitData.RunWorkerCompleted += backWorkerInitData_RunWorkerCompleted;

            //启动异步操作   
            backWorkerInitData.RunWorkerAsync();
            LinkControlManager manager = new LinkControlManager();
            manager.Add(this.linkLabel1, selWarehouse_No, LinkControlManager.LinkType.Warehouse);
            manager.Add(this.linkLabel3, selSupply, LinkControlManager.LinkType.Supply);
        }

        /// <summary>
        /// Runs on the worker thread and only fetches data; the two tables travel to the completion
        /// handler in one DataSet through e.Result.
        /// </summary>
        void backWorkerInitData_DoWork(object sender, DoWorkEventArgs e)
        {
            DataTable dtWarehouse = BusinessCommon.GetWarehouseList(GlobalObject.UserID, true, null);
            DataTable dtSupply = BusinessCommon.GetSupplierList(GlobalObject.UserID, true, null);
            DataSet ds = GenericCommon.GetDataTableDataSet(dtWarehouse);
            ds.Tables.Add(dtSupply);
            e.Result = ds;
        }

        /// <summary>
        /// Runs on the UI thread once loading ends and fills the two select controls, looking the
        /// tables up by the names Warehouse and Supply. Reading e.Result rethrows any exception
        /// raised in DoWork.
        /// </summary>
        void backWorkerInitData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DataSet ds = (DataSet)e.Result;

            BusinessCommon.InitSelectWarehouse(GlobalObject.UserID, true, null, selWarehouse_No, ds.Tables["Warehouse"]);
            BusinessCommon.InitSelectSupplier(GlobalObject.UserID, true, null, selSupply, ds.Tables["Supply"]);
        }

        /// <summary>
        /// 显示子表数据
        /// </summary>
        private void ShowDetail()
        {
            // Links each goods grid to its size-detail grid through the goods line key, parent by
            // GOODSDETAILID and child by SetPackageChildGoodsID.
            BusinessCommon.BillShowDetail(gvParentGoods, gvParentSizeDetail, GOODSDETAILID);
            BusinessCommon.BillShowDetail(gvChildGoods, gvChildSizeDetail, "SetPackageChildGoodsID");

        }

        #region 尺码数量处理方法
        /// <summary>
        /// 组合商品选择尺码数量
        /// </summary>
        public void OpenParentSizeDetailForm()
        {
            // Opens the size-quantity form for the focused parent line, with pasting enabled,
            // writing into SetPackageParentDetail.
            BusinessControlComm businessControlComm = new BusinessControlComm();
            businessControlComm.isPaste = true;     //数量添加粘贴功能
            businessControlComm.OpenSizeDetailFormEvent +=
                new EventHandler<CommonCustomerEventArgs>(
                    businessControlComm_OpenParentSizeDetailFormEvent);
            // The result is not acted on; the caller refreshes the child filter after the form
            // closes.
            if (businessControlComm.OpenSizeDetailForm(gvParentGoods, gvParentSizeDetail, _DsMain.Tables["SetPackageParentDetail"], CurrentEditStatus, GOODSDETAILID))
            {
            }
        }

        /// <summary>
        /// Called as the size form is opened, so it can be switched to warehouse mode first.
        /// </summary>
        void businessControlComm_OpenParentSizeDetailFormEvent(object sender, CommonCustomerEventArgs e)
        {
            ((SizeDetailForm)e.Value).IsWarehouse = true;       //库存
        }
        /// <summary>
        /// 子商品选择尺码数量
        /// </summary>
        public void OpenChildSizeDetailForm()
        {
            // Same as the parent version, for the focused child line and SetPackageChildDetail.
            BusinessControlComm businessControlComm = new BusinessControlComm();
            businessControlComm.isPaste = true;     //数量添加粘贴功能
            businessControlComm.OpenSizeDetailFormEvent +=
                new EventHandler<CommonCustomerEventArgs>(
                    businessControlComm_OpenChildSizeDetailFormEvent);
            if (businessControlComm.OpenSizeDetailForm(gvChildGoods, gvChildSizeDetail, _DsMain.Tables["SetPackageChildDetail"], CurrentEditStatus, "SetPackageChildGoodsID"))
            {
            }
        }

        /// <summary>
        /// Besides warehouse mode, while a bill is being edited this gives the size form the usable
        /// stock of the focused child goods, fetched with only the user and goods number set.
        /// </summary>
        void businessControlComm_OpenChildSizeDetailFormEvent(object sender, CommonCustomerEventArgs e)
        {
            string goodsNo = ConvertService.ConvertToString(gvChildGoods.GetFocusedRowCellValue("Goods_No"));
            ((SizeDetailForm)e.Value).IsWarehouse = true;       //库存
            if (CurrentEditStatus != FormBill.EditStatus.Browse)
            {
                var table = Torvoza.Fgs.Agent.Stock.GetUsableStock(
                    GlobalObject.UserID, "", null,
                    goodsNo, null, "", "", "");
                ((SizeDetailForm)e.Value).UsableStockTable = table;
            }
        }
        #endregion

        /// <summary>
        /// 以下为页头控件数据绑定及其他方法
        /// </summary>
        private void ShowOperatInfo()
        {
            // Refreshes the status bar from the master row and the current edit status; see
            // BillShowOperatInfo.
            BillShowOperatInfo(_BarManager, _DsMain.Tables[MAINTABLE], CurrentEditStatus);
        }

        /// <summary>
        /// Binds the header controls to the master table's current row; called only when _DsMain is
        /// first created, because adding the same bindings again would fail.
        /// </summary>
        private void SetDataBinding()
        {
            DataTable dtMaster = _DsMain.Tables[MAINTABLE];
            txtSetPackageID.DataBindings.Add("EditValue", dtMaster, BILLID);
            deDate.DataBindings.Add("EditValue", dtMaster, "Pack_Date");
            txtManual_ID.DataBindings.Add("EditValue", dtMaster, "Manual_ID");
            txtRemark.DataBindings.Add("EditValue", dtMaster, "Remark");
            chkPosted.DataBindings.Add("EditValue", dtMaster, "Posted");
            selSupply.DataBindings.Add("Display", dtMaster, "Supply_Abv");
            selSupply.DataBindings.Add("Value", dtMaster, "Supply_No");
            selWarehouse_No.DataBindings.Add("Display", dtMaster, "Warehouse_Na");
            selWarehouse_No.DataBindings.Add("Value", dtMaster, "Warehouse_No");
        }

        /// <summary>
        /// 根据单号查找数据并显示
        /// </summary>
        /// <param name="ID"></param>
        public void ShowData(string ID)
        {
            // An explicit ID wins; otherwise the 单号 of the focused list row is used, and an empty
            // list leaves it empty.
            string BillID = "";
            if (!String.IsNullOrEmpty(ID))
            {
                BillID = ID;
            }
            else
            {
                if (reportControl1.GridView.RowCount > 0)
                {
                    BillID = ConvertService.ConvertToString(reportControl1.GridView.GetFocusedRowCellValue("单号"));
                }
            }

            // The server result is only a source: its values are copied into _DsMain, which the
            // controls stay bound to.
            DataSet dsMasterTemp = Torvoza.Fgs.Agent.SetPackage.SelectByID(BillID);
            // The first load copies the whole DataSet and binds it; later loads reuse the bound
            // tables.
            if (_DsMain == null || _DsMain.Tables[MAINTABLE] == null)
            {
                _DsMain = dsMasterTemp.Copy();
                SetDataBinding();
            }
            else
            {
                // A found bill is copied into row 0, creating it when missing; a missing bill
                // empties the master table so the header shows nothing.
                if (dsMasterTemp.Tables[MAINTABLE].Rows.Count > 0)
                {
                    if (_DsMain.Tables[MAINTABLE].Rows.Count == 0)
                    {
                        DataRow dataRow = _DsMain.Tables[MAINTABLE].NewRow();
                        _DsMain.Tables[MAINTABLE].Rows.Add(dataRow);
                    }
                    GenericCommon.CopyDataRow(_DsMain.Tables[MAINTABLE].Rows[0], dsMasterTemp.Tables[MAINTABLE].Rows[0]);
                }
                else
                {
                    _DsMain.Tables[MAINTABLE].Rows.Clear();
                }
            }
            ShowOperatInfo();

            // Expression columns are added once and then recalculate by themselves; for example
            // DpPrice 120 and Quantity 3 give DpAmount 360, and UnitPrice 50 with Quantity 3 gives
            // Money 150.
            if (!_DsMain.Tables[GOODDETAILTABLE].Columns.Contains("DpAmount")) //吊牌额
            {
                _DsMain.Tables[GOODDETAILTABLE].Columns.Add("DpAmount", typeof(decimal), "DpPrice * Quantity");
            }

            if (!_DsMain.Tables["SetPackageChildGoods"].Columns.Contains("DpAmount"))  //吊牌额
            {
                _DsMain.Tables["SetPackageChildGoods"].Columns.Add("DpAmount", typeof(decimal), "DpPrice * Quantity");
            }


            if (!_DsMain.Tables[GOODDETAILTABLE].Columns.Contains("Money"))
            {
                _DsMain.Tables[GOODDETAILTABLE].Columns.Add("Money", typeof(decimal), "UnitPrice * Quantity");
            }

            if (!_DsMain.Tables["SetPackageChildGoods"].Columns.Contains("Money"))
            {
                _DsMain.Tables["SetPackageChildGoods"].Columns.Add("Money", typeof(decimal), "UnitPrice * Quantity");
            }

            // Puts Goods_Name right after Goods_No and Color right after ColorID, so the grids
            // show them side by side.
            _DsMain.Tables[GOODDETAILTABLE].Columns["Goods_Name"].SetOrdinal(_DsMain.Tables[GOODDETAILTABLE].Columns["Goods_No"].Ordinal + 1);     //调整列位置 GOODDETAILTABLE
            _DsMain.Tables["SetPackageChildGoods"].Columns["Goods_Name"].SetOrdinal(_DsMain.Tables["SetPackageChildGoods"].Columns["Goods_No"].Ordinal + 1);        //调整列位置 SetPackageChildGoods

            _DsMain.Tables["SetPackageParentDetail"].Columns["Color"].SetOrdinal(_DsMain.Tables["SetPackageParentDetail"].Columns["ColorID"].Ordinal + 1);
            _DsMain.Tables["SetPackageChildDetail"].Columns["Color"].SetOrdinal(_DsMain.Tables["SetPackageChildDetail"].Columns["ColorID"].Ordinal + 1);

            // Adds the size quantity columns S1.._MaxSizeCount to both detail tables before the
            // server rows are merged in.
            BusinessCommon.BillDetailTableAppendQtyColumn(_DsMain.Tables["SetPackageParentDetail"], _MaxSizeCount);     //明细数量列要append上尺码

            BusinessCommon.BillDetailTableAppendQtyColumn(_DsMain.Tables["SetPackageChildDetail"], _MaxSizeCount);     //明细数量列要append上尺码

            // Clear and Merge keep the same table objects, so the added columns, expressions and
            // grid bindings survive while the rows come from the server.
            _DsMain.Tables[GOODDETAILTABLE].Clear();    //清空，不是删除
            _DsMain.Tables[GOODDETAILTABLE].Merge(dsMasterTemp.Tables[GOODDETAILTABLE]);
            // Assigning DataSource fires the DataSourceChanged handler, which sets captions, sums
            // and column visibility.
            dgParentGoods.DataSource = _DsMain.Tables[GOODDETAILTABLE];

            _DsMain.Tables["SetPackageChildGoods"].Clear();
            _DsMain.Tables["SetPackageChildGoods"].Merge(dsMasterTemp.Tables["SetPackageChildGoods"]);
            dgChildGoods.DataSource = _DsMain.Tables["SetPackageChildGoods"];

            _DsMain.Tables["SetPackageParentDetail"].Clear();
            _DsMain.Tables["SetPackageParentDetail"].Merge(dsMasterTemp.Tables["SetPackageParentDetail"]);
            dgParentSizeDetail.DataSource = _DsMain.Tables["SetPackageParentDetail"];

            _DsMain.Tables["SetPackageChildDetail"].Clear();
            _DsMain.Tables["SetPackageChildDetail"].Merge(dsMasterTemp.Tables["SetPackageChildDetail"]);
            dgChildSizeDetail.DataSource = _DsMain.Tables["SetPackageChildDetail"];
            // ShowDetail links the goods grids to their size grids once all four tables hold the
            // new rows.
            ShowDetail();   //显示详细

            // Marks all loaded rows as the baseline, so Cancel's RejectChanges returns to exactly
            // this state.
            _DsMain.AcceptChanges();
        }

        #region 以下为dev事件及明细处理方法
        /// <summary>
        /// Double-clicking the Quantity cell opens the size form; the child filter is refreshed
        /// afterwards for the focused parent.
        /// </summary>
        private void gvParentGoods_DoubleClick(object sender, EventArgs e)
        {
            if (dgParentGoods.DataSource == null) return;
            if (gvParentGoods.FocusedColumn.FieldName.Equals("Quantity"))
            {
                OpenParentSizeDetailForm();
                gvParentGoods_FocusedRowChanged(null, null);
            }
        }

        /// <summary>
        /// After the child's sizes are entered, the child filter is refreshed and the parent's unit
        /// price recomputed from its children.
        /// </summary>
        private void gvChildGoods_DoubleClick(object sender, EventArgs e)
        {
            if (dgChildGoods.DataSource == null) return;
            if (gvChildGoods.FocusedColumn.FieldName.Equals("Quantity"))
            {
                OpenChildSizeDetailForm();
                gvParentGoods_FocusedRowChanged(null, null);
                CalcParentUnitPrice(ConvertService.ConvertToString(gvChildGoods.GetFocusedRowCellValue("ParentGoods_No")));
            }
        }

        /// <summary>
        /// Both goods grids hand key handling to the shared bill helper.
        /// </summary>
        private void gvParentGoods_KeyDown(object sender, KeyEventArgs e)
        {
            BusinessCommon.BillGoodsDetailKeyDown(gvParentGoods, e);
        }

        private void gvChildGoods_KeyDown(object sender, KeyEventArgs e)
        {
            BusinessCommon.BillGoodsDetailKeyDown(gvChildGoods, e);
        }

        /// <summary>
        /// Before the grid deletes child lines, their size rows in SetPackageChildDetail are
        /// removed through the helper, which is given no explicit row.
        /// </summary>
        private bool gvChildGoods_BeforeDeleteRow(int rowHandle)
        {
            BusinessControlComm.BillDeteteGoodsDetail(_DsMain.Tables["SetPackageChildGoods"], _DsMain.Tables["SetPackageChildDetail"],
                                                      "SetPackageChildGoodsID", gvChildGoods, gvChildSizeDetail, null);
            return true;
        }

        /// <summary>
        /// Keeps one entry row in the parent grid once the last line is deleted.
        /// </summary>
        private bool gvParentGoods_AfterDeleteRow(int rowHandle)
        {
            if (gvParentGoods.RowCount == 0) gvParentGoods.NewRow();
            return true;
        }

        /// <summary>
        /// Same as the parent version, for the child grid.
        /// </summary>
        private bool gvChildGoods_AfterDeleteRow(int rowHandle)
        {
            if (gvChildGoods.RowCount == 0) gvChildGoods.NewRow();

            return true;
        }

        /// <summary>
        /// Goods can only be entered once a warehouse is shown in the header.
        /// </summary>
        private bool CheckBeforeInputGoods()
        {
            if (string.IsNullOrEmpty(selWarehouse_No.Text))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "请选择仓库编号！"));
                selWarehouse_No.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only edited cells are handled. Goods_No is validated by the shared helper after the
        /// warehouse check and then priced; UnitPrice and Discount are kept consistent through
        /// DpPrice.
        /// </summary>
        private void gvParentGoods_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            if (!GenericCommon.GridViewIsCellModified(gvParentGoods))
            {
                return;
            }
            // The data row is read before the edit is committed, so it still holds the other
            // columns' current values.
            DataRow dr = gvParentGoods.GetDataRow(gvParentGoods.FocusedRowHandle);
            if (gvParentGoods.FocusedColumn.FieldName == "Goods_No")
            {
                if (!CheckBeforeInputGoods())
                {
                    gvParentGoods.HideEditor(); //隐藏掉不合理的编辑器。
                    return;
                }
                BusinessCommon businessCommon = new BusinessCommon();
                businessCommon.BillGoodsNoValidatingEditorEvent += new EventHandler<CommonCustomerEventArgs>(businessCommon_BillGoodsNoValidatingEditorEvent);
                // The helper raises BillGoodsNoValidatingEditorEvent, handled below, and returns
                // false when the goods number is refused.
                if (!businessCommon.BillGoodsNoValidatingEditor(e, gvParentGoods, _DsMain.Tables[GOODDETAILTABLE], _DsMain.Tables["SetPackageParentDetail"],
                                                  txtSetPackageID.Text, BILLID, GOODSDETAILID))
                {
                    return;
                }
                string goods_no = ConvertService.ConvertToString(e.Value);

                this.SetPrice(dr, goods_no);
            }
            else if (gvParentGoods.FocusedColumn.FieldName == "UnitPrice")
            {
                // Formats the typed price and derives the discount as price divided by DpPrice;
                // for example 60 against a DpPrice of 120 gives 0.5. With DpPrice 0 the existing
                // discount is only reformatted.
                Decimal unitPrice = ConvertService.ConvertToDecimal(e.Value);

                unitPrice = BusinessCommon.BillFormatPurchasePriceDecimal(unitPrice);
                e.Value = unitPrice;

                if (ConvertService.ConvertToDecimal(dr["DpPrice"]) == 0)
                {
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(ConvertService.ConvertToDecimal(dr["Discount"]));
                }
                else
                {
                    unitPrice = unitPrice / ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(unitPrice);
                }
            }

            else if (gvParentGoods.FocusedColumn.FieldName == "Discount")
            {
                // A value that cannot be converted marks the cell invalid with the isNoQuantity
                // text and leaves the row unchanged.
                string discount = e.Value.ToString();
                decimal discountValue;
                try
                {
                    discountValue = ConvertService.ConvertToDecimal(discount);

                    e.Value = BusinessCommon.BillFormatPurchaseDiscountDecimal(discountValue);
                }
                catch
                {
                    e.ErrorText = GetCaption("isNoQuantity");
                    e.Valid = false;
                    return;
                }

                // The unit price becomes discount times DpPrice, using the unformatted discount;
                // for example 0.8 with a DpPrice of 100 gives 80.
                discountValue = discountValue * ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());

                dr["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(discountValue);

            }
        }

        /// <summary>
        /// Cancels the goods number when CheckInputGoods refuses it.
        /// </summary>
        private void businessCommon_BillGoodsNoValidatingEditorEvent(object sender, CommonCustomerEventArgs e)
        {
            if (!CheckInputGoods(ConvertService.ConvertToString(e.Value)))
            {
                e.Cancel = true;
                return;
            }
        }

        private bool CheckInputGoods(string goodsNo)
        {
            return true;
        }

        /// <summary>
        /// Same pricing rules as the parent grid. A new child goods number also takes the focused
        /// parent's goods number and must not repeat under that parent.
        /// </summary>
        private void gvChildGoods_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            if (!GenericCommon.GridViewIsCellModified(gvChildGoods))
            {
                return;
            }

            DataRow dr = gvChildGoods.GetDataRow(gvChildGoods.FocusedRowHandle);

            if (gvChildGoods.FocusedColumn.FieldName == "Goods_No")
            {
                DataRow currentDataRow = gvParentGoods.GetFocusedDataRow();

                string parentGoodsNo = ConvertService.ConvertToString(currentDataRow["Goods_No"]);
                // The child is attached to the focused parent before the duplicate check, so the
                // check and the later roll-up use the same parent.
                dr["ParentGoods_No"] = parentGoodsNo;

                //检查是否重复选择
                string tempGoodsNo = ConvertService.ConvertToString(e.Value);
                DataTable table = _DsMain.Tables["SetPackageChildGoods"].Copy();
                // Matches existing child lines with the same goods number under the same parent;
                // another parent may hold the same child goods.
                DataRow[] rows = table.Select("Goods_No='" + tempGoodsNo + "' and ParentGoods_No='" + parentGoodsNo + "'");

                // On a duplicate the message is shown and the editor closed, while the cell is
                // still treated as valid.
                if (rows.Length != 0)
                {
                    var message = LanguageManager.GetLanguage("Common", "sameGoods_no");
                    BusinessCommon.ShowMessage(message);
                    gvChildGoods.HideEditor();
                }
                else
                {
                    string goods_no = ConvertService.ConvertToString(e.Value);
                    if (String.IsNullOrEmpty(goods_no))
                    {
                        return;
                    }

                    // Creates the size rows for the new child in SetPackageChildDetail, then
                    // prices it and rolls the price up to the parent.
                    BusinessCommon.BillInitGoodsDetailRow(goods_no, dr, _DsMain.Tables["SetPackageChildDetail"], BILLID,
                        txtSetPackageID.Text.Trim(), "SetPackageChildGoodsID", CacheManager.MaxSizeCount);

                    this.SetPrice(dr, goods_no);

                    //按子商品的单价及数量更新组合装的相关价格
                    CalcParentUnitPrice(parentGoodsNo);
                    // The editor is committed before the filter refresh, so the child row keeps
                    // its new ParentGoods_No under the filter.
                    gvChildGoods.PostEditor();
                    gvParentGoods_FocusedRowChanged(null, null);
                }
            }
            else if (gvChildGoods.FocusedColumn.FieldName == "UnitPrice")
            {
                Decimal unitPrice = ConvertService.ConvertToDecimal(e.Value);

                unitPrice = BusinessCommon.BillFormatPurchasePriceDecimal(unitPrice);
                e.Value = unitPrice;

                if (ConvertService.ConvertToDecimal(dr["DpPrice"]) == 0)
                {
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(ConvertService.ConvertToDecimal(dr["Discount"]));
                }
                else
                {
                    unitPrice = unitPrice / ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());
                    dr["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(unitPrice);
                }
            }

            else if (gvChildGoods.FocusedColumn.FieldName == "Discount")
            {
                string discount = e.Value.ToString();
                decimal discountValue;
                try
                {
                    discountValue = ConvertService.ConvertToDecimal(discount);

                    e.Value = BusinessCommon.BillFormatPurchaseDiscountDecimal(discountValue);
                }
                catch
                {
                    e.ErrorText = GetCaption("isNoQuantity");
                    e.Valid = false;
                    return;
                }

                discountValue = discountValue * ConvertService.ConvertToDecimal(dr["DpPrice"].ToString());

                dr["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(discountValue);

            }
        }

        /// <summary>
        /// Runs when ShowData assigns the parent grid's data: restores the saved layout, sets
        /// captions and footer sums, and decides column visibility.
        /// </summary>
        private void dgParentGoods_DataSourceChanged(object sender, EventArgs e)
        {

            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID,
                            gvParentGoods, gvParentGoods.Name);

            Dictionary<string, string> languageItem = new Dictionary<string, string>
            {
                {"Goods_No" , "货号"},
                {"Goods_Name" , "货品名称"},
                {"Quantity" , "数量"},
                {"Discount" , "折扣"},
                {"DpPrice" , "吊牌价"},
                {"UnitPrice" , "采购价"},
                {"DpAmount" , "吊牌额"},
                {"Money" , "采购额"},
                {"Explain" , "说明"},
            };

            LanguageManager.GridViewSetCaption(gvParentGoods, "", languageItem, true);

            this.gvParentGoods.Columns["Goods_Name"].OptionsColumn.AllowEdit = false;
            this.gvParentGoods.Columns["Quantity"].SummaryItem.SummaryType = SummaryItemType.Sum;
            this.gvParentGoods.Columns["DpAmount"].SummaryItem.SummaryType = SummaryItemType.Sum;
            this.gvParentGoods.Columns["Money"].SummaryItem.SummaryType = SummaryItemType.Sum;
            BusinessCommon.BillFormatPurchasePriceDecimal(gvParentGoods, "UnitPrice", "Discount", "Money");

            gvParentGoods.Columns[BILLID].Visible = false;
            gvParentGoods.Columns[GOODSDETAILID].Visible = false;
            gvParentGoods.Columns["Explain"].Visible = true;
            gvParentGoods.Columns["Size_Class"].Visible = false;

            gvParentGoods.Columns.ColumnByFieldName("DpPrice").Visible = BusinessCommon.BillIsShowDpPrice();
            gvParentGoods.Columns.ColumnByFieldName("DpAmount").Visible = gvParentGoods.Columns.ColumnByFieldName("DpPrice").Visible;

            // Purchase price, amount and discount are hidden without the WareReceiveShowPurPrice
            // right.
            bool isShowPrice = AccessRightManager.IsHaveRight("WareReceiveShowPurPrice");

            if (!isShowPrice)
            {
                gvParentGoods.Columns["UnitPrice"].Visible = false;
                gvParentGoods.Columns["Money"].Visible = false;
                gvParentGoods.Columns["Discount"].Visible = false;
            }

            // These assignments come last, so Discount, DpPrice and DpAmount end up hidden
            // whatever the lines above set.
            gvParentGoods.Columns["Discount"].Visible = false;  //一直隐藏吊牌价与折扣
            gvParentGoods.Columns["DpPrice"].Visible = false;
            gvParentGoods.Columns["DpAmount"].Visible = false;

            SetParentGoodsDetailColumnsEdit();
        }

        /// <summary>
        /// Same set-up as the parent grid, for the child goods grid.
        /// </summary>
        private void dgChildGoods_DataSourceChanged(object sender, EventArgs e)
        {

            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID,
                gvChildGoods, gvChildGoods.Name);

            Dictionary<string, string> languageItem = new Dictionary<string, string>
            {
                {"Goods_No" , "货号"},
                {"Goods_Name" , "货品名称"},
                {"Quantity" , "数量"},
                {"Discount" , "折扣"},
                {"DpPrice" , "吊牌价"},
                {"UnitPrice" , "采购价"},
                {"DpAmount" , "吊牌额"},
                {"Money" , "采购额"},
                {"Explain" , "说明"},
            };

            LanguageManager.GridViewSetCaption(gvChildGoods, "", languageItem, true);

            gvChildGoods.Columns["Goods_Name"].OptionsColumn.AllowEdit = false;
            gvChildGoods.Columns["Quantity"].SummaryItem.SummaryType = SummaryItemType.Sum;
            gvChildGoods.Columns["DpAmount"].SummaryItem.SummaryType = SummaryItemType.Sum;
            gvChildGoods.Columns["Money"].SummaryItem.SummaryType = SummaryItemType.Sum;
            BusinessCommon.BillFormatPurchasePriceDecimal(gvChildGoods, "UnitPrice", "Discount", "Money");

            gvChildGoods.Columns[BILLID].Visible = false;
            gvChildGoods.Columns["SetPackageChildGoodsID"].Visible = false;
            gvChildGoods.Columns["Explain"].Visible = true;
            gvChildGoods.Columns["Size_Class"].Visible = false;

            gvChildGoods.Columns.ColumnByFieldName("DpPrice").Visible = BusinessCommon.BillIsShowDpPrice();
            gvChildGoods.Columns.ColumnByFieldName("DpAmount").Visible = gvChildGoods.Columns.ColumnByFieldName("DpPrice").Visible;

            bool isShowPrice = AccessRightManager.IsHaveRight("WareReceiveShowPurPrice");

            if (!isShowPrice)
            {
                gvChildGoods.Columns["UnitPrice"].Visible = false;
                gvChildGoods.Columns["Money"].Visible = false;
                gvChildGoods.Columns["Discount"].Visible = false;
            }

            gvChildGoods.Columns["Discount"].Visible = false;  //一直隐藏吊牌价与折扣
            gvChildGoods.Columns["DpPrice"].Visible = false;
            gvChildGoods.Columns["DpAmount"].Visible = false;

            SetChildGoodsDetailColumnsEdit();
        }
        #endregion

        private void btnFind_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Order matters: the toolbar must exist before BillInitStatusBar and SetControlStatus use
        /// it, and the size count is read from the cache here for later loads.
        /// </summary>
        private void SetPackageForm_Load(object sender, EventArgs e)
        {
            ToolbarSetting();
            this.BillInitStatusBar(_BarManager, barStatus);
            InitContextMenu();
            SetGridProp(this.gvChildGoods);
            // Starts the background lookup load; the select controls are filled whenever it
            // finishes.
            this.SetData();
            this.SetControlStatus(CurrentEditStatus);
            this.SetGridViewState(0);
            this.xtraTabControl1.SelectedTabPageIndex = 0;
            _MaxSizeCount = CacheManager.MaxSizeCount;
            // Marks the master table's required fields on the form.
            Validator.ItemAddStar(MAINTABLE, this);
            BillGridViewControler billGridViewControler = new BillGridViewControler();
            billGridViewControler.BillListView = reportControl1.GridView;
        }

        /// <summary>
        /// A new parent line starts with the cursor on Goods_No.
        /// </summary>
        private void gvParentGoods_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
            gvParentGoods.FocusedColumn = gvParentGoods.Columns["Goods_No"];
        }

        /// <summary>
        /// A new child line inherits the focused parent's goods number, so it stays visible under
        /// the child filter and is matched by the roll-up and the save checks.
        /// </summary>
        private void gvChildGoods_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
            string goods_No = ConvertService.ConvertToString(gvParentGoods.GetFocusedRowCellValue("Goods_No"));
            gvChildGoods.SetRowCellValue(e.RowHandle,"ParentGoods_No",goods_No);
            gvChildGoods.FocusedColumn = gvChildGoods.Columns["Goods_No"];
        }

        /// <summary>
        /// Applies the shared bill grid settings to both goods grids and allows selecting several
        /// rows, which the delete handlers rely on.
        /// </summary>
        private void SetGridViewState(int viewState)
        {
            //启用多行选择
            GenericCommon.SetBillGridView(gvParentGoods);
            gvParentGoods.OptionsSelection.MultiSelect = true;

            GenericCommon.SetBillGridView(gvChildGoods);
            gvChildGoods.OptionsSelection.MultiSelect = true;
        }

        /// <summary>
        /// A right click on the header panel shows the context menu when the base form allows it,
        /// outside the designer.
        /// </summary>
        private void tableLayoutPanel1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (this.DesignMode == false && base.ShowContextMenu)
                {
                    popupMenuContext.ShowPopup(Control.MousePosition);
                }
            }
        }

        /// <summary>
        /// Queries the list with the filter panel's conditions, restores the list layout, turns the
        /// warehouse and supplier columns into black links and formats the amount columns.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e)
        {

            // Captions of the list columns that open the warehouse and supplier links.
            String[] legalColumnList = { "仓库编号", "供应商编号" };    //手动实现Link
            this.billListController.Query(SetPackageFilter1.GetFilter());

            PropertisManager.GetGridViewPropertis(this.Name, GlobalObject.UserID,
                            reportControl1.GridView, reportControl1.GridView.Name);

            // Each query adds these columns to the form-level link manager again, since the list
            // grid's columns are rebuilt.
            linkManager.Add(this.reportControl1.GridView, new LinkControlManager.LinkType[] { LinkControlManager.LinkType.Warehouse, LinkControlManager.LinkType.Supply }, legalColumnList);
            foreach (string columnName in legalColumnList)
            {
                DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit link = new DevExpress.XtraEditors.Repository.RepositoryItemHyperLinkEdit();
                link.LinkColor = Color.Black;
                reportControl1.GridView.Columns[columnName].ShowButtonMode = ShowButtonModeEnum.ShowAlways;
                reportControl1.GridView.Columns[columnName].ColumnEdit = link;
            }

            BusinessCommon.BillFormatPurchasePriceDecimal(reportControl1.GridView, "", "", "采购额");   //报表字段样式处理
            // 吊牌额 is shown with two decimals, and its footer too when it sums; for example 1234.5
            // shows as 1,234.50.
            if (reportControl1.GridView.Columns["吊牌额"] != null)
            {
                reportControl1.GridView.Columns["吊牌额"].DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                reportControl1.GridView.Columns["吊牌额"].DisplayFormat.FormatString = "{0:n2}";
                if (reportControl1.GridView.Columns["吊牌额"].SummaryItem.SummaryType == SummaryItemType.Sum) reportControl1.GridView.Columns["吊牌额"].SummaryItem.DisplayFormat = "{0:n2}";
            }
        }

        /// <summary>
        /// Releases the list controller's temporary data when the form closes.
        /// </summary>
        private void SetPackageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            billListController.DropTempData();
        }

        /// <summary>
        /// For each selected parent line, from the last to the first, its child lines (same
        /// ParentGoods_No) and their size rows are deleted before the grid deletes the parent.
        /// </summary>
        private bool gvParentGoods_BeforeDeleteRow(int rowHandle)
        {
            //删除子商品，子尺码
            int[] rows = gvParentGoods.GetSelectedRows();
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                int selectedRowHandle = rows[i];
                DataRow dataRow = gvParentGoods.GetDataRow(selectedRowHandle);
                // Children are found by the parent's goods number, not by a line key.
                DataRow[] rowList = _DsMain.Tables["SetPackageChildGoods"].Select(string.Format("{0} = '{1}'", "ParentGoods_No", dataRow["Goods_No"]));
                foreach (DataRow row in rowList)
                {
                    BusinessControlComm.BillDeteteGoodsDetail(_DsMain.Tables["SetPackageChildGoods"], _DsMain.Tables["SetPackageChildDetail"],
                                                              "SetPackageChildGoodsID", gvChildGoods, gvChildSizeDetail, row);
                    row.Delete();   //表可以继续遍历使用
                }
            }
            return true;
        }

        /// <summary>
        /// Lets the user pick goods in a dialog and fills them into whichever goods grid has focus;
        /// nothing happens if the dialog is cancelled or returns no GoodsID.
        /// </summary>
        public void EnterToGetGoodsIDNew()
        {
            string goodsID = "";
            FormFilterTableGoods formFilterTableGoods = new FormFilterTableGoods();
            formFilterTableGoods.FormID = "AcceptGoods";
            formFilterTableGoods.Text = LanguageManager.GetLanguage("Common", "PleaseSelectOneRow");
            formFilterTableGoods.FilterTagID = LanguageManager.GetLanguage("Common", "GoodsOrZhuJiMa");
            if (formFilterTableGoods.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            goodsID = ConvertService.ConvertToString(formFilterTableGoods.DataRowReturn["GoodsID"]).Trim();
            if (goodsID == "")
            {
                return;
            }

            if (dgParentGoods.Focused)
            {
                // Removes the row after the focused one only when it is a blank entry row (empty 货号).
                if (ConvertService.ConvertToString(gvParentGoods.GetRowCellValue(gvParentGoods.FocusedRowHandle + 1, "Goods_No")).Trim() == "")
                    gvParentGoods.DeleteRow(gvParentGoods.FocusedRowHandle + 1);

                //检查是否重复选择
                DataTable table = _DsMain.Tables[GOODDETAILTABLE].Copy();
                // A parent goods number may appear only once in the bill.
                DataRow[] rows = table.Select("Goods_No='" + goodsID + "'");
                if (rows.Length != 0)
                {
                    var message = LanguageManager.GetLanguage("Common", "sameGoods_no");
                    BusinessCommon.ShowMessage(message);
                    gvParentGoods.HideEditor();
                    return;
                }

                // The picked goods fill the focused row; name and number come from the goods
                // table, and size rows and price are created as when typing a goods number.
                DataRow dr = gvParentGoods.GetFocusedDataRow();
                DataTable goodsTable = Torvoza.Fgs.Agent.Goods.Select(goodsID, null, "Goods_No,Goods_Name");
                if (goodsTable == null || goodsTable.Rows.Count == 0) return;
                DataRow goodsRow = goodsTable.Rows[0];
                dr["Goods_No"] = goodsRow["Goods_No"];
                dr["Goods_Name"] = goodsRow["Goods_Name"];

                BusinessCommon.BillInitGoodsDetailRow(goodsID, dr, _DsMain.Tables["SetPackageParentDetail"], BILLID,
                    txtSetPackageID.Text.Trim(), GOODSDETAILID, CacheManager.MaxSizeCount);
                this.SetPrice(dr, goodsID);

                string parentGoodsNo = ConvertService.ConvertToString(goodsRow["Goods_No"]);
                // Shows the new parent's children plus lines not yet attached to any parent.
                gvChildGoods.ActiveFilterString = "ParentGoods_No='" + parentGoodsNo + "' or ParentGoods_No=''";
            }
            else if (dgChildGoods.Focused)
            {
                // Same blank-row removal as on the parent side, for the child grid.
                if (ConvertService.ConvertToString(gvChildGoods.GetRowCellValue(gvChildGoods.FocusedRowHandle + 1, "Goods_No")).Trim() == "")
                    gvChildGoods.DeleteRow(gvChildGoods.FocusedRowHandle + 1);

                // The child is tied to the focused parent; the duplicate check covers only that
                // parent's children.
                DataRow currentDataRow = gvParentGoods.GetFocusedDataRow();
                string parentGoodsNo = ConvertService.ConvertToString(currentDataRow["Goods_No"]);

                //检查是否重复选择
                DataTable table = _DsMain.Tables["SetPackageChildGoods"].Copy();
                DataRow[] rows = table.Select("Goods_No='" + goodsID + "' and ParentGoods_No='" + parentGoodsNo + "'");
                if (rows.Length != 0)
                {
                    var message = LanguageManager.GetLanguage("Common", "sameGoods_no");
                    BusinessCommon.ShowMessage(message);
                    gvChildGoods.HideEditor();
                    return;
                }

                DataRow dr = gvChildGoods.GetFocusedDataRow();
                DataTable goodsTable = Torvoza.Fgs.Agent.Goods.Select(goodsID, null, "Goods_No,Goods_Name");
                if (goodsTable == null || goodsTable.Rows.Count == 0) return;
                DataRow goodsRow = goodsTable.Rows[0];
                dr["Goods_No"] = goodsRow["Goods_No"];
                dr["Goods_Name"] = goodsRow["Goods_Name"];
                dr["ParentGoods_No"] = parentGoodsNo.Trim();

                BusinessCommon.BillInitGoodsDetailRow(goodsID, dr, _DsMain.Tables["SetPackageChildDetail"], BILLID,
                    txtSetPackageID.Text.Trim(), "SetPackageChildGoodsID", CacheManager.MaxSizeCount);
                this.SetPrice(dr, goodsID);

                // The roll-up runs before the editor is committed and the filter is refreshed, as
                // in typed entry.
                CalcParentUnitPrice(parentGoodsNo.Trim());
                gvChildGoods.PostEditor();
                gvParentGoods_FocusedRowChanged(null, null);
            }
        }

        /// <summary>
        /// Filters the child grid to the focused parent; for example a parent A01 gives the filter
        /// ParentGoods_No='A01' or ParentGoods_No='', so unattached new lines stay visible.
        /// </summary>
        private void gvParentGoods_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            int rowHandle = gvParentGoods.FocusedRowHandle;
            // The goods number is read as display text, which for an empty or entry row is an
            // empty string.
            string goods_No = gvParentGoods.GetRowCellDisplayText(rowHandle, gvParentGoods.Columns["Goods_No"]);

            gvChildGoods.ActiveFilterString = "ParentGoods_No='" + goods_No + "' or ParentGoods_No=''";
        }

        /// <summary>
        /// Adds caption and value pairs for operator, entry date, modifier, modification date,
        /// poster and post date; every caption but the first starts a new group.
        /// </summary>
        public void BillInitStatusBar(ToolbarManager barManager, DevExpress.XtraBars.Bar barStatus)
        {
            DevExpress.XtraBars.BarItem barItem = barManager.InsertToolBarItem(barStatus, "操作员:", null, null, StatusbarItems.TextOperator);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItem = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.StaticOperator);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

            barItem = barManager.InsertToolBarItem(barStatus, "录入日期:", null, null, StatusbarItems.TextInputDate);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItem.Links[0].BeginGroup = true;
            barItem = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.StaticInputDate);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

            barItem = barManager.InsertToolBarItem(barStatus, "修改人:", null, null, StatusbarItems.TextModify);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItem.Links[0].BeginGroup = true;
            barItem = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.StaticModify);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

            barItem = barManager.InsertToolBarItem(barStatus, "修改日期:", null, null, StatusbarItems.TextModifyDate);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItem.Links[0].BeginGroup = true;
            barItem = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.StaticModifyDate);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

            barItem = barManager.InsertToolBarItem(barStatus, "审核人:", null, null, StatusbarItems.TextPost);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItem.Links[0].BeginGroup = true;
            barItem = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.StaticPost);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

            barItem = barManager.InsertToolBarItem(barStatus, "审核日期:", null, null, StatusbarItems.TextPostDate);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            barItem.Links[0].BeginGroup = true;
            barItem = barManager.InsertToolBarItem(barStatus, "", null, null, StatusbarItems.StaticPostDate);
            barItem.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        }

        /// <summary>
        /// With no master row all value captions are cleared and posting buttons reset; otherwise
        /// each caption is filled from whichever of the alternative column names the table has.
        /// </summary>
        public void BillShowOperatInfo(ToolbarManager barManager, DataTable dtMain, FormBill.EditStatus editStatus)
        {
            barManager.SetBarItemStatus(editStatus);
            if (!GenericCommon.IsHasRow(dtMain))
            {
                barManager.GetBarItem(StatusbarItems.StaticOperator).Caption = "";
                barManager.GetBarItem(StatusbarItems.StaticInputDate).Caption = "";
                barManager.GetBarItem(StatusbarItems.StaticPost).Caption = "";
                barManager.GetBarItem(StatusbarItems.StaticPostDate).Caption = "";
                if (barManager.GetBarItem(StatusbarItems.StaticCharge) != null) barManager.GetBarItem(StatusbarItems.StaticCharge).Caption = "";
                if (barManager.GetBarItem(StatusbarItems.StaticChargeDate) != null) barManager.GetBarItem(StatusbarItems.StaticChargeDate).Caption = "";
                barManager.SetBarItemStatusByPost(false);
                barManager.SetBarItemStatusByCharge(false, false);
                return;
            }
            DataRow dataRow = dtMain.Rows[0];
            if (dtMain.Columns.Contains("OperatorUserName"))
            {
                // Shows the operator as code and name joined by a slash, for example U01/Li.
                barManager.GetBarItem(StatusbarItems.StaticOperator).Caption = ConvertService.ConvertToString(dataRow["Operator"]).Trim() + "/" + ConvertService.ConvertToString(dataRow["OperatorUserName"]).Trim();
            }
            else if (dtMain.Columns.Contains("OperatorName"))
            {
                barManager.GetBarItem(StatusbarItems.StaticOperator).Caption = ConvertService.ConvertToString(dataRow["Operator"]).Trim() + "/" + ConvertService.ConvertToString(dataRow["OperatorName"]).Trim();
            }

            if (dtMain.Columns.Contains("input_date"))
            {
                barManager.GetBarItem(StatusbarItems.StaticInputDate).Caption = dataRow["input_date"] == DBNull.Value ? "" : dataRow["Input_Date"].ToString();
            }
            if (dtMain.Columns.Contains("ModifyOperator") && barManager.GetBarItem(StatusbarItems.StaticModify) != null)
            {
                // An empty ModifyOperator leaves the caption empty instead of a lone slash.
                barManager.GetBarItem(StatusbarItems.StaticModify).Caption = ConvertService.ConvertToString(dataRow["ModifyOperator"]).Trim() != "" ? ConvertService.ConvertToString(dataRow["ModifyOperator"]).Trim() + "/" + ConvertService.ConvertToString(dataRow["ModifyUserName"]).Trim() : "";
            }
            if (dtMain.Columns.Contains("ModifyDate") && barManager.GetBarItem(StatusbarItems.StaticModifyDate) != null)
            {
                barManager.GetBarItem(StatusbarItems.StaticModifyDate).Caption = dataRow["ModifyDate"] == DBNull.Value ? "" : dataRow["ModifyDate"].ToString();
            }
            if (dtMain.Columns.Contains("PostUser"))
            {
                barManager.GetBarItem(StatusbarItems.StaticPost).Caption = ConvertService.ConvertToString(dataRow["PostUser"]) != "" ? ConvertService.ConvertToString(dataRow["PostUser"]).Trim() + "/" + ConvertService.ConvertToString(dataRow["PostUserName"]).Trim() : "";
            }
            else if (dtMain.Columns.Contains("PostedUser"))
            {
                barManager.GetBarItem(StatusbarItems.StaticPost).Caption = ConvertService.ConvertToString(dataRow["PostedUser"]) != "" ? ConvertService.ConvertToString(dataRow["PostedUser"]).Trim() + "/" + ConvertService.ConvertToString(dataRow["PostUserName"]).Trim() : "";
            }

            if (dtMain.Columns.Contains("PostedDate"))
            {
                barManager.GetBarItem(StatusbarItems.StaticPostDate).Caption = dataRow["PostedDate"] == DBNull.Value ? "" : dataRow["PostedDate"].ToString();
            }
            else if (dtMain.Columns.Contains("PostDate"))
            {
                barManager.GetBarItem(StatusbarItems.StaticPostDate).Caption = dataRow["PostDate"] == DBNull.Value ? "" : dataRow["PostDate"].ToString();
            }
            // Post-related toolbar buttons follow the bill's Posted flag.
            barManager.SetBarItemStatusByPost(ConvertService.ConvertToBool(dataRow["Posted"]));
        }

        /// <summary>
        /// Locks down sorting, grouping, filtering and column moving and shows the footer; Load
        /// applies it to the child grid only.
        /// </summary>
        private void SetGridProp(GridView gridView)
        {
            gridView.OptionsCustomization.AllowQuickHideColumns = false;
            gridView.OptionsCustomization.AllowColumnMoving = false;
            gridView.OptionsCustomization.AllowGroup = false;
            gridView.OptionsCustomization.AllowSort = false;
            gridView.OptionsCustomization.AllowFilter = false;

            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowGroupedColumns = false;
            gridView.OptionsView.ShowFooter = true;
            gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;

            gridView.OptionsMenu.EnableColumnMenu = false;

            gridView.OptionsSelection.MultiSelect = true;
        }

        /// <summary>
        /// Changes other than the goods number are pushed into the parent row at once.
        /// </summary>
        private void gvParentGoods_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName != "Goods_No")
            {
                BusinessCommon.UpdateCurrentGridRow(gvParentGoods);
            }
        }

        /// <summary>
        /// A typed child goods number is looked up to fill Goods_Name, and an unknown number shows
        /// 该货号不存在; a unit price change rolls up to the parent.
        /// </summary>
        private void gvChildGoods_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "Goods_No")
            {
                string goodsNo = ConvertService.ConvertToString(e.Value);
                DataRow dr = gvChildGoods.GetFocusedDataRow();
                DataTable goodsTable = Torvoza.Fgs.Agent.Goods.Select(goodsNo, null, "Goods_No,Goods_Name");
                if (goodsTable == null || goodsTable.Rows.Count == 0)
                {
                    BusinessCommon.ShowMessage("该货号不存在");
                    gvChildGoods.HideEditor();
                    return;
                }
                DataRow row = goodsTable.Rows[0];
                dr["Goods_No"] = row["Goods_No"];
                dr["Goods_Name"] = row["Goods_Name"];
            }
            // Goods_No changes are not pushed here, since the validating handler already completed
            // that row.
            if (e.Column.FieldName != "Goods_No")
            {
                BusinessCommon.UpdateCurrentGridRow(gvChildGoods);
            }

            if (e.Column.FieldName == "UnitPrice")
            {
                DataRow dr = gvChildGoods.GetFocusedDataRow();
                CalcParentUnitPrice(dr["ParentGoods_No"].ToString());
            }
        }

        /// <summary>
        /// The parent's unit price is the children's total cost divided by the parent quantity. For
        /// example children 2 × 30 and 1 × 40 give 100; a parent quantity of 2 gives a unit price
        /// of 50, and a DpPrice of 200 gives a discount of 0.25.
        /// </summary>
        private void CalcParentUnitPrice(string goods_No)
        {
            //使用子商品的单价及数量计算出组合装的单价与折扣
            decimal money = 0;

            // Select skips deleted rows, so removed children no longer count.
            DataRow[] dr = _DsMain.Tables["SetPackageChildGoods"].Select("ParentGoods_No = '" + goods_No + "'");

            foreach (DataRow row in dr)
            {
                money += ConvertService.ConvertToDecimal(row["UnitPrice"]) * ConvertService.ConvertToInt(row["Quantity"]);
            }

            DataRow[] drt = _DsMain.Tables[GOODDETAILTABLE].Select("Goods_No = '" + goods_No + "'");

            // Nothing changes when the parent line is missing or its quantity is 0 or less, which
            // also avoids dividing by zero.
            if (drt.Length != 0 && ConvertService.ConvertToInt(drt[0]["Quantity"]) > 0)
            {
                drt[0]["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(
                    money / ConvertService.ConvertToInt(drt[0]["Quantity"]));

                // With no DpPrice the existing discount is only reformatted.
                if (ConvertService.ConvertToDecimal(drt[0]["DpPrice"]) == 0)
                {
                    drt[0]["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(ConvertService.ConvertToDecimal(drt[0]["Discount"]));
                }
                else
                {
                    drt[0]["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(
                        ConvertService.ConvertToDecimal(drt[0]["UnitPrice"].ToString()) / ConvertService.ConvertToDecimal(drt[0]["DpPrice"].ToString()));
                }
            }
        }

        /// <summary>
        /// 算出决定的费用
        /// </summary>
        /// <param name="drGoodsDetail"></param>
        /// <param name="goodsNo"></param>
        private void SetPrice(DataRow drGoodsDetail, string goodsNo)
        {
            // Sets the unit price from the configured source and the discount as price divided by
            // DpPrice, or 0 when DpPrice is 0; for example 90 against 150 gives 0.6.
            Decimal price = GetPrice(goodsNo);

            drGoodsDetail["UnitPrice"] = BusinessCommon.BillFormatPurchasePriceDecimal(price);

            if (ConvertService.ConvertToDecimal(drGoodsDetail["DpPrice"]) != 0)
            {
                drGoodsDetail["Discount"] = BusinessCommon.BillFormatPurchaseDiscountDecimal(price / ConvertService.ConvertToDecimal(drGoodsDetail["DpPrice"]));
            }
            else
            {
                drGoodsDetail["Discount"] = 0;
            }
        }

        /// <summary>
        /// 算出决定的费用
        /// </summary>
        /// <param name="goodsNo"></param>
        private Decimal GetPrice(String goodsNo)
        {
            // Price source by the GetPurchasePriceType option: 1 uses MachiningPrice, 2
            // MachiningPrice plus MaterialPrice, 4 the goods' WholeSalePrice; any other value
            // leaves the price at 0.
            Decimal price = 0;
            String getPurchasePriceType = CacheManager.GetOption("GetPurchasePriceType").Trim();     //0 按优先级  1 采单加工费 2 采单加工费 + 物料费 3 采单定价   4取吊牌价
            DataTable table = null;
       
            switch (getPurchasePriceType)
            {
                case "1":
                    table = Torvoza.Fgs.Agent.Plan.SelectPlanByGoodsNo(goodsNo);
                    if (table != null && table.Rows.Count > 0)
                    {
                        price = ConvertService.ConvertToDecimal(table.Rows[0]["MachiningPrice"]);
                    }
                    break;
                case "2":
                    table = Torvoza.Fgs.Agent.Plan.SelectPlanByGoodsNo(goodsNo);
                    if (table != null && table.Rows.Count > 0)
                    {
                        price = ConvertService.ConvertToDecimal(table.Rows[0]["MachiningPrice"]) + ConvertService.ConvertToDecimal(table.Rows[0]["MaterialPrice"]);
                    }
                    break;
                case "4":
                    DataTable dtGoodsInfo = Torvoza.Fgs.Agent.Goods.Select(goodsNo, null, "WholeSalePrice");
                    if (dtGoodsInfo != null && dtGoodsInfo.Rows.Count > 0)
                    {
                        price = ConvertService.ConvertToDecimal(dtGoodsInfo.Rows[0]["WholeSalePrice"]);   //吊牌价
                    }
                    break;
                default:
                    break;
            }

            // The result is formatted as a purchase price in every case, including 0.
            price = BusinessCommon.BillFormatPurchasePriceDecimal(price);
            return price;
        }

        /// <summary>
        /// Checks stock for the child goods only. An empty bill number uses _DsMain and the header
        /// warehouse; otherwise the stored bill and its own warehouse are loaded. Nothing is
        /// checked for warehouses that do not check stock.
        /// </summary>
        public bool CheckStock(bool IsPost, string billID, bool isBatch = false)          //保存或审核时检查库存
        {
            DataSet dsMain = _DsMain;
            string Warehouse_No = this.selWarehouse_No.Value;

            if (!String.IsNullOrWhiteSpace(billID))  //加载指定单号的数据
            {
                dsMain = Torvoza.Fgs.Agent.SetPackage.SelectByID(billID);
                // The loaded copy needs the S1..Sn size columns, which the difference table reads
                // for each size.
                BusinessCommon.BillDetailTableAppendQtyColumn(dsMain.Tables["SetPackageChildDetail"], _MaxSizeCount);
                Warehouse_No = ConvertService.ConvertToString(dsMain.Tables[MAINTABLE].Rows[0]["Warehouse_No"]);
            }

            if (BusinessCommon.WarehouseIsCheckStock(Warehouse_No))
            {
                //检查子商品库存
                DataTable dtStock = null;
                DataTable dt = BusinessCommon.ConvertBillGoodsTableParamater(dsMain.Tables["SetPackageChildGoods"]);
                DataSet goodsDt = GenericCommon.GetDataTableDataSet(dt);
                // Stock control mode 0 compares against on-hand stock; any other value compares
                // against usable stock.
                string Warehouse_StockControlMode = BusinessCommon.GetWarehouseOption("Ware_StockControlMode", Warehouse_No);
                if (Warehouse_StockControlMode == "0") //在库
                {
                    dtStock = Torvoza.Fgs.Agent.Stock.GetWarehouseStock(Warehouse_No, goodsDt);
                }
                else //可用库存
                {
                    DataSet result = Torvoza.Fgs.Agent.Stock.GetUsableStock(GlobalObject.UserID,
                        Warehouse_No, "", goodsDt, "", "");
                    if (result != null) dtStock = result.Tables[0];
                }
                if (!this.CheckStock(dtStock, dsMain.Tables["SetPackageChildGoods"], dsMain.Tables["SetPackageChildDetail"],
                    "SetPackageChildGoodsID", IsPost, isBatch, Warehouse_No))
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckStock(DataTable dtStock, DataTable dtGoodsDetail, DataTable dtSizeDetail, string goodsDetailIDField, bool IsPost, bool isBatch, string Warehouse_No)
        {
            #region
            // Only shortages lead to the stock options; with none the check passes.
            DataSet dsLackStock = BillGetStockDifferentDataSet(dtStock, dtGoodsDetail, dtSizeDetail, CacheManager.MaxSizeCount, goodsDetailIDField);
            if (dsLackStock != null && dsLackStock.Tables[0].Rows.Count > 0)
            {
                // The over-stock setting and the warehouse's AllowMinusStock flag are handed to
                // CheckStockOption, which decides whether to block and how to report, depending on
                // posting and batch mode.
                string stockOverStockOption = BusinessCommon.GetWarehouseOption("Ware_StockOverControlMode", Warehouse_No.Trim()); //超出库存设置
                DataTable dt = Torvoza.Fgs.Agent.Generic.GetDataTable("Warehouse", "Warehouse_No", Warehouse_No);
                bool allowMinusStock = false;
                if (dt != null && dt.Rows.Count > 0)
                {
                    allowMinusStock = ConvertService.ConvertToBool(dt.Rows[0][@"AllowMinusStock"]);          //库存允许负数
                }
                if (!BusinessControlComm.CheckStockOption(dsLackStock, IsPost, isBatch, stockOverStockOption, allowMinusStock))
                {
                    return false;
                }
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 根据库存表和要保存单据表，获取差异表，用于不同库存控制的判断
        /// </summary>
        /// <param name="dtStock"></param>
        /// <param name="dtGoodsDetail"></param>
        /// <param name="dtSizeDetail"></param>
        /// <param name="sizeCount"></param>
        /// <param name="goodsDetailIDField"></param>
        /// <returns></returns>
        public static DataSet BillGetStockDifferentDataSet(DataTable dtStock, DataTable dtGoodsDetail, DataTable dtSizeDetail, int sizeCount, string goodsDetailIDField)
        {
            #region
            // Builds one row per goods, colour and length with the bill quantity per size, the
            // stock per size and their difference; only combinations that are short in some size
            // are kept.
            DataSet ds = new DataSet();
            DataTable table = new DataTable();
            ds.Tables.Add(table);
            string goodsNo = "";
            string lineNo = "";
            string goods_Name = "";
            string condition = "";
            bool AddTable = false;
            List<DataRow> enoughRows = new List<DataRow>();
            string Sum = "";
            table.Columns.Add("Goods_No", typeof(string));
            table.Columns.Add("Goods_Name", typeof(string));
            table.Columns.Add("ColorID", typeof(string));
            table.Columns.Add("Color", typeof(string));
            table.Columns.Add("Long", typeof(string));
            table.Columns.Add("Size_Class", typeof(string));

            // For sizeCount 3 the total column's expression is ISNULL(当前数量$S1,0) +
            // ISNULL(当前数量$S2,0) + ISNULL(当前数量$S3,0).
            for (int i = 1; i <= sizeCount; i++)
            {
                table.Columns.Add("当前数量$S" + i.ToString(), typeof(int));
                if (i > 1)
                {
                    Sum += " + ";
                }
                Sum += "ISNULL(当前数量$S" + i.ToString() + ",0)";
            }
            table.Columns.Add("当前数量$合计", typeof(int), Sum);

            Sum = "";
            for (int i = 1; i <= sizeCount; i++)
            {
                table.Columns.Add("库存数$S" + i.ToString(), typeof(int));
                if (i > 1)
                {
                    Sum += " + ";
                }
                Sum += "ISNULL(库存数$S" + i.ToString() + ",0)";
            }
            table.Columns.Add("库存数$合计", typeof(int), Sum);

            for (int i = 1; i <= sizeCount; i++)
            {
                // The difference is stock minus bill quantity, so a shortage is negative; for
                // example stock 2 against quantity 5 gives -3.
                table.Columns.Add("差异数$S" + i.ToString(), typeof(int), "ISNULL(库存数$S" + i.ToString() + ",0) -ISNULL(当前数量$S" + i.ToString() + ",0)");
            }
            table.Columns.Add("差异数$合计", typeof(int), "ISNULL([库存数$合计],0) -ISNULL([当前数量$合计],0)");
            // Deleted size rows and rows with zero total quantity do not count.
            foreach (DataRow drSize in dtSizeDetail.Rows)
            {
                if (drSize.RowState == DataRowState.Deleted) continue;
                if (ConvertService.ConvertToInt(drSize["Quantity"]) == 0) continue;
                // The goods line for the size row gives the goods number, name and size class,
                // which key the result row.
                DataRow[] dr = dtGoodsDetail.Select(goodsDetailIDField + " = '" + drSize[goodsDetailIDField] + "' ");
                if (dr.Length > 0)
                {
                    goodsNo = dr[0]["Goods_No"].ToString();
                    goods_Name = dr[0]["Goods_Name"].ToString();
                    lineNo = dr[0]["Size_Class"].ToString();
                }
                // The same goods, colour and length condition finds the stock row and an existing
                // result row.
                condition = "Goods_No = '{0}' and ColorID = '{1}' and Long = '{2}'";
                condition = string.Format(condition, goodsNo, ConvertService.ConvertToString(drSize["ColorID"]), ConvertService.ConvertToString(drSize["Long"]));
                dr = dtStock.Select(condition);
                DataRow row = null;
                DataRow[] temprows = table.Select(condition);
                // An existing result row is reused, so several size rows for one combination add
                // up.
                if (temprows.Length > 0)
                {
                    row = temprows[0];
                }
                else
                {
                    row = table.NewRow();
                    row["Goods_No"] = goodsNo;
                    row["Goods_Name"] = goods_Name;
                    row["ColorID"] = drSize["ColorID"];
                    row["Color"] = drSize["Color"];
                    row["Long"] = drSize["Long"];
                    row["Size_Class"] = lineNo;

                }
                // Adds this size row's quantities to the running totals per size.
                for (int i = 1; i <= sizeCount; i++)
                {
                    row["当前数量$S" + i.ToString()] = ConvertService.ConvertToInt(row["当前数量$S" + i.ToString()]) + ConvertService.ConvertToInt(drSize["S" + i.ToString()]);
                }

                // Stock is compared only when a stock row exists, and only for sizes this size row
                // has a quantity in.
                if (condition != "" && dr.Length > 0)//修复数量到不了最大值保存时提示数量不够的问题
                {
                    DataRow drstock = dr[0];
                    AddTable = false;
                    for (int i = 1; i <= sizeCount; i++)
                    {
                        if (ConvertService.ConvertToInt(drSize["S" + i.ToString()]) != 0)
                        {
                            row["库存数$S" + i.ToString()] = drstock["S" + i.ToString()];
                            // The comparison uses the summed quantity. For example two size rows
                            // with 3 each in S2 against stock 5: the first passes, the second
                            // reaches 6 against 5 and marks the row short.
                            if (ConvertService.ConvertToInt(drstock["S" + i.ToString()]) < ConvertService.ConvertToInt(row["当前数量$S" + i.ToString()]))
                            {
                                // AddTable is reset for each size row and compares the quantities
                                // summed so far, so duplicates that are short together count.
                                AddTable = true;
                            }

                        }
                    }
                    // A row that is already in the table is updated in place and must not be added
                    // a second time. A new row is added even when not short, so that later size
                    // rows of the same goods, colour and length add to it; it is removed at the end
                    // unless the summed quantities turn out short.
                    if (temprows.Length == 0)
                    {
                        table.Rows.Add(row);
                        if (AddTable == false) enoughRows.Add(row);
                    }
                    else if (AddTable == true) enoughRows.Remove(row);
                }
                else
                {
                    // Without a stock row the combination is always kept, since its stock columns
                    // stay empty and its differences are negative.
                    if (temprows.Length == 0)
                    {
                        table.Rows.Add(row);
                    }
                }
            }
            // Rows never found short are removed, so the returned table lists only shortages.
            foreach (DataRow enoughRow in enoughRows) table.Rows.Remove(enoughRow);
            return ds;
            #endregion
        }
        #endregion
    }
}

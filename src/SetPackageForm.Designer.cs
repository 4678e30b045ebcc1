namespace Torvoza.Eip
{
    partial class SetPackageForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetPackageForm));
            this.txtSetPackageID = new DevExpress.XtraEditors.TextEdit();
            this.deDate = new DevExpress.XtraEditors.DateEdit();
            this.txtManual_ID = new DevExpress.XtraEditors.TextEdit();
            this.chkPosted = new DevExpress.XtraEditors.CheckEdit();
            this.btnFind = new DevExpress.XtraEditors.SimpleButton();
            this.SetPackageFilter1 = new Torvoza.Eip.SetPackageFilter();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.linkLabel3 = new System.Windows.Forms.LinkLabel();
            this.selSupply = new Torvoza.Controls.SelectControl();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.selWarehouse_No = new Torvoza.Controls.SelectControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtRemark = new DevExpress.XtraEditors.MemoEdit();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnQuery = new DevExpress.XtraEditors.SimpleButton();
            this.reportControl1 = new Torvoza.Report.Core.ReportControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.dgChildGoods = new Torvoza.Controls.DevGridControl();
            this.gvChildGoods = new Torvoza.Controls.DevGridView();
            this.dgParentGoods = new Torvoza.Controls.DevGridControl();
            this.gvParentGoods = new Torvoza.Controls.DevGridView();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.dgChildSizeDetail = new Torvoza.Controls.DevGridControl();
            this.gvChildSizeDetail = new Torvoza.Controls.DevGridView();
            this.dgParentSizeDetail = new Torvoza.Controls.DevGridControl();
            this.gvParentSizeDetail = new Torvoza.Controls.DevGridView();
            this.xtraTabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetPackageID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManual_ID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPosted.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selSupply.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selWarehouse_No.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemark.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgChildGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentGoods)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentGoods)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgChildSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentSizeDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentSizeDetail)).BeginInit();
            this.SuspendLayout();
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.tableLayoutPanel3);
            this.xtraTabPage2.Controls.Add(this.tableLayoutPanel2);
            this.xtraTabPage2.Controls.Add(this.panelControl3);
            this.xtraTabPage2.Size = new System.Drawing.Size(857, 443);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 26);
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPage1;
            this.xtraTabControl1.Size = new System.Drawing.Size(863, 472);
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Controls.Add(this.reportControl1);
            this.xtraTabPage1.Controls.Add(this.SetPackageFilter1);
            this.xtraTabPage1.Controls.Add(this.panel1);
            this.xtraTabPage1.Size = new System.Drawing.Size(857, 443);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.Images.SetKeyName(0, "First");
            this.imageList1.Images.SetKeyName(1, "Previous");
            this.imageList1.Images.SetKeyName(2, "Next");
            this.imageList1.Images.SetKeyName(3, "Last");
            this.imageList1.Images.SetKeyName(4, "New");
            this.imageList1.Images.SetKeyName(5, "Modify");
            this.imageList1.Images.SetKeyName(6, "Delete");
            this.imageList1.Images.SetKeyName(7, "Save");
            this.imageList1.Images.SetKeyName(8, "Cancel");
            this.imageList1.Images.SetKeyName(9, "Find");
            this.imageList1.Images.SetKeyName(10, "Print");
            this.imageList1.Images.SetKeyName(11, "Post");
            this.imageList1.Images.SetKeyName(12, "Exit");
            this.imageList1.Images.SetKeyName(13, "GoodsSize");
            this.imageList1.Images.SetKeyName(14, "Info");
            this.imageList1.Images.SetKeyName(15, "Barcode");
            this.imageList1.Images.SetKeyName(16, "Copy");
            this.imageList1.Images.SetKeyName(17, "Export");
            this.imageList1.Images.SetKeyName(18, "Import");
            this.imageList1.Images.SetKeyName(19, "AssignSize");
            this.imageList1.Images.SetKeyName(20, "Disabled");
            this.imageList1.Images.SetKeyName(21, "Charge");
            // 
            // txtSetPackageID
            // 
            this.txtSetPackageID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSetPackageID.EnterMoveNextControl = true;
            this.txtSetPackageID.Location = new System.Drawing.Point(76, 3);
            this.txtSetPackageID.Name = "txtSetPackageID";
            this.txtSetPackageID.Properties.ReadOnly = true;
            this.txtSetPackageID.Size = new System.Drawing.Size(133, 20);
            this.txtSetPackageID.TabIndex = 0;
            // 
            // deDate
            // 
            this.deDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deDate.EditValue = null;
            this.deDate.EnterMoveNextControl = true;
            this.deDate.Location = new System.Drawing.Point(252, 3);
            this.deDate.Name = "deDate";
            this.deDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.deDate.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.deDate.Size = new System.Drawing.Size(133, 20);
            this.deDate.TabIndex = 1;
            // 
            // txtManual_ID
            // 
            this.txtManual_ID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtManual_ID.EnterMoveNextControl = true;
            this.txtManual_ID.Location = new System.Drawing.Point(452, 3);
            this.txtManual_ID.Name = "txtManual_ID";
            this.txtManual_ID.Size = new System.Drawing.Size(133, 20);
            this.txtManual_ID.TabIndex = 2;
            // 
            // chkPosted
            // 
            this.chkPosted.AutoSizeInLayoutControl = true;
            this.chkPosted.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkPosted.Location = new System.Drawing.Point(791, 3);
            this.chkPosted.Name = "chkPosted";
            this.chkPosted.Properties.Caption = "审核";
            this.chkPosted.Properties.ReadOnly = true;
            this.chkPosted.Size = new System.Drawing.Size(59, 22);
            this.chkPosted.TabIndex = 4;
            this.chkPosted.TabStop = false;
            // 
            // btnFind
            // 
            this.btnFind.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnFind.Location = new System.Drawing.Point(2, 2);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(75, 26);
            this.btnFind.TabIndex = 42;
            this.btnFind.Text = "查找(&F)";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // SetPackageFilter1
            // 
            this.SetPackageFilter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SetPackageFilter1.dtFilter = null;
            this.SetPackageFilter1.EnableIXtraResizeableControlInterfaceProxy = false;
            this.SetPackageFilter1.FilterData = null;
            this.SetPackageFilter1.Location = new System.Drawing.Point(0, 288);
            this.SetPackageFilter1.ModuleID = null;
            this.SetPackageFilter1.Name = "SetPackageFilter1";
            this.SetPackageFilter1.Size = new System.Drawing.Size(857, 123);
            this.SetPackageFilter1.TabIndex = 46;
            this.SetPackageFilter1.UserID = null;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.btnFind);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(2, 159);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(853, 30);
            this.panelControl2.TabIndex = 0;
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.tableLayoutPanel1);
            this.panelControl3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl3.Location = new System.Drawing.Point(0, 0);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Size = new System.Drawing.Size(857, 115);
            this.panelControl3.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 9;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.linkLabel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.selSupply, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.linkLabel1, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.selWarehouse_No, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtSetPackageID, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.deDate, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtManual_ID, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkPosted, 8, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.txtRemark, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(853, 111);
            this.tableLayoutPanel1.TabIndex = 0;
            this.tableLayoutPanel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tableLayoutPanel1_MouseUp);
            // 
            // linkLabel3
            // 
            this.linkLabel3.AutoSize = true;
            this.linkLabel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel3.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.linkLabel3.Location = new System.Drawing.Point(3, 29);
            this.linkLabel3.Name = "linkLabel3";
            this.linkLabel3.Size = new System.Drawing.Size(67, 25);
            this.linkLabel3.TabIndex = 61;
            this.linkLabel3.TabStop = true;
            this.linkLabel3.Text = "供应商编号";
            this.linkLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // selSupply
            // 
            this.selSupply.CurrentRow = null;
            this.selSupply.DataSource = null;
            this.selSupply.Display = "";
            this.selSupply.DisplayMember = "";
            this.selSupply.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selSupply.EditValue = "";
            this.selSupply.EnterMoveNextControl = true;
            this.selSupply.Location = new System.Drawing.Point(76, 32);
            this.selSupply.Name = "selSupply";
            this.selSupply.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject1, "", null, null, false)});
            this.selSupply.Separator = "/";
            this.selSupply.Size = new System.Drawing.Size(133, 20);
            this.selSupply.TabIndex = 60;
            this.selSupply.Value = "";
            this.selSupply.ValueMember = "";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.linkLabel1.Location = new System.Drawing.Point(591, 0);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(55, 29);
            this.linkLabel1.TabIndex = 59;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "仓库编号";
            this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // selWarehouse_No
            // 
            this.selWarehouse_No.CurrentRow = null;
            this.selWarehouse_No.DataSource = null;
            this.selWarehouse_No.Display = "";
            this.selWarehouse_No.DisplayMember = "";
            this.selWarehouse_No.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selWarehouse_No.EditValue = "";
            this.selWarehouse_No.EnterMoveNextControl = true;
            this.selWarehouse_No.Location = new System.Drawing.Point(652, 3);
            this.selWarehouse_No.Name = "selWarehouse_No";
            this.selWarehouse_No.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.F4), serializableAppearanceObject2, "", null, null, false)});
            this.selWarehouse_No.Separator = "/";
            this.selWarehouse_No.Size = new System.Drawing.Size(133, 20);
            this.selWarehouse_No.TabIndex = 58;
            this.selWarehouse_No.Value = "";
            this.selWarehouse_No.ValueMember = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Right;
            this.label1.Location = new System.Drawing.Point(39, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 29);
            this.label1.TabIndex = 52;
            this.label1.Text = "单号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Location = new System.Drawing.Point(215, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 29);
            this.label2.TabIndex = 52;
            this.label2.Text = "日期";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Location = new System.Drawing.Point(391, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 29);
            this.label3.TabIndex = 52;
            this.label3.Text = "手工单号";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(3, 54);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(67, 52);
            this.label6.TabIndex = 52;
            this.label6.Text = "备注";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtRemark
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.txtRemark, 7);
            this.txtRemark.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtRemark.EditValue = "";
            this.txtRemark.EnterMoveNextControl = true;
            this.txtRemark.Location = new System.Drawing.Point(76, 57);
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(709, 46);
            this.txtRemark.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnQuery);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 411);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(857, 32);
            this.panel1.TabIndex = 0;
            // 
            // btnQuery
            // 
            this.btnQuery.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnQuery.Image = ((System.Drawing.Image)(resources.GetObject("btnQuery.Image")));
            this.btnQuery.Location = new System.Drawing.Point(0, 0);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 32);
            this.btnQuery.TabIndex = 0;
            this.btnQuery.Text = "查询(&Q)";
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // reportControl1
            // 
            this.reportControl1.ColorIDFieldName = null;
            this.reportControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportControl1.EvenRowColor = System.Drawing.Color.Empty;
            this.reportControl1.FilterPopupMode = DevExpress.XtraGrid.Columns.FilterPopupMode.Default;
            this.reportControl1.HideRemoveColumn = true;
            this.reportControl1.Location = new System.Drawing.Point(0, 0);
            this.reportControl1.Name = "reportControl1";
            this.reportControl1.OddRowColor = System.Drawing.Color.Empty;
            this.reportControl1.ShowColumnChooser = true;
            this.reportControl1.Size = new System.Drawing.Size(857, 288);
            this.reportControl1.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Controls.Add(this.dgChildGoods, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.dgParentGoods, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.label5, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 115);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(857, 328);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // dgChildGoods
            // 
            this.dgChildGoods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgChildGoods.Location = new System.Drawing.Point(596, 25);
            this.dgChildGoods.MainView = this.gvChildGoods;
            this.dgChildGoods.Name = "dgChildGoods";
            this.dgChildGoods.Size = new System.Drawing.Size(258, 300);
            this.dgChildGoods.TabIndex = 6;
            this.dgChildGoods.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvChildGoods});
            this.dgChildGoods.DataSourceChanged += new System.EventHandler(this.dgChildGoods_DataSourceChanged);
            // 
            // gvChildGoods
            // 
            this.gvChildGoods.AllowAddRow = true;
            this.gvChildGoods.AllowDeleteRow = true;
            this.gvChildGoods.AllowSetEditColumnColor = true;
            this.gvChildGoods.DisplayZeros = false;
            this.gvChildGoods.GridControl = this.dgChildGoods;
            this.gvChildGoods.Name = "gvChildGoods";
            this.gvChildGoods.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gvChildGoods.OptionsSelection.InvertSelection = true;
            this.gvChildGoods.OptionsView.ShowFooter = true;
            this.gvChildGoods.OptionsView.ShowGroupPanel = false;
            this.gvChildGoods.ShowDeleteMessage = true;
            this.gvChildGoods.BeforeDeleteRow += new Torvoza.Controls.DevGridView.OnBeforeDeleteRowEventHander(this.gvChildGoods_BeforeDeleteRow);
            this.gvChildGoods.AfterDeleteRow += new Torvoza.Controls.DevGridView.OnAfterDeleteRowEventHander(this.gvChildGoods_AfterDeleteRow);
            this.gvChildGoods.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gvChildGoods_InitNewRow);
            this.gvChildGoods.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvChildGoods_CellValueChanged);
            this.gvChildGoods.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvChildGoods_KeyDown);
            this.gvChildGoods.DoubleClick += new System.EventHandler(this.gvChildGoods_DoubleClick);
            this.gvChildGoods.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.gvChildGoods_ValidatingEditor);
            // 
            // dgParentGoods
            // 
            this.dgParentGoods.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgParentGoods.Location = new System.Drawing.Point(3, 25);
            this.dgParentGoods.MainView = this.gvParentGoods;
            this.dgParentGoods.Name = "dgParentGoods";
            this.dgParentGoods.Size = new System.Drawing.Size(587, 300);
            this.dgParentGoods.TabIndex = 3;
            this.dgParentGoods.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvParentGoods});
            this.dgParentGoods.DataSourceChanged += new System.EventHandler(this.dgParentGoods_DataSourceChanged);
            // 
            // gvParentGoods
            // 
            this.gvParentGoods.AllowAddRow = true;
            this.gvParentGoods.AllowDeleteRow = true;
            this.gvParentGoods.AllowSetEditColumnColor = true;
            this.gvParentGoods.DisplayZeros = false;
            this.gvParentGoods.GridControl = this.dgParentGoods;
            this.gvParentGoods.Name = "gvParentGoods";
            this.gvParentGoods.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gvParentGoods.OptionsCustomization.AllowSort = false;
            this.gvParentGoods.OptionsNavigation.AutoFocusNewRow = true;
            this.gvParentGoods.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvParentGoods.OptionsSelection.InvertSelection = true;
            this.gvParentGoods.OptionsView.ShowFooter = true;
            this.gvParentGoods.OptionsView.ShowGroupPanel = false;
            this.gvParentGoods.ShowDeleteMessage = true;
            this.gvParentGoods.BeforeDeleteRow += new Torvoza.Controls.DevGridView.OnBeforeDeleteRowEventHander(this.gvParentGoods_BeforeDeleteRow);
            this.gvParentGoods.AfterDeleteRow += new Torvoza.Controls.DevGridView.OnAfterDeleteRowEventHander(this.gvParentGoods_AfterDeleteRow);
            this.gvParentGoods.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.gvParentGoods_InitNewRow);
            this.gvParentGoods.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvParentGoods_FocusedRowChanged);
            this.gvParentGoods.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvParentGoods_CellValueChanged);
            this.gvParentGoods.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvParentGoods_KeyDown);
            this.gvParentGoods.DoubleClick += new System.EventHandler(this.gvParentGoods_DoubleClick);
            this.gvParentGoods.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.gvParentGoods_ValidatingEditor);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(587, 22);
            this.label4.TabIndex = 7;
            this.label4.Text = "组合商品";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Location = new System.Drawing.Point(596, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(258, 22);
            this.label5.TabIndex = 8;
            this.label5.Text = "子商品";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 51.93798F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 48.06202F));
            this.tableLayoutPanel3.Controls.Add(this.dgChildSizeDetail, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.dgParentSizeDetail, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(46, 186);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(280, 100);
            this.tableLayoutPanel3.TabIndex = 4;
            this.tableLayoutPanel3.Visible = false;
            // 
            // dgChildSizeDetail
            // 
            this.dgChildSizeDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgChildSizeDetail.Location = new System.Drawing.Point(148, 3);
            this.dgChildSizeDetail.MainView = this.gvChildSizeDetail;
            this.dgChildSizeDetail.Name = "dgChildSizeDetail";
            this.dgChildSizeDetail.Size = new System.Drawing.Size(129, 44);
            this.dgChildSizeDetail.TabIndex = 2;
            this.dgChildSizeDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvChildSizeDetail});
            // 
            // gvChildSizeDetail
            // 
            this.gvChildSizeDetail.AllowAddRow = true;
            this.gvChildSizeDetail.AllowDeleteRow = true;
            this.gvChildSizeDetail.AllowSetEditColumnColor = true;
            this.gvChildSizeDetail.DisplayZeros = false;
            this.gvChildSizeDetail.GridControl = this.dgChildSizeDetail;
            this.gvChildSizeDetail.Name = "gvChildSizeDetail";
            this.gvChildSizeDetail.OptionsBehavior.Editable = false;
            this.gvChildSizeDetail.OptionsCustomization.AllowSort = false;
            this.gvChildSizeDetail.OptionsNavigation.AutoFocusNewRow = true;
            this.gvChildSizeDetail.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvChildSizeDetail.OptionsSelection.InvertSelection = true;
            this.gvChildSizeDetail.OptionsView.ColumnAutoWidth = false;
            this.gvChildSizeDetail.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvChildSizeDetail.OptionsView.ShowFooter = true;
            this.gvChildSizeDetail.OptionsView.ShowGroupPanel = false;
            this.gvChildSizeDetail.ShowDeleteMessage = true;
            // 
            // dgParentSizeDetail
            // 
            this.dgParentSizeDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgParentSizeDetail.Location = new System.Drawing.Point(3, 3);
            this.dgParentSizeDetail.MainView = this.gvParentSizeDetail;
            this.dgParentSizeDetail.Name = "dgParentSizeDetail";
            this.dgParentSizeDetail.Size = new System.Drawing.Size(139, 44);
            this.dgParentSizeDetail.TabIndex = 1;
            this.dgParentSizeDetail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvParentSizeDetail});
            // 
            // gvParentSizeDetail
            // 
            this.gvParentSizeDetail.AllowAddRow = true;
            this.gvParentSizeDetail.AllowDeleteRow = true;
            this.gvParentSizeDetail.AllowSetEditColumnColor = true;
            this.gvParentSizeDetail.DisplayZeros = false;
            this.gvParentSizeDetail.GridControl = this.dgParentSizeDetail;
            this.gvParentSizeDetail.Name = "gvParentSizeDetail";
            this.gvParentSizeDetail.OptionsBehavior.Editable = false;
            this.gvParentSizeDetail.OptionsCustomization.AllowSort = false;
            this.gvParentSizeDetail.OptionsNavigation.AutoFocusNewRow = true;
            this.gvParentSizeDetail.OptionsNavigation.EnterMoveNextColumn = true;
            this.gvParentSizeDetail.OptionsSelection.InvertSelection = true;
            this.gvParentSizeDetail.OptionsView.ColumnAutoWidth = false;
            this.gvParentSizeDetail.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvParentSizeDetail.OptionsView.ShowFooter = true;
            this.gvParentSizeDetail.OptionsView.ShowGroupPanel = false;
            this.gvParentSizeDetail.ShowDeleteMessage = true;
            // 
            // SetPackageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(863, 520);
            this.KeyPreview = true;
            this.Name = "SetPackageForm";
            this.Text = "组合商品包装单";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SetPackageForm_FormClosing);
            this.Load += new System.EventHandler(this.SetPackageForm_Load);
            this.xtraTabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuContext)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSetPackageID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deDate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtManual_ID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkPosted.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selSupply.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selWarehouse_No.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtRemark.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgChildGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentGoods)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentGoods)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgChildSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvChildSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgParentSizeDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvParentSizeDetail)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.TextEdit txtSetPackageID;
        private DevExpress.XtraEditors.TextEdit txtManual_ID;
        private DevExpress.XtraEditors.DateEdit deDate;
        private DevExpress.XtraEditors.CheckEdit chkPosted;
        private DevExpress.XtraEditors.SimpleButton btnFind;
        private SetPackageFilter SetPackageFilter1;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton btnQuery;
        private Torvoza.Report.Core.ReportControl reportControl1;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraEditors.MemoEdit txtRemark;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Torvoza.Controls.DevGridControl dgChildGoods;
        private Torvoza.Controls.DevGridView gvChildGoods;
        private Torvoza.Controls.DevGridControl dgParentGoods;
        private Torvoza.Controls.DevGridView gvParentGoods;
        private Torvoza.Controls.SelectControl selWarehouse_No;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private Torvoza.Controls.SelectControl selSupply;
        private System.Windows.Forms.LinkLabel linkLabel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Torvoza.Controls.DevGridControl dgParentSizeDetail;
        private Torvoza.Controls.DevGridView gvParentSizeDetail;
        private Torvoza.Controls.DevGridControl dgChildSizeDetail;
        private Torvoza.Controls.DevGridView gvChildSizeDetail;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
    }
}

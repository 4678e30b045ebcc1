/*
 * Builds the base bill form. A tab control fills the form with a list page (index 0) and a detail
 * page (index 1); a bar manager adds a top navigation bar, a bottom status bar and two popup
 * menus. The form tracks the current edit state and holds the list table. Subclasses override the
 * two find report properties that BillListController.Query uses to load the list.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;

namespace Torvoza.Core
{
    public class FormBill
    {
        /// <summary>
        /// 单据编辑状态
        /// </summary>
        public enum EditStatus
        {
            Browse,
            Modify,
            Append
        }
    }

    /// <summary>
    /// 单据窗体基类：列表页（xtraTabPage1）与明细页（xtraTabPage2），工具栏与状态栏
    /// </summary>
    public class FormBillNormalEx : XtraForm
    {
        /// <summary>
        /// Owns the image list, so it is disposed together with the form.
        /// </summary>
        private IContainer formComponents = new Container();
        protected internal XtraTabControl xtraTabControl1;
        protected internal XtraTabPage xtraTabPage1;
        protected internal XtraTabPage xtraTabPage2;
        protected internal ImageList imageList1;
        protected internal PopupMenu popupMenu1;
        protected internal PopupMenu popupMenuContext;
        protected internal BarManager barManager1;
        protected internal Bar barNavigation;
        protected internal Bar barStatus;

        public FormBillNormalEx()
        {
            xtraTabControl1 = new XtraTabControl();
            xtraTabPage1 = new XtraTabPage();
            xtraTabPage2 = new XtraTabPage();
            xtraTabPage1.Text = "列表";
            xtraTabPage2.Text = "明细";
            xtraTabControl1.Dock = DockStyle.Fill;
            xtraTabControl1.TabPages.Add(xtraTabPage1);
            xtraTabControl1.TabPages.Add(xtraTabPage2);
            Controls.Add(xtraTabControl1);

            imageList1 = new ImageList(formComponents);
            barManager1 = new BarManager();
            barManager1.Form = this;
            barManager1.Images = imageList1;
            barNavigation = new Bar(barManager1, "Navigation");
            barNavigation.DockStyle = BarDockStyle.Top;
            barStatus = new Bar(barManager1, "Status");
            barStatus.DockStyle = BarDockStyle.Bottom;
            popupMenu1 = new PopupMenu();
            popupMenu1.Manager = barManager1;
            popupMenuContext = new PopupMenu();
            popupMenuContext.Manager = barManager1;
            // Every new form starts in Browse status.
            CurrentEditStatus = FormBill.EditStatus.Browse;
        }

        public FormBill.EditStatus CurrentEditStatus { get; set; }

        /// <summary>
        /// 列表数据
        /// </summary>
        public DataTable DataSource { get; set; }

        public bool ShowContextMenu
        {
            // True only when the context menu has at least one item.
            get { return popupMenuContext.ItemLinks.Count > 0; }
        }

        /// <summary>
        /// Both return "" unless a subclass overrides them; BillListController.Query passes them to
        /// the find report.
        /// </summary>
        public virtual string FindReportDll { get { return ""; } }

        public virtual string FindReportModuleID { get { return ""; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                formComponents.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

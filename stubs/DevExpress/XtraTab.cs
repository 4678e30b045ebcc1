// Stand-in for DevExpress WinForms (not available here): tab control and tab pages on the standard TabControl.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// Maps tab selection onto the standard TabControl; SelectedPageChanged passes plain EventArgs
    /// here, not DevExpress's page-change arguments.
    /// </summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        public event EventHandler SelectedPageChanged;

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set
            {
                if (value != null && TabPages.Contains(value))
                {
                    SelectedTab = value;
                }
            }
        }

        public int SelectedTabPageIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedPageChanged != null)
            {
                SelectedPageChanged(this, e);
            }
        }
    }

    public class XtraTabPage : TabPage
    {
    }
}

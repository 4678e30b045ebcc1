// Stand-in for DevExpress WinForms (not available here): bar manager, bars shown as ToolStrip/StatusStrip, bar items and popup menus.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class BarManager : Component, ISupportInitialize
    {
        private Control form;

        public BarManager() => Bars = new BarCollection(this);

        public BarManager(IContainer container) : this() => container.Add(this);

        public Collection<Bar> Bars { get; }
        public object Images { get; set; }

        public Control Form
        {
            get => form;
            set
            {
                if (form != null) form.ControlAdded -= OnFormControlAdded;
                form = value;
                if (form != null) form.ControlAdded += OnFormControlAdded;
                foreach (Bar bar in Bars) bar.Rebuild();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal Image GetImage(int index)
        {
            // Images come only from an ImageList here, while DevExpress's BarManager.Images also
            // accepts its own image collections.
            ImageList list = Images as ImageList;
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }

        private void OnFormControlAdded(object sender, ControlEventArgs e)
        {
            // Strips are docked before the other controls, so they stay at the form's edges.
            foreach (Bar bar in Bars)
            {
                if (bar.StripOrNull != null && bar.StripOrNull != e.Control && bar.StripOrNull.Parent == form) bar.StripOrNull.SendToBack();
            }
        }

        private class BarCollection : Collection<Bar>
        {
            private readonly BarManager owner;

            public BarCollection(BarManager owner) => this.owner = owner;

            protected override void InsertItem(int index, Bar item)
            {
                if (Contains(item)) return;
                base.InsertItem(index, item);
                item.SetManager(owner);
            }
        }
    }

    public class BarItemLink
    {
        private bool beginGroup;

        internal BarItemLink(BarItem item, Bar bar)
        {
            Item = item;
            Bar = bar;
        }

        public BarItem Item { get; }
        public bool BeginGroup { get => beginGroup; set { beginGroup = value; Bar?.Rebuild(); } }
        internal Bar Bar { get; }
        internal BarManager Manager { get; set; }
        internal ToolStripItem ToolItem { get; set; }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
    }

    public class LinksCollection : BarItemLinkCollection
    {
    }

    public class Bar
    {
        private BarDockStyle dockStyle = BarDockStyle.Top;
        private BarManager manager;
        private ToolStrip strip;
        private string text;

        public Bar(BarManager manager, string name)
        {
            BarName = text = name;
            Manager = manager;
        }

        public string BarName { get; set; }
        public string Text { get => text; set { text = value; Rebuild(); } }
        public BarDockStyle DockStyle { get => dockStyle; set { dockStyle = value; Rebuild(); } }
        public LinksCollection ItemLinks { get; } = new LinksCollection();
        internal ToolStrip StripOrNull => strip;

        public BarManager Manager
        {
            get => manager;
            set
            {
                value?.Bars.Add(this);
                SetManager(value);
            }
        }

        public void AddItem(BarItem item)
        {
            BarItemLink link = new BarItemLink(item, this);
            ItemLinks.Add(link);
            item.Links.Add(link);
            Rebuild();
        }

        internal void SetManager(BarManager value)
        {
            manager = value;
            Rebuild();
        }

        internal ToolStrip Rebuild()
        {
            // Every change rebuilds the whole strip: a bottom bar becomes a WinForms StatusStrip
            // and any other bar a ToolStrip, whereas DevExpress draws bars in its own dock
            // controls.
            bool bottom = dockStyle == BarDockStyle.Bottom;
            if (strip == null || (strip is StatusStrip) != bottom)
            {
                strip?.Dispose();
                strip = bottom ? new StatusStrip() : new ToolStrip();
                // None, Left, Right and Standalone all dock at the top here, unlike DevExpress,
                // which places the bar where its dock style says.
                strip.Dock = bottom ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
            }
            strip.Name = BarName;
            strip.Text = text;
            strip.Items.Clear();
            BarItem.BuildItems(strip.Items, ItemLinks, manager, bottom ? 1 : 0);
            Control form = manager?.Form;
            if (form != null && strip.Parent != form)
            {
                form.Controls.Add(strip);
                strip.SendToBack();
            }
            return strip;
        }
    }

    public class BarItem : Component
    {
        private string caption = "";
        private int imageIndex = -1;
        private Image glyph;
        private BarItemVisibility visibility;
        private bool enabled = true;

        public event ItemClickEventHandler ItemClick;

        public string Caption { get => caption; set { caption = value ?? ""; Refresh(); } }
        public int ImageIndex { get => imageIndex; set { imageIndex = value; Refresh(); } }
        public Image Glyph { get => glyph; set { glyph = value; Refresh(); } }
        public BarItemVisibility Visibility { get => visibility; set { visibility = value; Refresh(); } }
        public bool Enabled { get => enabled; set { enabled = value; Refresh(); } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public BorderStyles Border { get; set; }
        public BarItemLinkCollection Links { get; } = new BarItemLinkCollection();

        public void PerformClick()
        {
            if (enabled) OnItemClick(Links.Count > 0 ? Links[0] : null);
        }

        internal void OnItemClick(BarItemLink link) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));

        // kind: 0 toolbar, 1 status bar, 2 menu.
        internal virtual ToolStripItem CreateToolItem(int kind) => kind == 2 ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();

        internal static void BuildItems(ToolStripItemCollection items, IList<BarItemLink> links, BarManager manager, int kind)
        {
            for (int i = 0; i < links.Count; i++)
            {
                BarItemLink link = links[i];
                if (link.BeginGroup && i > 0) items.Add(new ToolStripSeparator());
                link.ToolItem = link.Item.CreateToolItem(kind);
                link.ToolItem.Click += (s, e) => { if (link.Item.enabled) link.Item.OnItemClick(link); };
                link.Manager = manager;
                link.Item.Apply(link);
                items.Add(link.ToolItem);
            }
        }

        private void Refresh() => Links.ForEach(Apply);

        private void Apply(BarItemLink link)
        {
            ToolStripItem ti = link.ToolItem;
            if (ti == null) return;
            ti.Name = Name;
            ti.Text = caption;
            ti.Image = glyph ?? link.Manager?.GetImage(imageIndex);
            ti.Enabled = enabled;
            ti.Available = visibility != BarItemVisibility.Never;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateToolItem(int kind) => kind == 1 ? new ToolStripStatusLabel() : kind == 2 ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripLabel();
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip menu;

        public BarManager Manager { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public void AddItem(BarItem item)
        {
            BarItemLink link = new BarItemLink(item, null);
            ItemLinks.Add(link);
            item.Links.Add(link);
        }

        public void ShowPopup(Point screenPoint)
        {
            ItemLinks.ForEach(l => l.ToolItem = null);
            menu?.Dispose();
            // The popup is a WinForms ContextMenuStrip rebuilt on each call, not DevExpress's own
            // drawn menu.
            menu = new ContextMenuStrip();
            BarItem.BuildItems(menu.Items, ItemLinks, Manager, 2);
            menu.Show(screenPoint);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

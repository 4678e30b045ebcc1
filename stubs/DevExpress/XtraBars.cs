// Stand-in for DevExpress WinForms (not available here): bar manager, bars as ToolStrip/StatusStrip, bar items and popup menus.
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
        private readonly BarCollection bars;
        private Control form;

        public BarManager()
        {
            bars = new BarCollection(this);
        }

        public BarManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public Collection<Bar> Bars
        {
            get { return bars; }
        }

        public object Images { get; set; }

        public Control Form
        {
            get { return form; }
            set
            {
                if (form != null)
                {
                    form.ControlAdded -= OnFormControlAdded;
                }
                form = value;
                if (form != null)
                {
                    form.ControlAdded += OnFormControlAdded;
                }
                foreach (Bar bar in bars)
                {
                    bar.Rebuild();
                }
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
            ImageList list = Images as ImageList;
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }

        private void OnFormControlAdded(object sender, ControlEventArgs e)
        {
            foreach (Bar bar in bars)
            {
                if (bar.StripOrNull != null && bar.StripOrNull != e.Control && bar.StripOrNull.Parent == form)
                {
                    bar.StripOrNull.SendToBack();
                }
            }
        }

        private class BarCollection : Collection<Bar>
        {
            private readonly BarManager owner;

            public BarCollection(BarManager owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, Bar item)
            {
                if (Contains(item))
                {
                    return;
                }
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

        public BarItem Item { get; private set; }

        public bool BeginGroup
        {
            get { return beginGroup; }
            set
            {
                beginGroup = value;
                if (Bar != null)
                {
                    Bar.Rebuild();
                }
            }
        }

        internal Bar Bar { get; private set; }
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
        private readonly LinksCollection itemLinks = new LinksCollection();
        private BarDockStyle dockStyle = BarDockStyle.Top;
        private BarManager manager;
        private ToolStrip strip;
        private string text;

        public Bar(BarManager manager, string name)
        {
            BarName = name;
            text = name;
            Manager = manager;
        }

        public string BarName { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value; Rebuild(); }
        }

        public BarDockStyle DockStyle
        {
            get { return dockStyle; }
            set { dockStyle = value; Rebuild(); }
        }

        public BarManager Manager
        {
            get { return manager; }
            set
            {
                if (value != null)
                {
                    value.Bars.Add(this);
                }
                SetManager(value);
            }
        }

        public LinksCollection ItemLinks
        {
            get { return itemLinks; }
        }

        public ToolStrip Strip
        {
            get
            {
                if (strip == null)
                {
                    Rebuild();
                }
                return strip;
            }
        }

        internal ToolStrip StripOrNull
        {
            get { return strip; }
        }

        public void AddItem(BarItem item)
        {
            BarItemLink link = new BarItemLink(item, this);
            itemLinks.Add(link);
            item.Links.Add(link);
            Rebuild();
        }

        internal void SetManager(BarManager value)
        {
            manager = value;
            Rebuild();
        }

        internal void Rebuild()
        {
            bool bottom = dockStyle == BarDockStyle.Bottom;
            if (strip == null || (strip is StatusStrip) != bottom)
            {
                ToolStrip old = strip;
                strip = bottom ? new StatusStrip() : new ToolStrip();
                strip.Dock = bottom ? System.Windows.Forms.DockStyle.Bottom : System.Windows.Forms.DockStyle.Top;
                if (old != null)
                {
                    if (old.Parent != null)
                    {
                        old.Parent.Controls.Remove(old);
                    }
                    old.Dispose();
                }
            }
            strip.Name = BarName;
            strip.Text = text;
            strip.Items.Clear();
            BarItem.BuildItems(strip.Items, itemLinks, manager, bottom ? 1 : 0);
            Control form = manager == null ? null : manager.Form;
            if (form != null && strip.Parent != form)
            {
                form.Controls.Add(strip);
                strip.SendToBack();
            }
        }
    }

    public class BarItem : Component
    {
        private readonly BarItemLinkCollection links = new BarItemLinkCollection();
        private string caption = "";
        private int imageIndex = -1;
        private Image glyph;
        private BarItemVisibility visibility;
        private bool enabled = true;

        public event ItemClickEventHandler ItemClick;

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; Refresh(); }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; Refresh(); }
        }

        public Image Glyph
        {
            get { return glyph; }
            set { glyph = value; Refresh(); }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; Refresh(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Refresh(); }
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public BorderStyles Border { get; set; }

        public BarItemLinkCollection Links
        {
            get { return links; }
        }

        public void PerformClick()
        {
            if (enabled)
            {
                OnItemClick(links.Count > 0 ? links[0] : null);
            }
        }

        internal void OnItemClick(BarItemLink link)
        {
            if (ItemClick != null)
            {
                ItemClick(this, new ItemClickEventArgs(this, link));
            }
        }

        internal virtual ToolStripItem CreateToolItem(int kind)
        {
            return kind == 2 ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
        }

        internal static void BuildItems(ToolStripItemCollection items, IList<BarItemLink> links, BarManager manager, int kind)
        {
            for (int i = 0; i < links.Count; i++)
            {
                BarItemLink link = links[i];
                if (link.BeginGroup && i > 0)
                {
                    items.Add(new ToolStripSeparator());
                }
                ToolStripItem ti = link.Item.CreateToolItem(kind);
                ti.Click += delegate { if (link.Item.enabled) link.Item.OnItemClick(link); };
                link.ToolItem = ti;
                link.Manager = manager;
                link.Item.Apply(link);
                items.Add(ti);
            }
        }

        private void Refresh()
        {
            foreach (BarItemLink link in links)
            {
                Apply(link);
            }
        }

        private void Apply(BarItemLink link)
        {
            ToolStripItem ti = link.ToolItem;
            if (ti == null)
            {
                return;
            }
            ti.Name = Name;
            ti.Text = caption;
            ti.Image = glyph ?? (link.Manager == null ? null : link.Manager.GetImage(imageIndex));
            ti.Enabled = enabled;
            ti.Available = visibility != BarItemVisibility.Never;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateToolItem(int kind)
        {
            return kind == 1 ? new ToolStripStatusLabel() : kind == 2 ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripLabel();
        }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class PopupMenu : Component, ISupportInitialize
    {
        private readonly BarItemLinkCollection itemLinks = new BarItemLinkCollection();
        private ContextMenuStrip menu;

        public BarManager Manager { get; set; }

        public BarItemLinkCollection ItemLinks
        {
            get { return itemLinks; }
        }

        public void AddItem(BarItem item)
        {
            BarItemLink link = new BarItemLink(item, null);
            itemLinks.Add(link);
            item.Links.Add(link);
        }

        public void ShowPopup(Point screenPoint)
        {
            if (menu != null)
            {
                foreach (BarItemLink link in itemLinks)
                {
                    link.ToolItem = null;
                }
                menu.Dispose();
            }
            menu = new ContextMenuStrip();
            BarItem.BuildItems(menu.Items, itemLinks, Manager, 2);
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

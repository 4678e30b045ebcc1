/*
 * Builds the standard document buttons on a navigation bar, keeps them and any status-bar labels
 * in enum-keyed dictionaries, and enables or disables buttons by edit state. InitToolbarNormal
 * must run first, because lookups and state changes go through the dictionary and do nothing for
 * buttons not yet created. SetBarItemStatus re-enables Modify, Delete and Post when browsing, so
 * SetBarItemStatusByPost has to be called after it to keep a posted document locked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars;

namespace Torvoza.Core
{
    /// <summary>
    /// 工具栏按钮
    /// </summary>
    public enum ToolbarItems
    {
        /// <summary>
        /// Member names become bar item names and the suffix of access-right keys, so renaming one
        /// changes which right is checked.
        /// </summary>
        Up,
        Down,
        New,
        Modify,
        Delete,
        Save,
        Cancel,
        Post,
        Print,
        Export
    }

    /// <summary>
    /// 状态栏项目
    /// </summary>
    public enum StatusbarItems
    {
        TextOperator,
        StaticOperator,
        TextInputDate,
        StaticInputDate,
        TextModify,
        StaticModify,
        TextModifyDate,
        StaticModifyDate,
        TextPost,
        StaticPost,
        TextPostDate,
        StaticPostDate,
        StaticCharge,
        StaticChargeDate
    }

    /// <summary>
    /// 工具栏管理器：按钮的建立、查找与按编辑状态启用
    /// </summary>
    public class ToolbarManager
    {
        private Bar _BarNavigation;
        private ImageList _ImageList;
        private Bar _BarStatus;
        /// <summary>
        /// Keyed by enum value; adding the same value again replaces the entry while the earlier
        /// button stays on the bar.
        /// </summary>
        private Dictionary<ToolbarItems, BarItem> _ToolbarItems = new Dictionary<ToolbarItems, BarItem>();
        private Dictionary<StatusbarItems, BarItem> _StatusbarItems = new Dictionary<StatusbarItems, BarItem>();

        public ToolbarManager(Bar barNavigation, ImageList imageList, Bar barStatus)
        {
            _BarNavigation = barNavigation;
            _ImageList = imageList;
            _BarStatus = barStatus;
        }

        /// <summary>
        /// 建立常用按钮：上一张、下一张、新增、修改、删除、保存、撤消、审核、打印、导出
        /// </summary>
        public void InitToolbarNormal()
        {
            AddToolbarItem(ToolbarItems.Up, "上一张", "Previous");
            AddToolbarItem(ToolbarItems.Down, "下一张", "Next");
            AddToolbarItem(ToolbarItems.New, "新增", "New");
            AddToolbarItem(ToolbarItems.Modify, "修改", "Modify");
            AddToolbarItem(ToolbarItems.Delete, "删除", "Delete");
            AddToolbarItem(ToolbarItems.Save, "保存", "Save");
            AddToolbarItem(ToolbarItems.Cancel, "撤消", "Cancel");
            AddToolbarItem(ToolbarItems.Post, "审核", "Post");
            AddToolbarItem(ToolbarItems.Print, "打印", "Print");
            AddToolbarItem(ToolbarItems.Export, "导出", "Export");
            // In browse state New, Modify, Delete and Post are on and Save and Cancel are off; the
            // status methods never change Up, Down, Print or Export.
            SetBarItemStatus(FormBill.EditStatus.Browse);
        }

        private void AddToolbarItem(ToolbarItems item, string caption, string imageKey)
        {
            BarButtonItem barItem = new BarButtonItem();
            barItem.Caption = caption;
            barItem.Name = item.ToString();
            // IndexOfKey gives -1 for an unknown key, the same as having no image list, so the
            // button shows no image.
            barItem.ImageIndex = _ImageList == null ? -1 : _ImageList.Images.IndexOfKey(imageKey);
            _BarNavigation.AddItem(barItem);
            _ToolbarItems[item] = barItem;
        }

        public BarItem GetBarItem(ToolbarItems item)
        {
            BarItem barItem;
            // Returns null, not an exception, for a button that was never added.
            return _ToolbarItems.TryGetValue(item, out barItem) ? barItem : null;
        }

        public BarItem GetBarItem(StatusbarItems item)
        {
            BarItem barItem;
            return _StatusbarItems.TryGetValue(item, out barItem) ? barItem : null;
        }

        /// <summary>
        /// 在状态栏插入一个文字项目
        /// </summary>
        public BarItem InsertToolBarItem(Bar bar, string caption, Image glyph, object tag, StatusbarItems item)
        {
            BarStaticItem barItem = new BarStaticItem();
            barItem.Caption = caption;
            barItem.Name = item.ToString();
            barItem.Glyph = glyph;
            barItem.Tag = tag;
            bar.AddItem(barItem);
            // The label is registered under its enum value on whichever bar is passed in,
            // replacing any earlier label for that value.
            _StatusbarItems[item] = barItem;
            return barItem;
        }

        /// <summary>
        /// 浏览时新增、修改、删除、审核可用，保存、撤消不可用；编辑时相反
        /// </summary>
        public void SetBarItemStatus(FormBill.EditStatus status)
        {
            // Any status other than Browse counts as editing: Save and Cancel are turned on and
            // the other four are turned off.
            bool browse = status == FormBill.EditStatus.Browse;
            SetEnabled(browse, ToolbarItems.New, ToolbarItems.Modify, ToolbarItems.Delete, ToolbarItems.Post);
            SetEnabled(!browse, ToolbarItems.Save, ToolbarItems.Cancel);
        }

        /// <summary>
        /// 已审核的单据不可修改、删除、审核
        /// </summary>
        public void SetBarItemStatusByPost(bool posted)
        {
            // Passing false changes nothing, so this call never re-enables a button.
            if (posted)
            {
                SetEnabled(false, ToolbarItems.Modify, ToolbarItems.Delete, ToolbarItems.Post);
            }
        }

        /// <summary>
        /// 本单据没有记账按钮
        /// </summary>
        public void SetBarItemStatusByCharge(bool charged, bool posted)
        {
        }

        private void SetEnabled(bool enabled, params ToolbarItems[] items)
        {
            foreach (ToolbarItems item in items)
            {
                BarItem barItem = GetBarItem(item);
                if (barItem != null) barItem.Enabled = enabled;
            }
        }
    }
}

// Stand-in for DevExpress WinForms (not available here): editors (text, button, date, check, memo), repository items, editor buttons, XtraForm and XtraMessageBox.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Ellipsis, Combo, Close, Plus, Minus, Delete, OK, Search }

    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public class EditorButton
    {
        private string caption = "";
        private bool enabled = true, visible = true;

        internal event EventHandler Changed;

        public EditorButton()
        {
        }

        public EditorButton(ButtonPredefines kind) => Kind = kind;

        /// <summary>
        /// isLeft, imageLocation, appearance, superTip and enableImageTransparency are ignored, so
        /// every button docks on the right with the default look; DevExpress places isLeft buttons
        /// on the left and applies the other settings.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image,
            KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
        {
            Kind = kind;
            this.caption = caption ?? "";
            Width = width;
            this.enabled = enabled;
            this.visible = visible;
            Image = image;
            Shortcut = shortcut;
            ToolTip = toolTip;
            Tag = tag;
        }

        public ButtonPredefines Kind { get; set; } = ButtonPredefines.Ellipsis;
        public KeyShortcut Shortcut { get; set; }
        public object Tag { get; set; }
        public int Width { get; set; } = -1;
        public Image Image { get; set; }
        public string ToolTip { get; set; }
        public string Caption { get => caption; set { caption = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Enabled { get => enabled; set { enabled = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton b in buttons) Add(b);
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Changed += (s, e) => Changed?.Invoke(this, e);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) => Button = button;

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public BaseContainerValidateEditorEventArgs(object value) => Value = value;

        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; } = "";
    }

    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        private bool readOnly;

        internal event EventHandler PropertiesChanged;

        public bool ReadOnly { get => readOnly; set { readOnly = value; OnPropertiesChanged(); } }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void OnPropertiesChanged() => PropertiesChanged?.Invoke(this, EventArgs.Empty);
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        /// <summary>
        /// Buttons start empty here, so a new ButtonEdit or DateEdit shows no button until one is
        /// added, whereas DevExpress gives them a default ellipsis or drop-down button.
        /// </summary>
        public RepositoryItemButtonEdit() => Buttons.Changed += (s, e) => OnPropertiesChanged();

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        private RepositoryItemDateEdit calendarTimeProperties;

        public RepositoryItemDateEdit CalendarTimeProperties => calendarTimeProperties ?? (calendarTimeProperties = new RepositoryItemDateEdit());
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";

        public string Caption { get => caption; set { caption = value ?? ""; OnPropertiesChanged(); } }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemTextEdit
    {
        public Color LinkColor { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, MiddleCenter, MiddleLeft, MiddleRight, TopCenter, BottomCenter }

    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
        [DefaultValue(false)]
        public bool EnableIXtraResizeableControlInterfaceProxy { get; set; }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SimpleButton : Button
    {
    }

    public class BaseEdit : Control
    {
        private object editValue;
        private bool hooked;
        internal Control Inner;
        internal int Updating;

        public event EventHandler EditValueChanged;

        public BaseEdit()
        {
            Properties = CreateProperties();
            Properties.PropertiesChanged += (s, e) => { if (Inner != null) OnPropertiesChanged(); };
            Size = new Size(100, 20);
        }

        public RepositoryItem Properties { get; }

        [DefaultValue(false)]
        public bool EnterMoveNextControl { get; set; }

        [DefaultValue(false)]
        public bool AutoSizeInLayoutControl { get; set; }

        public new bool Focused => ContainsFocus;

        public override string Text { get => Inner == null ? base.Text : Inner.Text; set { if (Inner == null) base.Text = value; else Inner.Text = value; } }

        public virtual object EditValue
        {
            get => editValue;
            set
            {
                value = NormalizeValue(value);
                bool same = (IsEmpty(editValue) && IsEmpty(value)) || Equals(editValue, value);
                editValue = value;
                if (Updating == 0 && Inner != null)
                {
                    Updating++;
                    try
                    {
                        UpdateInner();
                    }
                    finally
                    {
                        Updating--;
                    }
                }
                if (!same) OnEditValueChanged(EventArgs.Empty);
            }
        }

        internal virtual RepositoryItem CreateProperties() => new RepositoryItem();

        internal virtual object NormalizeValue(object value) => value;

        internal virtual void UpdateInner()
        {
        }

        internal virtual void OnPropertiesChanged()
        {
        }

        internal static bool IsEmpty(object v) => v == null || v is DBNull || (v is string && ((string)v).Length == 0);

        internal void SetUserValue(object value)
        {
            Updating++;
            try
            {
                EditValue = value;
            }
            finally
            {
                Updating--;
            }
        }

        internal void HookInner(Control inner)
        {
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            inner.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(inner);
            OnPropertiesChanged();
        }

        protected virtual void OnEditValueChanged(EventArgs e)
        {
            EditValueChanged?.Invoke(this, e);
            foreach (Binding b in DataBindings)
            {
                PropertyDescriptor pd = BoundProperty(b);
                object cur = pd == null ? null : pd.GetValue(b.BindingManagerBase.Current);
                if (pd == null || pd.IsReadOnly || (IsEmpty(cur) && IsEmpty(editValue)) || Equals(cur, editValue)) continue;
                try
                {
                    pd.SetValue(b.BindingManagerBase.Current, ToType(editValue, pd.PropertyType));
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            HookBindings();
        }

        private void HookBindings()
        {
            if (!hooked) DataBindings.CollectionChanged += (s, e) => HookBindings();
            hooked = true;
            foreach (Binding b in DataBindings)
            {
                IBindingList list = (b.BindingManagerBase as CurrencyManager)?.List as IBindingList;
                if (list == null) continue;
                list.ListChanged -= OnBoundListChanged;
                list.ListChanged += OnBoundListChanged;
            }
        }

        private void OnBoundListChanged(object sender, ListChangedEventArgs e)
        {
            foreach (Binding b in DataBindings)
            {
                PropertyDescriptor pd = BoundProperty(b);
                object v = pd == null ? null : pd.GetValue(b.BindingManagerBase.Current);
                // A list with no row leaves the bound property empty, as WinForms binding does on .NET.
                if (b.BindingManagerBase != null && b.BindingManagerBase.Count == 0) TypeDescriptor.GetProperties(this)[b.PropertyName]?.SetValue(this, null);
                else if (pd != null && !(IsEmpty(v) && IsEmpty(editValue)) && !Equals(v, editValue)) EditValue = v;
            }
        }

        private static PropertyDescriptor BoundProperty(Binding b)
        {
            BindingManagerBase m = b.BindingManagerBase;
            if (b.PropertyName != "EditValue" || m == null || m.Position < 0 || m.Position >= m.Count) return null;
            return m.GetItemProperties().Find(b.BindingMemberInfo.BindingField, true);
        }

        internal static object ToType(object v, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (v == null || v is DBNull) return DBNull.Value;
            if (t.IsInstanceOfType(v) || t == typeof(object)) return v;
            if (t == typeof(string)) return Convert.ToString(v, CultureInfo.CurrentCulture);
            string s = (v as string)?.Trim();
            if (s == "") return DBNull.Value;
            if (t == typeof(bool) && (s == "0" || s == "1")) return s == "1";
            if (s != null && (t.IsPrimitive || t == typeof(decimal))) v = decimal.Parse(s, NumberStyles.Any, CultureInfo.CurrentCulture);
            return Convert.ChangeType(v, t, CultureInfo.CurrentCulture);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Inner != null && Inner.CanFocus) Inner.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) => ProcessEditorKey(keyData) || base.ProcessCmdKey(ref msg, keyData);

        internal virtual bool ProcessEditorKey(Keys keyData)
        {
            if (keyData != Keys.Enter || !EnterMoveNextControl) return false;
            (FindForm() ?? Parent)?.SelectNextControl(Inner ?? this, true, true, true, true);
            return true;
        }
    }

    public class TextEdit : BaseEdit
    {
        internal readonly TextBox Box = new TextBox();

        public TextEdit()
        {
            Box.TextChanged += (s, e) => { if (Updating == 0) OnBoxTextChanged(); };
            Box.Leave += (s, e) => OnBoxLeave();
            HookInner(Box);
        }

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        internal override RepositoryItem CreateProperties() => new RepositoryItemTextEdit();

        internal virtual string FormatValue(object value) => FormatInfo.Format(value, null);

        internal virtual void OnBoxTextChanged() => SetUserValue(Box.Text);

        internal virtual void OnBoxLeave()
        {
        }

        internal override void UpdateInner()
        {
            string text = FormatValue(EditValue);
            if (Box.Text != text) Box.Text = text;
        }

        internal override void OnPropertiesChanged() => Box.ReadOnly = Properties.ReadOnly;
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Box.Multiline = Box.AcceptsReturn = true;
            Box.ScrollBars = ScrollBars.Vertical;
        }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        internal override RepositoryItem CreateProperties() => new RepositoryItemMemoEdit();
    }

    public class ButtonEdit : TextEdit
    {
        private readonly List<Button> buttons = new List<Button>();

        public event ButtonPressedEventHandler ButtonClick;

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        internal override RepositoryItem CreateProperties() => new RepositoryItemButtonEdit();

        internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            buttons.ForEach(b => b.Dispose());
            buttons.Clear();
            foreach (EditorButton eb in Properties.Buttons)
            {
                Button b = new Button { Name = "EditorButton" + buttons.Count, Tag = eb, TabStop = false, Dock = DockStyle.Right, Padding = Padding.Empty };
                b.Font = new Font(Font.FontFamily, 7f);
                b.Width = eb.Width > 0 ? eb.Width : 20;
                b.Visible = eb.Visible;
                b.Enabled = eb.Enabled;
                b.Image = eb.Image;
                // Predefined kinds are shown as text: ▼ for Combo, ... for Ellipsis and the first
                // letter of the kind name otherwise, where DevExpress draws glyphs.
                b.Text = eb.Image != null ? "" : eb.Caption.Length > 0 ? eb.Caption : eb.Kind == ButtonPredefines.Combo ? "▼" : eb.Kind == ButtonPredefines.Ellipsis ? "..." : eb.Kind.ToString().Substring(0, 1);
                b.Click += (s, e) => OnClickButton((EditorButton)((Button)s).Tag);
                Controls.Add(b);
                buttons.Add(b);
            }
        }

        protected virtual void OnClickButton(EditorButton b) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs(b));

        internal override bool ProcessEditorKey(Keys keyData)
        {
            EditorButton eb = Properties.Buttons.FirstOrDefault(b => b.Shortcut != null && b.Shortcut.Key == keyData && b.Enabled && b.Visible);
            if (eb == null) return base.ProcessEditorKey(keyData);
            OnClickButton(eb);
            return true;
        }
    }

    public class DateEdit : ButtonEdit
    {
        /// <summary>
        /// Typed dates are accepted only in these patterns and are shown as yyyy-MM-dd, while
        /// DevExpress parses and displays dates by the editor's mask and format settings.
        /// </summary>
        private static readonly string[] Formats = { "yyyy-MM-dd", "yyyy-M-d", "yyyyMMdd", "yyyy/M/d", "yyyy-MM-dd HH:mm:ss", "yyyy-M-d H:m:s" };

        public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;

        public DateTime DateTime { get => EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; set => EditValue = value == DateTime.MinValue ? null : (object)value; }

        internal override RepositoryItem CreateProperties() => new RepositoryItemDateEdit();

        internal override object NormalizeValue(object value)
        {
            DateTime d;
            string s = value as string;
            if (s == null) return value;
            return DateTime.TryParseExact(s.Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? (object)d : null;
        }

        internal override string FormatValue(object value) => value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : "";

        internal override void OnBoxTextChanged()
        {
            object d = NormalizeValue(Box.Text);
            if (d != null || Box.Text.Trim().Length == 0) SetUserValue(d);
        }

        internal override void OnBoxLeave()
        {
            Updating++;
            UpdateInner();
            Updating--;
        }

        protected override void OnClickButton(EditorButton b)
        {
            if (b.Kind == ButtonPredefines.Combo) ShowCalendar();
            base.OnClickButton(b);
        }

        internal override bool ProcessEditorKey(Keys keyData)
        {
            // Only Alt+Down opens the calendar here, while DevExpress date editors also open their
            // drop-down on F4.
            if (keyData != (Keys.Alt | Keys.Down)) return base.ProcessEditorKey(keyData);
            ShowCalendar();
            return true;
        }

        private void ShowCalendar()
        {
            if (Properties.ReadOnly) return;
            MonthCalendar cal = new MonthCalendar { MaxSelectionCount = 1 };
            if (EditValue is DateTime) cal.SetDate((DateTime)EditValue);
            ToolStripDropDown drop = new ToolStripDropDown { Padding = Padding.Empty };
            drop.Items.Add(new ToolStripControlHost(cal) { Margin = Padding.Empty });
            cal.DateSelected += (s, e) =>
            {
                EditValue = e.Start.Date;
                drop.Close();
            };
            drop.Show(this, new Point(0, Height));
        }
    }

    public class CheckEdit : BaseEdit
    {
        internal readonly CheckBox Box = new CheckBox();

        public event EventHandler CheckedChanged;

        public CheckEdit()
        {
            Box.CheckedChanged += (s, e) => { if (Updating == 0) SetUserValue(Box.Checked); };
            HookInner(Box);
        }

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

        public bool Checked { get => ToBool(EditValue); set => EditValue = value; }

        public override string Text { get => Properties.Caption; set => Properties.Caption = value; }

        internal override RepositoryItem CreateProperties() => new RepositoryItemCheckEdit();

        internal override void UpdateInner() => Box.Checked = ToBool(EditValue);

        internal override void OnPropertiesChanged()
        {
            Box.AutoCheck = !Properties.ReadOnly;
            Box.Text = Properties.Caption;
        }

        protected override void OnEditValueChanged(EventArgs e)
        {
            base.OnEditValueChanged(e);
            CheckedChanged?.Invoke(this, e);
        }

        private static bool ToBool(object v)
        {
            try
            {
                return !IsEmpty(v) && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => Show(null, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

        public static DialogResult Show(string text, string caption) => Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => Show(null, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
            => Show(null, text, caption, buttons, icon, defaultButton);

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
            => Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);

        private static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            DialogResult[] answers = buttons == MessageBoxButtons.OKCancel ? new[] { DialogResult.OK, DialogResult.Cancel }
                : buttons == MessageBoxButtons.YesNo ? new[] { DialogResult.Yes, DialogResult.No }
                : buttons == MessageBoxButtons.YesNoCancel ? new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }
                : buttons == MessageBoxButtons.RetryCancel ? new[] { DialogResult.Retry, DialogResult.Cancel }
                : buttons == MessageBoxButtons.AbortRetryIgnore ? new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }
                : new[] { DialogResult.OK };
            Icon sysIcon = icon == MessageBoxIcon.Question ? SystemIcons.Question : icon == MessageBoxIcon.Information ? SystemIcons.Information
                : icon == MessageBoxIcon.Warning ? SystemIcons.Warning : icon == MessageBoxIcon.Error ? SystemIcons.Error : null;
            // A plain WinForms dialog with a fixed layout and system icons, unlike DevExpress's
            // skinned message form.
            using (XtraForm form = new XtraForm())
            {
                form.Name = "XtraMessageBoxForm";
                form.Text = caption ?? "";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                int left = sysIcon == null ? 16 : 60;
                if (sysIcon != null) form.Controls.Add(new PictureBox { Image = sysIcon.ToBitmap(), Bounds = new Rectangle(16, 16, 32, 32) });
                Label label = new Label { Name = "lblMessage", AutoSize = true, MaximumSize = new Size(420, 0), Text = text ?? "", Location = new Point(left, 20) };
                form.Controls.Add(label);
                int width = Math.Max(left + label.PreferredSize.Width + 20, answers.Length * 81 + 24);
                int top = Math.Max(20 + label.PreferredSize.Height, 48) + 16;
                int index = Math.Min(defaultButton == MessageBoxDefaultButton.Button2 ? 1 : defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0, answers.Length - 1);
                for (int i = 0; i < answers.Length; i++)
                {
                    // Captions come from this fixed array, indexed by the DialogResult value less
                    // one, whereas DevExpress takes button captions from its localizer.
                    string[] texts = { "确定", "取消", "中止", "重试", "忽略", "是", "否" };
                    Button b = new Button { Name = answers[i].ToString(), Text = texts[(int)answers[i] - 1], DialogResult = answers[i] };
                    b.Bounds = new Rectangle(width - answers.Length * 81 - 12 + i * 81, top, 75, 25);
                    form.Controls.Add(b);
                    if (i == index)
                    {
                        form.AcceptButton = b;
                        form.ActiveControl = b;
                    }
                    if (answers[i] == DialogResult.Cancel || answers.Length == 1) form.CancelButton = b;
                }
                form.ClientSize = new Size(width, top + 37);
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }
    }
}

// Stand-in for DevExpress WinForms (not available here): editors (text, button, date, check, memo), repository items, editor buttons, XtraForm and XtraMessageBox.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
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
        private bool enabled = true;
        private bool visible = true;

        internal event EventHandler Changed;

        public EditorButton() : this(ButtonPredefines.Ellipsis)
        {
        }

        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
            Width = -1;
        }

        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency) : this(kind)
        {
            this.caption = caption ?? "";
            Width = width;
            this.enabled = enabled;
            this.visible = visible;
            Image = image;
            Shortcut = shortcut;
            ToolTip = toolTip;
            Tag = tag;
        }

        public ButtonPredefines Kind { get; set; }
        public KeyShortcut Shortcut { get; set; }
        public object Tag { get; set; }
        public int Width { get; set; }
        public Image Image { get; set; }
        public string ToolTip { get; set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; OnChanged(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        internal event EventHandler Changed;

        public void AddRange(EditorButton[] buttons)
        {
            foreach (EditorButton b in buttons)
            {
                Add(b);
            }
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            item.Changed += OnChanged;
            OnChanged(this, EventArgs.Empty);
        }

        protected override void SetItem(int index, EditorButton item)
        {
            base.SetItem(index, item);
            item.Changed += OnChanged;
            OnChanged(this, EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnChanged(this, EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnChanged(this, EventArgs.Empty);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public BaseContainerValidateEditorEventArgs(object value)
        {
            Value = value;
            Valid = true;
            ErrorText = "";
        }

        public object Value { get; set; }
        public bool Valid { get; set; }
        public string ErrorText { get; set; }
    }

    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        private bool readOnly;

        internal event EventHandler PropertiesChanged;

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; OnPropertiesChanged(); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void OnPropertiesChanged()
        {
            if (PropertiesChanged != null)
            {
                PropertiesChanged(this, EventArgs.Empty);
            }
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();

        public RepositoryItemButtonEdit()
        {
            buttons.Changed += delegate { OnPropertiesChanged(); };
        }

        public EditorButtonCollection Buttons
        {
            get { return buttons; }
        }
    }

    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        private RepositoryItemDateEdit calendarTimeProperties;

        public RepositoryItemDateEdit CalendarTimeProperties
        {
            get
            {
                if (calendarTimeProperties == null)
                {
                    calendarTimeProperties = new RepositoryItemDateEdit();
                }
                return calendarTimeProperties;
            }
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? ""; OnPropertiesChanged(); }
        }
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
        private readonly RepositoryItem properties;
        private object editValue;
        internal Control Inner;
        internal int Updating;
        private bool hooked;

        public event EventHandler EditValueChanged;

        public BaseEdit()
        {
            properties = CreateProperties();
            properties.PropertiesChanged += delegate { if (Inner != null) OnPropertiesChanged(); };
            Size = new Size(100, 20);
        }

        public RepositoryItem Properties
        {
            get { return properties; }
        }

        [DefaultValue(false)]
        public bool EnterMoveNextControl { get; set; }

        [DefaultValue(false)]
        public bool AutoSizeInLayoutControl { get; set; }

        public new bool Focused
        {
            get { return ContainsFocus; }
        }

        public virtual object EditValue
        {
            get { return editValue; }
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
                if (!same)
                {
                    OnEditValueChanged(EventArgs.Empty);
                }
            }
        }

        public override string Text
        {
            get { return Inner == null ? base.Text : Inner.Text; }
            set
            {
                if (Inner == null)
                {
                    base.Text = value;
                }
                else
                {
                    Inner.Text = value;
                }
            }
        }

        internal virtual RepositoryItem CreateProperties()
        {
            return new RepositoryItem();
        }

        internal virtual object NormalizeValue(object value)
        {
            return value;
        }

        internal virtual void UpdateInner()
        {
        }

        internal virtual void OnPropertiesChanged()
        {
        }

        internal static bool IsEmpty(object v)
        {
            return v == null || v is DBNull || (v is string && ((string)v).Length == 0);
        }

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
            inner.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
            inner.KeyPress += delegate(object s, KeyPressEventArgs e) { OnKeyPress(e); };
            inner.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
            inner.DoubleClick += delegate(object s, EventArgs e) { OnDoubleClick(e); };
            inner.TextChanged += delegate(object s, EventArgs e) { OnTextChanged(e); };
            Controls.Add(inner);
            OnPropertiesChanged();
        }

        protected virtual void OnEditValueChanged(EventArgs e)
        {
            if (EditValueChanged != null)
            {
                EditValueChanged(this, e);
            }
            PushToBindings();
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            base.OnBindingContextChanged(e);
            HookBindings();
        }

        private void HookBindings()
        {
            if (!hooked)
            {
                hooked = true;
                DataBindings.CollectionChanged += delegate { HookBindings(); };
            }
            foreach (Binding b in DataBindings)
            {
                CurrencyManager m = b.BindingManagerBase as CurrencyManager;
                IBindingList list = m == null ? null : m.List as IBindingList;
                if (b.PropertyName == "EditValue" && list != null)
                {
                    list.ListChanged -= OnBoundListChanged;
                    list.ListChanged += OnBoundListChanged;
                }
            }
        }

        private void OnBoundListChanged(object sender, ListChangedEventArgs e)
        {
            foreach (Binding b in DataBindings)
            {
                BindingManagerBase m = b.BindingManagerBase;
                if (b.PropertyName != "EditValue" || m == null || m.Position < 0 || m.Position >= m.Count)
                {
                    continue;
                }
                PropertyDescriptor pd = m.GetItemProperties().Find(b.BindingMemberInfo.BindingField, true);
                object v = pd == null ? null : pd.GetValue(m.Current);
                if (pd != null && !(IsEmpty(v) && IsEmpty(editValue)) && !Equals(v, editValue))
                {
                    EditValue = v;
                }
            }
        }

        private void PushToBindings()
        {
            foreach (Binding b in DataBindings)
            {
                BindingManagerBase m = b.BindingManagerBase;
                if (b.PropertyName != "EditValue" || m == null || m.Count == 0 || m.Position < 0)
                {
                    continue;
                }
                try
                {
                    object item = m.Current;
                    PropertyDescriptor pd = m.GetItemProperties().Find(b.BindingMemberInfo.BindingField, true);
                    if (pd == null || pd.IsReadOnly)
                    {
                        continue;
                    }
                    object cur = pd.GetValue(item);
                    if ((IsEmpty(cur) && IsEmpty(editValue)) || Equals(cur, editValue))
                    {
                        continue;
                    }
                    pd.SetValue(item, ToType(editValue, pd.PropertyType));
                }
                catch (Exception)
                {
                }
            }
        }

        internal static object ToType(object v, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (v == null || v is DBNull)
            {
                return DBNull.Value;
            }
            if (t.IsInstanceOfType(v) || t == typeof(object))
            {
                return v;
            }
            if (t == typeof(string))
            {
                return Convert.ToString(v, CultureInfo.CurrentCulture);
            }
            string s = v as string;
            if (s != null)
            {
                s = s.Trim();
                if (s.Length == 0)
                {
                    return DBNull.Value;
                }
                if (t == typeof(bool) && (s == "0" || s == "1"))
                {
                    return s == "1";
                }
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    v = decimal.Parse(s, NumberStyles.Any, CultureInfo.CurrentCulture);
                }
            }
            return Convert.ChangeType(v, t, CultureInfo.CurrentCulture);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (Inner != null && Inner.CanFocus)
            {
                Inner.Focus();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ProcessEditorKey(keyData))
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        internal virtual bool ProcessEditorKey(Keys keyData)
        {
            if (keyData == Keys.Enter && EnterMoveNextControl)
            {
                Control root = FindForm() ?? (Control)Parent;
                if (root != null)
                {
                    root.SelectNextControl(Inner ?? this, true, true, true, true);
                }
                return true;
            }
            return false;
        }
    }

    public class TextEdit : BaseEdit
    {
        internal readonly TextBox Box = new TextBox();

        public TextEdit()
        {
            Box.TextChanged += delegate { if (Updating == 0) OnBoxTextChanged(); };
            Box.Leave += delegate { OnBoxLeave(); };
            HookInner(Box);
        }

        public new RepositoryItemTextEdit Properties
        {
            get { return (RepositoryItemTextEdit)base.Properties; }
        }

        internal override RepositoryItem CreateProperties()
        {
            return new RepositoryItemTextEdit();
        }

        internal virtual string FormatValue(object value)
        {
            return FormatInfo.Format(value, null);
        }

        internal virtual void OnBoxTextChanged()
        {
            SetUserValue(Box.Text);
        }

        internal virtual void OnBoxLeave()
        {
        }

        internal override void UpdateInner()
        {
            string text = FormatValue(EditValue);
            if (Box.Text != text)
            {
                Box.Text = text;
            }
        }

        internal override void OnPropertiesChanged()
        {
            Box.ReadOnly = Properties.ReadOnly;
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Box.Multiline = true;
            Box.AcceptsReturn = true;
            Box.ScrollBars = ScrollBars.Vertical;
        }

        public new RepositoryItemMemoEdit Properties
        {
            get { return (RepositoryItemMemoEdit)base.Properties; }
        }

        internal override RepositoryItem CreateProperties()
        {
            return new RepositoryItemMemoEdit();
        }
    }

    public class ButtonEdit : TextEdit
    {
        private readonly List<Button> buttons = new List<Button>();

        public event ButtonPressedEventHandler ButtonClick;

        public new RepositoryItemButtonEdit Properties
        {
            get { return (RepositoryItemButtonEdit)base.Properties; }
        }

        internal override RepositoryItem CreateProperties()
        {
            return new RepositoryItemButtonEdit();
        }

        internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            foreach (Button b in buttons)
            {
                Controls.Remove(b);
                b.Dispose();
            }
            buttons.Clear();
            foreach (EditorButton eb in Properties.Buttons)
            {
                EditorButton current = eb;
                Button b = new Button();
                b.Name = "EditorButton" + buttons.Count;
                b.Tag = eb;
                b.TabStop = false;
                b.Dock = DockStyle.Right;
                b.Width = eb.Width > 0 ? eb.Width : 20;
                b.Padding = Padding.Empty;
                b.Font = new Font(Font.FontFamily, 7f);
                b.Visible = eb.Visible;
                b.Enabled = eb.Enabled;
                b.Image = eb.Image;
                b.Text = eb.Image != null ? "" : eb.Caption.Length > 0 ? eb.Caption : eb.Kind == ButtonPredefines.Combo ? "▼" : eb.Kind == ButtonPredefines.Ellipsis ? "..." : eb.Kind.ToString().Substring(0, 1);
                b.Click += delegate { OnClickButton(current); };
                Controls.Add(b);
                buttons.Add(b);
            }
        }

        protected virtual void OnClickButton(EditorButton b)
        {
            if (ButtonClick != null)
            {
                ButtonClick(this, new ButtonPressedEventArgs(b));
            }
        }

        internal override bool ProcessEditorKey(Keys keyData)
        {
            foreach (EditorButton eb in Properties.Buttons)
            {
                if (eb.Shortcut != null && eb.Shortcut.Key == keyData && eb.Enabled && eb.Visible)
                {
                    OnClickButton(eb);
                    return true;
                }
            }
            return base.ProcessEditorKey(keyData);
        }
    }

    public class DateEdit : ButtonEdit
    {
        private static readonly string[] Formats = { "yyyy-MM-dd", "yyyy-M-d", "yyyyMMdd", "yyyy/M/d", "yyyy-MM-dd HH:mm:ss", "yyyy-M-d H:m:s" };

        public new RepositoryItemDateEdit Properties
        {
            get { return (RepositoryItemDateEdit)base.Properties; }
        }

        public DateTime DateTime
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set { EditValue = value == DateTime.MinValue ? null : (object)value; }
        }

        internal override RepositoryItem CreateProperties()
        {
            return new RepositoryItemDateEdit();
        }

        internal override object NormalizeValue(object value)
        {
            string s = value as string;
            if (s == null)
            {
                return value;
            }
            DateTime d;
            return DateTime.TryParseExact(s.Trim(), Formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? (object)d : null;
        }

        internal override string FormatValue(object value)
        {
            return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : "";
        }

        internal override void OnBoxTextChanged()
        {
            string s = Box.Text.Trim();
            object d = NormalizeValue(s);
            if (s.Length == 0 || d != null)
            {
                SetUserValue(d);
            }
        }

        internal override void OnBoxLeave()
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

        protected override void OnClickButton(EditorButton b)
        {
            if (b.Kind == ButtonPredefines.Combo && !Properties.ReadOnly)
            {
                ShowCalendar();
            }
            base.OnClickButton(b);
        }

        internal override bool ProcessEditorKey(Keys keyData)
        {
            if (keyData == (Keys.Alt | Keys.Down) && !Properties.ReadOnly)
            {
                ShowCalendar();
                return true;
            }
            return base.ProcessEditorKey(keyData);
        }

        private void ShowCalendar()
        {
            MonthCalendar cal = new MonthCalendar();
            cal.MaxSelectionCount = 1;
            if (EditValue is DateTime)
            {
                cal.SetDate((DateTime)EditValue);
            }
            ToolStripDropDown drop = new ToolStripDropDown();
            drop.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(cal);
            host.Margin = Padding.Empty;
            drop.Items.Add(host);
            cal.DateSelected += delegate(object s, DateRangeEventArgs e)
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
            Box.CheckedChanged += delegate { if (Updating == 0) SetUserValue(Box.Checked); };
            HookInner(Box);
        }

        public new RepositoryItemCheckEdit Properties
        {
            get { return (RepositoryItemCheckEdit)base.Properties; }
        }

        public bool Checked
        {
            get { return ToBool(EditValue); }
            set { EditValue = value; }
        }

        public override string Text
        {
            get { return Properties.Caption; }
            set { Properties.Caption = value; }
        }

        internal override RepositoryItem CreateProperties()
        {
            return new RepositoryItemCheckEdit();
        }

        internal override void UpdateInner()
        {
            Box.Checked = ToBool(EditValue);
        }

        internal override void OnPropertiesChanged()
        {
            Box.AutoCheck = !Properties.ReadOnly;
            Box.Text = Properties.Caption;
        }

        protected override void OnEditValueChanged(EventArgs e)
        {
            base.OnEditValueChanged(e);
            if (CheckedChanged != null)
            {
                CheckedChanged(this, e);
            }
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
        public static DialogResult Show(string text)
        {
            return Show(null, text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(null, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(null, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(null, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return Show(null, text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        private static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            DialogResult[] answers;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: answers = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: answers = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.YesNoCancel: answers = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.RetryCancel: answers = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: answers = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                default: answers = new[] { DialogResult.OK }; break;
            }
            using (XtraForm form = new XtraForm())
            {
                form.Name = "XtraMessageBoxForm";
                form.Text = caption ?? "";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                int left = 16;
                Icon sysIcon = icon == MessageBoxIcon.Question ? SystemIcons.Question : icon == MessageBoxIcon.Information ? SystemIcons.Information
                    : icon == MessageBoxIcon.Warning ? SystemIcons.Warning : icon == MessageBoxIcon.Error ? SystemIcons.Error : null;
                if (sysIcon != null)
                {
                    PictureBox pic = new PictureBox();
                    pic.Image = sysIcon.ToBitmap();
                    pic.Bounds = new Rectangle(16, 16, 32, 32);
                    form.Controls.Add(pic);
                    left = 60;
                }
                Label label = new Label();
                label.Name = "lblMessage";
                label.AutoSize = true;
                label.MaximumSize = new Size(420, 0);
                label.Text = text ?? "";
                label.Location = new Point(left, 20);
                form.Controls.Add(label);
                Size textSize = label.PreferredSize;
                int buttonsWidth = answers.Length * 81;
                int width = Math.Max(left + textSize.Width + 20, buttonsWidth + 24);
                int top = Math.Max(20 + textSize.Height, 48) + 16;
                int index = defaultButton == MessageBoxDefaultButton.Button2 ? 1 : defaultButton == MessageBoxDefaultButton.Button3 ? 2 : 0;
                for (int i = 0; i < answers.Length; i++)
                {
                    Button b = new Button();
                    b.Name = answers[i].ToString();
                    b.Text = ButtonText(answers[i]);
                    b.DialogResult = answers[i];
                    b.Bounds = new Rectangle(width - buttonsWidth - 12 + i * 81, top, 75, 25);
                    form.Controls.Add(b);
                    if (i == Math.Min(index, answers.Length - 1))
                    {
                        form.AcceptButton = b;
                        form.ActiveControl = b;
                    }
                    if (answers[i] == DialogResult.Cancel || answers.Length == 1)
                    {
                        form.CancelButton = b;
                    }
                }
                form.ClientSize = new Size(width, top + 37);
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }

        private static string ButtonText(DialogResult r)
        {
            switch (r)
            {
                case DialogResult.OK: return "确定";
                case DialogResult.Cancel: return "取消";
                case DialogResult.Yes: return "是";
                case DialogResult.No: return "否";
                case DialogResult.Retry: return "重试";
                case DialogResult.Abort: return "中止";
                default: return "忽略";
            }
        }
    }
}

// Stand-in for DevExpress WinForms (not available here): appearance, shortcut and format helpers, summary types.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Holds only back color, fore color and font, while DevExpress's AppearanceObject also has a
    /// second gradient color, text options and more.
    /// </summary>
    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }

    public class SuperToolTip
    {
    }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; private set; }
    }

    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    public enum FormatType { None, Numeric, DateTime, Custom }


    public class FormatInfo
    {
        public FormatInfo()
        {
            FormatString = "";
        }

        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        internal static string Format(object value, string format)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            if (!string.IsNullOrEmpty(format))
            {
                if (format.Contains("{"))
                {
                    return string.Format(CultureInfo.CurrentCulture, format, value);
                }
                IFormattable f = value as IFormattable;
                if (f != null)
                {
                    return f.ToString(format, CultureInfo.CurrentCulture);
                }
            }
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

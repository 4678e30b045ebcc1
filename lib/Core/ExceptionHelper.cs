/*
 * Shows an error message box with an OK button, and puts the detail, when given, under the message
 * after a blank line.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Torvoza.Core
{
    /// <summary>
    /// 异常信息提示
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>显示错误信息，detail（如异常堆栈）可为空</summary>
        public static void ShowMessage(string message, string caption, string detail = null)
        {
            XtraMessageBox.Show(String.IsNullOrEmpty(detail) ? message : message + Environment.NewLine + Environment.NewLine + detail,
                                caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

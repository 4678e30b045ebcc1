/*
 * Shows a small fixed dialog with a progress bar for batch work. The caller sets ProgressBarLength
 * to the item count and then calls SetProgressValue once per item. The counter is kept apart from
 * the bar, so it can go past the maximum while the bar stops at full.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Torvoza.Core
{
    /// <summary>
    /// 批量处理时的等待窗体（进度条）
    /// </summary>
    public class FormWaiting : XtraForm
    {
        private readonly ProgressBar progressBar = new ProgressBar();
        private int _ProgressValue;

        public FormWaiting()
        {
            progressBar.Name = "progressBar";
            progressBar.Dock = DockStyle.Fill;
            Padding = new Padding(12);
            Controls.Add(progressBar);
            ClientSize = new Size(320, 48);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = LanguageManager.GetLanguage("Common", "PleaseWaiting", "正在处理，请稍候...");
        }

        /// <summary>进度条总长度（待处理的单据数）</summary>
        public int ProgressBarLength
        {
            get { return progressBar.Maximum; }
            set
            {
                // Setting a length resets both the counter and the bar to 0; a negative length is
                // treated as 0.
                _ProgressValue = progressBar.Value = 0;
                progressBar.Maximum = Math.Max(0, value);
            }
        }

        /// <summary>已前进的步数（进度条显示不超过总长度）</summary>
        public int ProgressValue
        {
            get { return _ProgressValue; }
        }

        /// <summary>进度前进一步</summary>
        public void SetProgressValue()
        {
            _ProgressValue++;
            // With a length of 3, the fourth step leaves ProgressValue at 4 and the bar at 3.
            // Refresh repaints the bar right away instead of waiting for the message loop.
            progressBar.Value = Math.Min(_ProgressValue, progressBar.Maximum);
            progressBar.Refresh();
        }
    }
}

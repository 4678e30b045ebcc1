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
        private readonly ProgressBar progressBar;
        private int _ProgressValue;

        public FormWaiting()
        {
            Label label = new Label();
            label.Text = LanguageManager.GetLanguage("Common", "PleaseWaiting", "正在处理，请稍候...");
            label.Dock = DockStyle.Top;
            label.Height = 28;
            label.TextAlign = ContentAlignment.MiddleLeft;

            progressBar = new ProgressBar();
            progressBar.Name = "progressBar";
            progressBar.Dock = DockStyle.Top;
            progressBar.Height = 22;
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;

            Padding = new Padding(10);
            Controls.Add(progressBar);
            Controls.Add(label);
            ClientSize = new Size(320, 72);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = LanguageManager.GetLanguage("Common", "Message", "提示");
        }

        /// <summary>
        /// 进度条总长度（待处理的单据数）
        /// </summary>
        public int ProgressBarLength
        {
            get { return progressBar.Maximum; }
            set
            {
                _ProgressValue = 0;
                progressBar.Value = 0;
                progressBar.Maximum = value < 0 ? 0 : value;
            }
        }

        /// <summary>
        /// 已前进的步数（进度条显示不超过总长度）
        /// </summary>
        public int ProgressValue
        {
            get { return _ProgressValue; }
        }

        /// <summary>
        /// 进度前进一步
        /// </summary>
        public void SetProgressValue()
        {
            _ProgressValue++;
            progressBar.Value = System.Math.Min(_ProgressValue, progressBar.Maximum);
            progressBar.Refresh();
        }
    }
}

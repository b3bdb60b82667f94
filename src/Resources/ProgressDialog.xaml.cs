/*
 * Window that shows a message and a progress bar. The Closed handler records whether the window is
 * already shut, so Dispose closes it only while it is still open, and a using block can wrap a
 * download safely.
 */
using System;
using System.Windows;

namespace PvZRHModfied.Resources
{
    // 下载进度对话框
    public partial class ProgressDialog : Window, IDisposable
    {
        private bool closed;

        public ProgressDialog(string text)
        {
            InitializeComponent();
            MessageText.Text = text;
            Closed += (sender, e) => closed = true;
        }

        // progress: 0..1
        public void UpdateProgress(double progress)
        {
            DownloadProgress.Value = progress;
        }

        // 出错时对话框仍然开着，释放时关闭它
        public void Dispose()
        {
            if (!closed)
            {
                Close();
            }
        }
    }
}

/*
 * Shows a small window with a step label and a progress bar and, once the window is visible, runs
 * the update through UpdateProcessor. The processor's events drive the window. OnDownloading moves
 * the bar. OnUpdateSuccessed starts the program and closes the window. OnUpdateFailed closes the
 * window and starts the program only when BootOldAPPWhenUpdateFail is set. An exception from
 * UpdateApp is shown in a message box and then closes the window.
 */
namespace SYNEVAN.Labor.ProjectMgtStart
{
    using System;
    using System.Windows.Forms;
    using SYNEVAN.Labor.ProjectMgtStart.Updater;

    /// <summary>
    /// 更新进度窗体：显示后执行更新，成功后启动程序；失败时按配置启动旧版本
    /// </summary>
    public class FormUpdateProgress : Form
    {
        private UpdateProcessor m_Uploader;
        private ProgressBar progressBar;
        private Label lblStep;

        public FormUpdateProgress(UpdateProcessor uploader)
        {
            this.m_Uploader = uploader;
            this.Text = uploader.FormUpdaterName;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(420, 80);
            this.lblStep = new Label { Left = 10, Top = 10, Width = 400, Height = 30 };
            this.progressBar = new ProgressBar { Left = 10, Top = 45, Width = 400 };
            this.Controls.Add(this.lblStep);
            this.Controls.Add(this.progressBar);
            uploader.OnDownloading += this.Uploader_OnDownloading;
            uploader.OnUpdateSuccessed += this.Uploader_OnUpdateSuccessed;
            uploader.OnUpdateFailed += this.Uploader_OnUpdateFailed;
            // The update starts on Shown rather than in the constructor, so the window is on
            // screen before the work begins.
            this.Shown += this.FormUpdateProgress_Shown;
        }

        private void FormUpdateProgress_Shown(object sender, EventArgs e)
        {
            // Lets the window finish painting, since UpdateApp runs on the UI thread and blocks
            // message processing while it works.
            Application.DoEvents();
            try
            {
                this.m_Uploader.UpdateApp();
            }
            catch (Exception exception)
            {
                MessageBox.Show("发生未知错误,更新失败,请联系技术部门,错误详情:" + exception.ToString());
                this.Close();
            }
        }

        private void Uploader_OnDownloading(object sender, UpdatingEventArgs e)
        {
            // Maximum is set before Value because Value must lie within the bar's range. For 5
            // files, currentNumber 3 fills three fifths of the bar.
            this.progressBar.Maximum = e.downLoadFileCount;
            this.progressBar.Value = e.currentNumber;
            this.lblStep.Text = e.currentUpdateStep + "\r\n" + e.CurrentFileName;
            // Pumps pending messages so the new text and bar position appear while the download
            // keeps the UI thread busy.
            Application.DoEvents();
        }

        private void Uploader_OnUpdateSuccessed(object sender, EventArgs e)
        {
            UpdateProcessor.StartApp();
            this.Close();
        }

        private void Uploader_OnUpdateFailed(object sender, EventArgs e)
        {
            if (UpdateProcessor.BootOldAPPWhenUpdateFail)
            {
                UpdateProcessor.StartApp();
            }
            this.Close();
        }
    }
}

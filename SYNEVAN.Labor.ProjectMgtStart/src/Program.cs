/*
 * Launcher entry point: if the target application is already running it only shows a message.
 * Otherwise it shows the update progress form when the server has a newer version, or starts the
 * installed application directly. Failures fall back to starting the old version when the
 * configuration allows it.
 */
namespace SYNEVAN.Labor.ProjectMgtStart
{
    using System;
    using System.Windows.Forms;
    using SYNEVAN.Labor.ProjectMgtStart.Updater;

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                UpdateProcessor uploader = new UpdateProcessor();
                if (ProcessHelper.CheckIsRunning(uploader.AppName))
                {
                    MessageBox.Show("程序已经运行，请退出程序后再执行！");
                }
                else if (uploader.HasNewVersionOnServer())
                {
                    Application.Run(new FormUpdateProgress(uploader));
                }
                else
                {
                    UpdateProcessor.StartApp();
                }
            }
            catch (ApplicationException exception)
            {
                // LoadLocalConfigException means ClientUpdater.xml could not be read, and StartApp
                // needs that file too, so nothing is started. Other application exceptions fall
                // back without a message.
                if (!(exception is LoadLocalConfigException) && UpdateProcessor.BootOldAPPWhenUpdateFail)
                {
                    UpdateProcessor.StartApp();
                }
            }
            catch (Exception exception)
            {
                if (UpdateProcessor.BootOldAPPWhenUpdateFail)
                {
                    MessageBox.Show("发生未知错误,更新失败,尝试启动老版本程序,请联系技术部门,错误详情:" + exception.ToString());
                    UpdateProcessor.StartApp();
                }
                else
                {
                    MessageBox.Show("发生未知错误,更新失败,请联系技术部门,错误详情:" + exception.ToString());
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                // Runs on every path, including after the progress form closes.
                Application.Exit();
            }
        }
    }
}

/*
 * Plug-in hook run after pre-download files arrive, before the backup.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    public interface IPreAction
    {
        void DoAction(UpdateProcessor uploader);
    }
}

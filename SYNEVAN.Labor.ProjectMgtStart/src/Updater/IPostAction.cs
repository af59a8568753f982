/*
 * Plug-in hook run after every application file downloads successfully.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    public interface IPostAction
    {
        void DoAction(UpdateProcessor uploader);
    }
}

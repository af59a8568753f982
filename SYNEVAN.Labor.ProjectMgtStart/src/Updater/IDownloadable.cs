/*
 * Abstracts fetching the manifest as text and saving update files locally.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System.Net;

    public interface IDownloadable
    {
        string GetManifestString(string manifestFileURL);
        void SaveFileToLocal(string serverPath, string localSavePath);

        ICredentials Credentials { get; set; }
    }
}

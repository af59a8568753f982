/*
 * Implements IDownloadable over HTTP with HttpWebRequest. Both public operations share one helper,
 * which sends either the assigned credentials or the process's default credentials and returns
 * only a 200 response, turning failures into FileDownLoadException. The manifest is read as text,
 * and other files are streamed to disk.
 */
namespace SYNEVAN.Labor.ProjectMgtStart.Updater
{
    using System;
    using System.IO;
    using System.Net;

    public class HttpDownloader : IDownloadable
    {
        /// <summary>
        /// Null until set; while null, the default credentials are sent instead.
        /// </summary>
        private ICredentials m_creds;

        public ICredentials Credentials
        {
            get
            {
                return this.m_creds;
            }
            set
            {
                this.m_creds = value;
            }
        }

        /// <summary>
        /// Reads the whole body as text; StreamReader defaults to UTF-8 and honours a byte-order
        /// mark.
        /// </summary>
        public string GetManifestString(string manifestFileURL)
        {
            using (HttpWebResponse response = this.GetDownloadFileWebResponse(manifestFileURL))
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Returns an open response that the caller must dispose. GetResponse itself throws
        /// WebException for HTTP error statuses such as 404, which is wrapped together with the
        /// URL. The StatusCode check handles other non-200 replies, such as 204.
        /// </summary>
        private HttpWebResponse GetDownloadFileWebResponse(string serverPath)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = WebRequest.Create(serverPath) as HttpWebRequest;
                if (this.m_creds != null)
                {
                    request.Credentials = this.m_creds;
                }
                else
                {
                    request.Credentials = CredentialCache.DefaultCredentials;
                }
                response = (HttpWebResponse) request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    response.Close();
                    throw new FileDownLoadException("无法下载文件,请重新尝试启动程序或联系技术部,原因:" + response.StatusDescription);
                }
                return response;
            }
            catch (WebException exception)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw new FileDownLoadException("无法下载文件,请重新尝试启动程序或联系技术部: " + serverPath, exception);
            }
        }

        /// <summary>
        /// Copies the body in 4096-byte chunks until Read returns 0 at the end of the stream.
        /// FileMode.Create replaces any existing file at the path.
        /// </summary>
        public void SaveFileToLocal(string serverPath, string localSavePath)
        {
            try
            {
                using (HttpWebResponse response = this.GetDownloadFileWebResponse(serverPath))
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (FileStream fileStream = new FileStream(localSavePath, FileMode.Create))
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                byte[] buffer = new byte[4096];
                                while (true)
                                {
                                    int count = reader.Read(buffer, 0, buffer.Length);
                                    if (count == 0)
                                    {
                                        break;
                                    }
                                    fileStream.Write(buffer, 0, count);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}

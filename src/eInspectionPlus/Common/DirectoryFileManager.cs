using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Moves files between an HTTP address and this server's folders, and posts prepared content.
    /// </summary>
    public class DirectoryFileManager
    {
        /// <summary>
        /// The public fields must be set before any method is called. None of them is checked.
        /// </summary>
        public string _httpUrl;
        public string _filePath;
        public HttpClient _httpClient;
        public StringContent _stringContent;

        public void DownloadFile()
        {
            using HttpClient client = new HttpClient();
            byte[] data = client.GetByteArrayAsync(_httpUrl).Result;
            // Creates missing parent folders and does nothing when they exist, so the write never
            // fails on a missing folder.
            Directory.CreateDirectory(Path.GetDirectoryName(getFilePath()));
            File.WriteAllBytes(getFilePath(), data);
        }

        public Uri createUri()
        {
            return new Uri(_httpUrl);
        }

        public HttpWebRequest createWebRequest()
        {
            return (HttpWebRequest)WebRequest.Create(_httpUrl);
        }

        /// <summary>
        /// The file path with the separators of this server.
        /// </summary>
        public string getFilePath()
        {
            // For example, "docs\\a.pdf" becomes "docs/a.pdf" on Linux and stays unchanged on
            // Windows.
            return _filePath.Replace('\\', Path.DirectorySeparatorChar);
        }

        public HttpResponseMessage postAsync()
        {
            // Posts to the client's BaseAddress, which must be set, or the post throws.
            return _httpClient.PostAsync(_httpClient.BaseAddress, _stringContent).Result;
        }
    }
}

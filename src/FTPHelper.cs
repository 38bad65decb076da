using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace TallyConsoleApplication
{
    /// <summary>
    /// The FTP operations of the TSI backup and restore, on FtpWebRequest with the anonymous login
    /// the TSI accepts. Every failure is thrown as the WebException of the request.
    /// </summary>
    public class FTPHelper
    {
        private static FtpWebRequest CreateRequest(string uri, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = new NetworkCredential("anonymous", "anonymous@anon.net");
            request.UseBinary = true;
            request.KeepAlive = false;
            return request;
        }

        /// <summary>
        /// Makes the folder; folderExist tells whether it was already there (the server refused to
        /// make it).
        /// </summary>
        public void FTPCreateFolder(string folderUri, ref bool folderExist)
        {
            try
            {
                using (CreateRequest(folderUri, WebRequestMethods.Ftp.MakeDirectory).GetResponse()) { }
                folderExist = false;
            }
            catch (WebException ex)
            {
                FtpWebResponse response = ex.Response as FtpWebResponse;
                if (response == null || response.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable)
                    throw;
                folderExist = true;
            }
        }

        /// <summary>
        /// Adds every entry of the folder to list, with its size (0 when the server gives none, as
        /// for a folder). The CRC is left 0; detailed does not change the listing.
        /// </summary>
        public void FTPListDirectory(string folderUri, List<FTPFileProperty> list, bool detailed)
        {
            List<string> names = new List<string>();
            using (FtpWebResponse response = (FtpWebResponse)CreateRequest(folderUri, WebRequestMethods.Ftp.ListDirectory).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Some servers give each name with the folder in front of it.
                    string name = line.Substring(line.LastIndexOf('/') + 1).Trim();
                    if (name.Length > 0 && name != "." && name != "..")
                        names.Add(name);
                }
            }

            foreach (string name in names)
            {
                int size = 0;
                try
                {
                    using (FtpWebResponse response = (FtpWebResponse)CreateRequest(folderUri.TrimEnd('/') + "/" + name, WebRequestMethods.Ftp.GetFileSize).GetResponse())
                        size = (int)response.ContentLength;
                }
                catch (WebException)
                {
                }
                list.Add(new FTPFileProperty(name, size, 0));
            }
        }

        public void FTPFileOrDirectoryList(string baseUri, string folder, List<FTPFileProperty> list, bool detailed)
        {
            FTPListDirectory(baseUri + folder, list, detailed);
        }

        public void FTPDelete(string fileUri)
        {
            using (CreateRequest(fileUri, WebRequestMethods.Ftp.DeleteFile).GetResponse()) { }
        }

        /// <summary>
        /// Stores the whole of data (from its start, wherever its position is) as folderUri +
        /// fileName.
        /// </summary>
        public void FTPUpload(string folderUri, string fileName, MemoryStream data)
        {
            byte[] bytes = data.ToArray();
            FtpWebRequest request = CreateRequest(folderUri + fileName, WebRequestMethods.Ftp.UploadFile);
            request.ContentLength = bytes.Length;
            using (Stream upload = request.GetRequestStream())
                upload.Write(bytes, 0, bytes.Length);
            using (request.GetResponse()) { }
        }

        /// <summary>
        /// Writes the file folderUri + fileName into target at its position.
        /// </summary>
        public void FTPDownload(string folderUri, string fileName, MemoryStream target)
        {
            using (WebResponse response = CreateRequest(folderUri + fileName, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream download = response.GetResponseStream())
                download.CopyTo(target);
        }
    }
}

/*
 * Replaces the base class's ping and asynchronous web download with a synchronous SFTP fetch of
 * the update info file, then reuses CompareVersion and the SearchCompleted event. SearchUpdate
 * blocks until download and comparison finish, so the completion event fires before it returns.
 */
using System;
using System.IO;
using Renci.SshNet;
using System.Linq;
using SellaVia.Update.Contracts;

namespace SellaVia.Update
{
    public class UpdateManagerSFTP : UpdateManager
    {
        private static readonly string host = Environment.GetEnvironmentVariable("SELLAVIA_UPDATE_SFTPHOST") ?? "ssh.strato.de";
        private static readonly string hostKeyFingerprint = Environment.GetEnvironmentVariable("SELLAVIA_UPDATE_SFTPHOSTKEY");
        private const string userName = "update-user";
        private const string ftpPath = "ftp/product-updates/InfoFiles";
        private const string password = "<FTP_PASSWORD>";
        private const string updateInfofileName = "UpdateInfo.xml";
        public UpdateManagerSFTP() : this(UpdateEnvironment.ftpPath)
        {
        }
        public UpdateManagerSFTP(string updateInfoFilePath)
        {
            _localFileName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                         "\\UpdateManager\\Updates\\UpdateInfo.xml";

            _updateResult = new UpdateResult();
        }
        public override IUpdateResult SearchUpdate(IProgramData data)
        {
            _programData = data;
            GetUpdateInfo();

            return _updateResult;
        }
        /// <summary>
        /// Nothing to cancel, since the download runs synchronously inside SearchUpdate.
        /// </summary>
        public override void CancelUpdateSearch()
        {
        }

        private void GetUpdateInfo()
        {
            if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
                Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));

            try
            {
                _updateResult.Status = UpdateState.UpdateSearch;
                using (SftpClient client = new SftpClient(host, userName, password))
                {
                    // The host key is accepted only if "SHA256:" plus its fingerprint equals the
                    // configured value; with the variable unset no key matches, Connect throws and
                    // the status becomes UpdateSearchError.
                    client.HostKeyReceived += (sender, e) => e.CanTrust = ("SHA256:" + e.FingerPrintSHA256) == hostKeyFingerprint;
                    client.Connect();
                    var ftpFiles = client.ListDirectory(ftpPath);
                    // If the file is not listed, nothing is downloaded and CompareVersion reads
                    // any local copy left by an earlier search; without one, loading throws and
                    // the status becomes UpdateSearchError.
                    if (ftpFiles.Any(n => n.Name.Equals(updateInfofileName)))
                    {
                        string remoteFileName = $"{ftpPath}/{updateInfofileName}";                        
                        using (Stream fileStream = File.Create(_localFileName))
                        {
                            client.DownloadFile(remoteFileName, fileStream);
                        }
                    }
                }
                // CompareVersion replaces _updateResult with a new object, so the UpdateSearch
                // status set above does not survive.
                CompareVersion();
                fireSearchCompleted(_updateResult);
            }
            catch (Exception)
            {
                _updateResult.Status = UpdateState.UpdateSearchError;
                fireSearchCompleted(_updateResult);
            }
        }
    }
}

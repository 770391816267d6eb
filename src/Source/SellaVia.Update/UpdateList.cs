/*
 * Downloads the update info XML once, on first access to Programs, and exposes its entries. A
 * failed download or an empty response gives an empty list rather than an exception.
 */
using System.Collections.Generic;
using System;
using System.Net;
using System.Xml;

namespace SellaVia.Update
{
    public class UpdateList
    {
        private readonly Lazy<UpdateInfoModel> m_data;

        public UpdateList()
        {
            // Lazy's default mode is thread-safe, so concurrent first reads still download only
            // once.
            m_data = new Lazy<UpdateInfoModel>(createInfoModel);
        }

        public IEnumerable<ProgramUpdateData> Programs => m_data.Value.Programs;

        private UpdateInfoModel createInfoModel()
        {
            UpdateInfoModel infoModel = new UpdateInfoModel();
            string strXml = getUpdateXml();
            if (!string.IsNullOrEmpty(strXml))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(strXml);
                infoModel.Load(doc);
            }
            return infoModel;
        }

        private string getUpdateXml()
        {
            WebClient webClient = new WebClient();
            webClient.Credentials = new NetworkCredential(UpdateEnvironment.ftpUser, UpdateEnvironment.ftpPass);
            string result = string.Empty;
            // Any download error is swallowed and leaves the empty string, which createInfoModel
            // treats as no data.
            try
            {
                result = webClient.DownloadString(UpdateEnvironment.ftpPath);
            }
            catch 
            {
            }
            return result;
        }
    }
}

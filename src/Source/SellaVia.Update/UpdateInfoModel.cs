/*
 * Parses update info XML into a list of program entries, either from a file path or from an
 * already loaded document. Each Program element under Programs becomes one ProgramUpdateData, and
 * entries are appended, so loading twice accumulates them.
 */
using System.Collections.Generic;
using System.Xml;

namespace SellaVia.Update
{
    internal class UpdateInfoModel
    {
        public UpdateInfoModel()
        {
            Programs = new List<ProgramUpdateData>();
        }

        public List<ProgramUpdateData> Programs { get; set; }
        public void Load(string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);
            Load(xmlDoc);
        }

        public void Load(XmlDocument xmlDoc)
        {
            // An empty document, or one without a Programs element, adds no entries.
            if (xmlDoc.InnerXml.Length > 0)
            {
                XmlNode programs = xmlDoc.DocumentElement.SelectSingleNode("Programs");
                if (programs != null)
                {
                    XmlNodeList nodes = programs.SelectNodes("Program");
                    foreach (XmlNode node in nodes)
                    {
                        // Every child element and attribute read here must exist, otherwise a
                        // NullReferenceException stops loading with the earlier entries already
                        // added; PatchLevel feeds Revision.
                        ProgramUpdateData data = new ProgramUpdateData
                        {
                            Name = node.Attributes["Name"].Value,
                            MajorRelease = node.SelectSingleNode("MajorRelease").Attributes["Number"].Value,
                            MinorRelease = node.SelectSingleNode("MinorRelease").Attributes["Number"].Value,
                            Build = node.SelectSingleNode("Build").Attributes["Number"].Value,
                            Revision = node.SelectSingleNode("PatchLevel").Attributes["Number"].Value,
                            Link = node.SelectSingleNode("Link").Attributes["Uri"].Value
                        };
                        Programs.Add(data);
                    }
                }
            }
        }
    }   
}

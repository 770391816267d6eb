/*
 * One program entry from the update info file: its name and version parts as strings, plus the
 * download link.
 */
using SellaVia.Update.Contracts;

namespace SellaVia.Update
{
    public class ProgramUpdateData : IProgramData
    {
        public string Name { get; set; }

        public string MajorRelease { get; set; }

        public string MinorRelease { get; set; }

        public string Revision { get; set; }

        public string Build { get; set; }

        public string Link { get; set; }
    }
}

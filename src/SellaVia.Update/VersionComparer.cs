/*
 * Decides whether an update is due by loading an update info file and comparing the caller's
 * four-part version with the server entry of the same name. The result starts empty and is filled
 * only by matching entries; with no match it reports that no update is needed.
 */
using SellaVia.Update.Contracts;

namespace SellaVia.Update
{
  internal class VersionComparer
  {

    public IUpdateResult Compare(IProgramData data, string infoFilePath)
    {
      bool hasProgram = false;
      IUpdateResult result = new UpdateResult();


      UpdateInfoModel infoModel = new UpdateInfoModel();
      infoModel.Load(infoFilePath);

      foreach (ProgramUpdateData fileData in infoModel.Programs)
      {
        // Names match by ordinal, case-sensitive equality; if several entries match, the last one
        // sets Status.
        if (data.Name.Equals(fileData.Name))
        {
          hasProgram = true;
          int serverMajor, serverMinor, serverBuild, serverPatch;
          // Client parts go through int.Parse, so a missing or non-numeric part throws; the server
          // parts below fall back to 0 instead.
          System.Version clientProgramVersion = new System.Version(int.Parse(data.MajorRelease),
                                                                          int.Parse(data.MinorRelease),
                                                                          int.Parse(data.Build),
                                                                          int.Parse(data.Revision));

          int.TryParse(fileData.MajorRelease, out serverMajor);
          int.TryParse(fileData.MinorRelease, out serverMinor);
          int.TryParse(fileData.Build, out serverBuild);
          int.TryParse(fileData.Revision, out serverPatch);

          System.Version serverProgramVersion = new System.Version(serverMajor, 
                                                                         serverMinor, 
                                                                         serverBuild, 
                                                                         serverPatch);

          if (clientProgramVersion.CompareTo(serverProgramVersion) < 0)
          {
            result.Status = UpdateState.UpdateNecessary;
            result.UpdateLink = fileData.Link;
            // TrimEnd drops trailing dots, e.g. an empty Revision turns "1.2.3." into "1.2.3".
            result.Version = string.Format("{0}.{1}.{2}.{3}", fileData.MajorRelease, 
                                                              fileData.MinorRelease, 
                                                              fileData.Build,
                                                              fileData.Revision).TrimEnd('.');
          }
          else
            result.Status = UpdateState.NoUpdateNecessary;
        }
      }

      if (!hasProgram)
        result.Status = UpdateState.NoUpdateNecessary;

      return result;
    }
  }
}

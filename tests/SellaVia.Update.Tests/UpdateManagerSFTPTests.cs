using SellaVia.Update.Contracts;
using Xunit;

namespace SellaVia.Update.Tests
{
  [Collection("UpdateServers")]
  public class UpdateManagerSFTPTests
  {
    [Fact]
    public void SearchUpdate_OlderVersionWithoutPatchLevel_BringsUpdateNecessaryBeforeReturning()
    {
      var manager = new UpdateManagerSFTP();
      IUpdateResult completed = null;
      manager.SearchCompleted += result => completed = result;

      IUpdateResult returned = manager.SearchUpdate(new ProgramData { Name = "SellaVia Connect", MajorRelease = "1",
                                                                      MinorRelease = "4", Build = "1", Revision = "9" });

      Assert.Same(returned, completed);
      Assert.Equal(UpdateState.UpdateNecessary, returned.Status);
      Assert.Equal("https://downloads.example/sellavia/SellaViaConnect-1.4.2.exe", returned.UpdateLink);
      Assert.Equal("1.4.2", returned.Version);
    }
  }
}

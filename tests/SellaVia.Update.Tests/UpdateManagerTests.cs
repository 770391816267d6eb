using System;
using System.Linq;
using System.Threading.Tasks;
using SellaVia.Update.Contracts;
using Xunit;

namespace SellaVia.Update.Tests
{
  /// <summary>
  /// Alle Tests teilen sich die heruntergeladene Informationsdatei.
  /// </summary>
  [CollectionDefinition("UpdateServers")]
  public class UpdateServersCollection
  {
  }

  [Collection("UpdateServers")]
  public class UpdateManagerTests
  {
    private static readonly TimeSpan timeout = TimeSpan.FromSeconds(30);

    private static ProgramData program(string name, string version)
    {
      string[] parts = version.Split('.');
      return new ProgramData { Name = name, MajorRelease = parts[0], MinorRelease = parts[1], Build = parts[2], Revision = parts[3] };
    }

    private static async Task<(UpdateState started, IUpdateResult completed)> search(UpdateManager manager, IProgramData data,
                                                                                   bool cancel = false)
    {
      var completed = new TaskCompletionSource<IUpdateResult>(TaskCreationOptions.RunContinuationsAsynchronously);
      manager.SearchCompleted += result => completed.TrySetResult(result);
      UpdateState started = manager.SearchUpdate(data).Status;
      if (cancel)
        manager.CancelUpdateSearch();
      return (started, await completed.Task.WaitAsync(timeout));
    }

    [Fact]
    public async Task SearchUpdate_OlderVersion_BringsUpdateNecessaryWithLinkAndVersion()
    {
      var manager = new UpdateManager();
      var progress = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
      manager.ProgressChanged += percent => progress.TrySetResult(percent);

      var (started, completed) = await search(manager, program("SellaVia", "2.0.9.9"));

      Assert.Equal(UpdateState.UpdateSearch, started);
      Assert.Equal(UpdateState.UpdateNecessary, completed.Status);
      Assert.Equal("https://downloads.example/sellavia/SellaVia-2.1.0.4.exe", completed.UpdateLink);
      Assert.Equal("2.1.0.4", completed.Version);
      await progress.Task.WaitAsync(timeout);
    }

    [Theory]
    [InlineData("SellaVia", "2.1.0.4")]
    [InlineData("SellaVia Office", "1.0.0.0")]
    public async Task SearchUpdate_ListedVersionOrUnlistedProgram_BringsNoUpdateNecessary(string name, string version)
    {
      var (_, completed) = await search(new UpdateManager(), program(name, version));

      Assert.Equal(UpdateState.NoUpdateNecessary, completed.Status);
      Assert.Null(completed.UpdateLink);
    }

    [Theory]
    [InlineData("ftp://updates.invalid/UpdateInfo.xml")]
    [InlineData("ftp://127.0.0.1/ftp/product-updates/InfoFiles/Missing.xml")]
    [InlineData("ftp://update-user:%3CFTP_PASSWORD%3E@127.0.0.1/ftp/product-updates/InfoFiles/WithoutLink.xml")]
    public async Task SearchUpdate_ServerUnreachableFileMissingOrIncomplete_BringsUpdateSearchError(string updateInfoFilePath)
    {
      var (_, completed) = await search(new UpdateManager(updateInfoFilePath), program("SellaVia", "2.0.9.9"));

      Assert.Equal(UpdateState.UpdateSearchError, completed.Status);
    }

    [Fact]
    public async Task CancelUpdateSearch_RunningSearch_BringsUpdateSearchCancelled()
    {
      var (_, completed) = await search(new UpdateManager(), program("SellaVia", "2.0.9.9"), cancel: true);

      Assert.Equal(UpdateState.UpdateSearchCancelled, completed.Status);
    }

    [Fact]
    public void Programs_ListsEveryProgramOfTheServerFile()
    {
      var programs = new UpdateList().Programs.ToList();

      Assert.Equal(new[] { "SellaVia", "SellaVia Connect" }, programs.Select(p => p.Name));
      Assert.Equal(new[] { "2.1.0.4", "1.4.2." },
                   programs.Select(p => $"{p.MajorRelease}.{p.MinorRelease}.{p.Build}.{p.Revision}"));
      Assert.Equal("https://downloads.example/sellavia/SellaViaConnect-1.4.2.exe", programs[1].Link);
    }
  }
}

/*
 * Holds the update info file location, read from an environment variable with a fixed fallback,
 * and the login used to fetch it.
 */
namespace SellaVia.Update
{
  internal static class UpdateEnvironment
  {
  internal static readonly string ftpPath = System.Environment.GetEnvironmentVariable("SELLAVIA_UPDATE_FTPPATH") ??
                                            "ftp://updates.example/ftp/product-updates/InfoFiles/UpdateInfo.xml";
  internal const string ftpUser = "update-user";
  internal const string ftpPass = "<FTP_PASSWORD>";
    }
}

namespace SellaVia.Update
{
  internal static class UpdateEnvironment
  {
  internal const string ftpPath = "ftp://updates.example/ftp/product-updates/InfoFiles/UpdateInfo.xml";
  internal const string ftpUser = "update-user";
  internal const string ftpPass = "<FTP_PASSWORD>";
    }
}

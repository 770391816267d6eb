using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;

using SellaVia.Update.Contracts;

namespace SellaVia.Update
{
  #region UpdateManager

  /// <summary>
  /// Klasse zur Abfrage, ob Updates zur Verfügung stehen.
  /// </summary>
  public class UpdateManager
  {
    #region public events

    public delegate void SearchProgressChangedHandler(Int32 percent);

    public delegate void SearchProgressCompleteHandler(IUpdateResult result);

    /// <summary>
    /// Event, das die Fortschritt-Status-Änderung bei der Abfrage bekannt gibt.
    /// </summary>
    public event SearchProgressChangedHandler ProgressChanged;

    /// <summary>
    /// Event, das den Abschlussstatus der Abfrage bekannt gibt.
    /// </summary>
    public event SearchProgressCompleteHandler SearchCompleted;

    #endregion

    #region members

    /// <summary>
    /// Pfadangabe der ServerDatei, in der ggf. neuere Updates vorliegen.
    /// </summary>
    private readonly Uri _updateInfoFileUri = null;

    /// <summary>
    /// WebClient, der zur Kommunikation mit dem Server dient.
    /// </summary>
    private readonly WebClient _webClient = null;

    /// <summary>
    /// Name der Datei im lokalen Verzeichnis, in welches die Informationsdatei
    /// vom Server kopiert wird.
    /// </summary>
    protected string _localFileName = "";

    /// <summary>
    /// Ergebnis der Abfrage, ob Updates zur Verfügung stehen.
    /// </summary>
    protected IUpdateResult _updateResult = null;

    /// <summary>
    /// Informationsobjekt mit Programminformationen, über die abgefragt wird, ob
    /// Updates zur Verfügung stehen.
    /// </summary>
    protected IProgramData _programData = null;
    #endregion 

    #region construction and destruction

    /// <summary>
    /// Uses the default path, so credentials are attached.
    /// </summary>
    public UpdateManager() : this(UpdateEnvironment.ftpPath)
    {
    }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public UpdateManager(string updateInfoFilePath)
    {
      // Fixed location under the user's local application data. UpdateManagerSFTP writes the same
      // file.
      _localFileName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                       "\\UpdateManager\\Updates\\UpdateInfo.xml";

      _updateInfoFileUri = new Uri(updateInfoFilePath);
      _webClient = new WebClient();
      // Credentials are set only for the default path. Any other URI is requested without them.
      if (updateInfoFilePath == UpdateEnvironment.ftpPath)
      {
          _webClient.UseDefaultCredentials = true;
          _webClient.Credentials = new NetworkCredential(UpdateEnvironment.ftpUser, UpdateEnvironment.ftpPass);
      }
      _webClient.DownloadProgressChanged += _webClient_DownloadProgressChanged;
      _webClient.DownloadFileCompleted += _webClient_DownloadFileCompleted;
      _updateResult = new UpdateResult();
    }

    #endregion

    #region public methods

    /// <summary>
    /// Methode zur Überprüfung, ob ein Update zur Verfügung steht.
    /// </summary>
    public virtual IUpdateResult SearchUpdate(IProgramData data)
    {
      // The download runs asynchronously. The returned object only reports UpdateSearch or
      // UpdateSearchError, and the final result arrives through SearchCompleted.
      _programData = data;
      if (ConnectUpdateServer())
        GetUpdateInfo();

      return _updateResult;
    }

    /// <summary>
    /// Methode zum Abbrechen des Update-Abfrageprozesses.
    /// </summary>
    public virtual void CancelUpdateSearch()
    {
      // Cancels only while a download is running. The completed handler then reports
      // UpdateSearchCancelled.
      if (_updateResult.Status == UpdateState.UpdateSearch)
        _webClient.CancelAsync();
    }

    #endregion 

    #region protected methods

    /// <summary>
    /// Methode, um die Versionen zu vergleichen.
    /// </summary>
    protected void CompareVersion()
    {
      VersionComparer comparer = new VersionComparer();
      // Replaces _updateResult with a new object, so references obtained earlier keep their old
      // status.
      _updateResult = comparer.Compare(_programData, _localFileName);
    }

    #endregion

    #region private methods

    /// <summary>
    /// Methode zur Abfrage der Informationen.
    /// </summary>
    private void GetUpdateInfo()
    {
      // The download cannot create the file unless its directory exists.
      if (!Directory.Exists(Path.GetDirectoryName(_localFileName)))
        Directory.CreateDirectory(Path.GetDirectoryName(_localFileName));

      try
      {
        _webClient.DownloadFileAsync(_updateInfoFileUri, _localFileName);
        // Set only once the download has started. A synchronous throw goes to the catch instead.
        _updateResult.Status = UpdateState.UpdateSearch;
      }
      catch (Exception)
      {
        _updateResult.Status = UpdateState.UpdateSearchError;
        fireSearchCompleted(_updateResult);
      }
    }

    /// <summary>
    /// Methode, die prüft, ob die Download der Infodatei erfolgreich
    /// verlaufen ist.
    /// </summary>
    /// <returns>true, wenn die Datei vorhanden ist und die Größe > 0 ist.</returns>
    private bool FileSizeNotNull()
    {
      if (File.Exists(_localFileName))
      {
        FileInfo info = new FileInfo(_localFileName);
        if (info.Length > 0)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Methode zur überprüfung, ob der Updateserver erreichbar ist.
    /// </summary>
    private bool ConnectUpdateServer()
    {
      Ping ping = new Ping();
      try
      {
        // Only a timeout or an exception counts as unreachable. Other non-success replies still go
        // on to the download.
        PingReply reply = ping.Send(_updateInfoFileUri.Authority);
        if (reply.Status.Equals(IPStatus.TimedOut))
          throw new TimeoutException();
      }
      catch (Exception)
      {
        _updateResult.Status = UpdateState.UpdateSearchError;
        fireSearchCompleted(_updateResult);
        return false;
      }
      return true;
    }

    #endregion

    #region event handlers

    private void _webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      // Cancellation is checked first, then transport errors. A missing or zero-length file counts
      // as an error even without an exception.
      if (e.Cancelled)
        _updateResult.Status = UpdateState.UpdateSearchCancelled;
      else if (e.Error != null)
        _updateResult.Status = UpdateState.UpdateSearchError;
      else if (!FileSizeNotNull())
        _updateResult.Status = UpdateState.UpdateSearchError;
      else
      {
        try
        {
          // Malformed XML or unparsable client versions end here as UpdateSearchError.
          CompareVersion();
        }
        catch (Exception)
        {
          _updateResult.Status = UpdateState.UpdateSearchError;
        }
      }

      fireSearchCompleted(_updateResult);
    }

    private void _webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      if (ProgressChanged != null)
        ProgressChanged(e.ProgressPercentage);
    }

    #endregion

    #region protected methods

    protected void fireSearchCompleted(IUpdateResult result)
    {
      // Always raises SearchCompleted with the current _updateResult, whatever is passed as
      // result.
      if (SearchCompleted != null)
        SearchCompleted(_updateResult);
    }
    #endregion

  }

  #endregion
}

using SellaVia.Update.Contracts;

namespace SellaVia.Update
{
  /// <summary>
  /// UpdateLink and Version stay unset unless VersionComparer reports UpdateNecessary.
  /// </summary>
  internal class UpdateResult : IUpdateResult
  {
    #region properties

    /// <summary>
    /// Link der zum Download der neuen Version
    /// </summary>
    public string UpdateLink { get; set; }

    /// <summary>
    /// Status der Updatesuche
    /// </summary>
    public UpdateState Status { get; set; }

    /// <summary>
    /// Akutelle Programmversion
    /// </summary>
    public string Version { get; set; }

    #endregion 
  }
}

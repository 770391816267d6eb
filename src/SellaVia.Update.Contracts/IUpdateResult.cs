namespace SellaVia.Update.Contracts
{
  public interface IUpdateResult
  {
    #region properties

    /// <summary>
    /// Link der zum Download der neuen Version
    /// </summary>
    string UpdateLink { get; set; }

    /// <summary>
    /// Status der Updatesuche
    /// </summary>
    UpdateState Status { get; set; }

    /// <summary>
    /// Aktuelle Programmversion
    /// </summary>
    string Version { get; set; }

    #endregion
  }
}

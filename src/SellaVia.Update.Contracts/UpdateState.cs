namespace SellaVia.Update.Contracts
{
  /// <summary>
  /// Status der Updatesuche
  /// </summary>
  public enum UpdateState
  {
    /// <summary>
    /// Die Suche läuft.
    /// </summary>
    UpdateSearch,

    /// <summary>
    /// Die Suche ist fehlgeschlagen.
    /// </summary>
    UpdateSearchError,

    /// <summary>
    /// Die Suche wurde abgebrochen.
    /// </summary>
    UpdateSearchCancelled,

    /// <summary>
    /// Eine neuere Version steht zur Verfügung.
    /// </summary>
    UpdateNecessary,

    /// <summary>
    /// Es steht keine neuere Version zur Verfügung.
    /// </summary>
    NoUpdateNecessary
  }
}

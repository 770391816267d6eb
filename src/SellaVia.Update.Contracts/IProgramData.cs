namespace SellaVia.Update.Contracts
{
  public interface IProgramData
  {
    #region properties

    /// <summary>
    /// Name des Programmes
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Major-Version des Programmes
    /// </summary>
    string MajorRelease { get; set; }

    /// <summary>
    /// Minor-Version des Programmes
    /// </summary>
    string MinorRelease { get; set; }

    /// <summary>
    /// Patchlevel des Programmes
    /// </summary>
    string Revision { get; set; }

    /// <summary>
    /// Build-Version des Programmes
    /// </summary>
    string Build { get; set; }

    #endregion
  }
}

using SellaVia.Update.Contracts;

namespace SellaVia.Update
{
  /// <summary>
  /// Client-side version description. Every version part must hold a decimal integer string,
  /// because VersionComparer parses it with int.Parse.
  /// </summary>
  public class ProgramData : IProgramData
  {
    #region properties

    /// <summary>
    /// Name des Programmes
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Major-Version des Programmes
    /// </summary>
    public string MajorRelease { get; set; }

    /// <summary>
    /// Minor-Version des Programmes
    /// </summary>
    public string MinorRelease { get; set; }

    /// <summary>
    /// Patchlevel des Programmes
    /// </summary>
    public string Revision { get; set; }

    /// <summary>
    /// Build-Version des Programmes
    /// </summary>
    public string Build { get; set; }

    #endregion
  }
}

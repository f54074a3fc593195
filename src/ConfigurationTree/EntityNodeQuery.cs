namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

/// <summary>
/// Filter for entity node lookups. A null field is left unfiltered.
/// </summary>
public class EntityNodeQuery
{
    /// <summary>
    /// Type names filter
    /// </summary>
    public string[]? EntityTypes { get; set; }

    /// <summary>
    /// Id of the parent entity to limit returned entities hierarchy children
    /// </summary>
    public Guid? ParentId { get; set; }

    /// <summary>
    /// Optional configuration version to query against.
    /// </summary>
    public int? VersionId { get; set; }
}

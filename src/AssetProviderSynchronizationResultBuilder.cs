/*
 * Collects the outcome of one asset provider synchronization and turns it into an
 * AssetProviderSynchronizationResult. That outcome covers added, updated and deleted entities, log
 * entries, a can-synchronize flag and additional field definitions. Instances come only from
 * Create, and each With, Configure or Add call mutates this builder and returns it for chaining.
 * Build splits the stored log entries by severity and assembles an additional fields provider from
 * the per-field options. When no entity or log field was configured, it uses the shared empty
 * provider instead.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public sealed class AssetProviderSynchronizationResultBuilder
{
    /// <summary>
    /// Keyed by field id, so every configuration call for the same id reaches the same options
    /// object and its getters accumulate.
    /// </summary>
    private readonly Dictionary<string, FieldAssetAdditionalFieldsProviderOptions> entityFieldsBuilders = [];
    private readonly Dictionary<string, AssetAdditionalFieldDescriptor> logFields = [];
    private readonly List<AssetSynchronizationLogOptions> logs = [];
    private readonly List<IEntityBase> addedEntities = [];
    private readonly List<Guid> deletedEntities = [];
    private readonly List<IEntityBase> updatedEntities = [];
    /// <summary>
    /// Starts true, so a result reports that it can synchronize unless WithCanSynchronize(false) is
    /// called.
    /// </summary>
    private bool canSynchronize = true;

    private AssetProviderSynchronizationResultBuilder()
    {
    }

    public static AssetProviderSynchronizationResultBuilder Create()
    {
        return new AssetProviderSynchronizationResultBuilder();
    }

    /// <summary>
    /// This and the other two entity methods append, so repeated calls accumulate and duplicates
    /// are kept.
    /// </summary>
    public AssetProviderSynchronizationResultBuilder WithAddedEntities(IEnumerable<IEntityBase> addedEntities)
    {
        this.addedEntities.AddRange(addedEntities);

        return this;
    }

    public AssetProviderSynchronizationResultBuilder WithUpdatedEntities(IEnumerable<IEntityBase> updatedEntities)
    {
        this.updatedEntities.AddRange(updatedEntities);

        return this;
    }

    public AssetProviderSynchronizationResultBuilder WithDeletedEntities(IEnumerable<Guid> deletedEntitiesIds)
    {
        deletedEntities.AddRange(deletedEntitiesIds);

        return this;
    }

    public AssetProviderSynchronizationResultBuilder WithCanSynchronize(bool canSynchronize = true)
    {
        this.canSynchronize = canSynchronize;

        return this;
    }

    public AssetProviderSynchronizationResultBuilder ConfigureEntityAdditionalFields(string fieldId, LocalizableString fieldDisplayName,
        Action<FieldAssetAdditionalFieldsProviderOptions>? options = null)
    {
        ValidationHelper.IsNotNullOrWhiteSpace(fieldId);
        ValidationHelper.IsNotNull(fieldDisplayName);

        // Only the first call for an id creates the options with its display name; later calls
        // keep that name and just run the callback on the existing object.
        if (!entityFieldsBuilders.TryGetValue(fieldId, out var builder))
        {
            builder = new FieldAssetAdditionalFieldsProviderOptions(fieldId, fieldDisplayName);
            entityFieldsBuilders.Add(fieldId, builder);
        }

        options?.Invoke(builder);

        return this;
    }

    public AssetProviderSynchronizationResultBuilder ConfigureLogAdditionalField(string fieldId, LocalizableString fieldDisplayName)
    {
        ValidationHelper.IsNotNullOrWhiteSpace(fieldId);
        ValidationHelper.IsNotNull(fieldDisplayName);

        // A repeated id is ignored, so the first display name given for it stays.
        if (!logFields.ContainsKey(fieldId))
        {
            logFields.Add(fieldId, new AssetAdditionalFieldDescriptor(fieldId, fieldDisplayName));
        }

        return this;
    }

    public AssetProviderSynchronizationResultBuilder AddLogEntry(Severity severity, LocalizableString message,
        Action<AssetSynchronizationLogOptions>? options = null)
    {
        var logOptions = new AssetSynchronizationLogOptions(severity, message);

        // The callback runs before the entry is stored, so it can attach entity details to the
        // options first.
        options?.Invoke(logOptions);

        logs.Add(logOptions);

        return this;
    }

    /// <summary>
    /// Log entries are filtered into warning, error and information sequences; an entry with any
    /// other Severity value lands in none of them.
    /// </summary>
    public AssetProviderSynchronizationResult Build()
    {
        var additionalFieldsProvider = BuildEntityAdditionalFieldsProvider();
        // The result copies these queries, so GetLog runs here, during Build.
        var warningLogMessages = logs
            .Where(l => l.Severity == Severity.Warning)
            .Select(l => l.GetLog());
        var errorLogMessages = logs
            .Where(l => l.Severity == Severity.Error)
            .Select(l => l.GetLog());
        var infoLogMessages = logs
            .Where(l => l.Severity == Severity.Information)
            .Select(l => l.GetLog());

        // The result copies the entity lists, so calls made on this builder after Build do not show
        // up in it.
        return new AssetProviderSynchronizationResult(addedEntities, deletedEntities, updatedEntities, warningLogMessages, errorLogMessages, infoLogMessages,
            canSynchronize, additionalFieldsProvider);
    }

    private IAssetAdditionalFieldsProvider BuildEntityAdditionalFieldsProvider()
    {
        // The empty provider serves only when neither entity nor log fields are configured.
        if (entityFieldsBuilders.Count < 1 && logFields.Count < 1)
        {
            return DummyAssetAdditionalFieldsProvider.Instance;
        }

        // Each options object contributes one registration, entity-typed or source-system based,
        // while log field descriptors are passed on unchanged.
        return new EntityAdditionalFieldsProvider(entityFieldsBuilders.Values.Select(b => b.GetRegistrations()), logFields.Values);
    }
}

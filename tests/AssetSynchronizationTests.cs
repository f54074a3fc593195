/*
 * Runs xUnit tests of AssetProviderSynchronizationResultBuilder and
 * AssetSynchronizedEntityWithUpdatedProperties over local Pump and Valve classes. They check that
 * Build keeps the entity lists and the flag and files log entries by severity. They check that
 * additional entity fields take values from per-type getters or registered source records, and
 * that wrong use of the field options throws. They also check that log entries carry entity ids,
 * names and extra values, and that a snapshot survives a System.Text.Json round trip with each
 * change rendered as text.
 */
using System.Runtime.Serialization;
using System.Text.Json;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services.Tests;

/// <summary>
/// Each property stands for one kind of change the snapshot test renders: a string, an entity
/// reference, a list, an entity collection and, through Computed, a get-only property.
/// </summary>
public class Pump : EntityBase
{
    [DataMember]
    public string Code { get; set; }

    [DataMember]
    public EntityReference Site { get; set; }

    [DataMember]
    public List<int> Levels { get; set; }

    [DataMember]
    public EntityCollection<Pump> Spares { get; set; }

    public string Computed => Code + "!";
}

/// <summary>
/// Unlike the example's Valve, this one has no data contract attributes.
/// </summary>
public class Valve : EntityBase
{
    public string Tag { get; set; }
}

public record VendorRecord(Guid AssetId, string Vendor);

public class AssetSynchronizationTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets fresh entities with new
    /// ids.
    /// </summary>
    private readonly Pump pump = new() { Id = Guid.NewGuid(), Name = "P-1", Code = "PMP" };
    private readonly Valve valve = new() { Id = Guid.NewGuid(), Name = "V-1", Tag = "VLV" };

    [Fact]
    public void Build_GivesEntitiesFlagAndLogsBySeverity()
    {
        Guid deleted = Guid.NewGuid();
        // Entries go in as warning, error, information, yet each ends up alone in its own list.
        // With no field configured, the descriptor list is empty.
        var result = AssetProviderSynchronizationResultBuilder.Create()
            .WithAddedEntities([pump])
            .WithUpdatedEntity(valve)
            .WithDeletedEntity(deleted)
            .WithCanSynchronize(false)
            .AddLogEntry(Severity.Warning, LocalizableString.FromString("w"))
            .AddLogEntry(Severity.Error, LocalizableString.FromString("e"))
            .AddLogEntry(Severity.Information, LocalizableString.FromString("i"))
            .Build();

        Assert.Equal([pump], result.AddedEntities);
        Assert.Equal([valve], result.UpdatedEntities);
        Assert.Equal([deleted], result.DeletedEntities);
        Assert.False(result.CanSynchronize);
        Assert.Equal("w", Assert.Single(result.Warnings).Message);
        Assert.Equal("e", Assert.Single(result.Errors).Message);
        Assert.Equal("i", Assert.Single(result.Informations).Message);
        Assert.Empty(result.AdditionalFieldsProvider.GetAdditionalEntityFieldsDescriptors());
    }

    [Fact]
    public void AdditionalFields_FromGettersAndSourceSystemRecords()
    {
        // The Valve getter throws; the test expects the exception's message inside the field
        // value, not an exception from GetAdditionalEntityFieldsValues.
        var result = AssetProviderSynchronizationResultBuilder.Create()
            .ConfigureEntityAdditionalFields("code", LocalizableString.FromString("Code"), o => o
                .Using<Pump>(p => p.Code)
                .Using<Valve>(v => throw new InvalidOperationException("no tag")))
            .ConfigureEntityAdditionalFields("vendor", LocalizableString.FromString("Vendor"), o => o
                .RegisterSourceSystemEntities<Pump, VendorRecord>([new VendorRecord(pump.Id, "Acme")], (p, r) => p.Id == r.AssetId)
                .UsingSourceSystem<VendorRecord>(r => r.Vendor))
            .ConfigureLogAdditionalField("line", LocalizableString.FromString("Line"))
            .Build();
        var provider = result.AdditionalFieldsProvider;

        Assert.Equal(["code", "vendor"], provider.GetAdditionalEntityFieldsDescriptors().Select(d => d.FieldId));
        Assert.Equal("Line", Assert.Single(provider.GetAdditionalLogFieldsDescriptors()).DisplayName);
        // The pump gets both fields; the valve gets only code, since the vendor records are
        // registered for Pump.
        Assert.Equal(["code=PMP", "vendor=Acme"], provider.GetAdditionalEntityFieldsValues(pump).Select(v => v.FieldId + "=" + v.Value));
        var valveValue = Assert.Single(provider.GetAdditionalEntityFieldsValues(valve));
        Assert.Contains("Exception message: no tag", valveValue.Value);
    }

    [Fact]
    public void LogFieldsAlone_AreKeptInTheResult()
    {
        var result = AssetProviderSynchronizationResultBuilder.Create()
            .ConfigureLogAdditionalField("line", LocalizableString.FromString("Line"))
            .Build();

        Assert.Equal("line", Assert.Single(result.AdditionalFieldsProvider.GetAdditionalLogFieldsDescriptors()).FieldId);
    }

    [Fact]
    public void FieldOptions_RejectMisuse()
    {
        var builder = AssetProviderSynchronizationResultBuilder.Create();

        // A white-space field id is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => builder.ConfigureEntityAdditionalFields(" ", LocalizableString.FromString("x")));
        // Two getters for the same entity type in one field are rejected.
        Assert.Throws<InvalidOperationException>(() => builder.ConfigureEntityAdditionalFields("a", LocalizableString.FromString("A"),
            o => o.Using<Pump>(p => p.Code).Using<Pump>(p => p.Name)));
        // UsingSourceSystem without registered source records is rejected.
        Assert.Throws<InvalidOperationException>(() => builder.ConfigureEntityAdditionalFields("b", LocalizableString.FromString("B"),
            o => o.UsingSourceSystem<VendorRecord>(r => r.Vendor)));
        // An empty record set gives an ArgumentException, not an InvalidOperationException.
        Assert.Throws<ArgumentException>(() => builder.ConfigureEntityAdditionalFields("c", LocalizableString.FromString("C"),
            o => o.RegisterSourceSystemEntities<Pump, VendorRecord>([], (p, r) => true)));
        // Once records are registered for a field, a plain getter for the same type in that field
        // is rejected.
        Assert.Throws<InvalidOperationException>(() => builder.ConfigureEntityAdditionalFields("d", LocalizableString.FromString("D"),
            o => o.RegisterSourceSystemEntities<Pump, VendorRecord>([new VendorRecord(pump.Id, "Acme")], (p, r) => true).Using<Pump>(p => p.Code)));
    }

    [Fact]
    public void LogEntries_AreTiedToEntitiesWithExtraValues()
    {
        Guid otherId = Guid.NewGuid();
        var result = AssetProviderSynchronizationResultBuilder.Create()
            .AddLogEntry(Severity.Error, LocalizableString.FromString("failed"), pump, o => o.HavingAdditionalFieldValue("line", "L1"))
            .AddLogEntry(Severity.Warning, LocalizableString.FromString("late"), otherId, "Other", o => o.WithEntityName("Renamed"))
            .Build();

        var error = Assert.Single(result.Errors);
        Assert.Equal((pump.Id, "P-1"), (error.EntityId.Value, error.EntityName));
        Assert.Equal(("line", "L1"), (Assert.Single(error.AdditionalFieldValues).FieldId, error.AdditionalFieldValues.Single().Value));
        var warning = Assert.Single(result.Warnings);
        Assert.Equal((otherId, "Renamed"), (warning.EntityId.Value, warning.EntityName));
    }

    [Fact]
    public void Snapshot_FormatsChangesAndReadsBackFromJson()
    {
        var spare = new Pump { Id = Guid.NewGuid() };
        Guid siteId = Guid.NewGuid();
        // A local helper that builds a one-element MemberPath to the named Pump property.
        MemberPath PathTo(string property) => new([new MemberElementPath(typeof(Pump).GetProperty(property))]);
        var entity = new AssetSynchronizedEntityWithUpdatedProperties(pump.Id, "Pump", pump.Name,
            [new AssetAdditionalFieldValue("code", "PMP")],
            new[]
            {
                new EntityPropertyChange(PathTo(nameof(Pump.Code)), null, "PMP"),
                new EntityPropertyChange(PathTo(nameof(Pump.Site)), null, new EntityReference { Id = siteId }),
                new EntityPropertyChange(PathTo(nameof(Pump.Levels)), new List<int> { 3, 7 }, new List<int>()),
                new EntityPropertyChange(PathTo(nameof(Pump.Spares)), null, new EntityCollection<Pump> { spare }),
                new EntityPropertyChange(PathTo(nameof(Pump.Computed)), "a", "b"),
            });

        // Round trip with default options; the assertions below check the copy read back, not the
        // original.
        var read = JsonSerializer.Deserialize<AssetSynchronizedEntityWithUpdatedProperties>(JsonSerializer.Serialize(entity));

        Assert.Equal((pump.Id, "Pump", "P-1"), (read.Id, read.Type, read.Name));
        var value = Assert.Single(read.AdditionalFieldValues);
        Assert.Equal(("code", "PMP"), (value.FieldId, value.Value));
        // Each row reads Name:old|new|IsReadOnly. A null old value prints empty, and an
        // EntityReference prints its Id. The list 3, 7 prints as 3, 7, while the empty list prints
        // nothing, and an EntityCollection prints its members' ids. Computed has no setter, so it
        // is read-only with both values blank, although a and b were given.
        Assert.Equal(
            ["Code:|PMP|False", $"Site:|{siteId}|False", "Levels:3, 7||False", $"Spares:|{spare.Id}|False", "Computed:||True"],
            read.UpdatedProperties.Select(p => $"{p.PropertyName}:{p.OldValue}|{p.NewValue}|{p.IsReadOnly}"));
    }
}

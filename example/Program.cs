// Plays the host once: creates the library's classes, hands in what a host would, runs each job on
// sample data and prints what comes back.
using System.Diagnostics.Metrics;
using System.Runtime.Serialization;
using System.Text.Json;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using FendaVia.Em2s.Metadata;
using FendaVia.Em2s.TimeSeries;
using Lordetro.Em2s.Configuration.Services;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization;
using Lordetro.Em2s.Configuration.Services.Metrics;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JsonSerializer = System.Text.Json.JsonSerializer;

// Indented System.Text.Json output for the snapshot, the form metadata and the mass edit
// configuration; the tree output below goes through Newtonsoft.Json instead.
var json = new JsonSerializerOptions { WriteIndented = true };

// Jobs 1 to 4: a provider's synchronization result, additional fields, log entries, and the snapshot.
var pump = new Pump { Id = Guid.NewGuid(), Name = "P-101", Code = "PMP-101" };
var valve = new Valve { Id = Guid.NewGuid(), Name = "V-7", Tag = "VLV-7" };
// One source-system record per asset, keyed by AssetId; the "vendor" field joins records to
// entities through the predicate e.Id == r.AssetId, not by position.
VendorRecord[] vendorRecords = [new(pump.Id, "Acme Pumps"), new(valve.Id, "Valvco")];
// Within one field, each entity type gets at most one getter, and UsingSourceSystem needs records
// registered first; the tests expect an InvalidOperationException otherwise. The three AddLogEntry
// calls use three overloads: with an entity object, with an id and a name, and with no entity.
var result = AssetProviderSynchronizationResultBuilder.Create()
    .WithAddedEntity(pump)
    .WithUpdatedEntity(valve)
    .WithDeletedEntity(Guid.NewGuid())
    .ConfigureEntityAdditionalFields("code", LocalizableString.FromString("Code"), o => o
        .Using<Pump>(p => p.Code)
        .Using<Valve>(v => v.Tag))
    .ConfigureEntityAdditionalFields("vendor", LocalizableString.FromString("Vendor"), o => o
        .RegisterSourceSystemEntities<IEntityBase, VendorRecord>(vendorRecords, (e, r) => e.Id == r.AssetId)
        .UsingSourceSystem<VendorRecord>(r => r.Vendor))
    .ConfigureLogAdditionalField("line", LocalizableString.FromString("Source line"))
    .AddLogEntry(Severity.Information, LocalizableString.FromString("Pump imported"), pump, o => o.HavingAdditionalFieldValue("line", "12"))
    .AddLogEntry(Severity.Warning, LocalizableString.FromString("Valve tag changed"), valve.Id, valve.Name)
    .AddLogEntry(Severity.Error, LocalizableString.FromString("Unknown asset skipped"), o => o.HavingAdditionalFieldValue("line", "40"))
    .Build();

Console.WriteLine("== Synchronization result (can synchronize: " + result.CanSynchronize + ")");
Console.WriteLine("added: " + string.Join(", ", result.AddedEntities.Select(e => e.Name)));
Console.WriteLine("updated: " + string.Join(", ", result.UpdatedEntities.Select(e => e.Name)));
Console.WriteLine("deleted: " + string.Join(", ", result.DeletedEntities));
var fields = result.AdditionalFieldsProvider;
// Descriptors come back in configuration order, as the tests check: code, then vendor.
Console.WriteLine("entity fields: " + string.Join(", ", fields.GetAdditionalEntityFieldsDescriptors().Select(d => d.FieldId + " (" + d.DisplayName + ")")));
Console.WriteLine("log fields: " + string.Join(", ", fields.GetAdditionalLogFieldsDescriptors().Select(d => d.FieldId + " (" + d.DisplayName + ")")));
foreach (var entity in result.AddedEntities.Concat(result.UpdatedEntities))
{
    // Values are computed per entity from the getters and records. Following the pattern the tests
    // check, P-101 gives code=PMP-101, vendor=Acme Pumps, and V-7 gives code=VLV-7, vendor=Valvco.
    Console.WriteLine(entity.Name + ": " + string.Join(", ", fields.GetAdditionalEntityFieldsValues(entity).Select(v => v.FieldId + "=" + v.Value)));
}
// Pairing each label with its list prints the entries grouped by severity in this fixed order,
// whatever order they were added in.
foreach (var (severity, logs) in new[] { ("information", result.Informations), ("warning", result.Warnings), ("error", result.Errors) })
{
    foreach (var log in logs)
    {
        // The last entry was added with no entity, so its name can be null, and it is shown as -.
        Console.WriteLine($"{severity}: {log.Message} [entity {log.EntityName ?? "-"}] " + string.Join(", ", log.AdditionalFieldValues.Select(v => v.FieldId + "=" + v.Value)));
    }
}

// Each change points to a Pump property through a one-element MemberPath. Following the snapshot
// test, Levels renders as old 1 and new 1, 2. Label, which is get-only, renders as read-only with
// both values blank even though old and new are given.
var snapshot = new AssetSynchronizedEntityWithUpdatedProperties(pump.Id, "Pump", pump.Name, fields.GetAdditionalEntityFieldsValues(pump),
    new[]
    {
        new EntityPropertyChange(new MemberPath([new MemberElementPath(typeof(Pump).GetProperty(nameof(Pump.Code)))]), "PMP-100", pump.Code),
        new EntityPropertyChange(new MemberPath([new MemberElementPath(typeof(Pump).GetProperty(nameof(Pump.Levels)))]), new List<int> { 1 }, new List<int> { 1, 2 }),
        new EntityPropertyChange(new MemberPath([new MemberElementPath(typeof(Pump).GetProperty(nameof(Pump.Label)))]), "old", "new"),
    });
Console.WriteLine("== Snapshot entity");
Console.WriteLine(JsonSerializer.Serialize(snapshot, json));

// Job 5: form metadata declared by a module and exported in client shape.
var formService = new FormMetadataService(new DataContractModelMetadata());
// Configure must run before the export, because the export reads the service's list at call time.
new PumpForms().Configure(formService);
Console.WriteLine("== Form metadata");
// PumpForms declares no tabs, so the one exported FormMetadata, for Pump, puts all its items in
// Content and leaves AdditionalRootTabs empty.
Console.WriteLine(JsonSerializer.Serialize(formService.ExportMetadata(), json));

// Jobs 6 and 7: the configuration tree, its hierarchy rules and icons.
var treeService = new ConfigurationTreeService();
new PlantTree(pump.Id).Configure(treeService);
// The $$ raw string interpolates only through double braces, so the JSON's single braces stay
// literal, and each run gets fresh GUIDs.
treeService.LoadJson($$"""
    [{ "type": 0, "id": "{{Guid.NewGuid()}}", "name": "Imported", "displayName": "Imported from JSON",
       "children": [{ "type": 2, "id": "{{Guid.NewGuid()}}", "name": "P-900", "typeName": "Plant.Pump", "mnemonic": "P" }] }]
    """);
// Uses camel-case names and leaves nulls out, for the tree DTOs and hierarchy rules, which are
// serialized with Newtonsoft.Json.
var treeJson = new JsonSerializerSettings
{
    ContractResolver = new CamelCasePropertyNamesContractResolver(),
    NullValueHandling = NullValueHandling.Ignore,
    Formatting = Formatting.Indented
};
// PlantTree builds the Settings node with the admin role required, so the two listings show how
// the roles passed to GetRootNodes change the roots.
foreach (string[] roles in new[] { new[] { "operator" }, new[] { "operator", "admin" } })
{
    Console.WriteLine("== Root nodes for roles " + string.Join(", ", roles));
    Console.WriteLine(JsonConvert.SerializeObject(treeService.GetRootNodes(roles).ToDto(), treeJson));
}
Console.WriteLine("== Search for valves: " + string.Join(", ", treeService.SearchNode<EntityNode>(n => n.TypeName == "Plant.Valve").Select(n => n.Name)));
Console.WriteLine("== Entity nodes of P-101");
// pump.Id is both the node id of P-101 and the owner id of V-7 and V-8 in PlantTree.
foreach (var node in treeService.GetEntityNodes(new EntityNodeQuery { ParentId = pump.Id }))
{
    Console.WriteLine(node.DisplayName ?? node.Name);
    node.Children.ForEach(child => Console.WriteLine("  " + child.Name));
}
Console.WriteLine("== Hierarchy rules");
Console.WriteLine(JsonConvert.SerializeObject(treeService.ExportHierarchyRules(), treeJson));
Console.WriteLine("icon of P-101: " + treeService.GetIconCssClass(pump));

// Job 8: mass edit configuration.
var massEdit = new MassEditionBuilderContext(new DataContractModelMetadata());
new PumpMassEdit().Configure(massEdit);
Console.WriteLine("== Mass edit configuration");
Console.WriteLine(JsonSerializer.Serialize(massEdit.GetConfiguration(), json));

// Job 9: configuration tool metrics per user.
using (var services = new ServiceCollection().AddMetrics().BuildServiceProvider())
{
    var meterFactory = services.GetRequiredService<IMeterFactory>();
    // Meters created through an IMeterFactory have that factory as their Scope, which is what the
    // listener below filters on.
    var instrumentation = new ConfigurationToolInstrumentation(meterFactory);

    // One object result with an Error and a Warning, plus one Error at version level.
    var results = new ConfigurationVersionValidationResults();
    var objectResults = new ObjectValidationResults();
    objectResults.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Error));
    objectResults.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Warning));
    results.ObjectsResults.Add(objectResults);
    results.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Error));

    var context = new ConfigurationVersionApplicationContext { User = new ConfigurationUser("alice") };
    instrumentation.EndOfVersionApplication(context.GetUsernameOrDefault(), 1250.5, results);
    // This context has no user, so the name comes from the default of GetUsernameOrDefault.
    instrumentation.EndOfVersionApplication(new ConfigurationVersionApplicationContext().GetUsernameOrDefault(), 310, new ConfigurationVersionValidationResults());

    Console.WriteLine("== Metrics (" + ConfigurationToolInstrumentation.MeterName + ")");
    // The listener starts after both calls. Synchronous instruments deliver measurements only to
    // listeners already enabled when the measurement is recorded, and RecordObservableInstruments
    // then polls the observable instruments.
    using var listener = new MeterListener();
    listener.InstrumentPublished = (instrument, l) =>
    {
        if (instrument.Meter.Scope == meterFactory)
        {
            l.EnableMeasurementEvents(instrument);
        }
    };
    // Measurement callbacks are registered per value type, so double and int instruments each need
    // their own.
    listener.SetMeasurementEventCallback<double>((instrument, value, tags, _) => Console.WriteLine($"{instrument.Name} {tags[0].Key}={tags[0].Value}: {value} {instrument.Unit}"));
    listener.SetMeasurementEventCallback<int>((instrument, value, tags, _) => Console.WriteLine($"{instrument.Name} {tags[0].Key}={tags[0].Value}: {value} {instrument.Unit}"));
    listener.Start();
    listener.RecordObservableInstruments();
}

/// <summary>
/// Code is required and comes first. Levels sits in a collapsed Levels section inside the Operation
/// group, the computed Label is hidden, and ShowRemainingFields comes after all the explicit
/// choices.
/// </summary>
public class PumpForms : IFormMetadataBuilder
{
    public void Configure(IFormMetadataService service)
    {
        service.ForType<Pump>()
            .ShowRequired(p => p.Code, order: 1)
            .BeginGroup("Operation")
            .BeginSection("Levels", isCollapsed: true)
            .Show(p => p.Levels)
            .EndSection()
            .EndGroup()
            .Hide(p => p.Label)
            .ShowRemainingFields();
    }
}

/// <summary>
/// The constructor takes the pump's id so the P-101 node shares its id with the Pump entity; this
/// lets entity nodes be queried by pump.Id.
/// </summary>
public class PlantTree(Guid pumpId) : IConfigurationTreeServiceBuilder
{
    public void Configure(IConfigurationTreeService service)
    {
        var plantId = Guid.NewGuid();
        service.AddNode(NodeContainerNode.Create().WithId(plantId).WithName("Plant").Build());
        service.AddNode(NodeContainerNode.Create().WithName("Settings").WithAccessRequiredRole("admin").Build());
        service.AddNode(EntityContainerNode.Create<Pump>().WithName("Pumps")
            .WithChild(EntityNode.Create().WithTypeName("Plant.Pump").WithId(pumpId).WithName("P-101").Build())
            .WithChild(EntityNode.Create().WithTypeName("Plant.Valve").WithOwnerId(pumpId).WithName("V-7").Build())
            .WithChild(EntityNode.Create().WithTypeName("Plant.Valve").WithOwnerId(pumpId).WithName("V-8").Build())
            .Build(), plantId);
        // Records Valve as an allowed child type of Pump, with Valves as its folder display name.
        service.HierarchyForType<Pump>().AddChildInHierarchyAsFolder<Valve>(LocalizableString.FromString("Valves"));
        service.RegisterIconCssClass(typeof(Pump), "icon-pump");
    }
}

public class PumpMassEdit : IMassEditTableMetadataBuilder
{
    public void Configure(IMassEditionBuilderContext service)
    {
        service.AddEntityView<Pump>(enableEntityCreation: true)
            .Add(p => p.Code, required: true)
            .Add(p => p.Levels, displayName: LocalizableString.FromString("Levels (m)"))
            .Add(p => p.Name, readOnly: true);
        service.AddTimeSeriesView<FlowMeter>().Add(m => m.Name);
        service.AddSourceFilter<FlowMeter>();
        // The converter takes Valve's type metadata. With the DataContractModelMetadata handed in,
        // its data contract full name is Plant.Valve, and its display name falls back to the type
        // name.
        service.AddObjectColumnConverter<Valve>().Add(v => v.Tag, required: true);
    }
}

[DataContract(Namespace = "Plant")]
[LocalizableDisplayName("Flow meter")]
public class FlowMeter : EntityBase, ITimeSeriesSource
{
}

/// <summary>
/// The Plant namespace makes the data contract full name Plant.Pump, the same text as the type
/// names on the tree nodes.
/// </summary>
[DataContract(Namespace = "Plant")]
public class Pump : EntityBase
{
    [DataMember]
    public string Code { get; set; }

    [DataMember]
    public List<int> Levels { get; set; }

    /// <summary>
    /// Has no DataMember and no setter. For P-101 with code PMP-101 it reads P-101 / PMP-101.
    /// </summary>
    public string Label => Name + " / " + Code;
}

[DataContract(Namespace = "Plant")]
public class Valve : EntityBase
{
    [DataMember]
    public string Tag { get; set; }
}

public record VendorRecord(Guid AssetId, string Vendor);

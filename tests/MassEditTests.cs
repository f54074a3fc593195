/*
 * Tests the mass edit builder: FeederMassEdit declares an entity view, a time series view, a
 * source filter and a column converter, and GetConfiguration returns them keyed by kind. Member
 * paths are exported lowercased from contract names, e.g. AssetCode becomes code through its
 * DataMember name, and Parent.Serial becomes parent.serial.
 */
using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Configuration.Services.Tests;

[DataContract(Namespace = "Plant")]
[LocalizableDisplayName("Feeder line")]
public class Feeder : EntityBase
{
    /// <summary>
    /// Code is the contract name, so the view member is code.
    /// </summary>
    [DataMember(Name = "Code")]
    public string AssetCode { get; set; }

    [DataMember(Order = 2)]
    public double Rating { get; set; }

    [DataMember(IsRequired = true)]
    public Motor Parent { get; set; }
}

[DataContract(Namespace = "Plant")]
public class Meter : EntityBase, ITimeSeriesSource
{
}

public class FeederMassEdit : IMassEditTableMetadataBuilder
{
    public void Configure(IMassEditionBuilderContext service)
    {
        // AssetCode is added twice; the view is expected to list it once, required from the first
        // call and read-only from the second.
        service.AddEntityView<Feeder>(enableEntityCreation: true)
            .Add(f => f.AssetCode, required: true)
            .Add(f => f.Rating, readOnly: true, displayName: LocalizableString.FromString("Rating (kW)"))
            .Add(f => f.AssetCode, readOnly: true)
            .Add(f => f.Parent)
            .AddRowPivot(f => f.Parent.Serial)
            .ConfigureMemberDisplayName(f => f.Parent.Maker, LocalizableString.FromString("Motor maker"))
            .ConfigureReferenceEntityAdditionalProperties(f => f.Parent.Serial);
        // The time series view is expected to carry the source filter name.
        service.AddTimeSeriesView<Meter>().Add(m => m.Name);
        service.AddSourceFilter<Meter>().AddParentTypeFilter<Motor>();
        // Converter members follow the same naming, so Serial is exported as serial.
        service.AddObjectColumnConverter<Motor>().Add(m => m.Serial, required: true, displayName: LocalizableString.FromString("Serial no"));
    }
}

public class MassEditTests
{
    private readonly MassEditionBuilderContext context = new(new DataContractModelMetadata());

    [Fact]
    public void GetConfiguration_GivesViewsConvertersAndFilters()
    {
        new FeederMassEdit().Configure(context);
        var configuration = context.GetConfiguration();

        // Keys appear in the order the views were first added.
        Assert.Equal(["asset", "timeseries"], configuration.Views.Keys);
        var view = Assert.Single(configuration.Views["asset"]);
        Assert.Equal(("Feeder line", "Plant.Feeder", "asset", null, true), (view.Name, view.TypeName, view.RowConverterName, view.FilterTypeName, view.EnableEntityCreation));
        Assert.Equal(["code", "rating", "parent"], view.Members);
        Assert.Equal(["code"], view.RequiredMembers);
        Assert.Equal(["code", "rating"], view.ReadOnlyMembers);
        Assert.Equal("Rating (kW)", (string)Assert.Single(view.MembersDisplayNames, d => d.Key == "rating").Value);
        Assert.Equal(["parent.serial"], view.RowMembers);
        Assert.Equal(["parent.serial"], view.ReferenceEntityAdditionalProperties);
        Assert.Equal("Motor maker", (string)view.DataMemberCustomDisplayName["parent.maker"]);
        Assert.Equal("source", Assert.Single(configuration.Views["timeseries"]).FilterTypeName);

        // The source filter and the parent type filter are separate entries, each keyed by its
        // filter name.
        Assert.Equal(["source", "parenttype"], configuration.Filters.Keys);
        var source = Assert.Single(configuration.Filters["source"]);
        Assert.Equal(("Meter", "source", "Plant.Meter"), (source.DisplayName, source.FilterTypeName, source.TypeName));
        Assert.Equal("Plant.Motor", Assert.Single(configuration.Filters["parenttype"]).TypeName);

        var converter = Assert.Single(configuration.ColumnConverters);
        Assert.Equal(("Plant.Motor", "serial", "Serial no"), (converter.TypeName, Assert.Single(converter.RequiredMembers), (string)converter.MembersDisplayNames["serial"]));
    }

    [Fact]
    public void Add_RejectsANullExpression()
    {
        // A null member expression is refused at once.
        Assert.Throws<ArgumentNullException>(() => context.AddEntityView<Feeder>().Add<string>(null));
    }
}

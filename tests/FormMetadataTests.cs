/*
 * Tests the form metadata service with the Motor contract and the MotorForms builder, then reads
 * back the client-shaped export. MotorForms calls ForType<Motor> twice, and the tests expect the
 * second call to extend the same form and replace its all-fields behavior, not to add a second
 * form. Field and type names come from data contracts, so a renamed member such as Power is
 * exported as power.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services.Tests;

/// <summary>
/// Contract name and namespace give the type name Plant.Motor used across the tree, form and mass
/// edit tests.
/// </summary>
[DataContract(Name = "Motor", Namespace = "Plant")]
public class Motor : EntityBase
{
    [DataMember]
    public string Serial { get; set; }

    [DataMember(Name = "power")]
    [LocalizableDisplayName("Rated power")]
    public double Power { get; set; }

    /// <summary>
    /// Makes Maker required even though MotorForms never shows it by name.
    /// </summary>
    [DataMember]
    [Required]
    public string Maker { get; set; }

    [DataMember]
    public string Notes { get; set; }

    [DataMember]
    public int Year { get; set; }
}

public class MotorForms : IFormMetadataBuilder
{
    public void Configure(IFormMetadataService service)
    {
        // Year is shown and then hidden; the export keeps it in place with IsHidden set, and
        // AsDropDownList adds Plant.Motor to the drop-down types.
        service.ForType<Motor>(AllFieldsBehavior.HideAll)
            .Show(m => m.Serial, order: 1)
            .BeginGroup("Ratings", isCollapsed: true)
            .BeginSection("Electrical")
            .ShowRequired(m => m.Power)
            .EndSection()
            .EndGroup()
            .Show(m => m.Year)
            .Hide(m => m.Year)
            .AsDropDownList();
        // Keeps the earlier content, puts Notes in the advanced section, then appends each field
        // not yet placed: Maker, Id and Name.
        service.ForType<Motor>(AllFieldsBehavior.ShowAllRemainingInAdvancedGroup)
            .BeginAdvancedSection()
            .Show(m => m.Notes)
            .EndAdvancedSection()
            .ShowRemainingFields();
    }
}

public class FormMetadataTests
{
    private readonly FormMetadataService service = new(new DataContractModelMetadata());

    [Fact]
    public void ExportMetadata_GivesTheDeclaredFormInClientShape()
    {
        new MotorForms().Configure(service);

        var form = Assert.Single(service.ExportMetadata());
        Assert.Equal(("Plant.Motor", typeof(Motor).FullName, AllFieldsBehavior.ShowAllRemainingInAdvancedGroup), (form.TypeName, form.Type, form.AllFieldsBehavior));
        // Fields carry their name in Field and groups in Group; the other cast yields null, which
        // adds nothing to the string.
        Assert.Equal(["field:Serial", "group:Ratings", "field:Year", "field:Notes", "field:Maker", "field:Id", "field:Name"],
            form.Content.Select(i => i.Type + ":" + (i as ClientFormMetadataField)?.Field + (i as ClientFormMetadataGroup)?.Group));
        var serial = (ClientFormMetadataField)form.Content[0];
        Assert.Equal((1, "Serial", typeof(string).FullName, false), (serial.Order, (string)serial.DisplayName, serial.FieldClrTypeFullName, serial.IsHidden));
        var group = (ClientFormMetadataGroup)form.Content[1];
        Assert.True(group.IsCollapsed);
        var section = (ClientFormMetadataSection)Assert.Single(group.Content);
        var power = (ClientFormMetadataField)Assert.Single(section.Content);
        Assert.Equal(("Electrical", "power", "Rated power", true), (section.Section, power.Field, (string)power.DisplayName, power.IsRequired));
        // Year keeps its position but is hidden.
        Assert.True(((ClientFormMetadataField)form.Content[2]).IsHidden);
        Assert.True(((ClientFormMetadataField)form.Content[3]).ShowInAdvancedSection);
        var maker = (ClientFormMetadataField)form.Content[4];
        // Maker is required through its attribute, and as a remaining field it is not marked
        // advanced.
        Assert.Equal((typeof(string).FullName, true, false), (maker.FieldClrTypeFullName, maker.IsRequired, maker.ShowInAdvancedSection));
        Assert.Equal(typeof(Guid).FullName, ((ClientFormMetadataField)form.Content[5]).FieldClrTypeFullName);
    }

    [Fact]
    public void Exports_RequiredFieldsDropDownTypesAndFormsByType()
    {
        new MotorForms().Configure(service);
        // A tab added straight to the stored list is expected as an additional root tab, not in
        // Content.
        service.FormMetadataList[0].Items.Add(new FormMetadataTab { Name = "History" });

        // Required fields follow form order: power from ShowRequired, Maker from the attribute.
        Assert.Equal(["power", "Maker"], service.ExportRequiredMetadata().Select(f => f.Field));
        Assert.Equal(["Plant.Motor"], service.ExportDropDownListTypes());
        Assert.True(service.TryGetFormMetadata(typeof(Motor), out var motorForm));
        Assert.Equal("History", ((ClientFormMetadataTabItem)Assert.Single(motorForm.AdditionalRootTabs)).Group);
        Assert.DoesNotContain(motorForm.Content, i => i is ClientFormMetadataTabItem);
        // A type with no form gives false and a null form.
        Assert.False(service.TryGetFormMetadata(typeof(Valve), out var none));
        Assert.Null(none);
    }

    [Fact]
    public void Builders_RejectInvalidDeclarations()
    {
        // An unknown member name is an argument error.
        Assert.Throws<ArgumentException>(() => service.ForType(typeof(Motor)).Show("Missing"));
        // Name may not be placed inside a group.
        var protectedField = Assert.Throws<InvalidOperationException>(() => service.ForType<Motor>().BeginGroup("G").Show(m => m.Name));
        Assert.Contains("isn't allowed", protectedField.Message);
        Assert.Throws<ArgumentException>(() => service.ForType<VendorRecord>().AsDropDownList());
        // A whitespace-only section name is rejected.
        var blankName = Assert.Throws<InvalidOperationException>(() => service.ForType<Motor>().BeginSection(" "));
        Assert.Equal("Invalid name", blankName.Message);
    }
}

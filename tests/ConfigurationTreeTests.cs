/*
 * Tests the configuration tree service against a small plant tree built by PlantTree. xUnit makes
 * a new instance of the test class for each test, so the constructor gives every test a freshly
 * configured service, and AddNode or LoadJson calls in one test never reach another. Results are
 * compared as flat text from Outline, so one string checks names, order and nesting at once. The
 * tests cover role filtering, JSON import, contract naming, searches, per-type hierarchy rules and
 * icons, and rejection of bad input.
 */
using System.Runtime.Serialization;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization;

namespace Lordetro.Em2s.Configuration.Services.Tests;

[DataContract(Namespace = "Plant")]
public class Bearing : EntityBase
{
}

[DataContract(Namespace = "Plant")]
public class Sensor : EntityBase
{
}

public class PlantTree : IConfigurationTreeServiceBuilder
{
    /// <summary>
    /// Random per process, so Configure and the tests share these fields instead of a known value:
    /// AssetsId is the parent of the Motors container, and MotorId owns the bearing and the
    /// sensors.
    /// </summary>
    public static readonly Guid AssetsId = Guid.NewGuid();
    public static readonly Guid MotorId = Guid.NewGuid();

    /// <summary>
    /// Gives each node a fresh id unless one is passed; the owner id is what the ParentId query in
    /// the tests uses to find B-1, S-1 and S-2 under M-1.
    /// </summary>
    private static EntityNode Entity(string typeName, string name, Guid? ownerId = null, Guid? id = null) =>
        EntityNode.Create().WithTypeName(typeName).WithOwnerId(ownerId).WithId(id ?? Guid.NewGuid()).WithName(name).Build();

    public void Configure(IConfigurationTreeService service)
    {
        service.AddNode(NodeContainerNode.Create().WithId(AssetsId).WithName("Assets").Build());
        // insertIndex 0 places Admin before Assets, which is why the admin outline starts with
        // Admin.
        service.AddNode(NodeContainerNode.Create().WithName("Admin").WithAccessRequiredRole("admin").Build(), insertIndex: 0);
        // In the stored tree the motor, bearing and sensors are siblings under Motors; only the
        // entity queries regroup them by the hierarchy rules below.
        service.AddNode(EntityContainerNode.Create<Motor>().WithName("Motors")
            .WithChild(Entity("Plant.Motor", "M-1", id: MotorId))
            .WithChild(Entity("Plant.Bearing", "B-1", MotorId))
            .WithChild(Entity("Plant.Sensor", "S-1", MotorId))
            .WithChild(Entity("Plant.Sensor", "S-2", MotorId))
            .WithChild(NodeContainerNode.Create().WithName("Restricted").WithAccessRequiredRole("engineer").Build())
            .Build(), AssetsId);
        // The order of these calls is the order GetAllowedChildrenTypes returns, and sensors are
        // grouped in a Sensors folder in entity queries.
        service.HierarchyForType<Motor>()
            .AddChildInHierarchy<Bearing>()
            .AddChildInHierarchyAsFolder<Sensor>(LocalizableString.FromString("Sensors"));
        service.RegisterIconCssClass(typeof(Motor), "icon-motor");
    }
}

public class ConfigurationTreeTests
{
    private readonly ConfigurationTreeService service = new();

    public ConfigurationTreeTests()
    {
        new PlantTree().Configure(service);
    }

    /// <summary>
    /// Recursive rendering: names are comma-separated, and only nodes with children get
    /// parentheses, e.g. a motor with two sensors becomes Motor(S-1,S-2).
    /// </summary>
    private static string Outline(IEnumerable<ITreeNode> nodes) =>
        string.Join(",", nodes.Select(n => n.Name + (n.Children.Count > 0 ? "(" + Outline(n.Children) + ")" : "")));

    [Fact]
    public void GetRootNodes_FiltersByRolesAtDepthAndKeepsTheStoredTree()
    {
        // A viewer loses Admin at the root and Restricted two levels down, so roles are checked at
        // each depth; the next call still sees both, which shows filtering does not prune the
        // stored tree.
        Assert.Equal("Assets(Motors(M-1,B-1,S-1,S-2))", Outline(service.GetRootNodes("viewer")));
        Assert.Equal("Admin,Assets(Motors(M-1,B-1,S-1,S-2,Restricted))", Outline(service.GetRootNodes("admin", "engineer")));
        // With no roles, only nodes that require no role are returned.
        Assert.Equal("Assets(Motors(M-1,B-1,S-1,S-2))", Outline(service.GetRootNodes()));
    }

    [Fact]
    public void LoadJson_AddsATwoLevelTree()
    {
        // The ids are fresh so they can't clash with the tree built in the constructor; the type 2
        // child is expected back as an EntityNode.
        service.LoadJson($$"""
            [{ "type": 0, "id": "{{Guid.NewGuid()}}", "name": "Imported", "displayName": "Imported nodes", "mnemonic": "I",
               "children": [{ "type": 2, "id": "{{Guid.NewGuid()}}", "name": "X-1", "typeName": "Plant.Motor", "mnemonic": "X" }] }]
            """);

        // Imported roots are expected after the existing ones, hence Last.
        var imported = service.GetRootNodes().Last();
        Assert.Equal(("Imported", "Imported nodes", "I"), (imported.Name, (string)imported.DisplayName, imported.Mnemonic));
        var child = Assert.IsType<EntityNode>(Assert.Single(imported.Children));
        Assert.Equal(("X-1", "Plant.Motor", "X"), (child.Name, child.TypeName, child.Mnemonic));
    }

    [Fact]
    public void NodeContainerTransferNode_HasItsContractName()
    {
        // Schemas must name the transfer type NodeContainerNode, not by its CLR name.
        Assert.Equal("NodeContainerNode", new XsdDataContractExporter().GetSchemaTypeName(typeof(NodeContainerNodeDto)).Name);
    }

    [Fact]
    public void SearchAndEntityQueries_FindTheMatchingNodes()
    {
        // The search reaches nested nodes: the sensors sit inside Motors under Assets.
        Assert.Equal(["S-1", "S-2"], service.SearchNode<EntityNode>(n => n.TypeName == "Plant.Sensor").Select(n => n.Name));
        // Search applies the same role filter, so a viewer can't find Restricted.
        Assert.Empty(service.SearchNode<NodeContainerNode>(n => n.Name == "Restricted", "viewer"));
        Assert.Equal(["M-1"], service.GetEntityNodes(new EntityNodeQuery { EntityTypes = ["Plant.Motor"] }).Select(n => n.Name));
        // The motor's children come back grouped by the hierarchy rules: sensors inside a Sensors
        // folder, the bearing on its own.
        Assert.Equal("Sensors(S-1,S-2),B-1", Outline(service.GetEntityNodes(new EntityNodeQuery { ParentId = PlantTree.MotorId })));
        // Matching ignores case: s- finds S-1 and S-2 but not B-1 or M-1.
        Assert.Equal(["S-1", "S-2"], service.FindEntityNodes(new FindEntityQuery { Keywords = "s-" }).Select(n => n.Name));
        // Attributes moves matching to TypeName, so BEARING matches Plant.Bearing.
        Assert.Equal(["B-1"], service.FindEntityNodes(new FindEntityQuery { Keywords = "BEARING", Attributes = ["TypeName"] }).Select(n => n.Name));
        // Types narrows the candidates first; with no Plant.Pump nodes even the broad keyword 1
        // finds nothing.
        Assert.Empty(service.FindEntityNodes(new FindEntityQuery { Keywords = "1", Types = ["Plant.Pump"] }));
    }

    [Fact]
    public void HierarchyRulesAndIcons_AreServedPerType()
    {
        Assert.Equal([typeof(Bearing), typeof(Sensor)], service.GetAllowedChildrenTypes(typeof(Motor)));
        Assert.Empty(service.GetAllowedChildrenTypes(typeof(Sensor)));
        // Only Motor has rules, so one rule is exported, with types given by contract name.
        var rule = Assert.Single(service.ExportHierarchyRules());
        Assert.Equal("Plant.Motor", rule.Type);
        Assert.Equal(["Plant.Bearing", "Plant.Sensor"], rule.AllowedTypes);
        // An instance resolves through its type; Sensor has no class registered and gives null
        // rather than throwing.
        Assert.Equal("icon-motor", service.GetIconCssClass(new Motor()));
        Assert.Null(service.GetIconCssClass(typeof(Sensor)));
    }

    [Fact]
    public void InvalidNodes_AreRejected()
    {
        // A parent id that is not in the tree fails with this exact message.
        var unknownParent = Assert.Throws<InvalidOperationException>(() => service.AddNode(NodeContainerNode.Create().Build(), Guid.NewGuid()));
        Assert.Equal("Parent node is not found", unknownParent.Message);
        // An unknown type code is not supported, and a node without an id is an argument error.
        Assert.Throws<NotSupportedException>(() => service.LoadJson($$"""[{ "type": 7, "id": "{{Guid.NewGuid()}}" }]"""));
        Assert.Throws<ArgumentException>(() => service.LoadJson("""[{ "type": 0, "name": "No id" }]"""));
        // AddNode accepts an entity with no type name; the failure only appears when GetRootNodes
        // reads the tree.
        service.AddNode(NodeContainerNode.Create().WithChild(EntityNode.Create().WithName("Untyped").Build()).Build());
        Assert.Throws<ArgumentNullException>(() => service.GetRootNodes());
    }
}

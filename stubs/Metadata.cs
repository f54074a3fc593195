// Stand-in for the Em2s platform SDK (FendaVia.Em2s.Metadata): only the members that the library
// calls, each computing from its inputs. It is not the platform's own code.
using System.Reflection;
using System.Runtime.Serialization;

namespace FendaVia.Em2s.Metadata;

public interface IModelMetadata
{
    TypeMetadataBase GetTypeMetadata(Type type);
}

public class TypeMetadataBase
{
    public string DataContractFullName { get; init; }
}

public class TypeMetadata : TypeMetadataBase
{
    public LocalizableString DisplayName { get; init; }
}

public static class MetadataHelper
{
    /// <summary>"Namespace.Name" from [DataContract], each part falling back to the CLR one; null without it.</summary>
    public static string GetDataContractFullName(Type type)
    {
        var contract = type.GetCustomAttribute<DataContractAttribute>(false);
        if (contract is null)
        {
            return null;
        }

        string name = contract.Name ?? type.Name;
        string ns = contract.Namespace ?? type.Namespace;
        return string.IsNullOrEmpty(ns) ? name : ns + "." + name;
    }
}

/// <summary>
/// What the host hands in: metadata read from a type's [DataContract] and [LocalizableDisplayName]
/// (the type's name when it has none).
/// </summary>
public class DataContractModelMetadata : IModelMetadata
{
    public TypeMetadataBase GetTypeMetadata(Type type)
    {
        return new TypeMetadata
        {
            DataContractFullName = MetadataHelper.GetDataContractFullName(type),
            DisplayName = type.GetCustomAttribute<LocalizableDisplayNameAttribute>()?.LocalizableDisplayName ?? LocalizableString.FromString(type.Name)
        };
    }
}

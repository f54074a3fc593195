/*
 * Pairs a type name with the list of type names it allows.
 */
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services;

public class ClientFormHierarchyRules(List<string> allowedTypes, string typeName)
{
    public string Type { get; set; } = typeName;
    public List<string> AllowedTypes { get; } = allowedTypes;
}

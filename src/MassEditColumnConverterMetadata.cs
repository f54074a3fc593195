/*
 * Adds nothing to MassEditMetadataBase; its internal constructor limits creation to this assembly.
 */
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services;

public class MassEditColumnConverterMetadata : MassEditMetadataBase
{
    internal MassEditColumnConverterMetadata(TypeMetadataBase objectType)
        : base(objectType) { }
}

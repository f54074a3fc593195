using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>
    /// Collects form metadata per type and exports it in client shape.
    /// </summary>
    public interface IFormMetadataService
    {
        Collection<FormMetadata> FormMetadataList { get; }

        /// <summary>
        /// Initialize metadata for type
        /// </summary>
        /// <param name="type">Type to be initialized.</param>
        /// <param name="allFieldsBehavior">Directive about how to handle fields that where not explicitly configured.</param>
        /// <returns>A builder instance to configure the type metadata.</returns>
        BaseFormMetadataBuilder ForType(Type type, AllFieldsBehavior allFieldsBehavior = AllFieldsBehavior.ShowAll);

        FormMetadataBuilder<T> ForType<T>(AllFieldsBehavior allFieldsBehavior = AllFieldsBehavior.ShowAll) where T : class;

        List<ClientFormMetadata> ExportMetadata();

        List<ClientFormMetadataField> ExportRequiredMetadata();

        ReadOnlyCollection<string> ExportDropDownListTypes();

        /// <summary>
        /// Returns false when no metadata was registered for the type. In that case metadata must
        /// not be used.
        /// </summary>
        bool TryGetFormMetadata(Type entityType, out ClientFormMetadata metadata);
    }
}

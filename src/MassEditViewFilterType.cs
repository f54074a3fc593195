/*
 * Kinds of filter a mass edit view can use: source, validator, parent type.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public enum MassEditViewFilterType
    {
        Source,
        Validator,
        ParentType
    }
}

// Stand-in for the Em2s platform SDK (FendaVia.Em2s): only the members that the library calls,
// each computing from its inputs. It is not the platform's own code.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FendaVia.Em2s;

/// <summary>A text shown to users. JSON holds it as a plain string.</summary>
[JsonConverter(typeof(LocalizableStringJsonConverter))]
[TypeConverter(typeof(LocalizableStringTypeConverter))]
public class LocalizableString
{
    private readonly string value;

    private LocalizableString(string value)
    {
        this.value = value;
    }

    public static LocalizableString FromString(string value) => value is null ? null : new LocalizableString(value);

    public static implicit operator string(LocalizableString localizableString) => localizableString?.value;

    public override string ToString() => value;
}

public class LocalizableStringJsonConverter : JsonConverter<LocalizableString>
{
    public override LocalizableString Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => LocalizableString.FromString(reader.GetString());

    public override void Write(Utf8JsonWriter writer, LocalizableString value, JsonSerializerOptions options)
        => writer.WriteStringValue((string)value);
}

/// <summary>Lets Newtonsoft.Json read and write a LocalizableString as a string.</summary>
public class LocalizableStringTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        => value is string text ? LocalizableString.FromString(text) : base.ConvertFrom(context, culture, value);

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        => destinationType == typeof(string) ? (string)(LocalizableString)value : base.ConvertTo(context, culture, value, destinationType);
}

public static class ValidationHelper
{
    public static void IsNotNull(object value, string name = null)
    {
        if (value is null)
        {
            throw new ArgumentNullException(name);
        }
    }

    public static void IsNotNullOrWhiteSpace(string value, string name = null)
    {
        IsNotNull(value, name);
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new ArgumentException("The value cannot be empty or white space.", name);
        }
    }

    public static void IsValidId(Guid id, string name)
    {
        if (id == Guid.Empty)
        {
            throw new ArgumentException("The id cannot be empty.", name);
        }
    }
}

public static class ArgumentValidation
{
    public static void IsNotNull(object value, string name) => ValidationHelper.IsNotNull(value, name);
}

public static class EnumerableExtensions
{
    /// <summary>Yields each item and then, depth first, all of its descendants.</summary>
    public static IEnumerable<T> RecursiveSelect<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> childrenSelector)
    {
        foreach (T item in source)
        {
            yield return item;
            foreach (T descendant in (childrenSelector(item) ?? []).RecursiveSelect(childrenSelector))
            {
                yield return descendant;
            }
        }
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
        {
            action(item);
        }
    }
}

public static class ReflectionHelper
{
    public static IEnumerable<PropertyInfo> GetProperties(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
public class LocalizableDisplayNameAttribute(string displayName) : Attribute
{
    public LocalizableString LocalizableDisplayName { get; } = LocalizableString.FromString(displayName);
}

public interface IEntityBase
{
    Guid Id { get; }
    string Name { get; }
}

public abstract class EntityBase : IEntityBase
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}

public interface IEntityReference
{
}

public class EntityReference : IEntityReference
{
    public Guid Id { get; set; }
}

public class EntityCollection<T> : System.Collections.ObjectModel.Collection<T> where T : IEntityBase
{
}

/// <summary>A change of one member, reached from the entity through MemberPath.</summary>
public class EntityPropertyChange(MemberPath memberPath, object oldValue, object newValue)
{
    public MemberPath MemberPath { get; } = memberPath;
    public object OldValue { get; } = oldValue;
    public object NewValue { get; } = newValue;
}

public class MemberPath(IEnumerable<MemberElementPath> elements) : IEnumerable<MemberElementPath>
{
    private readonly MemberElementPath[] elements = elements.ToArray();

    public IEnumerator<MemberElementPath> GetEnumerator() => ((IEnumerable<MemberElementPath>)elements).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override string ToString() => string.Join(".", elements.Select(e => e.Member.Name));
}

public class MemberElementPath(MemberInfo member)
{
    public MemberInfo Member { get; } = member;
}

public interface IProgress
{
}

public class ConfigurationUser(string name)
{
    public override string ToString() => name;
}

/*
 * Adds two extension helpers: IsNotNull throws ArgumentNullException under the given name for a
 * null reference, and ToCamelCase lower-cases only the first character, returning null, empty or
 * already lower-case strings unchanged.
 */
namespace Lordetro.Em2s.Configuration.Common
{
    public static class Extensions
    {
        public static void IsNotNull<T>(this T value, string name) where T : class
        {
            if (value is null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>Lower-cases the first character: "AssetCode" gives "assetCode".</summary>
        public static string ToCamelCase(this string value)
        {
            if (string.IsNullOrEmpty(value) || char.IsLower(value[0]))
            {
                return value;
            }

            return char.ToLowerInvariant(value[0]) + value.Substring(1);
        }
    }
}
